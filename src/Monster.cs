/*
 * Drives one battle monster in a Unity scene. It turns a level into stats along linear curves and
 * keeps level, XP, energy, unlock state and rampage charge in PlayerPrefs under keys built from
 * CharacterName. PerformMove runs a turn as a coroutine: it checks sleep and stun, spends rampage
 * charge, moves the camera for a player-run monster, rolls hit and effect chances, deals damage
 * through EvaluateDamage and the opponent's Hurt, adds status effects, and ends by ticking this
 * monster's own effects in ProcessStatusEffects. The list of StatusEffect copies is shared state
 * read by the stat properties, shields and the sleep and stun checks. Turn code uses what
 * SetStatusEffectController, SetAttackEffectController, SetCameraController and SetArena hand in,
 * and SetAIControlled must come before the level is read, since it moves Level from PlayerPrefs to
 * a field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class Monster : MonoBehaviour
{
    /// <summary>
    /// Colour element of a monster; GetTypeAdvantage compares two of these to pick the type factor
    /// in EvaluateDamage.
    /// </summary>
    public enum MonsterType
    {
        RED,
        BLUE,
        GREEN,
        YELLOW,
        PURPLE
    }

    /// <summary>
    /// Result of GetTypeAdvantage; EvaluateDamage maps Advantage to 1.15, Neutral to 1 and
    /// Disadvantage to 0.85.
    /// </summary>
    public enum TypeAdvantage
    {
        Advantage,
        Neutral,
        Disadvantage
    }

    public enum Rarity
    {
        COMMON,
        UNCOMMON,
        RARE,
        EXOTIC,
        EPIC
    }

    #region Events

    /// <summary>
    /// Raised by EvaluateDamage each time the critical roll succeeds, before the damage is
    /// computed.
    /// </summary>
    public System.Action CriticalHitLanded;

    /// <summary>
    /// Raised by PerformMove when MoveHits returns false, after the miss line is logged.
    /// </summary>
    public System.Action MoveMissed;

    /// <summary>
    /// Receives the signed change: negative from Hurt for damage that got past shields, positive
    /// from Heal and from healing moves.
    /// </summary>
    public System.Action<int> HealthChanged;

    #endregion

    #region Rainbow Stuff

    /// <summary>
    /// Store item for this monster; AddIAPResult registers it and subscribes Purchased, which
    /// unlocks the monster when it is bought.
    /// </summary>
    public PluginInterface.AVIAP MonsterIAP;
    /// <summary>
    /// start is the colour the material returns to; time drives the red pulse in Update; flashing
    /// records that a pulse ran so it is undone exactly once.
    /// </summary>
    private Color start = Color.white;
    private float time;
    private bool flashing;

    #endregion

    #region Misc

    /// <summary>
    /// Every PlayerPrefs key is built from this, so two monsters with the same name share saved
    /// level, XP, energy, unlock state and rampage charge.
    /// </summary>
    public string CharacterName = "Monster";

    public Rarity CharacterRarity;

    public Sprite Portrait;

    /// <summary>
    /// Static, so one subscriber hears unlocks of any monster; raised whenever Unlocked is set to
    /// true.
    /// </summary>
    public static System.Action MonsterUnlocked;

    #endregion

    #region Stats

    [Header("Stats")] public MonsterType Type;

    /// <summary>
    /// Rampage charge in health points; loaded in Awake from PlayerPrefs, raised by Hurt, spent by
    /// the rampage move and overwritten by FillRampage.
    /// </summary>
    [SerializeField] private int rampageValue;

    [Header("Attack Values")] [SerializeField]
    public MoveInfo move1Prefab;

    [SerializeField] public MoveInfo move2Prefab;

    [SerializeField] public MoveInfo move3Prefab;

    [SerializeField] public MoveInfo move4Prefab;

    [SerializeField] public MoveInfo rampagePrefab;
    /// <summary>
    /// Per-monster copies of the prefabs, made in Awake; cooldowns and hit particle systems are
    /// read and changed on these copies.
    /// </summary>
    [HideInInspector] public MoveInfo Move1;
    [HideInInspector] public MoveInfo Move2;
    [HideInInspector] public MoveInfo Move3;
    [HideInInspector] public MoveInfo Move4;
    [HideInInspector] public MoveInfo Rampage;

    /// <summary>
    /// With EvolutionLevel, read by NeedsToEvolve to decide when this monster should evolve.
    /// </summary>
    public Monster MonsterToEvolveTo;
    public int EvolutionLevel;
    public Transform MouthAttachPoint;

    /// <summary>
    /// Divisor of the stat curves: level 1 gives the curve's x and level 26 would give its y, so a
    /// player monster clamped to MaxLevel 20 reaches 19/25 = 76% of the way.
    /// </summary>
    private float statMaxLevel = 25f;

    /// <summary>
    /// Level used while isAI is set, so computer-run monsters never touch saved progress.
    /// </summary>
    private int aiLevel = 1;

    /// <summary>
    /// Live hit points; Hurt can drive this below zero, and CurrentHealth writes such a value back
    /// as 0 when read.
    /// </summary>
    private int health = 100;

    /// <summary>
    /// x is the value at level 1 and y the value at level 26; ValueForStat interpolates linearly
    /// between them.
    /// </summary>
    public Vector2 HealthCurve = new Vector2(10.0f, 100.0f);

    public Vector2 DefenceCurve = new Vector2(10.0f, 100.0f);

    public Vector2 AttackCurve = new Vector2(10.0f, 100.0f);

    public Vector2 SpeedCurve = new Vector2(10.0f, 100.0f);

    #endregion

    #region Rampage

    public int RampageLevel = 1;
    public int MaxLevel = 20;

    /// <summary>
    /// Multiplied by MaxHealth to give the charge one rampage costs; 1 means taking damage equal to
    /// full health fills the bar.
    /// </summary>
    [SerializeField, Tooltip("Percentage of damage from full health needed to fill rampage bar")]
    private float rampageLimit = 1f;

    #endregion

    #region Components

    [Header("Components")] public Animator Animator;

    /// <summary>
    /// Set only by SetAIControlled; it moves Level to aiLevel, stops rampage charging in Hurt and
    /// skips all camera work in PerformMove.
    /// </summary>
    private bool isAI;

    private GameCameraController gameCameraHolder;
    public Material monsterMaterial;

    [SerializeField] private EnemyAI defaultAIControllerPrefab;

    private EnemyAI aiController;

    private BattleStage battleStage;

    [SerializeField] private Transform CameraTarget;

    public Transform PreviewCameraPosition;

    #endregion

    /// <summary>
    /// Set from outside; it zeroes rampage charge wherever the charge is loaded or raised and keeps
    /// Update from pulsing the material.
    /// </summary>
    [HideInInspector] public bool IsEnemy;

    #region Evolution

    [Header("Evolution")] public bool Hatchable = true;
    public float HatchScale = 1.7f;

    #endregion

    #region Status effects

    /// <summary>
    /// Per-monster copies made in AddStatusEffect; Defence, Attack, Speed, CurrentShield and the
    /// sleep and stun checks all read this list.
    /// </summary>
    [SerializeField] private List<StatusEffect> statusEffects = new List<StatusEffect>();

    private StatusEffectManager statusEffectmanager;

    #endregion

    #region Attack Effects

    private AttackEffectManager attackEffectmanager;

    #endregion

    /// <summary>
    /// Linear interpolation on the current Level, truncated: curve (10, 100) at level 5 gives (5 -
    /// 1) / 25 = 0.16, so 10 + 90 × 0.16 = 24.4, returned as 24. The float divisor makes the
    /// division a float division.
    /// </summary>
    private int ValueForStat(Vector2 stat)
    {
        float percentage = (Level - 1) / statMaxLevel;
        return (int) (stat.x + (stat.y - stat.x) * percentage);
    }

    /// <summary>
    /// 将本怪物的内购商品加入列表并监听购买
    /// </summary>
    public void AddIAPResult()
    {
        // The shared list is created on first use, so whichever monster registers first supplies
        // it.
        if (PluginInterface.products == null)
        {
            PluginInterface.products = new List<PluginInterface.AVIAP>();
        }

        // Each call appends the item again and subscribes Purchased again, so calling this once
        // per monster keeps one purchase from being handled twice.
        PluginInterface.products.Add(MonsterIAP);
        MonsterIAP.onPurchase += Purchased;
    }

    private void Purchased()
    {
        // A purchase unlocks the monster, which raises MonsterUnlocked, and turns ads off in the
        // saved settings.
        Unlocked = true;
        SaveData.ShowAds = false;
    }

    /// <summary>
    /// Same curve as the one-argument overload but on an explicit level, so GetFormattedStatsChange
    /// can compare two levels without changing Level.
    /// </summary>
    private int ValueForStat(Vector2 stat, int level)
    {
        float percentage = (level - 1) / statMaxLevel;
        return (int) (stat.x + (stat.y - stat.x) * percentage);
    }

    private void Update()
    {
        // Pulses the player's material while the rampage bar is full: time rises 1.2 per second,
        // lerping white to red for about 0.83 s, then back to white for about 0.83 s, then resets
        // to start over.
        if (RampagePerc >= 1 && monsterMaterial != null && !IsEnemy)
        {
            flashing = true;
            if (time < 1)
            {
                time += Time.deltaTime * 1.2f;
                monsterMaterial.color = Color.Lerp(start, Color.red, time);
            }
            else if (time >= 1 && time < 2)
            {
                time += Time.deltaTime * 1.2f;
                monsterMaterial.color = Color.Lerp(start, Color.red, 2 - time);
            }
            else
            {
                time = 0;
            }
        }
        else if (flashing)
        {
            // Runs once after the bar stops being full, restoring the base colour and rewinding
            // the pulse.
            flashing = false;
            monsterMaterial.color = start;
            time = 0f;
        }
    }

    internal void AddEnergy(int amount)
    {
        // Tops up only when below MaxEnergy and clamps at the cap: 18 plus 5 stores 20. A value
        // already at or above the cap is left as it is.
        int energyRemaining = EnergyRemaining;
        int maxEnergy = MaxEnergy;
        if (energyRemaining < maxEnergy)
        {
            energyRemaining += amount;
            if (energyRemaining > maxEnergy)
            {
                EnergyRemaining = maxEnergy;
            }
            else
            {
                EnergyRemaining = energyRemaining;
            }
        }
    }

    internal void RefillEnergy()
    {
        EnergyRemaining = MaxEnergy;
    }

    /// <summary>
    /// A player monster's level is read from PlayerPrefs with default 5 and clamped to MaxLevel on
    /// read, while the setter stores whatever it is given. While isAI is set, the field aiLevel is
    /// used instead.
    /// </summary>
    public int Level
    {
        get
        {
            if (isAI)
            {
                return aiLevel;
            }

            int level = PlayerPrefs.GetInt(CharacterName + " Level", 5);
            return level > MaxLevel ? MaxLevel : level;
        }
        set
        {
            if (isAI)
            {
                aiLevel = value;
            }
            else
            {
                PlayerPrefs.SetInt(CharacterName + " Level", value);
            }
        }
    }

    public bool Unlocked
    {
        // This key has no space before "Unlocked", unlike the other keys. Setting true raises
        // MonsterUnlocked every time, even for a monster already unlocked.
        get => (PlayerPrefs.GetInt(CharacterName + "Unlocked", 0) == 1);
        set
        {
            PlayerPrefs.SetInt(CharacterName + "Unlocked", value ? 1 : 0);
            if (value && MonsterUnlocked != null)
            {
                MonsterUnlocked();
            }
        }
    }

    /// <summary>
    /// Depends on Level, but health is not rescaled when the level changes, which is why
    /// SetAIControlled resets health after setting the level.
    /// </summary>
    public int MaxHealth => ValueForStat(HealthCurve);

    public int CurrentHealth
    {
        get
        {
            // Negative health left by Hurt is stored back as 0 the first time this is read.
            if (health < 0)
            {
                health = 0;
            }

            return health;
        }
    }

    public float HealthPerc => (float) CurrentHealth / MaxHealth;

    /// <summary>
    /// Sum of DamageBlock over all effects; Hurt drains these shields in list order.
    /// </summary>
    public int CurrentShield
    {
        get
        {
            int shieldRemaining = 0;
            foreach (StatusEffect statusEffect in statusEffects)
            {
                shieldRemaining += statusEffect.DamageBlock;
            }

            return shieldRemaining;
        }
    }

    public float ShieldPerc
    {
        get
        {
            // Shield as a fraction of MaxHealth: 30 block on 120 maximum health gives 0.25.
            float shield = CurrentShield;
            return shield / MaxHealth;
        }
    }

    public int Defence
    {
        get
        {
            // Curve value times the product of every effect's DefenceModifier, truncated: base 50
            // with modifiers 1.5 and 0.5 gives 50 × 0.75 = 37.5, returned as 37.
            float mult = GetStatusEffectsDefenceMultiplyer();
            return (int) (ValueForStat(DefenceCurve) * mult);
        }
    }

    public int Attack
    {
        get
        {
            // Same scheme with AttackModifier; Attack and Defence feed the bonus term in
            // EvaluateDamage.
            float mult = GetStatusEffectsAttackMultiplyer();
            return (int) (ValueForStat(AttackCurve) * mult);
        }
    }

    /// <summary>
    /// Curve value times the product of all active SpeedMultiplyers, truncated.
    /// </summary>
    public int Speed
    {
        get
        {
            float mult = 1f;
            foreach (StatusEffect effect in statusEffects)
            {
                mult *= effect.SpeedMultiplyer;
            }

            return (int) (ValueForStat(SpeedCurve) * mult);
        }
    }

    internal void SetEnemy(Monster enemyMonster)
    {
        // Hands the opponent to each of the five move copies, so Awake must already have made
        // them.
        Move1.SetEnemy(enemyMonster);
        Move2.SetEnemy(enemyMonster);
        Move3.SetEnemy(enemyMonster);
        Move4.SetEnemy(enemyMonster);
        Rampage.SetEnemy(enemyMonster);
    }

    internal void SetArena(BattleStage stage)
    {
        battleStage = stage;
    }

    public int EnergyRemaining
    {
        // Defaults to MaxEnergy, so a monster with nothing saved starts full.
        get => PlayerPrefs.GetInt(CharacterName + " energyRemaining", MaxEnergy);
        set => PlayerPrefs.SetInt(CharacterName + " energyRemaining", value);
    }

    public static int MaxEnergy => 20;

    /// <summary>
    /// The XP setter also reads this right after levelling to MaxLevel, so the shared table is
    /// indexed up to MaxLevel + 1.
    /// </summary>
    public int NextLevelXP => SaveData.Instance.XPPerLevel[Level + 1];

    public int XP
    {
        get => PlayerPrefs.GetInt(CharacterName + " XP", 0);
        set
        {
            // Overflow carries across levels. With table entries 100 for level 6 and 120 for level
            // 7, setting 250 at level 5 gives 150 at level 6, then 30 at level 7, and 30 is
            // stored. Reaching MaxLevel drops the remainder to 0; at MaxLevel the set is ignored
            // and the stored XP stays.
            if (Level < MaxLevel)
            {
                int newXP = value;
                while (newXP >= NextLevelXP)
                {
                    newXP -= NextLevelXP;
                    Level++;
                    if (Level >= MaxLevel)
                    {
                        newXP = 0;
                    }
                }

                PlayerPrefs.SetInt(CharacterName + " XP", newXP);
            }
        }
    }

    /// <summary>
    /// Charge one rampage costs, truncated: rampageLimit 1 and MaxHealth 95 give 95.
    /// </summary>
    public int RampageLimit => (int) (rampageLimit * MaxHealth);

    internal void Revive(float percentHeal)
    {
        // Rounds up: half of 95 is 47.5, restored as 48. The animator is re-enabled and returned
        // to idle.
        health = (int) Mathf.Ceil(MaxHealth * percentHeal);
        Animator.enabled = true;
        Animator.Play("Idle");
    }

    public int RampageValue => rampageValue;

    /// <summary>
    /// Fraction of the bar filled, capped at 1, so charge above one rampage still shows as full.
    /// </summary>
    public float RampagePerc => Mathf.Min(RampageValue / (float) RampageLimit, 1f);

    public float PrefabRampagePerc
    {
        get
        {
            // Reads the saved charge rather than the field, so it works before Awake has loaded
            // it; the float divided by the int limit gives a float ratio.
            float rampageValue = PlayerPrefs.GetInt(CharacterName + " RampageValue", 0);
            if (IsEnemy)
            {
                rampageValue = 0;
            }

            return Mathf.Min(rampageValue / RampageLimit, 1f);
        }
    }

    /// <summary>
    /// True when the charge covers two rampages; Hurt caps charge at one bar, so only FillRampage
    /// with 2 or more reaches this.
    /// </summary>
    public bool HasDoubleRampage => RampageValue >= rampageLimit * 2 * MaxHealth;

    internal bool NeedsToEvolve()
    {
        // Evolution is due once the level reaches EvolutionLevel and the target form is not yet
        // unlocked.
        return MonsterToEvolveTo != null && !MonsterToEvolveTo.Unlocked && Level >= EvolutionLevel;
    }

    internal void UnlockAtLevel(int level)
    {
        // Unlocking first raises MonsterUnlocked before the new level is written.
        Unlocked = true;
        Level = level;
    }

    private void Awake()
    {
        // Uses the level known at Awake; SetAIControlled recomputes health after changing the
        // level.
        health = MaxHealth;
        // Copies are parented to this monster with their local placement kept, so each monster
        // owns its own move state.
        Move1 = Instantiate(move1Prefab, transform, false);
        Move2 = Instantiate(move2Prefab, transform, false);
        Move3 = Instantiate(move3Prefab, transform, false);
        Move4 = Instantiate(move4Prefab, transform, false);
        Rampage = Instantiate(rampagePrefab, transform, false);

        // A relay component on the animator's object forwards animation events to the camera-shake
        // handlers below, which need SetCameraController before an attack animation plays.
        MonsterAnimationEvents events = Animator.gameObject.AddComponent<MonsterAnimationEvents>();
        events.LeftAttack += LeftAttack;
        events.RightAttack += RightAttack;
        events.BothAttack += BothAttack;
        events.LeftFootAttack += LeftFootAttack;

        if (monsterMaterial != null)
        {
            monsterMaterial.color = Color.Lerp(start, Color.white, time);
        }

        // Falls back to the serialized value when nothing is saved. The IsEnemy check here sees
        // only the value the field holds when Awake runs; FillRampage, Hurt and PrefabRampagePerc
        // zero enemy charge again.
        rampageValue = PlayerPrefs.GetInt(CharacterName + " RampageValue", rampageValue);
        if (IsEnemy)
        {
            rampageValue = 0;
        }

        CorrectUVScrollShaders();


        // Without an assigned target, an empty child 0.26 units above the pivot is made for the
        // camera to frame.
        if (CameraTarget == null)
        {
            CameraTarget = new GameObject()
            {
                transform =
                {
                    parent = transform,
                    localPosition = new Vector3(0, 0.26f, 0),
                }
            }.transform;
        }

        // Likewise a default preview camera spot is made off to one side and turned 45 degrees
        // about Y.
        if (PreviewCameraPosition == null)
        {
            PreviewCameraPosition = new GameObject()
            {
                transform =
                {
                    parent = transform,
                    localPosition = new Vector3(-4.81f, 0.8f, -4.97f),
                    localRotation = Quaternion.Euler(0, 45, 0),
                }
            }.transform;
        }
    }

    public void ConsumeEnergy(Tournaments.Tournament tournament, int roundNumber)
    {
        // Cost comes from the round's entry; neither overload clamps, so energy can fall below
        // zero.
        EnergyRemaining -= tournament.Rounds[roundNumber].EnergyCost;
    }

    public void ConsumeEnergy(int amount)
    {
        EnergyRemaining -= amount;
    }

    private void OnDestroy()
    {
        if (!isAI)
        {
            // Writes the player's level back; because the getter clamps, a saved level above
            // MaxLevel is stored as MaxLevel here.
            PlayerPrefs.SetInt(CharacterName + " Level", Level);
        }
    }

    internal void SetCameraController(GameCameraController gameCameraHolder)
    {
        this.gameCameraHolder = gameCameraHolder;
    }

    internal void SetAIControlled(Tournaments.Tournament.Round roundInfo)
    {
        // isAI is set before Level so the level goes to aiLevel, not PlayerPrefs; health is reset
        // afterwards because MaxHealth depends on the new level. The round's own controller is
        // used when it has one, else the default prefab.
        isAI = true;
        Level = roundInfo.EnemyLevel;
        if (roundInfo.EnemyController != null)
        {
            aiController = Instantiate(roundInfo.EnemyController, transform);
        }
        else
        {
            aiController = Instantiate(defaultAIControllerPrefab, transform);
        }

        health = MaxHealth;
    }

    internal void SetAIControlled(int level)
    {
        // Same order as the round overload, but always with the default controller.
        isAI = true;
        Level = level;
        aiController = Instantiate(defaultAIControllerPrefab, transform);
        health = MaxHealth;
    }

    public IEnumerator PerformAITurn(BattleScreen battleScreen, Monster enemy)
    {
        // The AI controller chooses and plays the move, so SetAIControlled must have created
        // aiController.
        yield return StartCoroutine(aiController.CalculateMove(battleScreen, this, enemy));
    }

    public IEnumerator PerformAITurn(Monster enemy)
    {
        // This overload always plays Move1 against the opponent.
        yield return StartCoroutine(PerformMove(enemy, Move1));
    }

    public IEnumerator PerformRampage(Monster enemy)
    {
        yield return StartCoroutine(PerformMove(enemy, Rampage));
    }

    internal string GetFormattedStats()
    {
        return "防御力:" + Defence + Environment.NewLine +
               "攻击力:" + Attack + Environment.NewLine +
               "速度:" + Speed;
    }

    internal string GetHiddenStats()
    {
        return "防御力:?" + Environment.NewLine +
               "攻击力:?" + Environment.NewLine +
               "速度:?";
    }

    internal string GetFormattedStatsChange(int fromLevel, int newLevel)
    {
        // Uses bare curve values at both levels, without status-effect multipliers, so the text
        // shows only what levelling changes.
        int attackChange = ValueForStat(AttackCurve, newLevel) - ValueForStat(AttackCurve, fromLevel);
        int defenceChange = ValueForStat(DefenceCurve, newLevel) - ValueForStat(DefenceCurve, fromLevel);
        int speedChange = ValueForStat(SpeedCurve, newLevel) - ValueForStat(SpeedCurve, fromLevel);

        return "防御力:" + ValueForStat(DefenceCurve, newLevel) + " +" + defenceChange + Environment.NewLine +
               "攻击力:" + ValueForStat(AttackCurve, newLevel) + " +" + attackChange + Environment.NewLine +
               "速度:" + ValueForStat(SpeedCurve, newLevel) + " +" + speedChange;
    }

    public void InstantiateMaterials()
    {
        // Reading Renderer.materials gives each renderer its own material instances, so tinting
        // them white leaves the shared assets as they are.
        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            Material[] mats = r.materials;
            for (int i = 0; i < mats.Length; i++)
            {
                mats[i].color = Color.white;
            }
        }
    }

    public IEnumerator PerformMove(Monster enemy, MoveInfo move)
    {
        // Besides deciding the turn, this can wake a monster on its last sleep turn and removes
        // effects that expired.
        bool ableToMove = GetStatusEffectsIsAbleToAttack();
        if (!ableToMove)
        {
            // Cooldowns tick even on a lost turn.
            Move1.CoolDownLeft--;
            Move2.CoolDownLeft--;
            Move3.CoolDownLeft--;
            Move4.CoolDownLeft--;
            // Stun is checked before sleep, so a monster with both shows only the stun.
            if (IsStunned())
            {
                yield return StartCoroutine(statusEffectmanager.PlayStatusEffect(StatusEffectManager.StatusEffects.STUN,
                    monsterMaterial));
                if (IsEnemy)
                {
                    BattleLog.Instance.SetNextLine(CharacterName + "麻痹了");
                }
                else
                {
                    BattleLog.Instance.SetNextLine(CharacterName + "麻痹了");
                }
            }
            else if (IsAsleep())
            {
                yield return StartCoroutine(statusEffectmanager.PlayStatusEffect(StatusEffectManager.StatusEffects.SLEEP,
                    monsterMaterial));
                if (IsEnemy)
                {
                    BattleLog.Instance.SetNextLine(CharacterName + "睡着了");
                }
                else
                {
                    BattleLog.Instance.SetNextLine(CharacterName + "睡着了");
                }
            }
        }
        else
        {
            if (move == Rampage)
            {
                // A rampage spends one bar, rounded up, and never leaves negative charge; the
                // saved value is updated at once.
                rampageValue -= (int) Mathf.Ceil(rampageLimit * MaxHealth);
                if (rampageValue < 0)
                {
                    rampageValue = 0;
                }

                PlayerPrefs.SetInt(CharacterName + " RampageValue", rampageValue);
            }

            if (IsEnemy)
            {
                BattleLog.Instance.SetNextLine(CharacterName + " 使用了 " + move.moveName);
            }
            else
            {
                BattleLog.Instance.SetNextLine(CharacterName + " 使用了 " + move.moveName);
            }

            // All four cooldowns tick first and the used move is then reset to its full duration,
            // so the used move loses no turn now; the rampage copy's cooldown is not ticked here.
            Move1.CoolDownLeft--;
            Move2.CoolDownLeft--;
            Move3.CoolDownLeft--;
            Move4.CoolDownLeft--;
            // Coins are granted when the move starts, whether or not it hits.
            SaveData.Money += move.CoinReward;
            bool playingRampageBackground = false;
            move.CoolDownLeft = move.CoolDownDuration;


            // Only a player-run monster drives the camera; AI turns skip all camera and
            // rampage-background work.
            if (!isAI)
            {
                // A front shot of the player's monster follows CameraTarget toward the move's
                // offset, timed to finish half a second before the second camera shot.
                if (move.MoveCameraPosition1 == GameCameraController.CameraPosition.PLAYER_MONSTER_FRONT)
                {
                    yield return StartCoroutine(gameCameraHolder.MoveCameraToPosition(
                        move.MoveCameraPosition1, this, enemy,
                        true, CameraTarget, move.RampageMoveToTarget, move.MoveCameraPosition2Time - .5f));
                }
                else
                {
                    yield return StartCoroutine(gameCameraHolder.MoveCameraToPosition(
                        move.MoveCameraPosition1, this, enemy,
                        false, null, new Vector3(), 0));
                }

                if (move.CameraRampageBackground != GameCameraController.RampageBackground.NONE)
                {
                    playingRampageBackground = true;

                    yield return StartCoroutine(gameCameraHolder.StartRampageEffect(move.CameraRampageBackground, Type));
                }
            }

            // Hit and both effect chances are rolled once here; every later phase uses these
            // results.
            bool moveHits = MoveHits(enemy, move);
            bool myEffectHits = false;
            bool enemyEffectHits = false;
            if (move.EffectOnMe != null)
            {
                // Range(0, 1) never exceeds 1, so a probability of 1 always succeeds; only moves
                // with an effect list roll.
                myEffectHits = UnityEngine.Random.Range(0f, 1f) <= move.EffectOnMeProbability;
            }

            if (move.EffectOnOpponent != null)
            {
                enemyEffectHits = UnityEngine.Random.Range(0f, 1f) <= move.EffectOnOpponentProbability;
            }


            int damage = 0;
            // Counts strikes, including the final one dealt after the timed loop.
            int hits = 1;
            if (move.PlaysAnimation)
            {
                Animator.Play(move.AnimationName);
                StartCoroutine(PlayAttackEffects(move));
                if (move.PlaysMultiSound)
                {
                    AudioManager.Instance.PlaySound(move.MultiSound[UnityEngine.Random.Range(0, move.MultiSound.Length)],
                        1f);
                }

                // Extra strikes happen only for animated moves that hit. Each pass deals one
                // strike, waits MoveDuration and replays the animation, repeating while a roll is
                // below MultiHitChance, the opponent is alive and hits is below
                // MultiHitMaxStrikes. With a maximum of 3, at most two strikes land here and the
                // third after the timed loop, leaving hits at 3.
                if (moveHits && move.MultiHitChance > 0)
                {
                    do
                    {
                        if (move.AttackDamage != 0)
                        {
                            int thisDamage = EvaluateDamage(this, enemy, move, false);
                            damage += thisDamage;
                            enemy.Hurt(thisDamage, move.CarryAfterShield);
                            BattleLog.Instance.AppendLastLine("(-" + thisDamage + ")");
                        }

                        yield return new WaitForSeconds(move.MoveDuration);
                        hits++;
                        if (move.PlaysMultiSound)
                        {
                            AudioManager.Instance.PlaySound(
                                move.MultiSound[UnityEngine.Random.Range(0, move.MultiSound.Length)], 1f);
                        }

                        Animator.Play(move.AnimationName);
                        StartCoroutine(PlayAttackEffects(move));
                    } while (UnityEngine.Random.Range(0f, 1f) < move.MultiHitChance && enemy.health > 0 &&
                             hits < move.MultiHitMaxStrikes);
                }
            }


            // Own-effect visuals play now unless the move delays them until after the camera
            // returns; the last one starts without waiting so the move carries on alongside it.
            if (moveHits && myEffectHits && !move.DelayMyEffect)
            {
                for (int i = 0; i < move.MyEffectsToPlay.Length; i++)
                {
                    StatusEffectManager.StatusEffects effect = move.MyEffectsToPlay[i];
                    if (i == move.MyEffectsToPlay.Length - 1)
                    {
                        StartCoroutine(statusEffectmanager.PlayStatusEffect(effect, monsterMaterial));
                    }
                    else
                    {
                        yield return StartCoroutine(statusEffectmanager.PlayStatusEffect(effect, monsterMaterial));
                    }
                }
            }

            bool movedTo2 = false;
            bool playedEnemyParticle = false;
            bool playedSound = false;
            // Timeline of one MoveDuration in frame time: the hit particle switches on after its
            // delay, one sound plays after SoundTime, the camera moves once at
            // MoveCameraPosition2Time, and opponent effect visuals play once after the particle
            // delay when the hit and effect rolls both succeeded.
            float time = 0;
            while (time < move.MoveDuration)
            {
                time += Time.deltaTime;


                if (move.EnemyHitParticleSystem != null && time > move.EnemyHitParticleDelay)
                {
                    move.EnemyHitParticleSystem.gameObject.SetActive(true);
                }

                if (!playedSound && move.PlaysSound && time > move.SoundTime)
                {
                    playedSound = true;
                    AudioManager.Instance.PlaySound(move.Sound[UnityEngine.Random.Range(0, move.Sound.Length)], 1f);
                }

                if (!movedTo2 && time > move.MoveCameraPosition2Time)
                {
                    // A rampage starts its effect animation and the opponent's hit pose at the
                    // same moment as the second camera shot.
                    if (move == Rampage)
                    {
                        Animator.Play("Attack Effect");
                        enemy.StartRampageHit();
                    }

                    if (move.MoveCameraPosition2 == GameCameraController.CameraPosition.ENEMY_MONSTER_FRONT)
                    {
                        yield return StartCoroutine(gameCameraHolder.MoveCameraToPosition(
                            move.MoveCameraPosition2, this, enemy,
                            true, enemy.CameraTarget, new Vector3(), 0));
                    }
                    else
                    {
                        yield return StartCoroutine(gameCameraHolder.MoveCameraToPosition(
                            move.MoveCameraPosition2, this, enemy,
                            false, null, new Vector3(), 0));
                    }

                    movedTo2 = true;
                }

                if (!playedEnemyParticle && time > move.EnemyHitParticleDelay && enemyEffectHits && moveHits)
                {
                    playedEnemyParticle = true;
                    for (int i = 0; i < move.EnemyEffectsToPlay.Length; i++)
                    {
                        StatusEffectManager.StatusEffects effect = move.EnemyEffectsToPlay[i];
                        if (i == move.EnemyEffectsToPlay.Length - 1)
                        {
                            StartCoroutine(enemy.StatusEffectmanager.PlayStatusEffect(effect, monsterMaterial));
                        }
                        else
                        {
                            yield return StartCoroutine(
                                enemy.StatusEffectmanager.PlayStatusEffect(effect, monsterMaterial));
                        }
                    }
                }

                // time grows by one frame's delta per pass, so camera coroutines yielded inside
                // the loop pause this timeline.
                yield return new WaitForEndOfFrame();
            }


            if (moveHits)
            {
                // Final strike: one more damage roll, added to the turn's total. The log shows
                // this strike's amount, and Hurt is called without the shield-carry flag used in
                // the multi-hit loop.
                if (move.AttackDamage != 0)
                {
                    int thisDamage = EvaluateDamage(this, enemy, move, false);
                    damage += thisDamage;
                    if (damage > 0)
                    {
                        if (hits < 1)
                        {
                            BattleLog.Instance.AppendLastLine("(-" + damage + ")");
                        }
                        else
                        {
                            BattleLog.Instance.AppendLastLine("(-" + thisDamage + ")");
                        }
                    }

                    enemy.Hurt(thisDamage);
                }

                if (hits > 1)
                {
                    // Multi-hit moves log one extra line with the strike count.
                    BattleLog.Instance.SetNextLine(move.moveName + "连击了 " + hits + " 回合");
                }

                if (move.HealAmount != 0)
                {
                    // The heal is added before the clamp below, so HealthChanged reports the full
                    // rolled heal even when part of it is cut off.
                    int thisHeal = EvaluateHeal(this, move);
                    HealthChanged(thisHeal);
                    health += thisHeal;
                    BattleLog.Instance.AppendLastLine("(+" + thisHeal + ")");
                }

                if (move.SelfDamage != 0)
                {
                    // Self damage is a fraction of all damage dealt this turn, after a short
                    // pause: 40 in total with SelfDamage 0.25 gives 10.
                    yield return new WaitForSeconds(.3f);

                    int selfDamage = (int) (damage * move.SelfDamage);
                    Hurt(selfDamage);

                    if (IsEnemy)
                    {
                        BattleLog.Instance.SetNextLine(CharacterName + "被反击(" + selfDamage + ")");
                    }
                    else
                    {
                        BattleLog.Instance.SetNextLine(CharacterName + "被反击(" + selfDamage + ")");
                    }
                }

                // Caps health raised by the heal above.
                if (health > MaxHealth)
                {
                    health = MaxHealth;
                }

                if (myEffectHits)
                {
                    // Each own effect is logged by its traits, one line per modifier above or
                    // below 1 and one each for sleep, stun, heal block and poison, then added;
                    // waiting on AddStatusEffect lets its visuals finish before the next effect.
                    foreach (StatusEffect effect in move.EffectOnMe)
                    {
                        if (effect.AttackModifier > 1)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "攻击上升");
                        }

                        if (effect.DefenceModifier > 1)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "防御上升");
                        }

                        if (effect.SpeedMultiplyer > 1)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "速度上升");
                        }

                        if (effect.CriticalHitModifier > 1)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "暴击率上升");
                        }

                        if (effect.AttackModifier < 1)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "攻击下降");
                        }

                        if (effect.DefenceModifier < 1)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "防御下降");
                        }

                        if (effect.SpeedMultiplyer < 1)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "速度下降");
                        }

                        if (effect.CriticalHitModifier < 1)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "暴击率降低");
                        }

                        if (effect.Sleep)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "被催眠");
                        }

                        if (effect.Stun)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "被麻痹");
                        }

                        if (effect.HealBlock)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "被诅咒");
                        }

                        if (effect.HealthChange < 0f)
                        {
                            BattleLog.Instance.SetNextLine(CharacterName + "中毒了");
                        }

                        yield return StartCoroutine(AddStatusEffect(effect));
                    }
                }


                if (enemyEffectHits)
                {
                    // Same logging and adding for effects on the opponent, through the opponent's
                    // own AddStatusEffect so they land in its list.
                    foreach (StatusEffect effect in move.EffectOnOpponent)
                    {
                        if (effect.AttackModifier > 1)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "攻击上升");
                        }

                        if (effect.DefenceModifier > 1)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "防御上升");
                        }

                        if (effect.SpeedMultiplyer > 1)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "速度上升");
                        }

                        if (effect.CriticalHitModifier > 1)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "暴击率上升");
                        }

                        if (effect.AttackModifier < 1)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "攻击降低");
                        }

                        if (effect.DefenceModifier < 1)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "防御降低");
                        }

                        if (effect.SpeedMultiplyer < 1)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "速度降低");
                        }

                        if (effect.CriticalHitModifier < 1)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "暴击几率降低");
                        }

                        if (effect.Sleep)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "催眠了");
                        }

                        if (effect.Stun)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "麻痹了");
                        }

                        if (effect.HealBlock)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "被诅咒了");
                        }

                        if (effect.HealthChange < 0f)
                        {
                            BattleLog.Instance.SetNextLine(enemy.CharacterName + "中毒了");
                        }

                        yield return StartCoroutine(enemy.AddStatusEffect(effect));
                    }
                }
            }
            else
            {
                // A miss logs a line and raises MoveMissed; no damage, healing or effects apply.
                BattleLog.Instance.SetNextLine(move.moveName + "失误了");
                if (MoveMissed != null)
                {
                    MoveMissed();
                }
            }


            if (!isAI)
            {
                // The rampage background ends before the camera returns to the standard view; a
                // rampage then releases the opponent's hit pose and calls the stage's building
                // destruction.
                if (playingRampageBackground)
                {
                    yield return StartCoroutine(gameCameraHolder.EndRampageEffect());
                }

                yield return StartCoroutine(gameCameraHolder.MoveCameraToPosition(
                    GameCameraController.CameraPosition.STANDARD,
                    this, enemy, true, null, new Vector3(), 0));

                if (move == Rampage)
                {
                    enemy.EndRampageHit();
                    battleStage.RampageDestroyBuildings();
                }
            }

            // Delayed own-effect visuals play only after the camera work.
            if (moveHits && myEffectHits && move.DelayMyEffect)
            {
                for (int i = 0; i < move.MyEffectsToPlay.Length; i++)
                {
                    StatusEffectManager.StatusEffects effect = move.MyEffectsToPlay[i];
                    if (i == move.MyEffectsToPlay.Length - 1)
                    {
                        StartCoroutine(statusEffectmanager.PlayStatusEffect(effect, monsterMaterial));
                    }
                    else
                    {
                        yield return StartCoroutine(statusEffectmanager.PlayStatusEffect(effect, monsterMaterial));
                    }
                }
            }

            // A one-second pause when any effect changes health, before ProcessStatusEffects
            // applies those ticks.
            if (HaveAnyHealthChangeStatusEffects())
            {
                yield return new WaitForSeconds(1);
            }
        }


        // Reached on lost and played turns alike, so effects tick and expire on each PerformMove
        // that runs to the end. The move's hit particle switched on in the timed loop is then
        // hidden.
        ProcessStatusEffects();
        if (move.EnemyHitParticleSystem != null)
        {
            move.EnemyHitParticleSystem.gameObject.SetActive(false);
        }
    }

    private IEnumerator PlayAttackEffects(MoveInfo move)
    {
        // Runs until the largest delay among the move's attack effects has passed; the played
        // flags are cleared first so the same move can fire its effects again.
        float duration = 0f;
        foreach (MoveInfo.AttackEffectDelay effect in move.AttackEffect)
        {
            effect.played = false;
            if (duration < effect.delay)
            {
                duration = effect.delay;
            }
        }

        float time = 0f;
        while (time <= duration)
        {
            time += Time.deltaTime;

            for (int i = 0; i < move.AttackEffect.Length; i++)
            {
                // Each effect fires once, on the first frame after its delay.
                if (!move.AttackEffect[i].played && time > move.AttackEffect[i].delay)
                {
                    move.AttackEffect[i].played = true;
                    // These three effects spawn at the mouth point, 0.8 units up and turned 90
                    // degrees about X; other effects get no parent and zero placement.
                    if (move.AttackEffect[i].Effect == AttackEffectManager.AttackEffects.SOUND_WAVES || move.AttackEffect[i].Effect == AttackEffectManager.AttackEffects.ELEPHANT_WATER || move.AttackEffect[i].Effect == AttackEffectManager.AttackEffects.FIREWORK)
                    {
                        AttackEffectmanager.PlayAttackEffect(move.AttackEffect[i].Effect, MouthAttachPoint, new Vector3(0, 0.8f, 0), Quaternion.Euler(90, 0, 0));
                    }
                    else
                    {
                        AttackEffectmanager.PlayAttackEffect(move.AttackEffect[i].Effect, null, new Vector3(), new Quaternion());
                    }
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    public void StartRampageHit()
    {
        // Hit pose held while an opponent's rampage plays; the opponent's PerformMove calls
        // EndRampageHit after the camera returns.
        Animator.Play("Rampage Hit");
        Animator.SetBool("RampageHit", true);
    }

    public void EndRampageHit()
    {
        Animator.SetBool("RampageHit", false);
    }

    internal void Heal(int healAmount)
    {
        // HealthChanged receives the full amount before the cap is applied.
        health += healAmount;
        HealthChanged(healAmount);
        if (health > MaxHealth)
        {
            health = MaxHealth;
        }
    }

    private bool MoveHits(Monster enemy, MoveInfo move)
    {
        // The stage can turn misses off, and an Accuracy of 0 also means a sure hit; otherwise the
        // hit chance equals Accuracy, so 0.9 hits about nine times in ten.
        if (!battleStage.MovesCanMiss)
        {
            return true;
        }

        if (move.Accuracy == 0)
        {
            return true;
        }

        return UnityEngine.Random.Range(0f, 1f) <= move.Accuracy;
    }

    private float GetCriticalHitChance(Monster attacker, Monster defender)
    {
        // Base 10%, doubled to 20% when the attacker is strictly faster; EvaluateDamage scales
        // this by the critical multiplier.
        float critical = .1f;
        if (attacker.Speed > defender.Speed)
        {
            critical = .2f;
        }

        return critical;
    }

    public TypeAdvantage GetTypeAdvantage(Monster enemy)
    {
        // RED, BLUE, GREEN and YELLOW form a cycle where each beats the next and YELLOW beats RED;
        // PURPLE beats all four, which count as disadvantaged against it. Same colours and the
        // pairs RED–GREEN and BLUE–YELLOW fall through to Neutral.
        switch (Type)
        {
            case MonsterType.RED:
                switch (enemy.Type)
                {
                    case MonsterType.BLUE:
                        return TypeAdvantage.Advantage;
                    case MonsterType.YELLOW:
                    case MonsterType.PURPLE:
                        return TypeAdvantage.Disadvantage;
                }

                break;
            case MonsterType.BLUE:
                switch (enemy.Type)
                {
                    case MonsterType.GREEN:
                        return TypeAdvantage.Advantage;
                    case MonsterType.RED:
                    case MonsterType.PURPLE:
                        return TypeAdvantage.Disadvantage;
                }

                break;
            case MonsterType.GREEN:
                switch (enemy.Type)
                {
                    case MonsterType.YELLOW:
                        return TypeAdvantage.Advantage;
                    case MonsterType.BLUE:
                    case MonsterType.PURPLE:
                        return TypeAdvantage.Disadvantage;
                }

                break;
            case MonsterType.YELLOW:
                switch (enemy.Type)
                {
                    case MonsterType.RED:
                        return TypeAdvantage.Advantage;
                    case MonsterType.GREEN:
                    case MonsterType.PURPLE:
                        return TypeAdvantage.Disadvantage;
                }

                break;
            case MonsterType.PURPLE:
                if (enemy.Type != MonsterType.PURPLE)
                {
                    return TypeAdvantage.Advantage;
                }

                break;
        }

        return TypeAdvantage.Neutral;
    }


    private int EvaluateDamage(Monster attacker, Monster defender, MoveInfo move, bool attackingSelf)
    {
        // Damage is a 0.85–1 roll × (AttackDamage + Attack − Defence) × 1.5 on a critical × the
        // type factor, truncated. With AttackDamage 20, Attack 50 and Defence 30 the bonus is 20;
        // a 0.9 roll gives 36, a critical 54, and advantage 62.1, returned as 62.
        if (move.AttackDamage == 0)
        {
            Debug.Log("Move is 0");
            return 0;
        }

        bool criticalHit = false;
        // The chance multiplies the speed-based base by this monster's critical multiplier, e.g.
        // 0.2 × 1.5 = 0.3; PerformMove passes this monster as attacker, so both refer to the same
        // monster.
        if (move.CanCriticalHit && UnityEngine.Random.Range(0f, 1f) <
            GetCriticalHitChance(attacker, defender) * GetStatusEffectsCriticalHitMultiplyer())
        {
            criticalHit = true;
            CriticalHitLanded();
        }

        float typeEffectiveness = 1f;

        switch (GetTypeAdvantage(defender))
        {
            case TypeAdvantage.Neutral:
                typeEffectiveness = 1f;
                break;
            case TypeAdvantage.Disadvantage:
                typeEffectiveness = 0.85f;
                break;
            case TypeAdvantage.Advantage:
                typeEffectiveness = 1.15f;
                break;
        }


        int bonusDamage = attacker.Attack - defender.Defence;
        // When defence is higher the penalty is halved: Attack 30 against Defence 50 gives −20,
        // then −10.
        if (defender.Defence > attacker.Attack)
        {
            bonusDamage /= 2;
        }


        int damage = (int) (UnityEngine.Random.Range(0.85f, 1f) * (move.AttackDamage + bonusDamage) *
                            (criticalHit ? 1.5 : 1d) * typeEffectiveness);
        // A move can spare a minimum: 30 health, 40 damage and a limit of 1 return 29. This return
        // skips the floor of 1 below, so it can be 0 or less when the defender is already at or
        // under the limit.
        if (move.LeaveAtLeastThisMuchHealth != 0)
        {
            if (defender.CurrentHealth - damage < move.LeaveAtLeastThisMuchHealth)
            {
                return defender.CurrentHealth - move.LeaveAtLeastThisMuchHealth;
            }
        }

        // Every other result deals at least 1.
        if (damage < 1)
        {
            damage = 1;
        }

        return damage;
    }

    private static int EvaluateHeal(Monster attacker, MoveInfo move)
    {
        // Depends on level, not the Attack stat: level 10 gives 2 × 10 / 5 + 2 = 6; HealAmount 50
        // then gives 6 × 50 / 50 + 2 = 8, and times 10 and a 0.85–1 roll that yields 68 to 80.
        float attack = (2f * attacker.Level / 5f) + 2f;
        float healPower = move.HealAmount;

        return (int) (10 * UnityEngine.Random.Range(0.85f, 1f) * ((attack * healPower / 50f) + 2f));
    }

    public void FillRampage(int howManyTimes)
    {
        // Sets rather than adds: howManyTimes 2 with rampageLimit 1 and MaxHealth 100 stores 200,
        // enough for HasDoubleRampage.
        rampageValue = (int) Mathf.Ceil(rampageLimit * MaxHealth * howManyTimes);
        if (IsEnemy)
        {
            rampageValue = 0;
        }

        PlayerPrefs.SetInt(CharacterName + " RampageValue", rampageValue);
    }

    public void Hurt(int damage, bool bypassShield = false)
    {
        // Only player-run monsters below a full bar charge, counting the damage before shields and
        // capping at one bar: 90 of 100 plus 25 damage stores 100.
        if (rampageValue < rampageLimit * MaxHealth && !isAI)
        {
            rampageValue += damage;
            if (rampageValue > rampageLimit * MaxHealth)
            {
                rampageValue = (int) (rampageLimit * MaxHealth);
            }

            if (IsEnemy)
            {
                rampageValue = 0;
            }

            PlayerPrefs.SetInt(CharacterName + " RampageValue", rampageValue);
        }

        // Shields drain in list order: 30 block against 50 damage empties the shield, expires it
        // and passes 20 on; 30 against 10 leaves 20 block and no damage.
        bool removeExpired = false;
        for (int i = 0; i < statusEffects.Count; i++)
        {
            if (damage <= 0)
            {
                break;
            }

            StatusEffect status = statusEffects[i];
            if (status.DamageBlock >= 1)
            {
                if (status.DamageBlock > damage)
                {
                    status.DamageBlock -= damage;
                    damage = 0;
                }
                else
                {
                    damage -= status.DamageBlock;
                    status.DamageBlock = 0;
                    status.Duration = 0;
                    removeExpired = true;
                }
            }
        }

        if (removeExpired)
        {
            RemoveExpiredStatuses();
        }

        // A fully absorbed hit plays no sound or animation and raises no HealthChanged.
        if (damage > 0)
        {
            AudioManager.Instance.PlayHitSound();
            health -= damage;
            HealthChanged(-damage);
            if (health <= 0)
            {
                Animator.Play("Fall Down");
            }
            else
            {
                Animator.Play("Hit Once");
            }
        }
    }

    public void KillMonster()
    {
        Debug.Log("KILL MONSTER");
        // Sets health to zero without animation; the training variant below also plays the fall.
        health = 0;
    }

    public void KillMonsterTraining()
    {
        Debug.Log("KILL MONSTER TRAIN");
        health = 0;
        Animator.Play("Fall Down");
    }

    public void ForceAnim(MoveInfo move)
    {
        // The animator speed stays at 3 after this until something else sets it.
        Animator.speed = 3;
        Animator.Play(move.AnimationName, 0, 0f);
    }

//It would be faster to search the MeshRenderers then cross reference all the UVScroll's materials,
//but then those shaders wouldnt get updated as UVScroll.cs updates materialInstance
    public void CorrectUVScrollShaders()
    {
        // For each renderer slot whose shared material is one a UVScroll holds, that UVScroll is
        // handed the renderer's per-instance material for the slot. Awake calls this once, after
        // the move copies are made.
        var uvs = GetComponentsInChildren<UVScroll>();
        var mrs = GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < mrs.Length; ++i)
        {
            var _sharedMats = new Material[mrs[i].sharedMaterials.Length];
            for (int j = 0; j < mrs[i].sharedMaterials.Length; ++j)
            {
                _sharedMats[j] = mrs[i].sharedMaterials[j];
            }

            for (int j = 0; j < mrs[i].sharedMaterials.Length; ++j)
            {
                for (int k = 0; k < uvs.Length; ++k)
                {
                    if (_sharedMats[j] == uvs[k].material)
                    {
                        mrs[i].materials[j] = uvs[k].material;
                        uvs[k].MaterialInstance = mrs[i].materials[j];
                    }
                }
            }
        }
    }


    /// <summary>
    /// Animation-event handlers wired in Awake; each shakes the camera, so gameCameraHolder must be
    /// set first.
    /// </summary>
    public void LeftAttack()
    {
        gameCameraHolder.PlayEffect(GameCameraController.CameraEffect.SHAKE);
    }

    public void RightAttack()
    {
        gameCameraHolder.PlayEffect(GameCameraController.CameraEffect.SHAKE);
    }

    public void BothAttack()
    {
        gameCameraHolder.PlayEffect(GameCameraController.CameraEffect.SHAKE_BIG);
    }

    public void LeftFootAttack()
    {
        gameCameraHolder.PlayEffect(GameCameraController.CameraEffect.SHAKE);
    }

    public List<StatusEffect> StatusEffects
    {
        // Returns the live list, so changes made by callers affect stats and shields directly.
        get { return statusEffects; }
    }

    public IEnumerator AddStatusEffect(StatusEffect statusEffect)
    {
        // A non-stackable effect whose name is already present is ignored and plays no visuals.
        if (!statusEffect.Stackable)
        {
            foreach (StatusEffect existingStatusEffect in statusEffects)
            {
                if (existingStatusEffect.Name.Equals(statusEffect.Name))
                {
                    yield break;
                }
            }
        }


        // An opposing effect cancels out: the opposing one is removed and the new one is not
        // added.
        bool hasOpposingEffect = false;
        if (statusEffect.OpposingEffect != null)
        {
            hasOpposingEffect = HasStatusEffect(statusEffect.OpposingEffect.Name);
        }

        if (!hasOpposingEffect)
        {
            // A copy is made under the effect manager so its Duration and DamageBlock can change
            // without touching the move's source effect; SetStatusEffectController must have run
            // first.
            StatusEffect statusEffectInstance =
                Instantiate(statusEffect, statusEffectmanager.transform, false);
            statusEffects.Add(statusEffectInstance);
        }
        else
        {
            RemoveStatus(statusEffect.OpposingEffect.Name);
        }

        // The effect's visuals then play one after another, the caller waiting for all of them.
        for (int i = 0; i < statusEffect.EffectsToPlay.Length; i++)
        {
            StatusEffectManager.StatusEffects effect = statusEffect.EffectsToPlay[i];
            if (i == statusEffect.EffectsToPlay.Length - 1)
            {
                yield return StartCoroutine(StatusEffectmanager.PlayStatusEffect(effect, monsterMaterial));
            }
            else
            {
                yield return StartCoroutine(statusEffectmanager.PlayStatusEffect(effect, monsterMaterial));
            }
        }
    }

    private void RemoveSleep()
    {
        // Ends all sleep at once by zeroing durations, logging each, then purging expired effects.
        foreach (StatusEffect statusEffect in statusEffects)
        {
            if (statusEffect.Sleep)
            {
                statusEffect.Duration = 0;
                BattleLog.Instance.SetNextLine(CharacterName + " 醒来了");
            }
        }

        RemoveExpiredStatuses();
    }


    private void ProcessStatusEffects()
    {
        // A copy is walked, since a poison tick that uses up a shield removes it from the list.
        List<StatusEffect> effects = new List<StatusEffect>(statusEffects);
        for (int i = 0; i < effects.Count; i++)
        {
            StatusEffect statusEffect = effects[i];
            // HealthChange is a fraction of MaxHealth, rounded up: −0.1 at 95 maximum deals 10
            // through Hurt, so shields soak it and it charges rampage; +0.05 heals 5.
            if (statusEffect.HealthChange < 0)
            {
                int damage = (int) Math.Ceiling(MaxHealth * -(double) statusEffect.HealthChange);
                Hurt(damage);
                BattleLog.Instance.SetNextLine(CharacterName + "受到伤害来自" + statusEffect.Name + "(" + damage + ")");
                StartCoroutine(StatusEffectmanager.PlayStatusEffect(
                    StatusEffectManager.StatusEffects.POISON_DAMAGE, monsterMaterial));
            }
            else if (statusEffect.HealthChange > 0)
            {
                Heal((int) Math.Ceiling(MaxHealth * statusEffect.HealthChange));
                BattleLog.Instance.SetNextLine(CharacterName + "被治好了" + statusEffect.Name);
            }

            // Duration −1 never counts down; other effects lose one per tick and are removed once
            // they reach 0.
            if (statusEffect.Duration != -1)
            {
                statusEffect.Duration--;
            }
        }

        RemoveExpiredStatuses();
    }

    public StatusEffectManager StatusEffectmanager
    {
        get { return statusEffectmanager; }
    }

    internal void SetStatusEffectController(StatusEffectManager statusEffecManagerPrefab)
    {
        // Only the first call creates a manager, placed under the monster's parent rather than the
        // monster itself.
        if (statusEffectmanager == null)
        {
            statusEffectmanager = Instantiate(statusEffecManagerPrefab, transform.parent, false);
        }
    }

    public AttackEffectManager AttackEffectmanager
    {
        get { return attackEffectmanager; }
    }

    internal void SetAttackEffectController(AttackEffectManager attackEffectmanagerPrefab)
    {
        if (attackEffectmanager == null)
        {
            attackEffectmanager = Instantiate(attackEffectmanagerPrefab, transform.parent, false);
        }
    }

    private bool HaveAnyHealthChangeStatusEffects()
    {
        // PerformMove checks this to pause before the health ticks are applied.
        foreach (StatusEffect effect in StatusEffects)
        {
            if (effect.HealthChange != 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasNegativeStatusEffect()
    {
        foreach (StatusEffect effect in statusEffects)
        {
            if (effect.IsNegative)
            {
                return true;
            }
        }

        return false;
    }

    public bool HasStatusEffect(string statusName)
    {
        foreach (StatusEffect effect in statusEffects)
        {
            if (effect.Name.Equals(statusName))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 解除所有负面效果
    /// Remove all negative effects
    /// </summary>
    public void RemoveNegativeStatuses()
    {
        // Matches are gathered first and removed afterwards, because removing from a list during
        // foreach over it throws.
        List<StatusEffect> statusToRemove = new List<StatusEffect>();
        foreach (StatusEffect effect in statusEffects)
        {
            if (effect.IsNegative)
            {
                statusToRemove.Add(effect);
            }
        }

        foreach (StatusEffect effect in statusToRemove)
        {
            statusEffects.Remove(effect);
        }
    }

    /// <summary>
    /// 解除指定效果
    /// Remove specified effect
    /// </summary>
    /// <param name="statusName">The status's name.</param>
    public void RemoveStatus(string statusName)
    {
        // Removes only the first effect with the name; the break leaves the loop before the
        // changed list is enumerated again.
        foreach (StatusEffect effect in statusEffects)
        {
            if (effect.Name.Equals(statusName))
            {
                statusEffects.Remove(effect);
                break;
            }
        }
    }

    /// <summary>
    /// 计算出防御状态影响
    /// </summary>
    private float GetStatusEffectsDefenceMultiplyer()
    {
        float multiplyer = 1f;
        foreach (StatusEffect effect in statusEffects)
        {
            multiplyer *= effect.DefenceModifier;
        }

        return multiplyer;
    }


    private bool GetStatusEffectsIsAbleToAttack()
    {
        bool isAbleToAttack = true;
        foreach (StatusEffect effect in statusEffects)
        {
            // Sleep on its last turn, Duration 1, wakes with a 70% chance by zeroing it; any other
            // sleep blocks the turn. Stun always blocks. Expired effects are removed before
            // returning, so a woken sleep is gone by the time PerformMove runs.
            if (effect.Sleep)
            {
                if (effect.Duration == 1 && UnityEngine.Random.Range(0f, 1f) <= .7f)
                {
                    BattleLog.Instance.SetNextLine(CharacterName + " 醒来了");
                    effect.Duration = 0;
                }
                else
                {
                    isAbleToAttack = false;
                }
            }

            if (effect.Stun)
            {
                isAbleToAttack = false;
            }
        }

        RemoveExpiredStatuses();
        return isAbleToAttack;
    }

    private void RemoveExpiredStatuses()
    {
        List<StatusEffect> statusToRemove = new List<StatusEffect>();

        foreach (StatusEffect effect in statusEffects)
        {
            // Duration −1 marks a permanent effect and is kept; only effects at 0 are removed.
            if (effect.Duration != -1 && effect.Duration == 0)
            {
                statusToRemove.Add(effect);
            }
        }

        foreach (StatusEffect effect in statusToRemove)
        {
            statusEffects.Remove(effect);
        }
    }

    private bool IsStunned()
    {
        foreach (StatusEffect effect in statusEffects)
        {
            if (effect.Stun)
            {
                return true;
            }
        }

        return false;
    }

    private bool IsAsleep()
    {
        foreach (StatusEffect effect in statusEffects)
        {
            if (effect.Sleep)
            {
                return true;
            }
        }

        return false;
    }

    private float GetStatusEffectsAttackMultiplyer()
    {
        // Product over all effects, 1 for an empty list; the defence and critical multipliers use
        // the same pattern.
        float multiplyer = 1f;
        foreach (StatusEffect effect in statusEffects)
        {
            multiplyer *= effect.AttackModifier;
        }

        return multiplyer;
    }

    private float GetStatusEffectsCriticalHitMultiplyer()
    {
        float multiplyer = 1f;
        foreach (StatusEffect effect in statusEffects)
        {
            multiplyer *= effect.CriticalHitModifier;
        }

        return multiplyer;
    }
}
