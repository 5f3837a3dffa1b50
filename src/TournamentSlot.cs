/*
 * Fills one tournament round's row in a list: enemy level, name, reward, cost, portrait and a type
 * badge. It styles the play button by comparing the row's index with the tournament's Progress:
 * rows past it are locked, the row equal to it is current, and rows below it are cleared.
 * SetBlocker lifts the button onto a cover object, and RemoveBlocker puts it back.
 * PlayButtonPressed uses the tournament and index stored by SetRoundInfo to open either a battle
 * or character selection. AD sends message code "100" through MiliPay.
 */
using UnityEngine;
using UnityEngine.UI;
using static Tournaments;

public class TournamentSlot : MonoBehaviour {

    public Text MonsterNameText;
    public Text RewardText;
    public Text RoundNumberText;
    public Text RoundCostText;

    public Image Portrait;

    public Button PlayButton;
    public Text PlayButtonText;

    [SerializeField]    private Image monsterType;
    [SerializeField]    private Image buttonImage;
    [SerializeField]    private Image repeatImage;
    [SerializeField]    private Image lockImage; 
   
    /// Colors ///
    [SerializeField]    private Sprite red;
    [SerializeField]    private Sprite blue;
    [SerializeField]    private Sprite green;
    [SerializeField]    private Sprite yellow;
    [SerializeField]    private Sprite purple;

    [SerializeField] private CanvasGroup canvasGroup;
    /// Round Bg ///
    [SerializeField] private Sprite greenBtn;
    [SerializeField] private Sprite orangeBtn;
    [SerializeField] private Sprite redBtn;

    private int roundNumber;
    private Tournament tournament;
    /// <summary>
    /// Parent of the button image before SetBlocker moved it; stays null until SetBlocker has run.
    /// </summary>
    private Transform buttonRow;
    
    public void AD()
    {
        MiliPay.Instance.u3dToJava_msg("100", null, null);
    }

    /// <summary>
    /// Call this before PlayButtonPressed, which passes on the tournament and round index stored
    /// here.
    /// </summary>
    internal void SetRoundInfo(Tournament.Round round, int roundNumber, Tournament tournament)
    {
        this.tournament = tournament;
        this.roundNumber = roundNumber;
        RoundNumberText.text = "等级 " + round.EnemyLevel;
        MonsterNameText.text = round.EnemyPrefab.CharacterName;
        RewardText.text = "奖励:" + round.XPReward + "经验值";
        Portrait.sprite = round.EnemyPrefab.Portrait;
        RoundCostText.text = round.EnergyCost.ToString("N0");
        // Only rounds up to Progress are playable. For example, with Progress 2, indices 0 to 2
        // are interactable and index 3 is not.
        PlayButton.interactable = (roundNumber <= tournament.Progress);
        // The type is read through tournament.Rounds[roundNumber], so roundNumber must be a valid
        // index there. A type without a case keeps whatever sprite was set before.
        switch(tournament.Rounds[roundNumber].EnemyPrefab.Type) {

            case Monster.MonsterType.RED:
                monsterType.sprite = red;
                
                break;
            case Monster.MonsterType.BLUE:
                monsterType.sprite = blue;
                
                break;                              

            case Monster.MonsterType.GREEN:
                monsterType.sprite = green;
                
                break;               

            case Monster.MonsterType.YELLOW:
                monsterType.sprite = yellow;
                
                break;   
                
            case Monster.MonsterType.PURPLE:
                monsterType.sprite = purple;
                
                break;   
        }
         // Reset to full opacity first, so that only the locked branch below dims the slot,
         // whatever earlier calls set.
         canvasGroup.alpha = 1f;
        // Locked rows get a red button and lock icon, the current row gets a green button with its
        // label, and cleared rows get an orange button with the repeat icon.
        if (roundNumber > tournament.Progress) {
            canvasGroup.alpha = 0.6f;
            PlayButtonText.enabled = false;
            buttonImage.sprite = redBtn;
            repeatImage.enabled = false;
            lockImage.enabled = true;
        } else if (roundNumber == tournament.Progress) {
            PlayButtonText.enabled = true;
            buttonImage.sprite = greenBtn;
            repeatImage.enabled = false;
            lockImage.enabled = false;
        } else {
            PlayButtonText.enabled = false;
            buttonImage.sprite = orangeBtn;
            repeatImage.enabled = true;
            lockImage.enabled = false;
        }
    }

    public void SetBlocker(Transform cover) {
        // Save the parent before reparenting. Passing true keeps the button at the same on-screen
        // position under the cover.
        buttonRow = buttonImage.transform.parent;
        buttonImage.transform.SetParent(cover, true);
        // RemoveBlocker only reparents, so the PulseButton added here stays on the button
        // afterwards.
        buttonImage.gameObject.AddComponent<PulseButton>();
    }

    /// <summary>
    /// Puts the button back on its row when the cover is dismissed.
    /// </summary>
    public void RemoveBlocker() {
        // Needs an earlier SetBlocker. Otherwise buttonRow is null and the button moves to the
        // scene root.
        buttonImage.transform.SetParent(buttonRow, true);
    }

    public void PlayButtonPressed() {
        AudioManager.Instance.PlayPositiveButton();

        // With 0 or 1 eggs hatched, character selection is skipped and a random unlocked monster
        // fights. From 2 upward the player picks.
        if(SaveData.EggsHatched < 2) {
            Monster randMon = MonsterPrefabs.Instance.GetRandomUnlockedMonsted();
            StartCoroutine(MenuManager.Instance.ShowBattleScreen(tournament, roundNumber, randMon));
        } else {
            MenuManager.Instance.ShowCharacterSelectScreen(tournament, roundNumber);
        }
    }
}
