/*
 * Shows a purchase panel for one item in its shop slot and hides itself as soon as that item's
 * amount changes.
 */
using UnityEngine;

public class BuyItemPanel : MonoBehaviour
{
    [SerializeField] private ShopSlot shopSlot;

    private Item item;

    public void DisplayForItem(Item item)
    {
        // The item shown before, if the panel was not closed, stops closing it.
        if (this.item != null)
        {
            this.item.OnAmountChanged -= AmountChanged;
        }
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
        // The item reference is kept after unsubscribing, and removing a handler that is no longer
        // attached does nothing, so a later DisplayForItem is unaffected.
        this.gameObject.SetActive(false);

        if (item != null)
        {
            item.OnAmountChanged -= AmountChanged;
        }
    }
}
