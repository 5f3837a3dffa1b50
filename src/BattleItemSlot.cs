/*
 * One item entry in the battle item list. SetItem binds an Item plus the BattleScreen and
 * BuyItemPanel it reports to, and OnEnable shows the owned count with either a buy or a use
 * button. Pressing uses an owned item through BattleScreen, or opens the buy panel when none are
 * owned. SetAlpha dims the slot when the item can't be used against the current pair of monsters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BattleItemSlot : MonoBehaviour {

    Item item;

    BattleScreen battleScreen;

    [SerializeField]
    Text itemNameText;

    [SerializeField]
    Text itemAmountText;

    [SerializeField]
    Image image;

    [SerializeField]
    Button buyBtn;

    [SerializeField]
    Button useBtn;

    [SerializeField]
    CanvasGroup canvasGroup;

    public Item CurrentItem {
        get {
            return item;
        }
    }

    BuyItemPanel buyItemPanel;

    [SerializeField]
    GameObject coin, gem;

    [SerializeField]
    TextMeshProUGUI costTxt;

    internal void SetItem (Item item, Monster monster, Monster enemyMonster, BattleScreen battleScreen, BuyItemPanel buyItemPanel) {
        this.battleScreen = battleScreen;
        this.item = item;
        this.buyItemPanel = buyItemPanel;
        itemNameText.text = item.DisplayName;
        image.sprite = item.Icon;
        // N0 adds group separators, e.g. 1500 becomes "1,500 <sprite=0>" in an English culture;
        // gem items use the sprite tag with index 2 instead.
        costTxt.text = item.Cost.ToString ("N0") + (!item.CostsGems ? " <sprite=0>" : " <sprite=2>");
        coin.SetActive (false);
        gem.SetActive (false);
    }

    /// <summary>
    /// Does nothing until SetItem has run, and the buy/use choice is refreshed only here, when the
    /// slot is enabled again.
    /// </summary>
    void OnEnable () {
        if (item != null) {
            itemAmountText.text = "x" + item.AmountOwned.ToString ("N0");
            if (item.AmountOwned == 0) {
                buyBtn.gameObject.SetActive (true);
                useBtn.gameObject.SetActive (false);
            } else {
                buyBtn.gameObject.SetActive (false);
                useBtn.gameObject.SetActive (true);
            }
        }
    }

    public void Pressed () {

        if (item.AmountOwned > 0) {
            battleScreen.UseItem (item);
        } else {
            buyItemPanel.DisplayForItem (item);
        }
    }

    internal void Hide () {
        canvasGroup.alpha = 0.2f;
        buyBtn.interactable = false;
    }

    internal void SetAlpha (Monster monster, Monster enemyMonster) {
        if (!item.UsableInBattle () || !item.CanUse (monster, enemyMonster)) {
            canvasGroup.alpha = 0.5f;
            buyBtn.interactable = false;
            useBtn.interactable = false;
        } else {
            canvasGroup.alpha = 1;
            buyBtn.interactable = true;
            useBtn.interactable = true;
        }
    }

    internal void UpdateInfo (Monster monster, Monster enemyMonster) {
        itemNameText.text = item.DisplayName;
        itemAmountText.text = "x" + item.AmountOwned.ToString ("N0");
        image.sprite = item.Icon;
        SetAlpha (monster, enemyMonster);
        
    }

    /// <summary>
    /// Checks the balance of the currency the item is priced in; when the purchase raises
    /// AmountOwned above zero, Pressed uses the item straight away.
    /// </summary>
    public void Buy1 () {
        if ((!item.CostsGems && SaveData.Money >= item.Cost) || item.CostsGems && SaveData.Gems >= item.Cost) 
        {
            item.Purchase1 ();
            itemAmountText.text = "x" + item.AmountOwned.ToString ("N0");
            Pressed ();
        }
    }
}
