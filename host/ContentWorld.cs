// Content, second part: monsters, stages, scene singletons, tournaments, the map, the preview and
// reward renderers and the IAP products.
using System.Collections.Generic;
using UnityEngine;

public partial class Content
{
	// ================================================================ monsters

	// name, type, tier, speed bonus, moves 1-4. Every tier holds a hatchable monster of each of the
	// four colours: the third egg may come from any tier with any two colours (HatchMonsterScreen).
	// Commons have no stun move (the first two eggs must not give one).
	static readonly object[][] MonsterTable =
	{
		new object[] { "Emberpup",  Monster.MonsterType.RED,    Monster.Rarity.COMMON,   2, "Scratch", "Headbutt",    "Power Up",   "Recover" },
		new object[] { "Splashfin", Monster.MonsterType.BLUE,   Monster.Rarity.COMMON,   4, "Tackle",  "Fury Swipes", "Screech",    "Barrier" },
		new object[] { "Leafling",  Monster.MonsterType.GREEN,  Monster.Rarity.COMMON,   0, "Tackle",  "Slam",        "Harden",     "Regrowth" },
		new object[] { "Sparkit",   Monster.MonsterType.YELLOW, Monster.Rarity.COMMON,   6, "Bite",    "Fury Swipes", "Quick Step", "Venom Fang" },
		new object[] { "Cindermaw", Monster.MonsterType.RED,    Monster.Rarity.UNCOMMON, 1, "Bite",    "Slam",        "Roar",       "Coin Toss" },
		new object[] { "Tidecrab",  Monster.MonsterType.BLUE,   Monster.Rarity.UNCOMMON, 0, "Scratch", "Headbutt",    "Harden",     "Lullaby" },
		new object[] { "Thornback", Monster.MonsterType.GREEN,  Monster.Rarity.UNCOMMON, 3, "Bite",    "Fury Swipes", "Mud Splash", "Venom Fang" },
		new object[] { "Voltbat",   Monster.MonsterType.YELLOW, Monster.Rarity.UNCOMMON, 8, "Scratch", "Sky Crash",   "Quick Step", "Thunder Jolt" },
		new object[] { "Magmaron",  Monster.MonsterType.RED,    Monster.Rarity.RARE,     0, "Tackle",  "Sky Crash",   "Power Up",   "Barrier" },
		new object[] { "Frostjaw",  Monster.MonsterType.BLUE,   Monster.Rarity.RARE,     3, "Bite",    "Slam",        "Mud Splash", "Lullaby" },
		new object[] { "Mossgolem", Monster.MonsterType.GREEN,  Monster.Rarity.RARE,    -2, "Tackle",  "Headbutt",    "Harden",     "Recover" },
		new object[] { "Stormhorn", Monster.MonsterType.YELLOW, Monster.Rarity.RARE,     6, "Bite",    "Sky Crash",   "Screech",    "Thunder Jolt" },
		new object[] { "Infernox",  Monster.MonsterType.RED,    Monster.Rarity.EPIC,     4, "Bite",    "Sky Crash",   "Power Up",   "Venom Fang" },
		new object[] { "Leviathor", Monster.MonsterType.BLUE,   Monster.Rarity.EPIC,     2, "Tackle",  "Fury Swipes", "Roar",       "Recover" },
		new object[] { "Elderoak",  Monster.MonsterType.GREEN,  Monster.Rarity.EPIC,     0, "Scratch", "Slam",        "Harden",     "Regrowth" },
		new object[] { "Thundrake", Monster.MonsterType.YELLOW, Monster.Rarity.EPIC,     8, "Bite",    "Headbutt",    "Quick Step", "Thunder Jolt" },
		new object[] { "Voidmaw",   Monster.MonsterType.PURPLE, Monster.Rarity.EPIC,     5, "Bite",    "Sky Crash",   "Screech",    "Lullaby" },
		// evolved form of Emberpup: not hatchable and not in the tier lists (the collection shows it
		// in its base's place once unlocked)
		new object[] { "Blazehound", Monster.MonsterType.RED,   Monster.Rarity.UNCOMMON, 4, "Bite",    "Headbutt",    "Power Up",   "Recover" },
	};

	/// <summary>
	/// Display price strings, looked up by the integer value of a monster's rarity in MakeMonster.
	/// Any rarity whose value is above 4 would index past the end of this array.
	/// </summary>
	static readonly string[] Prices = { "$0.99", "$1.99", "$2.99", "$3.99", "$4.99" };

