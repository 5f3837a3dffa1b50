/*
 * Shows one monster's name, stats, XP, energy, type icon and four moves in one of three modes:
 * gauntlet, training or a tournament round. Each Set method creates the preview renderer if
 * needed, stores the monster and mode flags, fills the display and picks which buttons appear.
 * SmashPressed reads those flags to charge energy and start the matching battle coroutine on
 * MenuManager, or opens the refill panel when energy is short. Update keeps the energy display in
 * sync every frame, and disabling the screen destroys the preview and refreshes the monster select
 * scroll.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfoScreen : MonoBehaviour
{
    [Header("Stats Text")]
    [SerializeField] private Text monsterName;
    [SerializeField] private Text statsTxt;

    [Header("XP Bar")]
    [SerializeField] private InfoBar xpInfoBar;
    [SerializeField] private Text levelTxt;
    [SerializeField] private Text nextLevelTxt;
    [SerializeField] private Text maxLevelTxt;

    [Header("Energy Bar")]
    [SerializeField] private InfoBar energyBar;
    [SerializeField] private Text energyTxt;

    private Monster monster;
    /// <summary>
    /// Set only by SetMonsterInfo, so after a gauntlet or training call these still hold the last
    /// tournament values.
    /// </summary>
    private Tournaments.Tournament tournament;
    private int roundNumber;

    [SerializeField] private GameObject smashButton = null;
    [SerializeField] private GameObject continueBtn = null;

    [SerializeField] private Image monsterType = null;
    [SerializeField] private Sprite red = null;
    [SerializeField] private Sprite blue = null;
    [SerializeField] private Sprite green = null;
    [SerializeField] private Sprite yellow = null;
    [SerializeField] private Sprite purple = null;

    [Header("Move Slots")]
    [SerializeField] private MonsterMoveInfoPanel move1 = null;
    [SerializeField] private MonsterMoveInfoPanel move2 = null;
    [SerializeField] private MonsterMoveInfoPanel move3 = null;
    [SerializeField] private MonsterMoveInfoPanel move4 = null;

    public RectTransform closeButtonRect;

    /// <summary>
    /// Once the preview is destroyed the field compares equal to null under Unity's rules, so the
    /// next Set call builds a new one.
    /// </summary>
    private void OnDisable()
    {
        if (monsterRenderer != null)
        {
            Destroy(monsterRenderer.gameObject);
        }

        MenuManager.Instance.RefreshMonsterSelectScroll();
    }

    [SerializeField] private MonsterPreview monsterRendererPrefab = null;
    private MonsterPreview monsterRenderer;

    #region Button Functions

    /// <summary>
    /// Gauntlet mode leaves the tournament fields untouched, since GetEnergyCost and SmashPressed
    /// never read them while gauntlett is set.
    /// </summary>
    internal void SetMonsterInfoGauntlett(Monster monster)
    {
        if (monsterRenderer == null)
        {
            monsterRenderer = Instantiate<MonsterPreview>(monsterRendererPrefab);
        }
        this.monster = monster;

        gauntlett = true;
        training = false;
        monsterRenderer.SetMonster(monster);

        DisplayInformation(monster);

        smashButton.SetActive(true);
        continueBtn.SetActive(false);
        closeButton.SetActive(true);

        // The XP-up button appears only while the monster is below its max level.
        xpupBtn.SetActive(monster.Level < monster.MaxLevel);
    }

    internal void SetMonsterInfoTraining(Monster monster)
    {
        if (monsterRenderer == null)
        {
            monsterRenderer = Instantiate<MonsterPreview>(monsterRendererPrefab);
        }
        this.monster = monster;

        gauntlett = false;
        training = true;

        monsterRenderer.SetMonster(monster);

        DisplayInformation(monster);

        smashButton.SetActive(true);
        continueBtn.SetActive(false);
        closeButton.SetActive(true);

        xpupBtn.SetActive(monster.Level < monster.MaxLevel);
    }

    public void SetMonsterInfo(Monster monster, Tournaments.Tournament tournament, int roundNumber, bool showClose)
    {
        if (monsterRenderer == null)
        {
            monsterRenderer = Instantiate<MonsterPreview>(monsterRendererPrefab);
        }
        this.monster = monster;
        this.tournament = tournament;
        this.roundNumber = roundNumber;

        gauntlett = false;
        training = false;

        monsterRenderer.SetMonster(monster);
        DisplayInformation(monster);

        // Without a tournament there is no battle to start, so Continue replaces Smash.
        smashButton.SetActive(tournament != null);
        // Reads the state set on the line above, so exactly one of the two buttons is active.
        continueBtn.SetActive(!smashButton.activeSelf);
        closeButton.SetActive(showClose);

        xpupBtn.SetActive(monster.Level < monster.MaxLevel);
    }

    /// <summary>
    /// Callers set this.monster to the same object before calling, which is why the field and the
    /// parameter are mixed below.
    /// </summary>
    private void DisplayInformation(Monster myMonster)
    {
        monsterName.text = monster.CharacterName;
        statsTxt.text = myMonster.GetFormattedStats();

        levelTxt.text = myMonster.Level.ToString("N0");
        nextLevelTxt.text = (myMonster.Level + 1).ToString("N0");
        // At or past the cap only the max label shows; for example Level 10 with MaxLevel 10 hides
        // both level numbers.
        if (myMonster.Level >= myMonster.MaxLevel)
        {
            maxLevelTxt.enabled = true;
            nextLevelTxt.enabled = false;
            levelTxt.enabled = false;
        }
        else
        {
            maxLevelTxt.enabled = false;
            nextLevelTxt.enabled = true;
            levelTxt.enabled = true;
        }
        xpInfoBar.DisplayForMonsterXP(monster);
        energyBar.SetMonsterEnergy(monster);

        energyTxt.text = myMonster.EnergyRemaining + "/" + Monster.MaxEnergy;

        // There is no default case, so any other type keeps the previous sprite.
        switch (monster.Type)
        {
            case Monster.MonsterType.RED: monsterType.sprite = red; break;
            case Monster.MonsterType.BLUE: monsterType.sprite = blue; break;
            case Monster.MonsterType.GREEN: monsterType.sprite = green; break;
            case Monster.MonsterType.YELLOW: monsterType.sprite = yellow; break;
            case Monster.MonsterType.PURPLE: monsterType.sprite = purple; break;
        }

        // Moves come from the preview's instance, so SetMonster must run before
        // DisplayInformation.
        move1.SetMove(monsterRenderer.MonsterInstance.Move1);
        move2.SetMove(monsterRenderer.MonsterInstance.Move2);
        move3.SetMove(monsterRenderer.MonsterInstance.Move3);
        move4.SetMove(monsterRenderer.MonsterInstance.Move4);

    }

    /// <summary>
    /// The tournament branch needs a non-null tournament and a roundNumber inside Rounds.
    /// </summary>
    public int GetEnergyCost()
    {
        if (gauntlett)
        {
            return 5;
        }
        else if (training)
        {
            return 0;
        }
        else
        {
            return tournament.Rounds[roundNumber].EnergyCost;
        }
    }

    public void SmashPressed()
    {
        // When MenuManager.StartingBattle returns true the press is ignored.
        if (MenuManager.Instance.StartingBattle())
        {
            return;
        }

        if (gauntlett)
        {
            // With 7 energy the gauntlet run leaves 2; with 4 the refill panel opens instead and
            // nothing is charged.
            if (monster.EnergyRemaining >= 5)
            {
                monster.ConsumeEnergy(5);
                StartCoroutine(MenuManager.Instance.ShowBattleScreenGauntlett(monster));
            }
            else
            {
                RefreshEnergyPressed();
            }
        }
        else if (training)
        {
            // Training costs no energy, matching the 0 returned by GetEnergyCost.
            StartCoroutine(MenuManager.Instance.ShowBattleScreenTraining(monster));
        }
        else
        {
            // Uses the round's own cost for the check, while the charge goes through the
            // tournament overload of ConsumeEnergy.
            if (monster.EnergyRemaining >= tournament.Rounds[roundNumber].EnergyCost)
            {
                monster.ConsumeEnergy(tournament, roundNumber);
                StartCoroutine(MenuManager.Instance.ShowBattleScreen(tournament, roundNumber, monster));
            }
            else
            {
                RefreshEnergyPressed();
            }
        }
    }

    /// <summary>
    /// Runs every frame while the screen is active, so a Set call must have stored a monster before
    /// the screen is shown.
    /// </summary>
    public void Update()
    {
        energyBar.SetMonsterEnergy(monster);
        energyTxt.text = monster.EnergyRemaining + "/" + Monster.MaxEnergy;

        // Refilling is offered only when energy is below MaxEnergy.
        refreshButton.interactable = monster.EnergyRemaining < Monster.MaxEnergy;
    }

    public void RefreshEnergyPressed()
    {
        refillEnergyPanel.DisplayForMonster(monster);

        if (!SaveData.AskedToNotify)
        {
            // The flag is saved before the prompt, so the question is asked once whatever the
            // answer.
            SaveData.AskedToNotify = true;

            AVMsgBox.Show("Monster Energy Low", "Want to know when your Monster has refilled their energy?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response) =>
            {
                // Enable
                if (response == AVMsgBoxResponse.YES)
                {
                    PluginInterface.NativeInstance.RequestNotificationPermission();
                }
            }, false);
        }
    }

    #endregion

    [SerializeField] private RefillEnergyPanel refillEnergyPanel = null;
    [SerializeField] private Button refreshButton = null;
    [SerializeField] private GameObject closeButton = null;
    [SerializeField] private XPUpPanel xPUpPanel = null;
    private bool gauntlett;
    private bool training;
    public void XPUpPressed()
    {
        // Hands the panel the preview's monster instance and this screen.
        xPUpPanel.SetMonster(monsterRenderer.MonsterInstance, this);
        xPUpPanel.gameObject.SetActive(true);
    }

    internal void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hiding the screen also triggers OnDisable, which destroys the preview before any rating
    /// prompt.
    /// </summary>
    public void Close()
    {
        gameObject.SetActive(false);
        if (SaveData.AskToRateNext)
        {
            MenuManager.Instance.AskToRate();
        }
    }

    [SerializeField] private GameObject xpupBtn;

    private void OnEnable()
    {
        // Each time the screen opens, the close button is reset to its corner and a leftover XP
        // panel is hidden.
        closeButtonRect.anchoredPosition = new Vector2(-30f, -30f);
        xPUpPanel.gameObject.SetActive(false);
    }

    private static AVMsgBoxHandler cachedMsgBoxHandler;

    public IEnumerator StartXPUp(Item item)
    {
        int amount = item.GetRewardAmount();

        // Runs as a separate coroutine; it adds the XP before animating, so the level check below
        // sees the new level.
        StartCoroutine(xpInfoBar.IncreaseMonsterXP(monsterRenderer.MonsterInstance, amount, statsTxt, monsterRenderer));

        // Relies on the XP having already been added by the coroutine started above, hiding the
        // button once the max level is reached.
        xpupBtn.SetActive(monsterRenderer.MonsterInstance.Level < monsterRenderer.MonsterInstance.MaxLevel);

        // Ends after one frame, while the XP bar animation keeps running in its own coroutine.
        yield return new WaitForEndOfFrame();
    }

}
