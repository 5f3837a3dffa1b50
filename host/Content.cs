// Game data and world objects of GameScene, as the scene and its prefab assets held them:
// monsters with moves and AI, tournaments, items, status effects, stages, the map, renderers,
// singletons (SaveData, Tournaments, MonsterPrefabs, BGMManager, AudioManager, refillers) and IAP products.
// The data is kept as compact tables below; Build turns them into components.
using System.Collections.Generic;
using UnityEngine;

public partial class Content
{
	// ---- scene singletons (under sceneRoot) ----
	public SaveData SaveData;
	public Tournaments Tournaments;
	public MonsterPrefabs MonsterPrefabs;
	public BGMManager BGMManager;
	public AudioManager AudioManager;
	public EnergyRefiller EnergyRefiller;
	public TrainingRefiller TrainingRefiller;
	public GameController GameController;

	// ---- monsters (prefabs under prefabHolder) ----
	public List<Monster> Monsters = new List<Monster>();     // every monster prefab, tier order, evolved forms last
	public Dictionary<string, Monster> MonsterByName = new Dictionary<string, Monster>();
	public Monster Starter;                                    // the red common starter (evolves)
	/// <summary>
	/// Keyed by move name. Move stores each move here, so a second move with the same name would
	/// replace the first entry while both prefabs stay under the holder.
	/// </summary>
	public Dictionary<string, MoveInfo> Moves = new Dictionary<string, MoveInfo>();
	public MoveInfo RampageMove;
	/// <summary>
	/// Also stored in Moves under "Giant Stomp". PotionTutorialAI keeps a reference to it, so
	/// BuildMoves has to run before BuildAIs.
	/// </summary>
	public MoveInfo TutorialMove;
	public StatusEffectManager StatusEffectManagerPrefab;      // BattleScreen.statusEffecManagerPrefab, MonsterPreview
	public AttackEffectManager AttackEffectManagerPrefab;      // BattleScreen.attackEffecManagerPrefab
	/// <summary>
	/// Made by BuildAIs. HealerAI and ShieldAI carry item prefabs in their AIItems lists.
	/// </summary>
	public EnemyAI DefaultAI, BasicAI, PotionTutorialAI, HealerAI, ShieldAI;

	// ---- status effects (prefabs) ----
	public StatusEffect SpeedUp, DefenceUp, AttackUp, SpeedDown, DefenceDown, AttackDown; // BattleScreen gauntlet perks
	public StatusEffect Poison, Sleep, Stun, Shield, Berserk, CriticalHitUp, Regen;

	// ---- items (one prefab of each class) ----
	public HealthPotionItem HealthPotion;     // ShopScreen.PotionPrefab (free potion)
	public CurePotionItem CurePotion;
	public CurePoisonItem CurePoison;
	public ReviveItem Revive;                 // RevivePanel.reviveItem
	public FullReviveItem FullRevive;         // RevivePanel.fullReviveItem
	public ShieldItem ShieldItem;
	public BerserkItem BerserkItem;
	public CriticalHitItem CriticalHitItem;
	public PoisonItem PoisonItem;
	public RampageJuiceItem RampageJuice;
	public RampageShakeItem RampageShake;
	public RemoveCoolDownsItem RemoveCoolDowns;
	public XPUpItem XPUp;                     // XPUpPanel.xpupItem, EndBattleScreen.xpUpItem
	public LargeXPUpItem LargeXPUp;           // XPUpPanel.largeXPUpItem
	public Item[] ShopItems;                  // ShopScreen.ItemPrefabs
	/// <summary>
	/// Holds the same array instance as ShopItems, so replacing an element through either field
	/// changes both.
	/// </summary>
	public Item[] AllItems;

	// ---- stages (prefabs) ----
	public BattleStage BattleStagePrefab;     // tournaments' battleStagePrefab
	public BattleStage GauntletStagePrefab;   // BattleScreen.gauntlettStagePrefab
	public BattleStage TrainingStagePrefab;   // BattleScreen.trainingStage