	/// <summary>
	/// Builds one monster under holder, fills in its stats, moves, camera points and store product,
	/// and then registers it in both Monsters and MonsterByName. Each of the four move names must
	/// be a key of Moves. A repeated name is added to Monsters a second time but replaces the
	/// earlier entry in MonsterByName.
	/// </summary>
	Monster MakeMonster(string name, Monster.MonsterType type, Monster.Rarity rarity, int speedBonus, string[] moves)
	{
		GameObject go = Obj(name, holder);
		Monster m = go.AddComponent<Monster>();
		m.CharacterName = name;
		m.CharacterRarity = rarity;
		m.Type = type;
		m.Portrait = Blanks.NamedSprite(name);
		// EPIC is forced to tier factor 3 and every other rarity uses its enum value. Tracing the
		// health curve: t = 0 gives (40, 220) and t = 3 gives (55, 295).
		int t = rarity == Monster.Rarity.EPIC ? 3 : (int)rarity;
		// stats at level 1 and at level 26 (Monster.ValueForStat); level 5 is 16% of the way
		m.HealthCurve = new Vector2(40 + 5 * t, 220 + 25 * t);
		m.DefenceCurve = new Vector2(8 + 2 * t, 60 + 6 * t);
		m.AttackCurve = new Vector2(10 + 2 * t, 70 + 7 * t);
		// The speed bonus is added once at the low end and twice at the high end, so it widens the
		// gap as levels rise. With t = 0 and a bonus of 6, speed runs from 16 to 72. Mossgolem's
		// bonus of -2 lowers both ends instead.
		m.SpeedCurve = new Vector2(10 + 2 * t + speedBonus, 60 + 6 * t + 2 * speedBonus);
		m.move1Prefab = Moves[moves[0]];
		m.move2Prefab = Moves[moves[1]];
		m.move3Prefab = Moves[moves[2]];
		m.move4Prefab = Moves[moves[3]];
		m.rampagePrefab = RampageMove;
		m.MaxLevel = 20;
		m.RampageLevel = 1;
		// half the monster's health in damage taken fills the rampage bar
		Set(m, "rampageLimit", 0.5f);
		Set(m, "defaultAIControllerPrefab", DefaultAI);
		m.Hatchable = true;
		m.HatchScale = 1.7f;

		GameObject model = Obj("Model", go.transform);
		m.Animator = model.AddComponent<Animator>();
		m.monsterMaterial = NewMaterial(name);
		model.AddComponent<MeshRenderer>().sharedMaterials = new[] { m.monsterMaterial };
		// The mouth point sits above and in front of the monster's origin, and CameraTarget sits
		// just above the origin.
		m.MouthAttachPoint = Obj("Mouth", go.transform, new Vector3(0, 1.2f, 0.5f)).transform;
		Set(m, "CameraTarget", Obj("CameraTarget", go.transform, new Vector3(0, 0.26f, 0)).transform);
		GameObject preview = Obj("PreviewCameraPosition", go.transform, new Vector3(-4.81f, 0.8f, -4.97f));
		preview.transform.localRotation = Quaternion.Euler(0, 45, 0);
		m.PreviewCameraPosition = preview.transform;

		// One SKU, made from the lowercased name, serves all four stores. For example, Voidmaw
		// becomes "monster_voidmaw". The product is non-consumable, so buying a monster is a
		// one-off purchase.
		string sku = "monster_" + name.ToLowerInvariant();
		m.MonsterIAP = new PluginInterface.AVIAP
		{
			name = name, displayName = name, androidSKU = sku, iOSSKU = sku, amazonSKU = sku, amazonUGSKU = sku,
			consumable = false, price = Prices[(int)rarity]
		};
		// Monsters keeps table order, and Tier returns its results in that same order.
		Monsters.Add(m);
		MonsterByName[name] = m;
		return m;
	}

	/// <summary>
	/// Every row goes through MakeMonster, so every row starts out Hatchable. This must run before
	/// BuildSingletons, because Tier reads the Hatchable flags that are settled here. Moves,
	/// RampageMove and DefaultAI must already exist.
	/// </summary>
	void BuildMonsters()
	{
		foreach (object[] row in MonsterTable)
		{
			MakeMonster((string)row[0], (Monster.MonsterType)row[1], (Monster.Rarity)row[2], (int)row[3],
				new[] { (string)row[4], (string)row[5], (string)row[6], (string)row[7] });
		}
		// Emberpup is the starter and evolves into Blazehound at level 8.
		Starter = MonsterByName["Emberpup"];
		Monster evolved = MonsterByName["Blazehound"];
		// MakeMonster set Blazehound hatchable like the others, so the flag is cleared here. That
		// keeps it out of every Tier list.
		evolved.Hatchable = false;
		Starter.MonsterToEvolveTo = evolved;
		Starter.EvolutionLevel = 8;

		// the purple monster's glow scrolls over its body (Monster.CorrectUVScrollShaders)
		Monster purple = MonsterByName["Voidmaw"];
		// The glow gets its own material, separate from the body material that MakeMonster made.
		// The same material instance goes to both the renderer and UVScroll.
		Material glow = NewMaterial("VoidmawGlow");
		GameObject glowObject = Obj("Glow", purple.transform, new Vector3(0, 1, 0));
		glowObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { glow };
		glowObject.AddComponent<UVScroll>().material = glow;
	}

