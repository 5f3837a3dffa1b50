using UnityEngine;

/// <summary>
/// The in-app purchase panel: coin packs, gem packs, the resource pack (coins, gems and a golden
/// egg) and the weekend sale pack, which gives double the resource pack's coins and gems. The sale
/// pack's button is shown only on weekends by a ShowOnWeekend in the panel.
/// </summary>
public class IAPScreen : MonoBehaviour
{
    [Header("Products")]
    public PluginInterface.AVIAP coins1;
    public PluginInterface.AVIAP coins2;
    public PluginInterface.AVIAP coins3;
    public PluginInterface.AVIAP coins4;
    public PluginInterface.AVIAP gems1;
    public PluginInterface.AVIAP gems2;
    public PluginInterface.AVIAP gems3;
    public PluginInterface.AVIAP resourcePack;
    public PluginInterface.AVIAP resourceSalePack;

    [Header("What each product gives")]
    public int coins1Amount;
    public int coins2Amount;
    public int coins3Amount;
    public int coins4Amount;
    public int gems1Amount;
    public int gems2Amount;
    public int gems3Amount;
    public int resourceCoins;
    public int resourceGems;

    [Header("Buttons")]
    [SerializeField] private IAPButton coins1Button;
    [SerializeField] private IAPButton coins2Button;
    [SerializeField] private IAPButton coins3Button;
    [SerializeField] private IAPButton coins4Button;
    [SerializeField] private IAPButton gems1Button;
    [SerializeField] private IAPButton gems2Button;
    [SerializeField] private IAPButton gems3Button;
    [SerializeField] private IAPButton resourcePackButton;
    [SerializeField] private IAPButton resourceSalePackButton;

    /// <summary>
    /// Gives every product what it grants when bought and fills the panel's buttons. The amounts
    /// are read when the purchase completes.
    /// </summary>
    public void SetupIAPs()
    {
        coins1.onPurchase = () => SaveData.Money += coins1Amount;
        coins2.onPurchase = () => SaveData.Money += coins2Amount;
        coins3.onPurchase = () => SaveData.Money += coins3Amount;
        coins4.onPurchase = () => SaveData.Money += coins4Amount;
        gems1.onPurchase = () => SaveData.Gems += gems1Amount;
        gems2.onPurchase = () => SaveData.Gems += gems2Amount;
        gems3.onPurchase = () => SaveData.Gems += gems3Amount;
        resourcePack.onPurchase = () => GiveResources(resourceCoins, resourceGems);
        resourceSalePack.onPurchase = () => GiveResources(resourceCoins * 2, resourceGems * 2);

        SetButton(coins1Button, coins1, coins1Amount.ToString("N0") + " COINS!", "", "");
        SetButton(coins2Button, coins2, coins2Amount.ToString("N0") + " COINS!", "", "");
        SetButton(coins3Button, coins3, coins3Amount.ToString("N0") + " COINS!", "", "");
        SetButton(coins4Button, coins4, coins4Amount.ToString("N0") + " COINS!", "", "");
        SetButton(gems1Button, gems1, gems1Amount.ToString("N0") + " GEMS!", "", "");
        SetButton(gems2Button, gems2, gems2Amount.ToString("N0") + " GEMS!", "", "");
        SetButton(gems3Button, gems3, gems3Amount.ToString("N0") + " GEMS!", "", "");
        SetButton(resourcePackButton, resourcePack,
            resourceCoins.ToString("N0") + " COINS!",
            resourceGems.ToString("N0") + " GEMS!",
            "GOLDEN EGG!");
        SetButton(resourceSalePackButton, resourceSalePack,
            (resourceCoins * 2).ToString("N0") + " COINS!",
            (resourceGems * 2).ToString("N0") + " GEMS!",
            "GOLDEN EGG!");
    }

    private void GiveResources(int coins, int gems)
    {
        SaveData.Money += coins;
        SaveData.Gems += gems;
        SaveData.GoldenEggs += 1;
    }

    private void SetButton(IAPButton button, PluginInterface.AVIAP iap, string line1, string line2, string line3)
    {
        if (button != null)
        {
            button.SetIAP(iap, line1, line2, line3);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