	// ---- map and renderers (prefabs) ----
	public MapRenderer MapRendererPrefab;                      // MapScreen.mapRendererPrefab
	public MonsterPreview MonsterPreviewPrefab;                // CharacterInfoScreen / EndBattleScreen / HatchPanelMonsterSelect .monsterRendererPrefab
	public HatchMonsterRenderer HatchMonsterRendererPrefab;    // HatchMonsterScreen.hatchMonsterRendererPrefab
	public HatchMonsterRenderer HatchMonsterRendererGoldPrefab;// HatchMonsterScreen.hatchMonsterRendererGoldPrefab
	public LevelUpRewardRenderer LevelUpRewardRendererPrefab;  // CompletedTournamentScreen / OpenBoxPanel .levelUpRewardRendererPrefab

	// ---- blank art (made again on every Build) ----
	public static Sprite BlankSprite;
	public static Material BlankMaterial;
	public static AudioClip BlankClip;
	public static Texture2D BlankTexture;

	/// <summary>
	/// root is the scene root given to Build. holder is the parent of every prefab that Effect,
	/// MakeItem, Move, AI and the effect managers create.
	/// </summary>
	Transform root;
	Transform holder;

	/// <summary>
	/// Builds every piece in a fixed order because later builders read fields set by earlier ones.
	/// The blank assets come first, since Effect, MakeItem, Move and Source hand out BlankSprite or
	/// BlankClip, and NewMaterial copies BlankMaterial. Status effects come before items and moves,
	/// which point at Shield, Poison, AttackDown and the rest. Items and moves come before the AIs,
	/// which hold HealthPotion, ShieldItem and TutorialMove. Moving a call earlier would leave
	/// those references null.
	/// </summary>
	public static Content Build(Transform sceneRoot, Transform prefabHolder)
	{
		Content c = new Content();
		c.root = sceneRoot;
		c.holder = prefabHolder;
		// A 4x4 texture with a sprite covering all of it and a centred pivot. The sprite name
		// "Blank" matters: the show command skips images whose sprite has that name, so blank art
		// never prints an image line.
		BlankTexture = new Texture2D(4, 4);
		BlankSprite = Sprite.Create(BlankTexture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		BlankSprite.name = "Blank";
		BlankMaterial = new Material(Shader.Find("Standard"));
		BlankMaterial.name = "Blank";
		// Creates a clip one sample long, with one channel at 44100 Hz, and not streamed.
		BlankClip = AudioClip.Create("Blank", 1, 1, 44100, false);

		c.BuildStatusEffects();
		// Both managers are built right after the effects and before the items. Neither depends on
		// items, moves or monsters.
		c.StatusEffectManagerPrefab = c.BuildStatusEffectManager();
		c.AttackEffectManagerPrefab = c.BuildAttackEffectManager();
		c.BuildItems();
		// Moves need the status effects, because OnMe and OnOpponent copy each effect's
		// EffectsToPlay.
		c.BuildMoves();
		c.BuildAIs();
		c.BuildMonsters();
		c.BuildStages();
		c.BuildSingletons();
		c.BuildTournaments();
		c.MapRendererPrefab = c.BuildMap();
		c.BuildRenderers();
		return c;
	}

	// ================================================================ helpers

	/// <summary>A child object (parented before any component is added, so nothing wakes yet).</summary>
	static GameObject Obj(string name, Transform parent, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		// SetParent with worldPositionStays false keeps the local transform as it is. The next
		// line's localPosition is therefore relative to the parent.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		return go;
	}

	static T Add<T>(string name, Transform parent, Vector3 position = default(Vector3)) where T : Component
	{
		return Obj(name, parent, position).AddComponent<T>();
	}

	/// <summary>
	/// Goes through Ui.Set for fields the builders reach by name rather than by member access, such
	/// as "material" and "duration" on StatusEffectController.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		Ui.Set(target, field, value);
	}

	static AudioSource Source(string name, Transform parent, bool loop = false)
	{
		AudioSource s = Add<AudioSource>(name, parent);
		s.clip = BlankClip;
		s.loop = loop;
		return s;
	}

	static ParticleSystem Particles(string name, Transform parent)
	{
		return Add<ParticleSystem>(name, parent);
	}

	static Material NewMaterial(string name)
	{
		// Copies BlankMaterial instead of looking up a shader, so each caller gets its own renamed
		// instance. It depends on Build having made BlankMaterial first.
		Material m = new Material(BlankMaterial);
		m.name = name;
		return m;
	}

