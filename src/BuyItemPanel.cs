using UnityEngine;

/// <summary>
/// The panel closes when the shown item's amount changes, such as after buying.
/// </summary>
public class BuyItemPanel : MonoBehaviour
{
    [SerializeField] private ShopSlot shopSlot;

    private Item item;

    public void DisplayForItem(Item item)
    {
        // Subscribed on every call while Close unsubscribes only the latest item, so showing a new
        // item without closing keeps the old handler.
        item.OnAmountChanged += AmountChanged;

        this.item = item;

        shopSlot.SetItem(item);

        gameObject.SetActive(true);
    }

    private void AmountChanged()
    {
        Close();
    }

    public void Close()
    {
        this.gameObject.SetActive(false);

        // Close can run before any item is shown.
        if (item != null)
        {
            item.OnAmountChanged -= AmountChanged;
        }
    }
}