	/// <summary>
	/// Gathers the monsters of one rarity that are still hatchable, in table order. It returns an
	/// empty array if none match, and it leaves out Blazehound once BuildMonsters has run.
	/// </summary>
	Monster[] Tier(Monster.Rarity rarity)
	{
		List<Monster> list = new List<Monster>();
		foreach (Monster m in Monsters)
		{
			if (m.CharacterRarity == rarity && m.Hatchable)
			{
				list.Add(m);
			}
		}
		return list.ToArray();
	}

	// ================================================================ stages

	GameCameraController cameraPrefab;

	/// <summary>
	/// Builds the camera prefab that each stage stores as gameCameraHolderPrefab. It must therefore
	/// exist before any MakeStage call.
	/// </summary>
	GameCameraController BuildBattleCamera()
	{
		GameCameraController cam = Add<GameCameraController>("BattleCamera", holder);
		GameObject camera = Obj("Camera", cam.transform);
		Camera c = camera.AddComponent<Camera>();
		camera.AddComponent<EnableCameraDepthInForward>();
		CullingExtender culling = camera.AddComponent<CullingExtender>();
		culling.extraCullHeight = 0.2f;
		culling._camera = c;
		Set(cam, "cameraTransform", camera.transform);
		GameObject back = Obj("RampageBack", cam.transform, new Vector3(0, 0, 10));
		Set(cam, "rampageBack", back);
		Set(cam, "rampageSprite", Add<SpriteRenderer>("Sprite", back.transform));
		// Each colour string doubles as the name of the field that receives that colour's rampage
		// sprite. The sprite is looked up as "rampage " plus the colour.
		foreach (string colour in new[] { "red", "blue", "green", "yellow", "purple" })
		{
			Set(cam, colour, Blanks.NamedSprite("rampage " + colour));
		}
		// The standard position (5, 3, -4) equals the DefaultCameraPos offset that MakeStage gives
		// each battle position.
		cam.StandardPosition = new GameCameraController.WorldCameraPosition { Position = new Vector3(5, 3, -4) };
		cam.StageRightPosition = new GameCameraController.WorldCameraPosition { Position = new Vector3(8, 3, 2.5f) };
		cam.PlayerMonsterFrontPosition = new GameCameraController.WorldCameraPosition { Position = new Vector3(0, 1.5f, 2) };
		cam.EnemyMonsterFrontPosition = new GameCameraController.WorldCameraPosition { Position = new Vector3(0, 1.5f, 3) };
		cam.TrainingPosition = new GameCameraController.WorldCameraPosition { Position = new Vector3(7, 6, -6) };
		cam.Zero = new GameCameraController.WorldCameraPosition { Position = Vector3.zero };
		return cam;
	}