	// ================================================================ status effects

	StatusEffect Effect(string name, bool negative, int duration, params StatusEffectManager.StatusEffects[] play)
	{
		// Each effect is a prefab under holder named "Effect " plus its name. Because play is a
		// params array, calling with no visuals, as CritUp does, leaves EffectsToPlay as an empty
		// array rather than null.
		StatusEffect e = Add<StatusEffect>("Effect " + name, holder);
		e.Name = name;
		e.Icon = BlankSprite;
		e.IsNegative = negative;
		e.Duration = duration;
		e.EffectsToPlay = play;
		return e;
	}

	void BuildStatusEffects()
	{
		AttackUp = Effect("AttackUp", false, 3, StatusEffectManager.StatusEffects.ATTACK_UP);
		// The raised stats use 1.3 and the lowered stats use 0.75, and each one sets only the
		// modifier for its own stat.
		AttackUp.AttackModifier = 1.3f;
		AttackDown = Effect("AttackDown", true, 3, StatusEffectManager.StatusEffects.ATTACK_DOWN);
		AttackDown.AttackModifier = 0.75f;
		DefenceUp = Effect("DefenceUp", false, 3, StatusEffectManager.StatusEffects.DEFENCE_UP);
		DefenceUp.DefenceModifier = 1.3f;
		DefenceDown = Effect("DefenceDown", true, 3, StatusEffectManager.StatusEffects.DEFENCE_DOWN);
		DefenceDown.DefenceModifier = 0.75f;
		SpeedUp = Effect("SpeedUp", false, 3, StatusEffectManager.StatusEffects.SPEED_UP);
		SpeedUp.SpeedMultiplyer = 1.3f;
		SpeedDown = Effect("SpeedDown", true, 3, StatusEffectManager.StatusEffects.SPEED_DOWN);
		SpeedDown.SpeedMultiplyer = 0.75f;
		// The links go both ways for each pair, so they can only be set after all six effects
		// exist.
		AttackUp.OpposingEffect = AttackDown;
		AttackDown.OpposingEffect = AttackUp;
		DefenceUp.OpposingEffect = DefenceDown;
		DefenceDown.OpposingEffect = DefenceUp;
		SpeedUp.OpposingEffect = SpeedDown;
		SpeedDown.OpposingEffect = SpeedUp;

		// The names below are the ones items look for (CanUse): "Poison", "Shield", "Berserk", "CritUp".
		Poison = Effect("Poison", true, 4, StatusEffectManager.StatusEffects.POISON);
		// HealthChange is negative here and positive (0.06) for Regen. The sign is the only
		// difference between how the two are set up.
		Poison.HealthChange = -0.08f;
		Sleep = Effect("Sleep", true, 2, StatusEffectManager.StatusEffects.SLEEP);
		Sleep.Sleep = true;
		Stun = Effect("Stun", true, 1, StatusEffectManager.StatusEffects.STUN);
		Stun.Stun = true;
		Shield = Effect("Shield", false, 5, StatusEffectManager.StatusEffects.SHIELD);
		Shield.DamageBlock = 25;
		// Berserk reuses the ATTACK_UP visual and sets two modifiers: 1.5 for attack and 0.8 for
		// defence.
		Berserk = Effect("Berserk", false, 4, StatusEffectManager.StatusEffects.ATTACK_UP);
		Berserk.AttackModifier = 1.5f;
		Berserk.DefenceModifier = 0.8f;
		// Gets no visual at all, so moves or items that copy its EffectsToPlay would play nothing.
		CriticalHitUp = Effect("CritUp", false, 4);
		CriticalHitUp.CriticalHitModifier = 3f;
		Regen = Effect("Regen", false, 3, StatusEffectManager.StatusEffects.HEAL);
		Regen.HealthChange = 0.06f;
	}

