/*
 * A popup offering a normal and a large XP-up item for one monster. When shown, it displays how
 * many of each are owned. Each button reads "使用" when the item is owned, or "购买" with its cost
 * shown when none are. A click buys one first if none are owned and it is affordable, then starts
 * the character info screen's XP-up coroutine, consumes one and hides the panel. SetMonster must
 * be called before any click so characterInfoScreen is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class XPUpPanel : MonoBehaviour {
    [SerializeField]    private XPUpItem xpupItem;
    [SerializeField]    private LargeXPUpItem largeXPUpItem;
    [SerializeField]    private Text xpText;
    [SerializeField]    private Text largeXPText;

    [SerializeField] private Text buyNormalText;
    [SerializeField] private Text buyLargeText;

    [SerializeField]    private GameObject normalCost;
    [SerializeField]    private GameObject largeCost;

    private Monster monster;
    private CharacterInfoScreen characterInfoScreen;

    void OnEnable()
    {
        xpText.text = xpupItem.AmountOwned.ToString("N0");
        largeXPText.text = largeXPUpItem.AmountOwned.ToString("N0");
        if (xpupItem.AmountOwned > 0)
        {
            buyNormalText.text = "使用";
            normalCost.SetActive(false);
        }
        else
        {
            buyNormalText.text = "购买";
            normalCost.SetActive(true);
        }


        if (largeXPUpItem.AmountOwned > 0)
        {
            buyLargeText.text = "使用";
            largeCost.SetActive(false);
        }
        else
        {
            buyLargeText.text = "购买";
            largeCost.SetActive(true);
        }
    }

    public void SetMonster(Monster monster, CharacterInfoScreen characterInfoScreen) {
        this.characterInfoScreen = characterInfoScreen;
        this.monster = monster;
    }

	public void XPUpClicked () {
        // Buy, then use: with none owned and too little to pay, nothing happens and the panel
        // stays open.
        if(xpupItem.AmountOwned == 0) {
            if(!xpupItem.CanAfford()) {
                return;
            }
            xpupItem.Purchase1();
        }
        // The coroutine runs on characterInfoScreen because this panel is deactivated right after,
        // and that would stop coroutines started on it.
        this.characterInfoScreen.StartCoroutine(this.characterInfoScreen.StartXPUp(xpupItem));
        xpupItem.ConsumeOne();
        this.gameObject.SetActive(false);
    }

    public void LargeXPUpClicked() {
        // Same purchase-then-use flow as XPUpClicked, applied to the large item.
        if(largeXPUpItem.AmountOwned == 0) {
            if(!largeXPUpItem.CanAfford()) {
                return;
            }
            largeXPUpItem.Purchase1();
        }
        Debug.Log("Stat large up");
        this.characterInfoScreen.StartCoroutine(this.characterInfoScreen.StartXPUp(largeXPUpItem));
        largeXPUpItem.ConsumeOne();
        this.gameObject.SetActive(false);
    }

    public void CloseClick () {
        this.gameObject.SetActive(false);
    }
}
