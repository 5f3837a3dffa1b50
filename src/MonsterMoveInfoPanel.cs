/*
 * Fills a monster's move detail panel from a MoveInfo, showing its icon as the background, its
 * name, its description and its cooldown length.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterMoveInfoPanel : MonoBehaviour
{
    [SerializeField] Image background;
    [SerializeField] Text moveNameText;
    [SerializeField] Text moveDescriptionText;
    [SerializeField] Text moveCoolDownText;

    public void SetMove(MoveInfo moveInfo)
    {
        background.sprite = moveInfo.Icon;
        moveNameText.text = moveInfo.moveName;
        moveDescriptionText.text = moveInfo.moveDesctiption;

        // A zero cooldown leaves the label blank; otherwise a cooldown of 3 becomes "3 回合冷却"
        // through the N0 format.
        if (moveInfo.CoolDownDuration != 0)
        {
            moveCoolDownText.text = moveInfo.CoolDownDuration.ToString("N0") + " 回合冷却";
        }
        else
        {
            moveCoolDownText.text = string.Empty;
        }
    }
}