	StatusEffectManager BuildStatusEffectManager()
	{
		StatusEffectManager m = Add<StatusEffectManager>("StatusEffectManager", holder);
		m.PoisonColor = new Color(0.6f, 0.1f, 0.8f, 1f);
		// Builds one child controller per manager field. Blanks.Pascal turns "attackUp" into a
		// child named "AttackUp", and each child gets its own material copy named after the field.
		// type1 is true for every field except "shield", and only "heal" gets a sound. The final
		// Set puts the controller into the manager field with the same name.
		foreach (string field in new[] { "heal", "poison", "attackUp", "attackDown", "defenceUp", "defenceDown", "stun", "sleep", "shield" })
		{
			StatusEffectController controller = Add<StatusEffectController>(Blanks.Pascal(field), m.transform);
			Set(controller, "material", NewMaterial(field));
			Set(controller, "duration", 1f);
			Set(controller, "type1", field != "shield");
			// The null is written on purpose, so the sound stays unset for every field except
			// "heal".
			Set(controller, "sound", field == "heal" ? BlankClip : null);
			Set(m, field, controller);
		}
		return m;
	}

	AttackEffectManager BuildAttackEffectManager()
	{
		AttackEffectManager m = Add<AttackEffectManager>("AttackEffectManager", holder);
		List<AttackEffectManager.Effect> effects = new List<AttackEffectManager.Effect>();
		// Walks the enum in declaration order, so the effects array has the same order as the enum
		// with NONE left out.
		foreach (AttackEffectManager.AttackEffects type in System.Enum.GetValues(typeof(AttackEffectManager.AttackEffects)))
		{
			if (type == AttackEffectManager.AttackEffects.NONE)
			{
				continue;
			}
			GameObject go = Obj(type.ToString(), m.transform, new Vector3(0, 1, 2.5f));
			// The object is deactivated before its components are added, so they do not wake until
			// it is activated.
			go.SetActive(false);
			Particles("Particles", go.transform);
			if (type == AttackEffectManager.AttackEffects.FIRE_RAIN)
			{
				// the rain hides itself once its animation leaves "Rain"
				Animator rain = Add<Animator>("Rain", go.transform);
				rain.StandInEntryState = "Rain";
				rain.StandInStateLength = 1.5f;
				go.AddComponent<RainFire>();
			}
			else
			{
				// Every effect except FIRE_RAIN gets a SleepAfterSeconds set to one second instead
				// of RainFire.
				Set(go.AddComponent<SleepAfterSeconds>(), "secondsBeforeSleep", 1f);
			}
			effects.Add(new AttackEffectManager.Effect { Type = type, EffectObject = go });
		}
		Set(m, "effects", effects.ToArray());
		return m;
	}

	// ================================================================ items

	T MakeItem<T>(string name, string description, int cost, int x5Cost, bool gems, int level = 0) where T : Item
	{
		T item = Add<T>("Item " + name, holder);
		item.DisplayName = name;
		item.Description = description;
		item.Icon = BlankSprite;
		item.Cost = cost;
		item.X5Cost = x5Cost;
		item.CostsGems = gems;
		item.PlayerLevelNeeded = level;
		return item;
	}