	/// <summary>
	/// Builds a stage prefab. A training stage lets no move miss, gets no buildings and gets a
	/// timber tower. Any other stage lets moves miss and gets five buildings around each battle
	/// position. A training stage needs at least one position, because the tower is placed from
	/// positions[0].
	/// </summary>
	BattleStage MakeStage(string name, Vector3[] positions, bool training)
	{
		BattleStage stage = Add<BattleStage>(name, holder);
		Transform t = stage.transform;
		stage.MyMonsterHolder = Obj("MyMonsterHolder", t);
		stage.EnemyMonsterHolder = Obj("EnemyMonsterHolder", t);
		stage.CityHolder = Obj("City", t);
		stage.MovesCanMiss = !training;
		// cameraPrefab is read here, which is why BuildStages builds the camera first.
		Set(stage, "gameCameraHolderPrefab", cameraPrefab);
		Set(stage, "sea", Obj("Sea", t, new Vector3(0, -1, 0)));
		Obj("Sky", t).AddComponent<SpinSky>();
		GameObject shockwave = Obj("RampageShockwave", t);
		shockwave.AddComponent<ShockwaveScaler>();
		// The shockwave object puts itself to sleep 1.5 seconds after it starts.
		Set(shockwave.AddComponent<SleepAfterSeconds>(), "secondsBeforeSleep", 1.5f);
		Set(stage, "rampageShockwave", shockwave);

		// BattlePosition reaches the buildings through its grandparent (the stage)
		Transform holderOfPositions = Obj("Positions", t).transform;
		// Positions keep the order of the given array, so a tournament's BattlePosition index
		// picks out one of these entries.
		BattlePosition[] battlePositions = new BattlePosition[positions.Length];
		for (int i = 0; i < positions.Length; i++)
		{
			BattlePosition p = Add<BattlePosition>("Position" + i, holderOfPositions, positions[i]);
			p.CameraLookPoint = Obj("CameraLookPoint", p.transform, new Vector3(0, 1, 2.5f)).transform;
			p.DefaultCameraPos = Obj("DefaultCameraPos", p.transform, new Vector3(5, 3, -4)).transform;
			battlePositions[i] = p;
			if (!training)
			{
				// four buildings near the position fall on a rampage; the far one stays
				Vector3[] offsets = { new Vector3(-7, 0, 0), new Vector3(7, 0, 0), new Vector3(-6, 0, 8), new Vector3(6, 0, 8), new Vector3(0, 0, 30) };
				for (int b = 0; b < offsets.Length; b++)
				{
					// All buildings share the stage's City holder, not their position's object.
					FallBuilding building = Add<FallBuilding>("Building" + i + "_" + b, stage.CityHolder.transform, positions[i] + offsets[b]);
					FallingBuildingParticle dust = building.gameObject.AddComponent<FallingBuildingParticle>();
					dust.particle1 = Particles("Dust", building.transform);
					dust.particle2 = Particles("Debris", building.transform);
				}
			}
		}
		Set(stage, "battlePositions", battlePositions);

		if (training)
		{
			// The tower stands 2.5 units in front of the first position, the same forward distance
			// as that position's CameraLookPoint.
			stage.TimberController = BuildTower(t, positions[0] + new Vector3(0, 0, 2.5f));
		}
		return stage;
	}

	/// <summary>
	/// Builds one floor prefab for the tower. Candy and obstacle floors get a child 1.5 units to
	/// the left or right, and NoObstacle floors get neither. Only the candy child is stored in a
	/// field; the obstacle is just a child object.
	/// </summary>
	TimberBuilding Floor(string name, TimberBuilding.TimberBuildingType type, TimberBuilding.BuildingColor colour)
	{
		TimberBuilding floor = Add<TimberBuilding>("Floor " + name, holder);
		floor.Type = type;
		floor.Color = colour;
		if (type == TimberBuilding.TimberBuildingType.CandyLeft || type == TimberBuilding.TimberBuildingType.CandyRight)
		{
			float side = type == TimberBuilding.TimberBuildingType.CandyLeft ? -1.5f : 1.5f;
			Set(floor, "candy", Obj("Candy", floor.transform, new Vector3(side, 0.5f, 0)));
		}
		if (type == TimberBuilding.TimberBuildingType.LeftObstacle || type == TimberBuilding.TimberBuildingType.RightObstacle)
		{
			float side = type == TimberBuilding.TimberBuildingType.LeftObstacle ? -1.5f : 1.5f;
			Obj("Obstacle", floor.transform, new Vector3(side, 0.5f, 0));
		}
		return floor;
	}

	/// <summary>
	/// The six floors are created under holder rather than under the tower, so they serve as
	/// prefabs. The tower itself is placed under the given stage.
	/// </summary>
	TimberBuildingController BuildTower(Transform stage, Vector3 position)
	{
		TimberBuildingController tower = Add<TimberBuildingController>("Tower", stage, position);
		Set(tower, "BuildingPrefabs", new[]
		{
			Floor("Plain", TimberBuilding.TimberBuildingType.NoObstacle, TimberBuilding.BuildingColor.Grey),
			Floor("LeftObstacle", TimberBuilding.TimberBuildingType.LeftObstacle, TimberBuilding.BuildingColor.Brown),
			Floor("RightObstacle", TimberBuilding.TimberBuildingType.RightObstacle, TimberBuilding.BuildingColor.Blue),
			Floor("CandyLeft", TimberBuilding.TimberBuildingType.CandyLeft, TimberBuilding.BuildingColor.Grey),
			Floor("CandyRight", TimberBuilding.TimberBuildingType.CandyRight, TimberBuilding.BuildingColor.Blue),
		});
		Set(tower, "baseBuilding", Floor("Base", TimberBuilding.TimberBuildingType.NoObstacle, TimberBuilding.BuildingColor.Brown));
		Set(tower, "smashParticlesPrefab", Particles("SmashParticles", holder));
		Set(tower, "rubbleParticlesBluePrefab", Particles("RubbleBlue", holder));
		Set(tower, "rubbleParticlesBrownPrefab", Particles("RubbleBrown", holder));
		Set(tower, "rubbleParticlesGreyPrefab", Particles("RubbleGrey", holder));
		// Every tower sound is the blank clip, and smashSounds holds just that one entry.
		Set(tower, "smashSounds", new[] { BlankClip });
		Set(tower, "candySound", BlankClip);
		Set(tower, "squashSound", BlankClip);
		return tower;
	}

