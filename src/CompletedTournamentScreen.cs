/*
 * Shows the reward box at the end of a tournament and credits its coins, eggs and gems to SaveData
 * once per showing. A fresh reward renderer is created each time the object is enabled and
 * destroyed when it is disabled. MyEnable reads its text, so it relies on OnEnable having created
 * that renderer first.
 */
using static Tournaments;
using UnityEngine;
using UnityEngine.UI;

public class CompletedTournamentScreen : Menu
{
    private Tournament tournament;

    [SerializeField]
    private LevelUpRewardRenderer levelUpRewardRendererPrefab;
    private LevelUpRewardRenderer levelUpRewardRenderer;

    [SerializeField]
    private GameObject continueBtn;

    [SerializeField]
    private TMPro.TextMeshProUGUI claimPrize;

    private bool openedBox;
    
    public void SetTournament(Tournament tournament)
    {
        this.tournament = tournament;
    }

    public override void MyEnable()
    {
        base.MyEnable();
        // Resetting the flag and hiding Continue makes the player open the box again before
        // leaving.
        openedBox = false;
        continueBtn.SetActive(false);
        claimPrize.text = levelUpRewardRenderer.topText;
    }

    public void OpenBox()
    {
        // The guard stops repeated clicks from adding the rewards more than once.
        if (!openedBox)
        {
            continueBtn.SetActive(true);
            openedBox = true;
            SaveData.Money += tournament.CoinReward;
            SaveData.FreeEggs += tournament.EggReward;
            SaveData.Gems += tournament.GemReward;
            // RandomItemReward is passed only to the renderer; it is not added to SaveData here.
            levelUpRewardRenderer.OpenBox(tournament.CoinReward, tournament.EggReward, tournament.GemReward, tournament.RandomItemReward);
            claimPrize.text = levelUpRewardRenderer.topText;
        }
    }

    public void ContinueClicked()
    {
        SaveData.AskToRateNext = true;
        // When free eggs are left, the monster menu is shown before the map screen.
        if (SaveData.FreeEggs > 0)
        {
            MenuManager.Instance.ShowMonsterMenu(true);
        }
        MenuManager.Instance.ShowMapScreen(tournament, true);
    }

    public void OnEnable()
    {
        levelUpRewardRenderer = Instantiate(levelUpRewardRendererPrefab);
    }

    private void OnDisable()
    {
        if (levelUpRewardRenderer != null)
        {
            Destroy(levelUpRewardRenderer.gameObject);
        }
    }
}
