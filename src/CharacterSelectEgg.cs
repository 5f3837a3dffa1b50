/*
 * Button handler that opens the monster menu with false and plays a confirm sound.
 */
using UnityEngine;

public class CharacterSelectEgg : MonoBehaviour
{
    public void ButtonPressed()
    {
        MenuManager.Instance.ShowMonsterMenu(false);
        AudioManager.Instance.PlayPositiveButton();
    }

}
