/*
 * Shows a move's details in one shared panel: Awake stores the latest instance statically, SetMove
 * shows and fills the panel and raises Displayed, and Pressed hides it. EscapeTutorial raises
 * Displayed without showing anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveInfoPanel : MonoBehaviour
{
    static MoveInfoPanel instance;

    public static MoveInfoPanel Instance => instance;

    public System.Action Displayed;

    public Text MoveNameText;
    public Text MoveDescriptionText;
    public Text MoveCoolDownText;
    public Image MoveIcon;

    void Awake()
    {
        instance = this;
    }

    public void SetMove(MoveInfo move)
    {
        gameObject.SetActive(true);
        MoveNameText.text = move.moveName;
        MoveDescriptionText.text = move.moveDesctiption;
        MoveIcon.sprite = move.Icon;
        // Unlike the monster move panel, a zero cooldown still prints as "0 回合冷却".
        MoveCoolDownText.text = move.CoolDownDuration + " 回合冷却";
        Displayed?.Invoke();
    }

    public void EscapeTutorial()
    {
        Displayed?.Invoke();
    }

    public void Pressed()
    {
        gameObject.SetActive(false);
    }
}