	/// <summary>
	/// The camera must come first, because MakeStage stores cameraPrefab. CityStage spaces its
	/// three positions 60 apart along x, and ArenaStage spaces its two along z.
	/// </summary>
	void BuildStages()
	{
		cameraPrefab = BuildBattleCamera();
		BattleStagePrefab = MakeStage("CityStage",
			new[] { Vector3.zero, new Vector3(60, 0, 0), new Vector3(-60, 0, 0) }, false);
		GauntletStagePrefab = MakeStage("ArenaStage",
			new[] { Vector3.zero, new Vector3(0, 0, 60) }, false);
		TrainingStagePrefab = MakeStage("TrainingStage", new[] { Vector3.zero }, true);
	}

	// ================================================================ scene singletons

	void BuildSingletons()
	{
		// Every singleton here is placed under root, while the prefabs above go under holder.
		SaveData = Add<SaveData>("SaveData", root);
		// monster XP to reach level i; read at Level + 1, so it runs past MaxLevel (20)
		int[] xp = new int[26];
		for (int i = 1; i < xp.Length; i++)
		{
			// For example, xp[1] is 50, xp[20] is 1000 and the last entry, xp[25], is 1250. xp[0]
			// stays 0.
			xp[i] = 50 * i;
		}
		SaveData.XPPerLevel = xp;
		// player XP to reach level L is 100 * L
		SaveData.PlayerLevelXP = new AnimationCurve(new Keyframe(0, 0, 100, 100), new Keyframe(100, 10000, 100, 100));

		Tournaments = Add<Tournaments>("Tournaments", root);

		MonsterPrefabs = Add<MonsterPrefabs>("MonsterPrefabs", root);
		// Tier runs after BuildMonsters, so these lists leave out Blazehound. The Rare and Epic
		// fields take their names as they stand.
		MonsterPrefabs.CommonMonsters = Tier(Monster.Rarity.COMMON);
		MonsterPrefabs.UncommonMonsters = Tier(Monster.Rarity.UNCOMMON);
		MonsterPrefabs.RareMonster = Tier(Monster.Rarity.RARE);
		MonsterPrefabs.EpicMonster = Tier(Monster.Rarity.EPIC);

		BGMManager = Add<BGMManager>("BGMManager", root);
		// Three music sources are made as children of the manager, one for menus, one for battles
		// and one for revives.
		Set(BGMManager, "menuLoop", Source("MenuLoop", BGMManager.transform, true));
		Set(BGMManager, "battleLoop", Source("BattleLoop", BGMManager.transform, true));
		Set(BGMManager, "reviveLoop", Source("ReviveLoop", BGMManager.transform, true));

		AudioManager = Add<AudioManager>("AudioManager", root);
		// Every sound effect is the same blank clip.
		AudioManager.HitSound = BlankClip;
		AudioManager.BuildingFallSound = BlankClip;
		AudioManager.PositiveButtonSound = BlankClip;
		AudioManager.BuffUpSound = BlankClip;
		AudioManager.BuffDownSound = BlankClip;
		AudioManager.StunSound = BlankClip;

		EnergyRefiller = Add<EnergyRefiller>("EnergyRefiller", root);
		TrainingRefiller = Add<TrainingRefiller>("TrainingRefiller", root);
		GameController = Add<GameController>("GameController", root);
	}

	// ================================================================ tournaments

	static Tournaments.Tournament.Round Round(Monster enemy, int level, int xp, int playerXP, int cash, int firstCash,
		int firstGems, EnemyAI ai, bool egg = false, int gems = 0)
	{
		// Every round built here costs 5 energy. No caller in this file passes gems, so GemReward
		// stays 0 on these rounds, and only FirstGemReward varies. Arguments run level, xp, player
		// xp, cash, first cash and first gems. Rookie Cup's second round, for example, is level 3,
		// 160 XP, 50 player XP, 50 cash, 80 first-time cash, 1 first-time gem and an egg.
		return new Tournaments.Tournament.Round
		{
			EnemyPrefab = enemy, EnemyLevel = level, XPReward = xp, PlayerXPReward = playerXP, CashReward = cash,
			GemReward = gems, EnergyCost = 5, GivesEggFirstTime = egg, FirstCashReward = firstCash,
			FirstGemReward = firstGems, EnemyController = ai
		};
	}

