using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button for one in-app product: three lines saying what the pack holds and its store price.
/// Pressing it asks billing to buy the pack.
/// </summary>
public class IAPButton : MonoBehaviour
{
    [SerializeField] private Text line1Text;
    [SerializeField] private Text line2Text;
    [SerializeField] private Text line3Text;
    [SerializeField] private Text priceText;

    private PluginInterface.AVIAP iap;

    public void SetIAP(PluginInterface.AVIAP iap, string line1, string line2, string line3)
    {
        this.iap = iap;
        line1Text.text = line1;
        line2Text.text = line2;
        line3Text.text = line3;
        RefreshPrice();
    }

    /// <summary>
    /// The store's price arrives after billing queries the inventory, so it is read every frame.
    /// </summary>
    private void Update()
    {
        RefreshPrice();
    }

    private void RefreshPrice()
    {
        if (iap != null)
        {
            priceText.text = iap.price;
        }
    }

    public void Pressed()
    {
        if (iap != null)
        {
            PluginInterface.BillingInstance.RequestPurchase(iap);
        }
    }
}
