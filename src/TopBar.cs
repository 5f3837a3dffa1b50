/*
 * Shows the player's coins, gems and level in a top bar, sends both purchase buttons to the IAP
 * screen, and lets other code enable or disable its back button.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618
public class TopBar : MonoBehaviour
{
    [Header("Energy")]
    [SerializeField]
    Text energyText;

    [Header("Coins")]
    [SerializeField]
    Text coinText;

    [Header("Gems")]
    [SerializeField]
    Text gemText;

    [SerializeField]
    EnergyRefiller energyRefiller;

    [Header("Back button")]
    [SerializeField]
    Button backButton;

    [SerializeField]
    Text playerLevelText;

    void Update()
    {
        // Coins and gems are re-read from SaveData every frame, so no change event is needed for
        // them; "N0" adds group separators and no decimals, for example 12345 becomes "12,345" in
        // an English culture.
        coinText.text = SaveData.Money.ToString("N0");
        gemText.text = (SaveData.Gems).ToString("N0");
    }

    private void OnEnable()
    {
        playerLevelText.text = "LV" + SaveData.PlayerLevel.ToString();
    }

    private void Awake()
    {
        // OnEnable doubles as the level-change handler, so the level label refreshes both on
        // enable and whenever the level changes; OnDestroy removes it so the static event keeps no
        // destroyed bar.
        SaveData.PlayerLevelChanged += OnEnable;
    }

    private void OnDestroy()
    {
        SaveData.PlayerLevelChanged -= OnEnable;
    }

    public void MoreCoinsPress()
    {
        MenuManager.Instance.ShowIAPScreen();
    }

    public void MoreGemsPressed()
    {
        MenuManager.Instance.ShowIAPScreen();
    }

    internal void EnableBackButton(bool canPressBack)
    {
        backButton.interactable = canPressBack;
    }
}
#pragma warning restore 0618