	Tournaments.Tournament Tournament(string name, string description, int position, int coins, int gems, int eggs,
		bool randomItem, params Tournaments.Tournament.Round[] rounds)
	{
		// Every tournament fights on BattleStagePrefab. BattlePosition indexes that stage's
		// battlePositions, so it must be 0, 1 or 2 for CityStage. The values used here are 0, 1, 2
		// and 0. Tournaments also start locked.
		return new Tournaments.Tournament
		{
			Name = name, Description = description, battleStagePrefab = BattleStagePrefab, Rounds = rounds,
			CoinReward = coins, GemReward = gems, EggReward = eggs, RandomItemReward = randomItem, BattlePosition = position,
			achievementOnComplete = AVAchievementID.AchievementType.CompleteTournament, AlwaysUnlocked = false, Playable = true
		};
	}

	/// <summary>
	/// The starter cup for a first monster: two rounds against the colour it beats (the second one
	/// runs the potion tutorial and gives an egg), then one against a neutral colour. All four share
	/// one Name, so the map's first flag shows the progress of whichever one the player got.
	/// </summary>
	Tournaments.Tournament StarterCup(string colour, string weak, string neutral)
	{
		// Both names must be keys of MonsterByName, so BuildMonsters must have run.
		Monster w = MonsterByName[weak], n = MonsterByName[neutral];
		// The cup is placed at position 0 and rewards 300 coins, 5 gems, 1 egg and a random item.
		return Tournament("Rookie Cup", "The first tournament of a " + colour + " monster.", 0, 300, 5, 1, true,
			Round(w, 2, 120, 40, 40, 60, 0, BasicAI),
			Round(w, 3, 160, 50, 50, 80, 1, PotionTutorialAI, true),
			Round(n, 4, 220, 60, 60, 100, 2, DefaultAI));
	}

	void BuildTournaments()
	{
		// Taken together, these calls make red beat blue, blue beat green, green beat yellow and
		// yellow beat red. The neutral opponent is the colour two steps away.
		Tournaments.RedStarterTutorial = StarterCup("red", "Splashfin", "Leafling");
		Tournaments.BlueStarterTutorial = StarterCup("blue", "Leafling", "Sparkit");
		Tournaments.GreenStarterTutorial = StarterCup("green", "Sparkit", "Emberpup");
		Tournaments.YellowStarterTutorial = StarterCup("yellow", "Emberpup", "Splashfin");

		// Forest Cup is the only one without a random item. Volcano Cup shares position 0 with the
		// Rookie Cup.
		Tournaments.Tournament forest = Tournament("Forest Cup", "Monsters of the woods.", 1, 500, 8, 1, false,
			Round(MonsterByName["Leafling"], 5, 250, 60, 70, 120, 1, DefaultAI),
			Round(MonsterByName["Sparkit"], 6, 280, 60, 80, 140, 1, DefaultAI),
			Round(MonsterByName["Thornback"], 7, 320, 70, 90, 160, 2, DefaultAI, true),
			Round(MonsterByName["Cindermaw"], 8, 360, 80, 100, 200, 3, DefaultAI));
		Tournaments.Tournament city = Tournament("City Cup", "Fights among the towers.", 2, 800, 10, 1, true,
			Round(MonsterByName["Tidecrab"], 8, 380, 80, 110, 200, 2, DefaultAI),
			Round(MonsterByName["Voltbat"], 9, 420, 90, 120, 220, 2, DefaultAI),
			Round(MonsterByName["Frostjaw"], 10, 460, 100, 130, 240, 2, HealerAI),
			Round(MonsterByName["Mossgolem"], 11, 500, 110, 140, 260, 3, DefaultAI),
			Round(MonsterByName["Stormhorn"], 12, 560, 120, 150, 300, 5, HealerAI, true));
		Tournaments.Tournament volcano = Tournament("Volcano Cup", "The hottest arena of all.", 0, 1200, 15, 2, true,
			Round(MonsterByName["Magmaron"], 12, 600, 120, 160, 300, 3, ShieldAI),
			Round(MonsterByName["Infernox"], 13, 650, 130, 170, 320, 3, DefaultAI),
			Round(MonsterByName["Leviathor"], 14, 700, 140, 180, 340, 4, HealerAI),
			Round(MonsterByName["Elderoak"], 15, 750, 150, 190, 360, 4, ShieldAI),
			Round(MonsterByName["Voidmaw"], 16, 800, 160, 200, 400, 6, DefaultAI, true));

		// slot 0 is replaced by the starter of the first hatched type (Tournaments.SetUpTutorial)
		Tournaments.TournamentList = new[] { Tournaments.RedStarterTutorial, forest, city, volcano };
	}

	// ================================================================ map

