/*
 * Shows a tournament's coin, egg and gem rewards. Each icon is active only when its reward is
 * above zero, and each text gets the amount formatted with "N0" group separators.
 */
using UnityEngine;
using TMPro;

public class PrizeSlot : MonoBehaviour
{
    [SerializeField]
    private GameObject egg;
    [SerializeField]
    private GameObject coin;
    [SerializeField]
    private GameObject gem;
    [SerializeField]
    private TextMeshProUGUI eggText;
    [SerializeField]
    private TextMeshProUGUI coinText;
    [SerializeField]
    private TextMeshProUGUI gemText;

    public void SetTournament(Tournaments.Tournament tournament)
    {
        coin.SetActive(tournament.CoinReward > 0);
        egg.SetActive(tournament.EggReward > 0);
        gem.SetActive(tournament.GemReward > 0);
        // Texts are set even for hidden rewards; for example, a CoinReward of 1500 reads 1,500 in
        // the current culture.
        coinText.text = tournament.CoinReward.ToString("N0");
        eggText.text = tournament.EggReward.ToString("N0");
        gemText.text = tournament.GemReward.ToString("N0");
    }
}
