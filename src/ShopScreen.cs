/*
 * Shop menu that lists one item slot for each prefab the player's level unlocks. MyStart sets up
 * IAPs and the resource pack button before building the list. MyEnable rebuilds the list so newly
 * unlocked items appear, and GiveFreePotion forwards to the potion prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : Menu
{
    public Item[] ItemPrefabs;
    public Item PotionPrefab;

    [SerializeField]
    private Transform scrollHolder;
    [SerializeField]
    private ShopSlot shopSlotPrefab;
    [SerializeField]
    private IAPButton resourcePackButton;
    [SerializeField]
    private IAPScreen iapScreen;


    public override void MyStart()
    {
        base.MyStart();
        iapScreen.SetupIAPs();
        // Labels use N0 formatting; for example, 5000 coins reads 5,000 COINS!
        resourcePackButton.SetIAP(
            iapScreen.resourcePack, 
            iapScreen.resourceCoins.ToString("N0") + " COINS!",
            iapScreen.resourceGems.ToString("N0") + " GEMS!",
            "GOLDEN EGG!");
        SetUpItems();
    }

    internal void SetUpItems()
    {
        // Children tagged ResourcePack are kept across rebuilds. Destroy is deferred to the end of
        // the frame, so the old slots still exist while new ones are added.
        foreach (Transform child in scrollHolder)
        {
            if (child.gameObject.tag != "ResourcePack")
            {
                Destroy(child.gameObject);
            }
        }
        foreach (Item itemPrefab in ItemPrefabs)
        {
            // Items whose PlayerLevelNeeded equals the current level are included, and slots
            // follow ItemPrefabs order.
            if (itemPrefab.PlayerLevelNeeded <= SaveData.PlayerLevel)
            {
                ShopSlot slot = Instantiate<ShopSlot>(shopSlotPrefab, scrollHolder, false);
                slot.SetItem(itemPrefab);
            }
        }
    }

    public override void MyEnable()
    {
        base.MyEnable();
        SetUpItems();
    }

    public override void BackPressed()
    {
        base.BackPressed();
        MenuManager.Instance.ReturnToPreviousMenu(previousMenu);
    }

    internal void GiveFreePotion()
    {
        PotionPrefab.GiveAFreeOne();
    }
}