	MapRenderer BuildMap()
	{
		// The map needs TournamentList, so BuildTournaments must run first.
		MapRenderer map = Add<MapRenderer>("Map", holder);
		// The focus point sits 12 below the holder, back at the map's own height. The camera sits
		// 30 above the holder, 42 above the map. Rotating it 90 degrees about x points it down,
		// with +z toward the top of the screen.
		Transform camera = Obj("CameraHolder", map.transform, new Vector3(0, 12, 0)).transform;
		Transform focus = Obj("CameraFocusPoint", camera, new Vector3(0, -12, 0)).transform;
		// the map camera looks straight down from high enough to see the next flag on either side
		Obj("Camera", camera, new Vector3(0, 30, 0)).AddComponent<Camera>().transform.localRotation = Quaternion.Euler(90, 0, 0);
		Transform world = Obj("World", map.transform).transform;
		Set(map, "cameraHolder", camera);
		Set(map, "cameraFocusPoint", focus);
		Set(map, "worldHolder", world);
		// The map's y range runs from -20 to 20.
		Set(map, "minMapY", -20f);
		Set(map, "maxMapY", 20f);

		// two ground tiles that loop as the map moves
		Add<MapTile>("Tile0", world, new Vector3(0, -0.1f, 0)).ParallaxWidth = 40;
		Add<MapTile>("Tile1", world, new Vector3(40, -0.1f, 0)).ParallaxWidth = 40;

		Vector3[] places = { new Vector3(0, 0, 0), new Vector3(10, 0, 4), new Vector3(20, 0, -2), new Vector3(30, 0, 3) };
		// There is one flag per tournament. places has only four entries, so a longer
		// TournamentList would index past the end of places.
		TournamentFlag[] flags = new TournamentFlag[Tournaments.TournamentList.Length];
		for (int i = 0; i < flags.Length; i++)
		{
			TournamentFlag flag = Add<TournamentFlag>("Flag" + i, world, places[i]);
			// A flag's ID is its tournament's index in TournamentList.
			Set(flag, "tournamentID", i);
			Set(flag, "tournament", Tournaments.TournamentList[i]);
			Set(flag, "pathRenderer", Path("Path", flag.transform));
			Set(flag, "completedPathRenderer", Path("CompletedPath", flag.transform));
			// the pointer over the selected flag bounces
			GameObject pin = Obj("Pin", flag.transform, new Vector3(0, 2, 0));
			pin.AddComponent<BouncePointer>();
			Set(flag, "pin", pin);
			GameObject touch = Obj("TouchPoint", flag.transform);
			// The touch point gets a 2-by-2 quad but no renderer. Its sphere collider of radius 1
			// reaches the middle of each quad edge.
			MeshFilter mesh = touch.AddComponent<MeshFilter>();
			mesh.sharedMesh = Quad();
			touch.AddComponent<MapTouchPoint>();
			touch.AddComponent<SphereCollider>().radius = 1f;
			flags[i] = flag;
		}
		// Neighbours are linked in a second pass, once every flag exists. The first flag has no
		// left target and the last has no right target.
		for (int i = 0; i < flags.Length; i++)
		{
			flags[i].LeftTarget = i > 0 ? flags[i - 1] : null;
			flags[i].RightTarget = i + 1 < flags.Length ? flags[i + 1] : null;
		}
		Set(map, "tournamentFlags", flags);
		return map;
	}

	/// <summary>
	/// The mesh components are added before PathRenderer, so they are already on the object when it
	/// is attached.
	/// </summary>
	static PathRenderer Path(string name, Transform flag)
	{
		GameObject go = Obj(name, flag);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<PathRenderer>();
	}