	void BuildItems()
	{
		// One array instance is shared by the EffectOnMe of all three healing items, so changing
		// an element in it changes all three.
		StatusEffectManager.StatusEffects[] heal = { StatusEffectManager.StatusEffects.HEAL };
		HealthPotion = MakeItem<HealthPotionItem>("Potion", "Heals 20 HP.", 50, 200, false);
		HealthPotion.EffectOnMe = heal;
		CurePotion = MakeItem<CurePotionItem>("Cure All", "Removes every bad status effect.", 80, 350, false);
		CurePotion.EffectOnMe = heal;
		CurePoison = MakeItem<CurePoisonItem>("Antidote", "Cures poison.", 40, 160, false);
		CurePoison.EffectOnMe = heal;
		Revive = MakeItem<ReviveItem>("Revive", "Revives a fallen monster with half its HP.", 100, 450, false);
		FullRevive = MakeItem<FullReviveItem>("Full Revive", "Revives a fallen monster with full HP.", 5, 20, true);
		ShieldItem = MakeItem<ShieldItem>("Shield", "Blocks the next 25 damage.", 120, 500, false);
		ShieldItem.StatusEffectsOnMe = new[] { Shield };
		ShieldItem.ShieldIcon = BlankSprite;
		BerserkItem = MakeItem<BerserkItem>("Berserk", "Attack up, defence down for 4 turns.", 3, 12, true);
		BerserkItem.StatusEffectsOnMe = new[] { Berserk };
		BerserkItem.BerserkIcon = BlankSprite;
		CriticalHitItem = MakeItem<CriticalHitItem>("Lucky Charm", "Triples the critical hit chance for 4 turns.", 150, 650, false);
		CriticalHitItem.StatusEffectsOnMe = new[] { CriticalHitUp };
		CriticalHitItem.CriticalHitIcon = BlankSprite;
		PoisonItem = MakeItem<PoisonItem>("Poison Dart", "Poisons the opponent.", 100, 450, false);
		PoisonItem.StatusEffectsOnEnemy = new[] { Poison };
		PoisonItem.PoisonIcon = BlankSprite;
		RampageJuice = MakeItem<RampageJuiceItem>("Rampage Juice", "Fills the rampage bar.", 4, 18, true, 1);
		RampageShake = MakeItem<RampageShakeItem>("Rampage Shake", "Fills the rampage bar twice.", 8, 35, true, 2);
		RemoveCoolDowns = MakeItem<RemoveCoolDownsItem>("Cooldown Reset", "Every move is ready again.", 200, 900, false);
		XPUp = MakeItem<XPUpItem>("XP Up", "Gives a monster 1000 XP.", 300, 1300, false);
		LargeXPUp = MakeItem<LargeXPUpItem>("Large XP Up", "Gives a monster 5000 XP.", 10, 45, true, 1);

		// The shop lists these fourteen items in this order.
		ShopItems = new Item[] { HealthPotion, CurePotion, CurePoison, Revive, FullRevive, ShieldItem, BerserkItem,
			CriticalHitItem, PoisonItem, RampageJuice, RampageShake, RemoveCoolDowns, XPUp, LargeXPUp };
		AllItems = ShopItems;
	}

	// ================================================================ moves

	// name, type, damage, accuracy, cooldown, description
	MoveInfo Move(string name, MoveInfo.MoveType type, float damage, float accuracy, int cooldown, string description)
	{
		// Each move is a prefab under holder. Every list field starts as an empty array, so no
		// move carries a null list. The animation is "Attack" when damage is above zero and "Buff"
		// otherwise. For example, Mud Splash (8) gets "Attack" and Roar (0) gets "Buff". Rampage
		// (45) gets "Attack" here and then has it overwritten with "Rampage".
		MoveInfo m = Add<MoveInfo>("Move " + name, holder);
		m.moveName = name;
		m.moveDesctiption = description;
		m.MoveTypeForUI = type;
		m.AttackDamage = damage;
		m.Accuracy = accuracy;
		m.CoolDownDuration = cooldown;
		m.PlaysAnimation = true;
		m.AnimationName = damage > 0 ? "Attack" : "Buff";
		m.MoveDuration = 1f;
		m.Icon = BlankSprite;
		m.EffectOnMe = new StatusEffect[0];
		m.EffectOnOpponent = new StatusEffect[0];
		m.AttackEffect = new MoveInfo.AttackEffectDelay[0];
		m.MyEffectsToPlay = new StatusEffectManager.StatusEffects[0];
		m.EnemyEffectsToPlay = new StatusEffectManager.StatusEffects[0];
		m.Sound = new AudioClip[0];
		m.MultiSound = new AudioClip[0];
		Moves[name] = m;
		return m;
	}

	/// <summary>
	/// Wraps a single effect in an array with a default delay of 0.3; only Rampage passes a
	/// different delay (0.5).
	/// </summary>
	static MoveInfo.AttackEffectDelay[] Fx(AttackEffectManager.AttackEffects effect, float delay = 0.3f)
	{
		return new[] { new MoveInfo.AttackEffectDelay { Effect = effect, delay = delay } };
	}

	/// <summary>
	/// Replaces any earlier EffectOnMe with a one-element array, and uses the effect's own
	/// EffectsToPlay array as the move's visuals rather than a copy. probability defaults to 1.
	/// </summary>
	void OnMe(MoveInfo m, StatusEffect e, float probability = 1f)
	{
		m.EffectOnMe = new[] { e };
		m.EffectOnMeProbability = probability;
		m.MyEffectsToPlay = e.EffectsToPlay;
	}

	void OnOpponent(MoveInfo m, StatusEffect e, float probability = 1f)
	{
		m.EffectOnOpponent = new[] { e };
		m.EffectOnOpponentProbability = probability;
		m.EnemyEffectsToPlay = e.EffectsToPlay;
	}

