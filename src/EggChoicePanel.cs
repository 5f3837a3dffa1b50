/*
 * Shows the two hatch prices and opens the hatch screens when the player can pay.
 */
using UnityEngine;
using UnityEngine.UI;

public class EggChoicePanel : MonoBehaviour
{
    /// <summary>
    /// Public static fields, so any code can change the prices. The labels are set from them in
    /// MyStart.
    /// </summary>
    public static int HATCH_COST = 500;
    public static int HATCH_RARE_COST = 10;

    [SerializeField]
    private Text hatchCostText;

    [SerializeField]
    private Text hatchRareText;

    private HatchPanel hatchPanel;

    /// <summary>
    /// Must be called before any click handler, because the hatch clicks use hatchPanel.
    /// </summary>
    public void MyStart(HatchPanel hatchPanel)
    {
        this.hatchPanel = hatchPanel;
        // "N0" formats the price with thousands grouping and no decimals, so 500 shows as "500"
        // and 1500 as "1,500" in an English culture.
        hatchCostText.text = HATCH_COST.ToString("N0") + " <sprite=0>";
        hatchRareText.text = HATCH_RARE_COST.ToString("N0") + " <sprite=2>";
    }

    public void CollectionClick()
    {
        // A null tournament with round 0 opens the character select screen in its browsing mode.
        MenuManager.Instance.ShowCharacterSelectScreen(null, 0);
    }

    public void HatchClick()
    {
        // This only checks the balance; nothing is deducted in this method.
        if(SaveData.Money >= HATCH_COST)
        {
            hatchPanel.ShowHatchMonsterScreen();
        }
        else
        {
        }
    }

    public void HatchRareClick()
    {
        if (SaveData.Gems >= HATCH_RARE_COST)
        {
            hatchPanel.ShowHatchRareMonsterScreen();
        }
        else
        {
        }
    }
}
