/*
 * Bottom navigation bar: each button handler asks MenuManager.Instance to open its screen, and
 * SetCurrentScreen disables the button of whichever screen is current.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseBar : MonoBehaviour {
    public void MonsterPressed () {
        MenuManager.Instance.ShowCharacterSelectScreen (null, 0);
    }

    public void MapPressed () {
        MenuManager.Instance.ShowMapScreen ();
    }

    public void ShopPressed () {
        MenuManager.Instance.ShopShopScreen ();
    }

    public Button backBtn;
    public Button mapBtn, monsterBtn, shopBtn;
    /// <summary>
    /// All three buttons are re-enabled first so the previously disabled one returns; any other
    /// Menu type leaves all three enabled.
    /// </summary>
    public void SetCurrentScreen (Menu menu) {
        mapBtn.interactable = true;
        monsterBtn.interactable = true;
        shopBtn.interactable = true;

        if (menu is MapScreen) mapBtn.interactable = false;
        else if (menu is CharacterSelectScreen) monsterBtn.interactable = false;
        else if (menu is ShopScreen) shopBtn.interactable = false;
    }
}