	void BuildMoves()
	{
		// Short local names for the five move types used in the table below.
		MoveInfo.MoveType basic = MoveInfo.MoveType.BASIC_ATTACK, strong = MoveInfo.MoveType.STRONG_ATTACK,
			stat = MoveInfo.MoveType.STAT_CHANGE, poison = MoveInfo.MoveType.POISON, heal = MoveInfo.MoveType.HEAL;

		// basic attacks: no cooldown
		Move("Scratch", basic, 12, 1f, 0, "A quick scratch. Never misses.");
		Move("Tackle", basic, 13, 0.95f, 0, "A full-body tackle.");
		Move("Bite", basic, 15, 0.9f, 0, "A strong bite that can miss.");

		// strong attacks: cooldown, accuracy, recoil, multi-hit
		Move("Slam", strong, 26, 0.8f, 2, "A heavy slam. 80% accuracy.").AttackEffect = Fx(AttackEffectManager.AttackEffects.EXPLOSION);
		MoveInfo headbutt = Move("Headbutt", strong, 32, 0.9f, 2, "Hits hard, but the user takes a quarter of the damage back.");
		// Combines with the 32 damage, as the description says: a quarter of the damage comes back
		// to the user.
		headbutt.SelfDamage = 0.25f;
		MoveInfo swipes = Move("Fury Swipes", strong, 7, 1f, 1, "Strikes 2 to 4 times.");
		// Combines a 0.5 multi-hit chance with a cap of four strikes, and halves the move duration
		// to 0.5.
		swipes.MultiHitChance = 0.5f;
		swipes.MultiHitMaxStrikes = 4;
		swipes.MoveDuration = 0.5f;
		MoveInfo crash = Move("Sky Crash", strong, 40, 0.7f, 3, "A huge hit from above. 70% accuracy.");
		crash.AttackEffect = Fx(AttackEffectManager.AttackEffects.FIRE_RAIN);
		crash.MoveCameraEffect = GameCameraController.CameraEffect.SHAKE_BIG;

		// stat changes on either side
		MoveInfo roar = Move("Roar", stat, 0, 1f, 2, "Lowers the opponent's attack.");
		OnOpponent(roar, AttackDown);
		roar.AttackEffect = Fx(AttackEffectManager.AttackEffects.SOUND_WAVES);
		OnOpponent(Move("Screech", stat, 0, 0.9f, 2, "Lowers the opponent's defence."), DefenceDown);
		OnMe(Move("Harden", stat, 0, 1f, 2, "Raises the user's defence."), DefenceUp);
		OnMe(Move("Power Up", stat, 0, 1f, 3, "Raises the user's attack."), AttackUp);
		OnMe(Move("Quick Step", stat, 0, 1f, 2, "Raises the user's speed."), SpeedUp);
		MoveInfo mud = Move("Mud Splash", stat, 8, 1f, 1, "Some damage, and may lower the opponent's speed.");
		// Deals damage and can also debuff: 8 damage, plus SpeedDown on the opponent with
		// probability 0.6.
		OnOpponent(mud, SpeedDown, 0.6f);
		mud.AttackEffect = Fx(AttackEffectManager.AttackEffects.SPLASH);

		// status moves: poison, sleep, stun, shield, heal, regeneration, payday
		MoveInfo venom = Move("Venom Fang", poison, 10, 0.95f, 2, "May poison the opponent.");
		OnOpponent(venom, Poison, 0.7f);
		MoveInfo lullaby = Move("Lullaby", stat, 0, 0.75f, 3, "Puts the opponent to sleep. 75% accuracy.");
		OnOpponent(lullaby, Sleep);
		lullaby.AttackEffect = Fx(AttackEffectManager.AttackEffects.SOUND_WAVES);
		MoveInfo jolt = Move("Thunder Jolt", strong, 14, 0.9f, 3, "May stun the opponent for a turn.");
		OnOpponent(jolt, Stun, 0.35f);
		jolt.AttackEffect = Fx(AttackEffectManager.AttackEffects.LIGHTNING);
		MoveInfo barrier = Move("Barrier", stat, 0, 1f, 3, "A shield that blocks 25 damage.");
		OnMe(barrier, Shield);
		MoveInfo recover = Move("Recover", heal, 0, 1f, 3, "Heals the user.");
		// Heals through HealAmount rather than a status effect. It shows the HEAL visual directly,
		// and EffectOnMe stays an empty array.
		recover.HealAmount = 25;
		recover.MyEffectsToPlay = new[] { StatusEffectManager.StatusEffects.HEAL };
		recover.EffectOnMe = new StatusEffect[0];
		MoveInfo regrowth = Move("Regrowth", heal, 0, 1f, 4, "Heals a little every turn for 3 turns.");
		OnMe(regrowth, Regen);
		regrowth.AttackEffect = Fx(AttackEffectManager.AttackEffects.LEAVES);
		// Uses the CoinReward field set on the returned move; it is the only move here with one.
		Move("Coin Toss", basic, 10, 1f, 1, "Some damage, and 10 coins every time.").CoinReward = 10;

		// the rampage move: player only, always hits, camera show, buildings fall (Monster.PerformMove)
		RampageMove = Move("Rampage", strong, 45, 0f, 0, "Goes first, hits hard and flattens the city.");
		RampageMove.AnimationName = "Rampage";
		RampageMove.MoveDuration = 2f;
		RampageMove.CanCriticalHit = false;
		RampageMove.MoveCameraEffect = GameCameraController.CameraEffect.SHAKE_BIG;
		RampageMove.MoveCameraPosition1 = GameCameraController.CameraPosition.PLAYER_MONSTER_FRONT;
		RampageMove.RampageMoveToTarget = new Vector3(0, 1.5f, 2f);
		RampageMove.MoveCameraPosition2Time = 1f;
		RampageMove.MoveCameraPosition2 = GameCameraController.CameraPosition.ENEMY_MONSTER_FRONT;
		RampageMove.CameraRampageBackground = GameCameraController.RampageBackground.MONSTER_TYPE;
		RampageMove.AttackEffect = Fx(AttackEffectManager.AttackEffects.FIREWORK, 0.5f);

		// the tutorial move: the potion tutorial's enemy leaves the player's monster at 3 HP
		TutorialMove = Move("Giant Stomp", strong, 200, 0f, 0, "A tutorial stomp that leaves the target at 3 HP.");
		TutorialMove.LeaveAtLeastThisMuchHealth = 3;
		TutorialMove.CanCriticalHit = false;
	}

