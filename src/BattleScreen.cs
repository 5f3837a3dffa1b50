/*
 * Drives a turn-based monster battle screen in three modes, each chosen by its setup call: a
 * tournament round (SetUpBattle), an endless gauntlet of random enemies with a perk pick after
 * each win (SetUpGauntlett), and a tap-left/tap-right training minigame (SetUpTraining). The
 * CurrentTurnPhase property is the shared state: the UI handlers check it before acting, and each
 * assignment through the property refreshes which buttons can be pressed. A move or rampage enters
 * through PerformTurn, which starts ExecuteTurn. ExecuteTurn orders PlayerTurn and EnemyTurn by
 * speed, routes knockouts to the revive panel, the next gauntlet enemy or EndBattle, and then
 * picks the next phase, including first-time tutorials. The setup calls fill in the stage, the
 * monsters and the mode flags that MyEnable, MyUpdate and Update read.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BattleScreen : Menu
{
    /// <summary>
    /// Perks offered after a gauntlet enemy falls. GetNextPerks draws from every value and
    /// TriggerPerk maps each value to its effect, so a new value without a matching case there only
    /// closes the panel when picked.
    /// </summary>
    public enum GauntlettPerk { HEAL_50, HEAL_100, HEAL_200, MY_DEFENCE_UP, ENEMY_DEFENCE_DOWN, MY_ATTACK_UP, ENEMY_ATTACK_DOWN, MY_SPEED_UP, ENEMY_SPEED_DOWN, RESET_COOLDOWNS, FILL_RAMPAGE };

    /// <summary>
    /// Phases of the battle flow. PerformTurn accepts a move only in AwaitingInput,
    /// AwaitingFirstMoveTutorial and RampageTutorial and ignores it in every other phase, while a
    /// coroutine does its work.
    /// </summary>
    public enum TurnPhase { Intro, AwaitingFirstMoveTutorial,AwaitingSecondMoveTutorial,
        AwaitingInput, RampageTutorial, MyAttack, EnemyAttack, BattleOver, WaitOnRevive, WaitForItem,
        PotionTutorial, GauntlettNewEnemy, GauntlettOver, GauntlettPerkPick
    }

    /// <summary>
    /// Training score label, rewritten from the stage's TimberController score on setup and after
    /// every hit.
    /// </summary>
    [SerializeField] private Text timberScore;
    [SerializeField]private GameObject trainingUI;

    /// <summary>
    /// Stage instance created by whichever setup method ran. It supplies the monster holders and
    /// the camera controller, and in training the TimberController.
    /// </summary>
    private BattleStage battleStage;

    [SerializeField] private GameObject rootObject;

    /// <summary>
    /// Replaced in each setup method by an instance parented to the stage's holder; ClearBattle
    /// destroys it.
    /// </summary>
    [SerializeField] private Monster myMonster;
    /// <summary>
    /// Set by SetUpBattle or SpawnNextGauntlettMonster; training spawns no enemy and leaves it as
    /// it was.
    /// </summary>
    [SerializeField] private Monster enemyMonster;

    public HealthBar MyHealthBar;
    public HealthBar EnemyHealthBar;

    [SerializeField] StatusEffectManager statusEffecManagerPrefab;

    [SerializeField] AttackEffectManager attackEffecManagerPrefab;

    [SerializeField] RampageBar rampagebar;

    [SerializeField] private PauseScreen pauseScreen;

    /// <summary>
    /// Backing field for CurrentTurnPhase. Assign through the property so the buttons follow the
    /// phase.
    /// </summary>
    private TurnPhase currentTurnPhase;

    /// <summary>
    /// Move buttons that UpdateButtons toggles together; itemButton and basicAttackButton are
    /// handled on their own.
    /// </summary>
    [SerializeField] private Button[] buttons;
    [SerializeField] private MoveButton moveButton1;
    [SerializeField] private MoveButton moveButton2;
    [SerializeField] private MoveButton moveButton3;
    [SerializeField] private MoveButton moveButton4;
    [SerializeField] private Button itemButton;
    [SerializeField] private Button secondMoveButton;

    /// <summary>
    /// Tournament and round of the current tournament battle. SetUpBattle reads the enemy prefab
    /// from tournament.Rounds[roundNumber], and EndBattle hands both to the end screen.
    /// </summary>
    private Tournaments.Tournament tournament;
    private int roundNumber;

    public TurnPhase CurrentTurnPhase
    {
        get
        {
            return currentTurnPhase;
        }

        // Each phase change through here reapplies button interactability. Setting MyAttack at the
        // start of a turn therefore disables the buttons before the turn's coroutine runs.
        set
        {
            currentTurnPhase = value;
            UpdateButtons();
        }
    }

    [SerializeField] private CanvasGroup criticalHitText;
    [SerializeField] private CanvasGroup missText;
    [SerializeField] private ItemPanel itemPanel;
    [SerializeField] private RevivePanel revivePanel;
    [SerializeField] private BattleLog battleLog;

    private bool dismissedRevive;
    [SerializeField] private BattleIntro battleIntro;

    [Header("First Move Tutorial")]
    [SerializeField] private GameObject firstMoveTutorial;
    [SerializeField] private Button basicAttackButton;

    [Header("First Damage Tutorial")]
    [SerializeField] private GameObject firstDamageTutorial;

    [Header("Second Move Tutorial")]
    [SerializeField] private GameObject secondMoveTutorial;
    [SerializeField] private MoveInfoPanel moveInfoPanel;

    [Header("Potion Tutorial")]
    [SerializeField] private GameObject potionTutorial;

    [Header("Potion Tutorial")]
    [SerializeField] private GameObject rampageTutorial;

    [Header("Debug Info")]
    [SerializeField] private Text myMonsterStats;
    [SerializeField] private Text enemyMonsterStats;

    [SerializeField] GameObject battleUI;

    /// <summary>
    /// Guards the end of training. MyUpdate sets it once health reaches zero, so EndBattle starts
    /// only once, and Update stops reading clicks after that. MyEnable clears it.
    /// </summary>
    private bool ended;

    /// <summary>
    /// Gauntlet enemy prefabs in the order they were drawn, one per spawn, for the gauntlet end
    /// screen. SetUpGauntlett clears it.
    /// </summary>
    List<Monster> enemies = new List<Monster>();

    [SerializeField] private GameObject TutorialOne;

    /// <summary>
    /// Prefab the player's monster was instantiated from; the end screens receive it along with the
    /// live instance.
    /// </summary>
    private Monster monsterPrefab;

    [Header("Gauntlett")]
    [SerializeField] private BattleStage gauntlettStagePrefab;

    [SerializeField] private GauntlettPerkPanel gauntlettPerkPanel;

    /// <summary>
    /// Level for the next gauntlet spawn. SpawnNextGauntlettMonster uses it and then adds one, so
    /// right after the first enemy (level 1) spawns it already reads 2.
    /// </summary>
    private int gauntlettLevel = 1;

    [SerializeField] private GameObject gauntletInfo;


    /// <summary>
    /// Perks
    /// </summary>
    /// 
    [SerializeField] private StatusEffect statusEffectSpeedUp;
    /// <summary>
    /// Status effects applied by the stat perks in TriggerPerk. The up effects go on the player's
    /// monster and the down effects on the enemy.
    /// </summary>
    [SerializeField] private StatusEffect statusEffectDefenceUp;
    [SerializeField] private StatusEffect statusEffectAttackUp;
    [SerializeField] private StatusEffect statusEffectSpeedDown;
    [SerializeField] private StatusEffect statusEffectDefenceDown;
    [SerializeField] private StatusEffect statusEffectAttackDown;

    /// <summary>
    /// True only in gauntlet mode. It decides whether a fallen enemy leads to the next spawn and a
    /// perk pick, or to EndBattle.
    /// </summary>
    private bool gauntlett;

    /// <summary>
    /// Draws three different perks. The list starts with all eleven values and each pick removes
    /// its entry, so a perk can't repeat. Example: a first index of 4 takes ENEMY_DEFENCE_DOWN, the
    /// list drops to ten, and the next Random.Range(0, 10) chooses among the rest. Needs at least
    /// three enum values, since each draw shrinks the list.
    /// </summary>
    public BattleScreen.GauntlettPerk[] GetNextPerks()
    {
        List<BattleScreen.GauntlettPerk> possiblePerks = new List<BattleScreen.GauntlettPerk>();
        foreach (var perk in Enum.GetValues(typeof(BattleScreen.GauntlettPerk)))
        {
            possiblePerks.Add((BattleScreen.GauntlettPerk)perk);
        }
        BattleScreen.GauntlettPerk[] nextperks = new BattleScreen.GauntlettPerk[3];

        for (int i = 0; i < nextperks.Length; i++)
        {
            int index = UnityEngine.Random.Range(0, possiblePerks.Count);

            nextperks[i] = possiblePerks[index];
            possiblePerks.RemoveAt(index);
        }
        return nextperks;
    }

    [Header("Training")]
    [SerializeField] private BattleStage trainingStage;
    /// <summary>
    /// True only after SetUpTraining; it switches MyEnable, MyUpdate and Update to the training
    /// minigame.
    /// </summary>
    private bool training;
    [SerializeField] private Image trainingTimerBar;

    void Start()
    {
        // Lets the second-move tutorial finish when the player opens a move's info panel; see
        // MoveInfoDisplayed.
        this.moveInfoPanel.Displayed += this.MoveInfoDisplayed;
    }

    /// <summary>
    /// Resets the per-battle UI each time the screen is shown. It hides the tutorial overlays, the
    /// hit and miss text, and the revive and perk panels. It also sets Intro, which disables all
    /// buttons until PlayBattleIntro moves on two seconds later. Training skips the intro and shows
    /// the first training hint only while SaveData.TrainingComplete is unset.
    /// </summary>
    public override void MyEnable()
    {
        this.ended = false;
        base.MyEnable();

        if (!training)
        {
            battleIntro.PlayIntro(myMonster, enemyMonster);

            battleUI.SetActive(true);
            trainingUI.SetActive(false);
        }
        else
        {
            battleUI.SetActive(false);
            trainingUI.SetActive(true);

            if (SaveData.TrainingComplete)
            {
                TutorialOne.SetActive(false);
            }
            else
            {
                TutorialOne.SetActive(true);
            }
        }

        this.firstMoveTutorial.SetActive(false);
        this.firstDamageTutorial.SetActive(false);
        this.secondMoveTutorial.SetActive(false);
        this.potionTutorial.SetActive(false);
        this.rampageTutorial.SetActive(false);
        this.CurrentTurnPhase = TurnPhase.Intro;

        if (!training)
        {
            this.StartCoroutine(this.PlayBattleIntro());
        }

        this.criticalHitText.gameObject.SetActive(false);
        this.missText.gameObject.SetActive(false);
        this.revivePanel.gameObject.SetActive(false);

        // The log is cleared, and it is shown or hidden per the saved preference each time the
        // screen opens.
        this.battleLog.gameObject.SetActive(SaveData.ShowBattleLog);
        this.battleLog.ClearLog();

        if (!training)
        {
            battleIntro.PlayIntro(myMonster, enemyMonster);
        }

        gauntlettPerkPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys whatever stage and monsters exist; the null checks let it run before any battle has
    /// been set up.
    /// </summary>
    public void ClearBattle()
    {
        if (battleStage != null)
        {
            Destroy(battleStage.gameObject);
        }
        if (myMonster != null)
        {
            Destroy(myMonster.gameObject);
        }
        if (enemyMonster != null)
        {
            Destroy(enemyMonster.gameObject);
            enemyMonster = null;
        }
    }

    /// <summary>
    /// Builds a tournament battle: stage, player instance and the round's AI enemy. The order
    /// matters. The stage must exist before the monsters are parented to its holders, and
    /// LinkUIToMonsters needs both monsters and the stage.
    /// </summary>
    public void SetUpBattle(Tournaments.Tournament tournament, int roundNumber, Monster monster)
    {
        training = false;
        pauseScreen.gameObject.SetActive(false);
        pauseScreen.SetTournament(tournament);
        this.monsterPrefab = monster;
        gauntlett = false;

        this.battleStage = Instantiate(tournament.battleStagePrefab);
        this.battleStage.SetBattlePosition(tournament.BattlePosition);
        // Subscribed per stage instance; each setup creates a new stage and adds this handler to
        // its camera holder.
        battleStage.GameCameraHolder.CameraMoved += CameraMoved;

        this.tournament = tournament;
        this.roundNumber = roundNumber;
        this.myMonster = Instantiate(monster, this.battleStage.MyMonsterHolder.transform, false);
        this.enemyMonster = Instantiate(tournament.Rounds[roundNumber].EnemyPrefab, this.battleStage.EnemyMonsterHolder.transform, false);
        this.enemyMonster.IsEnemy = true;
        enemyMonster.InstantiateMaterials();
        enemyMonster.SetAIControlled(tournament.Rounds[roundNumber]);

        this.LinkUIToMonsters();

        if (BattleLog.Instance != null)
        {
            BattleLog.Instance.ClearLog();
            BattleLog.Instance.SetNextLine("战斗开始");
        }
        revivePanel.ResetValues();
    }

    /// <summary>
    /// Hides the whole battle UI during the four close-up camera positions and restores it for any
    /// other position.
    /// </summary>
    void CameraMoved(GameCameraController.CameraPosition position)
    {
        UnityEngine.Debug.Log("Camera Moved");
        if (position == GameCameraController.CameraPosition.ENEMY_MONSTER_CAMERA || 
            position == GameCameraController.CameraPosition.PLAYER_MONSTER_CAMERA ||
            position == GameCameraController.CameraPosition.ENEMY_MONSTER_FRONT || position == GameCameraController.CameraPosition.PLAYER_MONSTER_FRONT) {
            rootObject.SetActive(false);
        }
        else
        {
            rootObject.SetActive(true);
        }
    }

    /// <summary>
    /// Wires both monsters to each other, to the stage, the camera and the UI. It runs again for
    /// every gauntlet enemy, so each step here must cope with being repeated on the same player
    /// monster.
    /// </summary>
    private void LinkUIToMonsters()
    {
        myMonster.SetCameraController(battleStage.GameCameraHolder);
        enemyMonster.SetCameraController(battleStage.GameCameraHolder);

        this.MyHealthBar.SetMonster(this.myMonster, this.enemyMonster);
        this.EnemyHealthBar.SetMonster(this.enemyMonster, this.myMonster);

        this.moveButton1.SetMove(this.myMonster.Move1);
        this.moveButton2.SetMove(this.myMonster.Move2);
        this.moveButton3.SetMove(this.myMonster.Move3);
        this.moveButton4.SetMove(this.myMonster.Move4);

        this.rampagebar.SetMonster(this.myMonster);

        // Clearing the delegates first stops handlers from stacking when the gauntlet relinks the
        // same player monster for each new enemy. Enemy monsters are new instances, so they start
        // empty.
        this.myMonster.CriticalHitLanded = null;
        this.myMonster.MoveMissed = null;

        this.myMonster.CriticalHitLanded += this.CriticalHitLanded;
        this.enemyMonster.CriticalHitLanded += this.CriticalHitLanded;

        this.myMonster.MoveMissed += this.MoveMissed;
        this.enemyMonster.MoveMissed += this.MoveMissed;

        this.myMonster.SetEnemy(this.enemyMonster);
        this.enemyMonster.SetEnemy(this.myMonster);

        this.myMonster.SetArena(this.battleStage);
        this.enemyMonster.SetArena(this.battleStage);

        // The item panel receives the new pair and starts hidden.
        this.itemPanel.SetUp(this.myMonster, this.enemyMonster, this);
        this.itemPanel.gameObject.SetActive(false);

        this.myMonster.SetStatusEffectController(this.statusEffecManagerPrefab);
        this.enemyMonster.SetStatusEffectController(this.statusEffecManagerPrefab);

        this.myMonster.SetAttackEffectController(this.attackEffecManagerPrefab);
        this.enemyMonster.SetAttackEffectController(this.attackEffecManagerPrefab);

        this.dismissedRevive = false;
    }
    /// <summary>
    /// Starts the item sequence. When the chosen item is the shop's potion prefab, it also marks
    /// the potion tutorial done.
    /// </summary>
    public void UseItem(Item item)
    {
        this.StartCoroutine(this.ItemCoroutine(item));

        if (item == MenuManager.Instance.ItemShopScreen.PotionPrefab)
        {
            TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.POTION);
        }
    }

    /// <summary>
    /// Player item use. WaitForItem blocks input, the item's own action is awaited, and one is
    /// spent. Each listed effect then plays in turn, own effects before enemy ones. It ends in
    /// AwaitingInput, so using an item never starts an enemy turn here.
    /// </summary>
    private IEnumerator ItemCoroutine(Item item)
    {
        this.CurrentTurnPhase = TurnPhase.WaitForItem;
        MenuManager.Instance.HideTop();
        this.itemPanel.gameObject.SetActive(false);
        yield return this.StartCoroutine(item.DoAction(this.myMonster, this.enemyMonster));
        item.ConsumeOne();

        BattleLog.Instance.SetNextLine(this.myMonster.CharacterName + " 使用了 " + item.DisplayName);
        if (item.EffectOnMe.Length > 0)
        {
            foreach (StatusEffectManager.StatusEffects effect in item.EffectOnMe)
            {
                yield return this.StartCoroutine(this.myMonster.StatusEffectmanager.PlayStatusEffect(effect, this.myMonster.monsterMaterial));
            }
        }
        if (item.EffectOnEnemy.Length > 0)
        {
            foreach (StatusEffectManager.StatusEffects effect in item.EffectOnEnemy)
            {
                yield return this.StartCoroutine(this.enemyMonster.StatusEffectmanager.PlayStatusEffect(effect, this.enemyMonster.monsterMaterial));
            }
        }
        this.CurrentTurnPhase = TurnPhase.AwaitingInput;
        yield break;
    }

    /// <summary>
    /// Like ItemCoroutine, DoAction runs as a coroutine, but no item is consumed here. The caller is
    /// the enemy AI turn, which restores the phase.
    /// </summary>
    public IEnumerator EnemyItemUse(Item item)
    {
        this.CurrentTurnPhase = TurnPhase.WaitForItem;
        MenuManager.Instance.HideTop();
        this.itemPanel.gameObject.SetActive(false);
        yield return this.StartCoroutine(item.DoAction(this.enemyMonster, this.myMonster));
        BattleLog.Instance.SetNextLine(this.enemyMonster.CharacterName + " 使用了 " + item.DisplayName);

        // Roles are swapped: EffectOnMe plays on the enemy monster and EffectOnEnemy on the
        // player's.
        if (item.EffectOnMe.Length > 0)
        {
            foreach (StatusEffectManager.StatusEffects effect in item.EffectOnMe)
            {
                yield return this.StartCoroutine(this.enemyMonster.StatusEffectmanager.PlayStatusEffect(effect, this.enemyMonster.monsterMaterial));
            }
        }
        if (item.EffectOnEnemy.Length > 0)
        {
            foreach (StatusEffectManager.StatusEffects effect in item.EffectOnEnemy)
            {
                yield return this.StartCoroutine(this.myMonster.StatusEffectmanager.PlayStatusEffect(effect, this.myMonster.monsterMaterial));
            }
        }

        yield break;
    }

    /// <summary>
    /// The phase is read before toggling so the panel knows whether it opened for the potion
    /// tutorial; opening the panel also hides the tutorial prompt.
    /// </summary>
    public void ToggleItemPanel()
    {
        bool potionTut = this.CurrentTurnPhase == TurnPhase.PotionTutorial;
        this.itemPanel.gameObject.SetActive(!this.itemPanel.gameObject.activeSelf);
        if (this.itemPanel.gameObject.activeSelf)
        {
            MenuManager.Instance.ShowTop();
            this.itemPanel.UpdateInfo(this.myMonster, this.enemyMonster, this, potionTut);
            this.potionTutorial.SetActive(false);
        }
        else
        {
            MenuManager.Instance.HideTop();
        }
    }

    /// <summary>
    /// Logs the critical hit and starts its on-screen flash; the same handler serves both monsters.
    /// </summary>
    private void CriticalHitLanded()
    {
        BattleLog.Instance.SetNextLine("暴击!");
        this.StartCoroutine(this.ShowCriticalHit());
    }

    private void MoveMissed()
    {
        this.StartCoroutine(this.ShowMiss());
    }

    /// <summary>
    /// Shows the critical-hit text at full opacity for half a second, then fades it. Time grows by
    /// twice the frame time, so the fade lasts about 0.5 s, around 30 frames at 60 fps. It is
    /// clamped at 1, so the last frame sets alpha to exactly 0 before the text is hidden.
    /// </summary>
    private IEnumerator ShowCriticalHit()
    {
        this.criticalHitText.gameObject.SetActive(true);
        this.criticalHitText.alpha = 1f;
        yield return new WaitForSeconds(0.5f);

        float time = 0f;
        while (time < 1)
        {
            time += Time.deltaTime * 2f;

            if (time > 1)
            {
                time = 1;
            }

            this.criticalHitText.alpha = 1 - time;
            yield return new WaitForEndOfFrame();
        }
        this.criticalHitText.gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Same timing as ShowCriticalHit, applied to the miss text.
    /// </summary>
    private IEnumerator ShowMiss()
    {
        this.missText.gameObject.SetActive(true);
        this.missText.alpha = 1f;
        yield return new WaitForSeconds(0.5f);

        float time = 0f;
        while (time < 1)
        {
            time += Time.deltaTime * 2f;

            if (time > 1)
            {
                time = 1;
            }

            this.missText.alpha = 1 - time;
            yield return new WaitForEndOfFrame();
        }
        this.missText.gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Two seconds after the screen opens, either starts the first-move tutorial or hands control
    /// to the player. The tutorial pulses the first move button, and UpdateButtons then allows only
    /// the basic attack.
    /// </summary>
    private IEnumerator PlayBattleIntro()
    {
        yield return new WaitForSeconds(2);

        if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.FIRST_MOVE))
        {
            this.firstMoveTutorial.SetActive(true);
            this.moveButton1.gameObject.AddComponent<PulseButton>();
            this.CurrentTurnPhase = TurnPhase.AwaitingFirstMoveTutorial;
        }
        else
        {
            this.CurrentTurnPhase = TurnPhase.AwaitingInput;
        }
    }

    /// <summary>
    /// Outside training, refreshes the debug stat texts every update. In training the only end
    /// condition checked here is the player's health reaching zero, and the ended flag keeps
    /// EndBattle from starting again on later updates.
    /// </summary>
    public override void MyUpdate()
    {
        if (!training)
        {
            this.myMonsterStats.text = this.myMonster.GetFormattedStats();
            this.enemyMonsterStats.text = this.enemyMonster.GetFormattedStats();
        }
        else if (this.myMonster.CurrentHealth <= 0 && !ended)
        {
            ended = true;
            this.StartCoroutine(this.EndBattle());
        }
    }

    /// <summary>
    /// Starts a gauntlet run. It counts an achievement play, builds the gauntlet stage at a random
    /// position, and resets the level to 1 and the enemy list. It then spawns the first enemy,
    /// which also links the UI. The info panel shows only on the first run, as recorded in
    /// SaveData.
    /// </summary>
    internal void SetUpGauntlett(Monster monster)
    {
        training = false;
        AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.PlayGauntlet, 1);

        pauseScreen.SetForGauntlett();
        this.pauseScreen.gameObject.SetActive(false);

        this.gauntlett = true;

        this.battleStage = Instantiate(gauntlettStagePrefab);
        this.battleStage.SetRandomBattlePosition();
        battleStage.GameCameraHolder.CameraMoved += CameraMoved;

        this.enemies.Clear();
        this.gauntlettLevel = 1;

        this.monsterPrefab = monster;
        this.myMonster = Instantiate(monster, this.battleStage.MyMonsterHolder.transform, false);

        SpawnNextGauntlettMonster();
        revivePanel.ResetValues();

        this.battleLog.ClearLog();
        battleLog.SetNextLine("战斗开始");

        if (!SaveData.ShowGauntlettFirst)
        {
            SaveData.ShowGauntlettFirst = true;
            gauntletInfo.SetActive(true);
        }
    }

    /// <summary>
    /// Replaces the current enemy with a random one for gauntlettLevel, records its prefab, relinks
    /// the UI and raises the level. Only the enemy instance is replaced; the player's instance
    /// carries over between enemies.
    /// </summary>
    private void SpawnNextGauntlettMonster()
    {
        if (enemyMonster != null)
        {
            Destroy(enemyMonster.gameObject);
        }

        Monster next = MonsterPrefabs.Instance.GetRandomGauntlettMonster(gauntlettLevel);
        enemies.Add(next);
        this.enemyMonster = Instantiate(next, this.battleStage.EnemyMonsterHolder.transform, false);
        this.enemyMonster.IsEnemy = true;
        enemyMonster.InstantiateMaterials();
        enemyMonster.SetAIControlled(gauntlettLevel);

        LinkUIToMonsters();
        gauntlettLevel++;
    }

    /// <summary>
    /// Offers three fresh perks. The run stays in GauntlettPerkPick until TriggerPerk changes the
    /// phase.
    /// </summary>
    private void ShowGauntlettPerkPick()
    {
        this.gauntlettPerkPanel.gameObject.SetActive(true);
        gauntlettPerkPanel.SetPerks(GetNextPerks());
    }

    /// <summary>
    /// Applies the chosen perk to the current pair. Enemy-side perks therefore land on the enemy
    /// spawned just before the pick. Status effects start as coroutines and are not awaited.
    /// Example: RESET_COOLDOWNS sets CoolDownLeft to 0 on all four moves.
    /// </summary>
    public void TriggerPerk(GauntlettPerk perk)
    {
        switch (perk)
        {
            case GauntlettPerk.HEAL_50:
                myMonster.Heal(50);
                break;
            case GauntlettPerk.HEAL_100:
                myMonster.Heal(100);
                break;
            case GauntlettPerk.HEAL_200:
                myMonster.Heal(200);
                break;
            case GauntlettPerk.MY_DEFENCE_UP:
                this.StartCoroutine(myMonster.AddStatusEffect(statusEffectDefenceUp));
                break;
            case GauntlettPerk.ENEMY_DEFENCE_DOWN:
                this.StartCoroutine(enemyMonster.AddStatusEffect(statusEffectDefenceDown));
                break;
            case GauntlettPerk.MY_ATTACK_UP:
                this.StartCoroutine(myMonster.AddStatusEffect(statusEffectAttackUp));
                break;
            case GauntlettPerk.ENEMY_ATTACK_DOWN:
                this.StartCoroutine(enemyMonster.AddStatusEffect(statusEffectAttackDown));
                break;
            case GauntlettPerk.MY_SPEED_UP:
                this.StartCoroutine(myMonster.AddStatusEffect(statusEffectSpeedUp));
                break;
            case GauntlettPerk.ENEMY_SPEED_DOWN:
                this.StartCoroutine(enemyMonster.AddStatusEffect(statusEffectSpeedDown));
                break;
            case GauntlettPerk.RESET_COOLDOWNS:
                myMonster.Move1.CoolDownLeft = 0;
                myMonster.Move2.CoolDownLeft = 0;
                myMonster.Move3.CoolDownLeft = 0;
                myMonster.Move4.CoolDownLeft = 0;
                break;
            case GauntlettPerk.FILL_RAMPAGE:
                myMonster.FillRampage(1);
                break;
        }
        // This writes the field rather than the property, which is what ends the waiting loops in
        // ExecuteTurn and StartRevive. Both then set the phase through the property, and that
        // refreshes the buttons.
        this.currentTurnPhase = TurnPhase.AwaitingInput;
        gauntlettPerkPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets up training. No enemy is spawned and LinkUIToMonsters is not called. The training
    /// stage's TimberController drives the game, and the timer bar starts full.
    /// </summary>
    internal void SetUpTraining(Monster monster)
    {
        UnityEngine.Debug.Log("SETUP TRAIN");
        pauseScreen.SetForGauntlett();
        this.pauseScreen.gameObject.SetActive(false);
        this.gauntlett = false;
        this.training = true;
        this.battleStage = Instantiate(trainingStage);
        this.battleStage.SetTrainingPosition(0);
        battleStage.GameCameraHolder.CameraMoved += CameraMoved;
        timberScore.text = "Score: " + battleStage.TimberController.Score;
        this.monsterPrefab = monster;
        this.myMonster = Instantiate(monster, this.battleStage.MyMonsterHolder.transform, false);
        revivePanel.ResetValues();
        this.battleLog.ClearLog();
        battleLog.SetNextLine("训练开始");
        battleLog.gameObject.SetActive(false);
        trainingTimerBar.fillAmount = 1;
    }

    /// <summary>
    /// Training only. The TimberController advances every frame, even after the end, but clicks are
    /// read only until ended. A click right of the middle places the monster at z 5, facing
    /// forward, and calls HitRight. A click left of it places the monster at z 0, turned 180
    /// degrees, and calls HitLeft. Example: on a screen 1080 wide the split is at x 540, and a
    /// click exactly there does neither.
    /// </summary>
    void Update()
    {
        if (training)
        {
            battleStage.TimberController.OnUpdate(myMonster);
        }

        if (training && !ended)
        {
            // Hides the first training hint once the controller has left its tutorial state.
            if (!battleStage.TimberController.tutorial && TutorialOne.activeInHierarchy)
            {
                TutorialOne.SetActive(false);
            }

            trainingTimerBar.fillAmount = battleStage.TimberController.GetTimeLeft();
            if (Input.GetMouseButtonDown(0))
            {
                if (Input.mousePosition.x > Screen.width / 2)
                {
                    this.myMonster.ForceAnim(myMonster.Move1);
                    battleStage.MyMonsterHolder.transform.localPosition = new Vector3(0, 0, 5);
                    battleStage.MyMonsterHolder.transform.localRotation = Quaternion.identity;
                    battleStage.TimberController.HitRight(myMonster);
                    timberScore.text = "Score: " + battleStage.TimberController.Score;
                }
                if (Input.mousePosition.x < Screen.width / 2)
                {
                    this.myMonster.ForceAnim(myMonster.Move1);
                    battleStage.MyMonsterHolder.transform.localPosition = new Vector3(0, 0, 0);
                    battleStage.MyMonsterHolder.transform.localRotation = Quaternion.Euler(0, 180, 0);
                    battleStage.TimberController.HitLeft(myMonster);
                    timberScore.text = "Score: " + battleStage.TimberController.Score;
                }
            }
        }
    }

    /// <summary>
    /// Maps the phase to button states. PotionTutorial only enables the item button and leaves the
    /// move buttons as they were. In the input phases, the item button is enabled only once the
    /// potion tutorial is done. Phases not listed disable every button.
    /// </summary>
    private void UpdateButtons()
    {
        switch (this.CurrentTurnPhase)
        {
            case TurnPhase.AwaitingFirstMoveTutorial:
                foreach (Button button in this.buttons)
                {
                    button.interactable = false;
                }
                this.itemButton.interactable = false;
                this.basicAttackButton.interactable = true;
                break;

            case TurnPhase.AwaitingSecondMoveTutorial:

                foreach (Button button in this.buttons)
                {
                    button.interactable = true;
                }
                this.itemButton.interactable = TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION);
                break;

            case TurnPhase.AwaitingInput:
                foreach (Button button in this.buttons)
                {
                    button.interactable = true;
                }
                this.itemButton.interactable = TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION);
                break;

            case TurnPhase.PotionTutorial:
                this.itemButton.interactable = true;
                break;

            default:
                foreach (Button button in this.buttons)
                {
                    button.interactable = false;
                }
                this.itemButton.interactable = false;
                break;
        }
    }

    /// <summary>
    /// Back toggles the pause screen after the base handling.
    /// </summary>
    public override void BackPressed()
    {
        UnityEngine.Debug.Log("Pause Clicked");
        base.BackPressed();
        this.pauseScreen.gameObject.SetActive(!this.pauseScreen.gameObject.activeSelf);
    }

    /// <summary>
    /// The move's coroutine is built here but is started only if PerformTurn accepts the current
    /// phase.
    /// </summary>
    public void TriggerUserMove(MoveInfo moveInfo)
    {
        this.PerformTurn(this.myMonster.PerformMove(this.enemyMonster, moveInfo));
    }

    /// <summary>
    /// Rampage needs a full bar (RampagePerc at least 1) and always goes first, whatever the
    /// speeds.
    /// </summary>
    public void TriggerRampage()
    {
        if (this.myMonster.RampagePerc >= 1f)
        {
            TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.RAMPAGE);
            this.rampageTutorial.SetActive(false);
            this.PerformTurn(this.myMonster.PerformRampage(this.enemyMonster), true);
        }
    }

    /// <summary>
    /// Entry point for a player action. Switching to MyAttack disables the buttons at once, so
    /// repeated taps are ignored until the turn ends. Completing the first-move tutorial happens
    /// here, on the first accepted move.
    /// </summary>
    private void PerformTurn(IEnumerator playerMove, bool playerForcedFirst = false)
    {
        this.secondMoveTutorial.SetActive(false);

        if (this.CurrentTurnPhase == TurnPhase.AwaitingInput || this.CurrentTurnPhase == TurnPhase.AwaitingFirstMoveTutorial || this.CurrentTurnPhase == TurnPhase.RampageTutorial)
        {
            if (this.CurrentTurnPhase == TurnPhase.AwaitingFirstMoveTutorial)
            {
                TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.FIRST_MOVE);
                this.firstMoveTutorial.SetActive(false);
            }

            this.CurrentTurnPhase = TurnPhase.MyAttack;
            this.StartCoroutine(this.ExecuteTurn(playerMove, playerForcedFirst));
        }
    }

    /// <summary>
    /// Ends the second-move tutorial and returns to normal input when a move's info is displayed
    /// during that phase.
    /// </summary>
    private void MoveInfoDisplayed()
    {
        if (this.CurrentTurnPhase == TurnPhase.AwaitingSecondMoveTutorial)
        {
            TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.SECOND_MOVE);
            this.secondMoveTutorial.SetActive(false);
            this.CurrentTurnPhase = TurnPhase.AwaitingInput;
        }
    }

    /// <summary>
    /// Runs the player's move, waits a second, then checks for knockouts with the player checked
    /// first: if both monsters are at zero, the revive panel wins. A downed enemy leads to
    /// GauntlettNewEnemy in a gauntlet, otherwise to BattleOver and the end screen. When nobody is
    /// down, EnemyAttack stays set, and ExecuteTurn reads that as a signal to carry on.
    /// </summary>
    private IEnumerator PlayerTurn(IEnumerator playerMove)
    {
        yield return StartCoroutine(playerMove);
        // Check Monsters alive
        this.CurrentTurnPhase = TurnPhase.EnemyAttack;
        yield return new WaitForSeconds(1);

        if(enemyMonster.CurrentHealth <= 0 || myMonster.CurrentHealth <= 0) {
            if (myMonster.CurrentHealth <= 0)
            {
                this.CurrentTurnPhase = TurnPhase.WaitOnRevive;
                this.revivePanel.gameObject.SetActive(true);
                BattleLog.Instance.SetNextLine(myMonster.CharacterName + " 麻痹了");
            }else if(enemyMonster.CurrentHealth<= 0)
            {
                BattleLog.Instance.SetNextLine(this.enemyMonster.CharacterName + " 麻痹了");
                if (this.gauntlett)
                {
                    this.CurrentTurnPhase = TurnPhase.GauntlettNewEnemy;
                    AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.BeatGautletMonster, 1);
                }
                else
                {
                    this.CurrentTurnPhase = TurnPhase.BattleOver;
                    StartCoroutine(EndBattle());
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Runs the enemy's AI move with this screen passed in, then applies the same knockout checks
    /// as PlayerTurn, player first. Unlike PlayerTurn, it leaves the phase unchanged when nobody is
    /// down.
    /// </summary>
    private IEnumerator EnemyTurn()
    {
        // Perform AI move
        yield return this.StartCoroutine(this.enemyMonster.PerformAITurn(this, this.myMonster));
        //Check monsters Alive
        yield return new WaitForSeconds(1);

        if (this.myMonster.CurrentHealth <= 0)
        {
            this.CurrentTurnPhase = TurnPhase.WaitOnRevive;
            this.revivePanel.gameObject.SetActive(true);
            BattleLog.Instance.SetNextLine(this.myMonster.CharacterName + " 麻痹了");
        }else if(enemyMonster.CurrentHealth <= 0)
        {
            if (this.gauntlett)
            {
                this.CurrentTurnPhase = TurnPhase.GauntlettNewEnemy;
                AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.BeatGautletMonster, 1);
            }
            else
            {
                this.CurrentTurnPhase = TurnPhase.BattleOver;
                StartCoroutine(EndBattle());
            }
            BattleLog.Instance.SetNextLine(this.enemyMonster.CharacterName + " 麻痹了");
        }
        yield break;
    }

    /// <summary>
    /// Orders the two halves of a turn and then picks the next phase. The player acts first when
    /// faster, when forced by a rampage, or on a tie with a coin flip. Example: speeds 12 and 12
    /// with a roll of 0.3 put the player first, while 12 against 15 without force put the enemy
    /// first. After either half, GauntlettNewEnemy spawns the next enemy and skips the other half;
    /// WaitOnRevive or BattleOver also skip it.
    /// </summary>
    private IEnumerator ExecuteTurn(IEnumerator playerMove, bool playerForcedFirst = false)
    {
        if (this.myMonster.Speed > this.enemyMonster.Speed || (this.myMonster.Speed == this.enemyMonster.Speed && UnityEngine.Random.Range(0, 1f) <= 0.5f || playerForcedFirst))
        {
            yield return this.StartCoroutine(this.PlayerTurn(playerMove));

            if (this.CurrentTurnPhase == TurnPhase.GauntlettNewEnemy)
            {
                UnityEngine.Debug.Log("GGGGG NEW ENEMY START");
                SpawnNextGauntlettMonster();
            }
            else if (this.CurrentTurnPhase != TurnPhase.WaitOnRevive && this.CurrentTurnPhase != TurnPhase.BattleOver)
            {
                yield return this.StartCoroutine(this.EnemyTurn());
                // The first-damage hint appears after an enemy turn until it has been seen once.
                if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.FIRST_DAMAGE))
                {
                    yield return this.StartCoroutine(this.ShowDamageTutorial());
                }
                if (CurrentTurnPhase == TurnPhase.GauntlettNewEnemy)
                {
                    UnityEngine.Debug.Log("GGGGG NEW ENEMY START 23");
                    SpawnNextGauntlettMonster();
                }
            }
        }
        else if (CurrentTurnPhase != TurnPhase.GauntlettNewEnemy)
        {
            yield return this.StartCoroutine(this.EnemyTurn());
            if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.FIRST_DAMAGE))
            {
                yield return this.StartCoroutine(this.ShowDamageTutorial());
            }
            if (CurrentTurnPhase == TurnPhase.GauntlettNewEnemy)
            {
                SpawnNextGauntlettMonster();
            }
            else if (this.CurrentTurnPhase != TurnPhase.WaitOnRevive && this.CurrentTurnPhase != TurnPhase.BattleOver)
            {
                yield return this.StartCoroutine(this.PlayerTurn(playerMove));

                // PlayerTurn can itself finish a gauntlet enemy after the enemy moved, so the phase
                // is checked again after it returns.
                if (CurrentTurnPhase == TurnPhase.GauntlettNewEnemy)
                {
                    SpawnNextGauntlettMonster();
                }
            }
        }

        // A gauntlet win pauses here for the perk pick; the loop ends when TriggerPerk writes
        // AwaitingInput.
        if (CurrentTurnPhase == TurnPhase.GauntlettNewEnemy)
        {
            UnityEngine.Debug.Log("GGGGG PICK PERK");
            CurrentTurnPhase = TurnPhase.GauntlettPerkPick;
            ShowGauntlettPerkPick();
            while (this.CurrentTurnPhase == TurnPhase.GauntlettPerkPick)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // A fallen player's turn ends in WaitOnRevive; the revive panel's choice moves it on.
        if (this.CurrentTurnPhase == TurnPhase.WaitOnRevive)
        {
            yield break;
        }

        // The potion tutorial starts when the player is at 5 health or less and hasn't done it
        // yet. The free potion is granted at most once, tracked by the FreePot key in PlayerPrefs.
        if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION) && this.myMonster.CurrentHealth <= 5)
        {
            this.CurrentTurnPhase = TurnPhase.PotionTutorial;

            if(PlayerPrefs.GetInt("FreePot",0)!=1){
                MenuManager.Instance.ItemShopScreen.GiveFreePotion();
                PlayerPrefs.SetInt("FreePot",1);
            }
            this.potionTutorial.SetActive(true);
            this.itemButton.gameObject.AddComponent<PulseButton>();
        }
        else if (this.CurrentTurnPhase != TurnPhase.BattleOver)
        {
            // The second-move overlay is shown with the phase set to AwaitingInput and the
            // tutorial already recorded as done; PerformTurn hides the overlay on the next move.
            if (!TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.SECOND_MOVE))
            {
                this.CurrentTurnPhase = TurnPhase.AwaitingInput;
                TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.SECOND_MOVE);
                this.secondMoveTutorial.SetActive(true);
            }
            else if (this.myMonster.RampagePerc >= 1f && TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.POTION) && !TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.RAMPAGE))
            {
                // The rampage prompt comes only after the potion tutorial is done and when the bar
                // is full.
                this.CurrentTurnPhase = TurnPhase.RampageTutorial;
                this.rampageTutorial.SetActive(true);
            }
            else
            {
                this.CurrentTurnPhase = TurnPhase.AwaitingInput;
            }
        }

        yield break;
    }

    /// <summary>
    /// Shows the first-damage hint for three seconds, then records it as seen.
    /// </summary>
    private IEnumerator ShowDamageTutorial()
    {
        this.firstDamageTutorial.SetActive(true);
        yield return new WaitForSeconds(3f);
        this.firstDamageTutorial.SetActive(false);
        TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.FIRST_DAMAGE);
        yield break;
    }

    /// <summary>
    /// After a one-second pause, opens the end screen for the current mode. The gauntlet screen
    /// gets the list of enemy prefabs faced, training gets the score and candies, and a tournament
    /// gets the last enemy and the round.
    /// </summary>
    private IEnumerator EndBattle()
    {
        yield return new WaitForSeconds(1f);

        if (this.gauntlett)
        {
            UnityEngine.Debug.Log("GAUNTLETT END");
            UnityEngine.Debug.Log("Monster prefab = " + monsterPrefab);
            UnityEngine.Debug.Log("myMonster = " + myMonster);
            UnityEngine.Debug.Log("enemies = " + enemies);
            MenuManager.Instance.ShowEndBattleScreen(monsterPrefab, myMonster, enemies);
        }
        else if (training)
        {
            MenuManager.Instance.ShowEndTrainingScreen(monsterPrefab, myMonster, battleStage.TimberController.Score, battleStage.TimberController.xpCandies);
        }
        else
        {
            MenuManager.Instance.ShowEndBattleScreen(monsterPrefab, myMonster, this.enemyMonster, this.tournament, this.roundNumber);
        }
        yield break;
    }

    /// <summary>
    /// Hides the revive panel, starts the revive and switches the music back to battle; a null item
    /// revives without spending one.
    /// </summary>
    public void ReviveMe(Item reviveItem)
    {
        this.revivePanel.gameObject.SetActive(false);
        this.StartCoroutine(this.StartRevive(reviveItem));
        BGMManager.Instance.SwitchBGM(BGMManager.BGM.BATTLE);
    }

    /// <summary>
    /// Without an item, Revive(0.5f) is used. With one, the item's action is started but not
    /// awaited, and one is spent. After a second, an enemy that fell in the same exchange is
    /// handled as at the end of a turn; otherwise play returns to input.
    /// </summary>
    private IEnumerator StartRevive(Item reviveItem)
    {
        if (reviveItem != null)
        {
            this.StartCoroutine(reviveItem.DoAction(this.myMonster, this.enemyMonster));
            reviveItem.ConsumeOne();
        }
        else
        {
            this.myMonster.Revive(0.5f);
        }
        yield return new WaitForSeconds(1);

        if (this.enemyMonster.CurrentHealth <= 0)
        {
            if (this.gauntlett)
            {
                this.CurrentTurnPhase = TurnPhase.GauntlettNewEnemy;
                AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.BeatGautletMonster, 1);

                // As at the end of a turn: the next enemy, the perk pick, then input.
                SpawnNextGauntlettMonster();
                CurrentTurnPhase = TurnPhase.GauntlettPerkPick;
                ShowGauntlettPerkPick();
                while (this.CurrentTurnPhase == TurnPhase.GauntlettPerkPick)
                {
                    yield return new WaitForEndOfFrame();
                }
                this.CurrentTurnPhase = TurnPhase.AwaitingInput;
            }
            else
            {
                this.CurrentTurnPhase = TurnPhase.BattleOver;
                BattleLog.Instance.SetNextLine(this.enemyMonster.CharacterName + " 麻痹了");
                this.StartCoroutine(this.EndBattle());
            }

        }
        else
        {
            this.CurrentTurnPhase = TurnPhase.AwaitingInput;
        }

        yield break;
    }

    /// <summary>
    /// Gives up the fight, ending either the gauntlet run or the tournament battle, and opens the
    /// end screen through EndBattle.
    /// </summary>
    public void DontReviveMe()
    {
        if (this.gauntlett)
        {
            this.CurrentTurnPhase = TurnPhase.GauntlettOver;
        }
        else
        {
            this.CurrentTurnPhase = TurnPhase.BattleOver;
        }
        this.revivePanel.gameObject.SetActive(false);
        this.StartCoroutine(this.EndBattle());
    }
    /// <summary>
    /// Knocks out the player's monster, then ends the battle as if the revive had been declined.
    /// </summary>
    public void AbandonBattle()
    {
        this.myMonster.KillMonster();
        this.DontReviveMe();
    }

    /// <summary>
    /// Only opens the pause screen, unlike BackPressed, which toggles it.
    /// </summary>
    public void PauseClicked()
    {
        this.pauseScreen.gameObject.SetActive(true);
    }

}