	/// <summary>
	/// Each call makes a new mesh, so each flag gets its own. Both triangles wind clockwise when
	/// seen from above, the side the map camera looks from.
	/// </summary>
	static Mesh Quad()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-1, 0, -1), new Vector3(1, 0, -1), new Vector3(-1, 0, 1), new Vector3(1, 0, 1) };
		mesh.triangles = new[] { 0, 2, 1, 1, 2, 3 };
		return mesh;
	}

	// ================================================================ renderers

	HatchMonsterRenderer MakeHatchRenderer(string name)
	{
		// The normal and gold hatch renderers are built the same way and differ only in name.
		HatchMonsterRenderer r = Add<HatchMonsterRenderer>(name, holder);
		Set(r, "eggAnimator", Add<Animator>("Egg", r.transform));
		Set(r, "monsterHolder", Obj("MonsterHolder", r.transform).transform);
		Set(r, "starSpin", Obj("StarSpin", r.transform).transform);
		Set(r, "stars", Obj("Stars", r.transform).transform);
		r.hatchClip = Source("HatchClip", r.transform);
		return r;
	}

	/// <summary>
	/// The coin, egg and gem props each carry a Rigidbody.
	/// </summary>
	static GameObject Prop(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Rigidbody>();
		return go;
	}

	void BuildRenderers()
	{
		// The preview's camera is a component on its CameraHolder object, and that object is what
		// gets stored.
		MonsterPreview preview = Add<MonsterPreview>("MonsterPreview", holder);
		Set(preview, "monsterHolder", Obj("MonsterHolder", preview.transform).transform);
		Set(preview, "statusEffectManagerPrefab", StatusEffectManagerPrefab);
		GameObject cameraHolder = Obj("CameraHolder", preview.transform);
		cameraHolder.AddComponent<Camera>();
		Set(preview, "cameraHolder", cameraHolder);
		Set(preview, "levelUpSound", Source("LevelUpSound", preview.transform));
		Set(preview, "starburst", Obj("Starburst", preview.transform));
		MonsterPreviewPrefab = preview;

		HatchMonsterRendererPrefab = MakeHatchRenderer("HatchRenderer");
		HatchMonsterRendererGoldPrefab = MakeHatchRenderer("HatchRendererGold");

		LevelUpRewardRenderer box = Add<LevelUpRewardRenderer>("RewardBox", holder);
		Set(box, "closedBox", Obj("ClosedBox", box.transform));
		GameObject opened = Obj("OpenedBox", box.transform);
		// Only the closed box shows at first.
		opened.SetActive(false);
		Set(box, "openedBox", opened);
		Set(box, "coinPrefab", Prop("Coin", holder));
		Set(box, "eggPrefab", Prop("Egg", holder));
		Set(box, "gemPrefab", Prop("Gem", holder));
		GameObject rotater = Obj("RewardRotater", box.transform, new Vector3(0, 1, 0));
		Set(box, "rewardRotater", rotater);
		List<LevelUpRewardRenderer.ItemLink> rewards = new List<LevelUpRewardRenderer.ItemLink>();
		// There is one reward object per item, named by the item's DisplayName and parented to the
		// rotater. All six items must be built before this method runs.
		foreach (Item item in new Item[] { HealthPotion, CurePotion, Revive, ShieldItem, RampageJuice, XPUp })
		{
			rewards.Add(new LevelUpRewardRenderer.ItemLink { reward = Obj(item.DisplayName, rotater.transform), itemPrefab = item });
		}
		Set(box, "rewards", rewards.ToArray());
		Set(box, "sound", Source("Sound", box.transform));
		Set(box, "starburst", Obj("Starburst", box.transform));
		LevelUpRewardRendererPrefab = box;
	}

	// ================================================================ IAP

	static PluginInterface.AVIAP Product(string name, string displayName, string price, bool consumable = true)
	{
		// The product name serves as the SKU for all four stores. Products are consumable unless
		// the caller says otherwise, and every pack in FillIAP takes that default.
		return new PluginInterface.AVIAP
		{
			name = name, displayName = displayName, androidSKU = name, iOSSKU = name, amazonSKU = name, amazonUGSKU = name,
			consumable = consumable, price = price
		};
	}

	/// <summary>Adds the coin, gem, resource and sale packs to the IAP screen.</summary>
	public void FillIAP(IAPScreen screen)
	{
		// Each product pairs with the amount field of the same number set below. For example,
		// coins_1 at $0.99 gives 1000 coins, and coins_4 at $9.99 gives 15000.
		screen.coins1 = Product("coins_1", "Pile of Coins", "$0.99");
		screen.coins2 = Product("coins_2", "Bag of Coins", "$2.99");
		screen.coins3 = Product("coins_3", "Chest of Coins", "$4.99");
		screen.coins4 = Product("coins_4", "Vault of Coins", "$9.99");
		screen.gems1 = Product("gems_1", "Handful of Gems", "$0.99");
		screen.gems2 = Product("gems_2", "Pouch of Gems", "$4.99");
		screen.gems3 = Product("gems_3", "Crate of Gems", "$9.99");
		screen.resourcePack = Product("resource_pack", "Resource Pack", "$4.99");
		screen.resourceSalePack = Product("resource_sale_pack", "Weekend Resource Pack", "$4.99");
		screen.coins1Amount = 1000;
		screen.coins2Amount = 3500;
		screen.coins3Amount = 6500;
		screen.coins4Amount = 15000;
		screen.gems1Amount = 10;
		screen.gems2Amount = 60;
		screen.gems3Amount = 130;
		// Only the resource pack's coins and gems are set here, and the weekend sale pack has no
		// amounts of its own in this method.
		screen.resourceCoins = 5000;
		screen.resourceGems = 50;
	}
}