	// ================================================================ AI

	EnemyAI AI(string name, float p1, float p2, float p3, float p4, float healThreshold = 0.5f)
	{
		EnemyAI ai = Add<EnemyAI>("AI " + name, holder);
		ai.Name = name;
		ai.Move1Priority = p1;
		ai.Move2Priority = p2;
		ai.Move3Priority = p3;
		ai.Move4Priority = p4;
		ai.HealThreshold = healThreshold;
		ai.WhichTutorial = TutorialInfo.Tutorial.NONE;
		return ai;
	}

	void BuildAIs()
	{
		DefaultAI = AI("Default", 1f, 0.8f, 0.5f, 0.5f);
		// Gives priority only to the first move slot; the other three are 0.
		BasicAI = AI("Basic", 1f, 0f, 0f, 0f);
		PotionTutorialAI = AI("PotionTutorial", 1f, 0.3f, 0f, 0f);
		PotionTutorialAI.WhichTutorial = TutorialInfo.Tutorial.POTION;
		PotionTutorialAI.TutorialMove = TutorialMove;
		// Differs from the default by putting the highest priority on the last slots and raising
		// the heal threshold to 0.6.
		HealerAI = AI("Healer", 0.6f, 0.6f, 0.8f, 1f, 0.6f);
		// drinks a potion the first turn it is below 40% health
		HealerAI.AIItems.Add(new EnemyAI.AIItem { EnemyItem = HealthPotion, UseWhenFirstBelowHealth = 0.4f });
		ShieldAI = AI("Shield", 1f, 1f, 0.5f, 0.5f);
		// Unlike HealerAI's potion, this item has a health threshold of 0 and a UseOnTurn of 2.
		ShieldAI.AIItems.Add(new EnemyAI.AIItem { EnemyItem = ShieldItem, UseWhenFirstBelowHealth = 0f, UseOnTurn = 2 });
	}
}
