/*
 * These tests drive the game through Game.Do command strings ("wait", "tap", "drag", "hold",
 * "pick", "pause", "resume", "back", "quit", "show") and check the text dump from Show or "show"
 * for expected and absent substrings, along with SaveData, PlayerPrefs and prefab monster state.
 * The private helpers chain progress, and each one assumes the screen the previous one leaves:
 * Hatched then OnMap; FirstWin then EggWon, HatchSecond, ThirdRoundSelect and CupWon; Drained then
 * GauntletToMap. State is read through statics such as SaveData, Tournaments.Instance and
 * GameSceneBuilder.Content, so an assertion sees whatever the most recently started game has set.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Jobs 1 to 16 of the job list, each played from a fresh save folder through host commands.</summary>
public class JobsTests1
{
	/// <summary>
	/// The folder is only named here, not created. The "N" format gives 32 hex digits without
	/// hyphens, so no two tests share a save. Job01 creates the folder itself so it can place a
	/// file there before the game starts.
	/// </summary>
	static string NewSave()
	{
		return Path.Combine(Path.GetTempPath(), "mb-jobs1-" + Guid.NewGuid().ToString("N"));
	}

	/// <summary>A new player (seed 1: Emberpup, red) taps Play and hatches the first egg.</summary>
	static Game Hatched(string saveDir = null, int seed = 1)
	{
		// "wait 3" carries the game past the loading screen to the start screen (Job01 checks both
		// sides of that wait). "wait 2" lets the hatch finish before callers go on.
		Game g = Play.NewGame(seed, saveDir);
		g.Do("wait 3", "tap StartScreen/PlayButton", "tap HatchButton", "wait 2");
		return g;
	}

	/// <summary>The first egg hatched, its info closed with back: the player is on the map.</summary>
	static Game OnMap()
	{
		Game g = Hatched();
		// After the first hatch, the start screen's Play is tapped again, and Job05 finds the
		// player on MapScreen.
		g.Do("tap InfoButton", "tap TopBar/BackButton", "tap StartScreen/PlayButton");
		return g;
	}

	/// <summary>Plays the weakest moves (the third move, else the first) until the player's monster falls or the battle ends.</summary>
	static string Lose(Game g)
	{
		// The wait lets the battle intro pass before the first move is chosen.
		g.Do("wait 3");
		// The 60-turn cap keeps a battle that never ends from hanging the test. The loop then
		// falls through to a final Show.
		for (int i = 0; i < 60; i++)
		{
			string s = g.Show();
			// The loop stops as soon as the battle screen is gone or the revive panel offers
			// itself. Both count as the player's monster being down.
			if (!s.Contains("screen BattleScreen") || s.Contains("panel RevivePanel"))
			{
				return s;
			}
			// "MoveButton1" followed directly by a newline means the dump lists the button with no
			// " (off)" suffix, so it can be tapped; otherwise the loop waits a second. For
			// example, a line "MoveButton3/CoolDown: 2 回合" makes it tap MoveButton1 instead of the
			// third move.
			g.Do(!s.Contains("MoveButton1\n") ? "wait 1" : s.Contains("MoveButton3/CoolDown") ? "tap MoveButton1" : "tap MoveButton3");
		}
		return g.Show();
	}

	/// <summary>On the end screen: dismisses the XP tutorial until the way on (continue, collect or rematch) shows.</summary>
	static string Rewards(Game g)
	{
		// The loop runs at most 30 one-second waits or dismissals, then returns the current dump
		// so the caller's assertions fail on its content.
		for (int i = 0; i < 30; i++)
		{
			string s = g.Show();
			if (s.Contains("panel XPTutorial"))
			{
				// The XP tutorial covers the end screen on a player's first result and must be
				// closed before the buttons below show.
				g.Do("tap XPTutorial/DismissButton");
			}
			else if (s.Contains("NormalComplete/ContinueButton") || s.Contains("CollectButton") || s.Contains("RematchButton"))
			{
				return s;
			}
			else
			{
				g.Do("wait 1");
			}
		}
		return g.Show();
	}

	/// <summary>The first egg hatched, the first round won; on the end screen with all rewards shown.</summary>
	static Game FirstWin(out string end)
	{
		Game g = Hatched();
		// The first round is started from the new monster's info, the same path Job03 checks.
		g.Do("tap InfoButton", "tap SmashButton");
		g.Fight();
		end = Rewards(g);
		return g;
	}

	/// <summary>Two rounds won (the second gives an egg); on the end screen.</summary>
	static Game EggWon(out string end)
	{
		Game g = FirstWin(out end);
		// After the first win, the round-info tutorial appears, and its own Play button starts the
		// second round (Job06 checks the tutorial and its green button).
		g.Do("tap NormalComplete/ContinueButton", "tap TournamentInfoTutorial/PlayButton");
		g.Fight();
		end = Rewards(g);
		return g;
	}

	/// <summary>The first egg hatched, round 1 started from its info and abandoned, then three rematches abandoned: no energy left, on the defeat screen.</summary>
	static Game Drained()
	{
		Game g = Hatched();
		// Energy math: Emberpup starts with 20 (Job06), and each round started costs 5 (Job08: 20
		// to 15). One start here plus three rematches gives 20 - 4 × 5 = 0, which Job08 asserts.
		// Only the first defeat shows the XP tutorial, so only this first pass dismisses it.
		g.Do("tap InfoButton", "tap SmashButton", "wait 3", "tap PauseButton", "tap AbandonButton", "wait 2", "tap XPTutorial/DismissButton", "wait 2");
		for (int i = 0; i < 3; i++)
		{
			g.Do("tap RematchButton", "wait 3", "tap PauseButton", "tap AbandonButton", "wait 3");
		}
		return g;
	}

	/// <summary>From a defeat screen: tries the gauntlet, abandons it and continues to the map.</summary>
	static string GauntletToMap(Game g)
	{
		// Abandoning the gauntlet ends on its own complete screen, whose Continue leads to the
		// map. The closing "show" puts the dump into the returned text.
		return g.Do("tap TryGauntletButton", "wait 3", "tap GauntletInfo/CloseButton", "tap PauseButton", "tap AbandonButton", "wait 3",
			"tap GauntletComplete/ContinueButton", "show");
	}

	/// <summary>After EggWon: continues, takes the offered egg and hatches it (the second monster).</summary>
	static string HatchSecond(Game g)
	{
		// OK answers the "Free Egg" message that Continue raises after the egg-winning round
		// (Job04).
		return g.Do("tap NormalComplete/ContinueButton", "tap OkButton", "tap HatchButton", "wait 3", "show");
	}

	/// <summary>After the second hatch: closes its info and opens the third round's character select.</summary>
	static string ThirdRoundSelect(Game g)
	{
		// Rounds are listed with the latest at the top: TournamentSlot#1 is the level 4 round and
		// TournamentSlot#3 the first one (Job06). Tapping #1 therefore opens the third round.
		return g.Do("tap InfoButton", "tap CharacterInfoScreen/CloseButton", "tap TournamentSlot#1/PlayButton", "show");
	}

	/// <summary>From the third round's select: Emberpup wins it, the level-up box and the cup's box are opened; on the map with the cup's egg offered.</summary>
	static string CupWon(Game g)
	{
		// CharacterSelectButton#1 is Emberpup in the default order (Job07). Rewards is called only
		// to get past the XP tutorial, and its text is not used.
		g.Do("tap TypeTutorial/CloseButton", "tap CharacterSelectButton#1", "tap SmashButton");
		g.Fight();
		Rewards(g);
		return g.Do("tap OpenBoxPanel/BoxButton", "tap OpenBoxPanel/BoxButton", "tap CollectButton", "wait 2", "tap CompletedTournamentScreen/BoxButton", "wait 2",
			"tap CompletedTournamentScreen/ContinueButton", "wait 2", "show");
	}

	/// <summary>Dismisses the rating question that closing a panel may ask after a completed cup.</summary>
	static void NoRating(Game g)
	{
		// Callers may call this whether or not the question came up; it only taps No when the
		// message is showing.
		if (g.Show().Contains("msgbox Are you enjoying"))
		{
			g.Do("tap NoButton");
		}
	}

	/// <summary>
	/// Each part is a plain substring check and is asserted on its own. Tests pin a whole entry by
	/// adding "\n", so "MoveButton1\n" matches only the line without " (off)".
	/// </summary>
	static void Has(string shown, params string[] parts)
	{
		foreach (string part in parts)
		{
			Assert.Contains(part, shown);
		}
	}

	static void Lacks(string shown, params string[] parts)
	{
		foreach (string part in parts)
		{
			Assert.DoesNotContain(part, shown);
		}
	}

	static Monster Prefab(string name)
	{
		// Energy, level and unlock state are read from these shared prefab monsters rather than
		// from the screen.
		return GameSceneBuilder.Content.MonsterByName[name];
	}

	[Fact]
	public void Job01_Launch()
	{
		string save = NewSave();
		// The ad cache is written before NewGame, so it is already on disk when the game loads.
		// The last assertion checks that the MainMenu slot takes its URL from this file.
		Directory.CreateDirectory(Path.Combine(save, "HouseAds"));
		File.WriteAllText(Path.Combine(save, "HouseAds", "advertCache.xml"),
			"<ads><ad slotid=\"MainMenu\" updatetime=\"1\" adurl=\"http://localhost/ad\" imgurl=\"\" active=\"0\"/></ads>");
		Game g = Play.NewGame(1, save);
		string s = g.Show();
		// Straight after NewGame, before any wait, the loading screen is what shows.
		Has(s, "screen LoadingScene", "LoadingText: 加载中 ");

		s = g.Do("wait 3", "show");
		Has(s, "screen StartScreen", "button StartScreen/PlayButton");
		AudioSource menuLoop = Array.Find(GameSceneBuilder.Content.BGMManager.GetComponentsInChildren<AudioSource>(), a => a.name == "MenuLoop");
		Assert.True(menuLoop.isPlaying);
		// Away and back within the second of a fade: the menu loop plays on.
		BGMManager.Instance.SwitchBGM(BGMManager.BGM.BATTLE);
		g.Do("wait 0.5");
		BGMManager.Instance.SwitchBGM(BGMManager.BGM.MENU);
		g.Do("wait 2");
		Assert.True(menuLoop.isPlaying);
		// The store and ad plugins must exist and register the screen's product ids as soon as the
		// start screen is reached.
		IAPScreen iap = Game.Find("IAPScreen").GetComponent<IAPScreen>();
		Assert.Contains(iap.coins1, PluginInterface.products);
		Assert.Contains(iap.resourceSalePack, PluginInterface.products);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<PluginInterface.Billing>());
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<PluginInterface.AdMob>());
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<PluginInterface.GameServices>());
		Assert.Equal("http://localhost/ad", PluginInterface.HouseAdInstance.GetAdFromSlot("MainMenu").adURL);
	}

	[Fact]
	public void Job02_StartScreen()
	{
		string save = NewSave();
		// The first session is saved under version "1.0" and left mid-battle with "quit". The next
		// launch, under "1.1", must show "Whats New?" exactly once; the third launch at the same
		// version shows no message.
		Game g = Play.NewGame(1, save, "1.0");
		g.Do("wait 3", "tap StartScreen/PlayButton", "tap HatchButton", "wait 2", "tap InfoButton", "tap SmashButton", "wait 3", "tap MoveButton1", "quit");

		g = Play.NewGame(1, save, "1.1");
		string s = g.Do("wait 3", "show");
		Has(s, "msgbox Whats New? |");
		// OK closes the message, and Back on the start screen asks to quit the game.
		s = g.Do("tap OkButton", "tap TopBar/BackButton", "show");
		Has(s, "msgbox Quit? | Do you want to quit? | YES NO");
		// YES both puts "quit" into the command output and sets the engine's quit flag.
		Assert.Contains("quit", g.Do("tap YesButton"));
		Assert.True(StandInEngine.QuitRequested);

		g = Play.NewGame(1, save, "1.1");
		Assert.DoesNotContain("msgbox", g.Do("wait 3", "show"));
	}

	[Fact]
	public void Job03_FirstEgg()
	{
		// Seed 2 gives a blue Splashfin as the first egg.
		Game g = Play.NewGame(2);
		// Back does not get the player out of the first hatch: the panel stays, with no close
		// button.
		string s = g.Do("wait 3", "tap StartScreen/PlayButton", "tap TopBar/BackButton", "show");
		Has(s, "panel HatchPanel", "button HatchPanel/HatchMonsterScreen/HatchButton");
		Lacks(s, "HatchPanel/CloseButton");

		s = g.Do("tap HatchButton", "wait 2", "show");
		Has(s, "HatchMonsterScreen/Title: Splashfin", "HatchMonsterScreen/Rarity: 普通");
		Assert.True(SaveData.HatchedFirstMonster);
		Assert.Equal(Monster.MonsterType.BLUE, SaveData.FirstHatchedMonsterType);
		// The first hatch's type picks the first cup; for blue it is the blue starter tutorial.
		Assert.Same(Tournaments.Instance.BlueStarterTutorial, Tournaments.Instance.TournamentList[0]);

		s = g.Do("tap InfoButton", "show");
		Has(s, "panel CharacterInfoScreen", "CharacterInfoScreen/MonsterName: Splashfin", "button CharacterInfoScreen/SmashButton");
		// The first monster's info likewise has no close button, only Smash.
		Lacks(s, "CharacterInfoScreen/CloseButton");

		s = g.Do("tap SmashButton", "wait 3", "show");
		Has(s, "screen BattleScreen", "EnemyHealthBar/MonsterName: Leafling", "EnemyHealthBar/Level: 2");
	}

	[Fact]
	public void Job04_EggHatching()
	{
		string s;
		Game g = EggWon(out s);
		// The second round's reward includes one egg, counted in SaveData.FreeEggs.
		Has(s, "EggReward/Amount: x1");
		Assert.Equal(1, SaveData.FreeEggs);
		Assert.Contains("msgbox Free Egg |", g.Do("tap NormalComplete/ContinueButton", "show"));
		s = g.Do("tap OkButton", "show");
		Has(s, "button HatchPanel/HatchMonsterScreen/HatchButton");
		s = g.Do("tap HatchButton", "wait 3", "show");
		Has(s, "HatchMonsterScreen/Title: Leafling");
		Assert.Equal(0, SaveData.FreeEggs);

		ThirdRoundSelect(g);
		s = CupWon(g);
		Has(s, "panel HatchPanel", "button HatchPanel/HatchMonsterScreen/HatchButton");
		Assert.Equal(1, SaveData.FreeEggs);
		int money = SaveData.Money;
		int gems = SaveData.Gems;
		// These bounds set up the costs below. The cup's free egg costs no coins. The rare hatch
		// is refused with fewer than 10 gems. A normal egg costs 500, and with less than 1000 at
		// the start, under 500 is left for a second one.
		Assert.True(money >= 500 && money < 1000 && gems < 10);
		s = g.Do("tap HatchButton", "wait 3", "show");
		Assert.Equal(0, SaveData.FreeEggs);
		Assert.Equal(money, SaveData.Money);
		Assert.Equal(3, SaveData.EggsHatched);
		// The third monster must be of a type not yet owned, so red, green and purple are excluded
		// here.
		Assert.DoesNotContain(SaveData.PreviousHatchedMonsterType, new[] { Monster.MonsterType.RED, Monster.MonsterType.GREEN, Monster.MonsterType.PURPLE });

		g.Do("tap InfoButton", "tap CharacterInfoScreen/CloseButton");
		NoRating(g);
		s = g.Do("tap BaseBar/MonsterButton", "tap HatchEggButton", "tap EggChoicePanel/HatchRareButton", "wait 2", "show");
		Has(s, "panel EggChoicePanel");
		Assert.Equal(gems, SaveData.Gems);
		s = g.Do("tap EggChoicePanel/HatchButton", "wait 3", "show");
		// The fourth egg is a duplicate, paid out as 350 XP on an existing monster, which then
		// shows level 7.
		Has(s, "HatchMonsterScreen/Title: 重复！", "HatchMonsterScreen/Subtitle: +350经验值", "HatchMonsterScreen/XPBar/Level: 7");
		Assert.Equal(money - 500, SaveData.Money);
		Assert.Equal(4, SaveData.EggsHatched);
		// A second paid hatch with under 500 coins left keeps the choice panel open and the money
		// unchanged.
		s = g.Do("tap HatchPanel/CloseButton", "tap HatchEggButton", "tap EggChoicePanel/HatchButton", "wait 2", "show");
		Has(s, "panel EggChoicePanel");
		Assert.Equal(money - 500, SaveData.Money);
	}

	[Fact]
	public void Job05_Map()
	{
		Game g = OnMap();
		string s = g.Show();
		// The map opens on the first cup. LeftButton is off there, and training is full at 5/5.
		Has(s, "screen MapScreen", "TournamentNameText: Rookie Cup", "TournamentRewardText: Reward: 120-220XP",
			"RoundSlot3/MonsterImage: Leafling", "MapScreen/LeftButton (off)", "TrainingCapacity: 5/5", "EnergyText: 最大能量");
		Lacks(s, "TournamentLocked", "TrainingVideoButton");

		// A tap where no flag is changes nothing; a tap on the second flag selects it, as RightButton does.
		UnityEngine.Object.FindObjectOfType<MapScreen>().MapClicked(new PointerEventData(EventSystem.current) { position = new Vector2(50, 50) });
		Has(g.Do("wait 1", "show"), "TournamentNameText: Rookie Cup");
		Has(s, "flag Map/World/Flag1");
		s = g.Do("tap Flag1", "show");
		Has(s, "TournamentNameText: Forest Cup", "TournamentRewardText: Reward: 250-360XP", "RoundSlot4/MonsterImage: Cindermaw");

		s = g.Do("tap MapScreen/LeftButton", "tap MapScreen/RightButton", "show");
		Has(s, "TournamentNameText: Forest Cup", "TournamentLocked/Label: Locked", "MapScreen/SmashButton (off)");
		// Dragging the map 400 to the right goes back one cup; dragging -400 goes forward one.
		Has(g.Do("drag MapImage 400 0", "wait 1", "show"), "TournamentNameText: Rookie Cup");
		Has(g.Do("drag MapImage -400 0", "wait 1", "show"), "TournamentNameText: Forest Cup");
		Has(g.Do("tap MapScreen/Gauntlet", "show"), "msgbox Locked | Coming Soon | OK");
		Has(g.Do("tap OkButton", "tap MapScreen/LeftButton", "tap MapScreen/SmashButton", "show"), "screen TournamentInfoScreen");

		g.Do("tap BaseBar/MapButton", "tap MapScreen/TrainingButton");
		// i counts the training capacity left, from 5 to 1. Each session is abandoned at once; the
		// last one takes Continue back to the map instead of training again.
		for (int i = 5; i > 0; i--)
		{
			g.Do("tap CharacterSelectButton", "wait 2", "tap TrainingUI/PauseButton", "tap AbandonButton", "wait 6");
			g.Do(i > 1 ? "tap TrainingComplete/TrainingButton" : "tap TrainingComplete/ContinueButton");
		}
		s = g.Show();
		Has(s, "screen MapScreen", "MapScreen/TrainingVideoButton");
		Lacks(s, "MapScreen/TrainingButton");
		// With the capacity used up, a countdown in hours, minutes and seconds replaces the
		// training button.
		Assert.Matches("TrainTimeText: \\d+:\\d\\d:\\d\\d", s);
		Has(g.Do("tap TrainingVideoButton", "show"), "msgbox No Video Available |");
		// The daily refill credited while the map is shown updates its count and buttons.
		g.Do("tap OkButton", "pause");
		// Written while paused, a time 25 hours back puts the last free training more than a day
		// ago when the game resumes.
		PlayerPrefs.SetString("lastFreeTrain", DateTime.Now.AddHours(-25).ToString());
		s = g.Do("resume", "show");
		Has(s, "TrainingCapacity: 5/5", "MapScreen/TrainingButton");
		Lacks(s, "MapScreen/TrainingVideoButton");
		Has(g.Do("tap TopBar/BackButton", "show"), "screen StartScreen");
	}

	[Fact]
	public void Job06_TournamentInfo()
	{
		Game g = OnMap();
		string s = g.Do("tap MapScreen/SmashButton", "show");
		Has(s, "screen TournamentInfoScreen", "FightsCompleted: 战斗胜利: 0/3");
		Lacks(s, "panel TournamentInfoTutorial");
		// Before any win, the level 4 round in slot 1 is locked and off, and the first round in
		// slot 3 is green.
		Has(s, "TournamentSlot#1/RoundNumber: 等级 4", "TournamentSlot#1/MonsterName: Leafling",
			"TournamentSlot#1/Reward: 奖励:220经验值", "TournamentSlot#1/EnergyCost: 5",
			"TournamentSlot#1/PlayButton (off)",
			"TournamentSlot#1/PlayButton/Lock: locked", "TournamentSlot#3/RoundNumber: 等级 2",
			"TournamentSlot#3/PlayButton: greenBtn");

		s = g.Do("tap TournamentSlot#3/PlayButton", "wait 1", "show");
		Has(s, "screen BattleScreen", "MyHealthBar/MonsterName: Emberpup");
		// Starting the first round from its slot leaves Emberpup at the full 20 energy. Job08's
		// start from Smash leaves 15.
		Assert.Equal(20, Prefab("Emberpup").EnergyRemaining);
		g.Fight();
		Rewards(g);
		s = g.Do("tap NormalComplete/ContinueButton", "show");
		// After the win, slot 3 turns orange with a replay mark, and the tutorial's green Play
		// offers the next round. Slot 1 stays locked.
		Has(s, "FightsCompleted: 战斗胜利: 1/3", "panel TournamentInfoTutorial", "TournamentSlot#3/PlayButton: orangeBtn",
			"TournamentSlot#3/PlayButton/Replay: replay", "TournamentInfoTutorial/PlayButton: greenBtn",
			"TournamentSlot#1/PlayButton/Lock: locked");
		Assert.DoesNotContain("panel TournamentInfoTutorial", g.Do("tap TournamentInfoTutorial/DismissButton", "show"));
	}

	[Fact]
	public void Job07_CollectionAndCharacterSelect()
	{
		string s;
		Game g = EggWon(out s);
		HatchSecond(g);
		s = ThirdRoundSelect(g);
		Has(s, "screen CharacterSelectScreen", "panel TypeTutorial", "OpponentSlot/OpponentImage: Leafling");
		// The hatch-egg button is listed ahead of the owned monsters.
		Assert.True(s.IndexOf("Monsters/HatchEggButton") < s.IndexOf("Monsters/CharacterSelectButton#1"));
		Has(s, "CharacterSelectButton#1/Name: Emberpup", "CharacterSelectButton#2/Name: Leafling");
		// Only the two owned monsters are listed here, and none are locked.
		Lacks(s, "CharacterSelectButton#3", "Lock: locked");

		s = g.Do("tap TypeTutorial/CloseButton", "tap CharacterSelectButton#2", "show");
		Has(s, "panel CharacterInfoScreen", "CharacterInfoScreen/MonsterName: Leafling", "button CharacterInfoScreen/SmashButton");

		s = g.Do("tap CharacterInfoScreen/CloseButton", "tap BaseBar/MapButton", "tap BaseBar/MonsterButton", "show");
		Lacks(s, "panel TypeTutorial");
		// The collection screen also lists monsters not owned, marked locked.
		Has(s, "CharacterSelectSmallButton#2/Name: Leafling", "CharacterSelectSmallButton#3/Lock: locked");
		// Dropdown index 2 orders by type, so Emberpup leads and purple ones come last. Index 1
		// orders by rarity.
		s = g.Do("pick SortDropdown 2", "show");
		Has(s, "CharacterSelectSmallButton#1/Name: Emberpup", "CharacterSelectSmallButton#3/MonsterType: red",
			"CharacterSelectSmallButton#17/MonsterType: purple");
		s = g.Do("pick SortDropdown 1", "show");
		Has(s, "CharacterSelectSmallButton#3/Rarity: 传说！", "CharacterSelectSmallButton#17/Rarity: 普通");

		// The name of the monster at position 3 is read from the dump, so the test does not depend
		// on which locked monster sorts there.
		string name = System.Text.RegularExpressions.Regex.Match(s, "CharacterSelectSmallButton#3/Name: (\\w+)").Groups[1].Value;
		s = g.Do("tap CharacterSelectSmallButton#3", "show");
		Has(s, "panel HatchPanelMonsterSelect", "HatchPanelMonsterSelect/MonsterName: " + name,
			"HatchPanelMonsterSelect/Stats: 防御力:?\\n攻击力:?\\n速度:?", "HatchPanelMonsterSelect/BuyButton/Price: BUY NOW! $4.99");
		System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
		// The handler collects engine log lines so the purchase request and its unpaid answer can
		// be checked.
		StandInEngine.Log += log.Add;
		s = g.Do("tap HatchPanelMonsterSelect/BuyButton", "wait 1", "show");
		Assert.Contains(log, l => l.Contains("purchase request sku=" + name));
		Assert.Contains(log, l => l.Contains("not paid"));
		// An unpaid purchase neither unlocks the monster nor turns ads off.
		Assert.False(Prefab(name).Unlocked);
		Assert.True(SaveData.ShowAds);

		// With a free egg left, the panel's hatch spends it and keeps the golden egg.
		SaveData.FreeEggs = 1;
		SaveData.GoldenEggs = 1;
		// "back" closes the hatch that the tap on the locked monster starts.
		g.Do("tap CharacterSelectSmallButton#3", "wait 3", "back");
		Assert.Equal(0, SaveData.FreeEggs);
		Assert.Equal(1, SaveData.GoldenEggs);
		SaveData.GoldenEggs = 0;

		s = g.Do("tap BaseBar/MapButton", "tap MapScreen/TrainingButton", "tap CharacterSelectButton#1", "wait 1", "show");
		// The first training battle opens with its tutorial.
		Has(s, "screen BattleScreen", "panel TrainingTutorial");
	}

	[Fact]
	public void Job08_MonsterInfo()
	{
		Game g = Hatched();
		string s = g.Do("tap InfoButton", "show");
		Has(s, "CharacterInfoScreen/MonsterName: Emberpup", "image CharacterInfoScreen/MonsterType: red",
			"CharacterInfoScreen/Stats: 防御力:16\\n攻击力:19\\n速度:20", "CharacterInfoScreen/XPBar/Level: 5",
			"CharacterInfoScreen/XPBar/NextLevel: 6", "bar CharacterInfoScreen/XPBar: 0.00",
			"bar CharacterInfoScreen/EnergyBar: 1.00", "CharacterInfoScreen/EnergyBar/Energy: 20/20", "Move1/MoveName: Scratch",
			"Move2/MoveName: Headbutt", "Move3/MoveName: Power Up", "Move4/MoveName: Recover", "SmashButton/Label: 粉碎/消耗5点能量");
		s = g.Do("tap SmashButton", "wait 1", "show");
		Has(s, "screen BattleScreen");
		// Starting from Smash costs 5 of the 20 energy, as the button's label says.
		Assert.Equal(15, Prefab("Emberpup").EnergyRemaining);

		g = Drained();
		Assert.Equal(0, Prefab("Emberpup").EnergyRemaining);
		GauntletToMap(g);
		s = g.Do("tap MapScreen/Gauntlet", "tap CharacterSelectButton", "show");
		Has(s, "CharacterInfoScreen/EnergyBar/Energy: 0/20");
		s = g.Do("tap CharacterInfoScreen/SmashButton", "show");
		// With 0 energy, Smash opens the refill panel and a low-energy message instead of a
		// battle.
		Has(s, "panel RefillEnergyPanel", "msgbox Monster Energy Low |");
		Lacks(s, "screen BattleScreen");
		// A second try opens the panel without the message.
		s = g.Do("tap NoButton", "tap RefillEnergyPanel/CloseButton", "tap CharacterInfoScreen/SmashButton", "show");
		Has(s, "panel RefillEnergyPanel");
		Lacks(s, "msgbox");
	}

	[Fact]
	public void Job09_Energy()
	{
		Game g = Drained();
		Monster emberpup = Prefab("Emberpup");
		string s = g.Do("tap RematchButton", "show");
		Has(s, "panel RefillEnergyPanel", "RefillEnergyPanel/GemButton/Label: 1 gem");
		Assert.Equal(0, SaveData.Gems);
		// The refill costs 1 gem, and with 0 gems the tap leaves both the panel and the energy as
		// they were.
		s = g.Do("tap RefillEnergyPanel/GemButton", "show");
		Has(s, "panel RefillEnergyPanel");
		Assert.Equal(0, emberpup.EnergyRemaining);

		System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
		StandInEngine.Log += log.Add;
		s = g.Do("tap RefillEnergyPanel/VideoButton", "wait 1", "show");
		// The video button goes through a payment request for 150, which is left unpaid.
		Assert.Contains(log, l => l.Contains("MiliPay: pay request 150 (not paid)"));
		Has(s, "panel RefillEnergyPanel");
		Assert.Equal(0, emberpup.EnergyRemaining);
		g.Do("tap RefillEnergyPanel/CloseButton");

		// Eleven minutes away: two points (one every 5 minutes), the next one due in about 4 minutes.
		g.Do("pause");
		PlayerPrefs.SetString("lastFreeEnergy", DateTime.Now.AddMinutes(-11).ToString());
		g.Do("resume");
		Assert.Equal(2, emberpup.EnergyRemaining);
		s = GauntletToMap(g);
		Has(s, "screen MapScreen");
		// Eleven minutes is two 5-minute points plus one minute, so 4:00 remains to the next
		// point, less by the time it takes to reach the map. The minutes digit is therefore 3 or
		// 4.
		Assert.Matches("EnergyText: 更多能量在 [34]:\\d\\d", s);
	}

	[Fact]
	public void Job10_XPUpItems()
	{
		string s;
		Game g = EggWon(out s);
		HatchSecond(g);
		ThirdRoundSelect(g);
		CupWon(g);
		g.Do("tap HatchButton", "wait 3", "tap InfoButton", "tap CharacterInfoScreen/CloseButton");
		NoRating(g);
		s = g.Do("tap BaseBar/MonsterButton", "tap CharacterSelectSmallButton#1", "show");
		Has(s, "CharacterInfoScreen/MonsterName: Emberpup");
		Monster emberpup = Prefab("Emberpup");
		int level = emberpup.Level;
		int money = SaveData.Money;
		// One XP Up costs 300 coins, so at least that much is needed for the purchase below.
		Assert.True(money >= 300);

		s = g.Do("tap XPUpButton", "show");
		Has(s, "panel XPUpPanel", "XPUpPanel/XPUp/Owned: 0", "XPUpPanel/LargeXPUp/Owned: 0", "XPUpPanel/XPUp/Button/Label: 购买",
			"XPUpPanel/XPUp/Button/Cost/Amount: 300 coins");
		// With none owned, the large XP Up button leaves the panel open.
		s = g.Do("tap XPUpPanel/LargeXPUp/Button", "show");
		Has(s, "panel XPUpPanel");
		// The short wait lets the purchase apply; the panel then closes and the level has risen.
		s = g.Do("tap XPUpPanel/XPUp/Button", "wait 0.3", "show");
		Lacks(s, "panel XPUpPanel");
		Assert.Equal(money - 300, SaveData.Money);
		Assert.True(emberpup.Level > level);
		// The 6-second wait lets the bar finish before the stats and level text are compared with
		// the monster.
		s = g.Do("wait 6", "show");
		Assert.Contains("CharacterInfoScreen/Stats: " + emberpup.GetFormattedStats().Replace("\n", "\\n"), s);
		Has(s, "CharacterInfoScreen/XPBar/Level: " + emberpup.Level,
			"CharacterInfoScreen/XPBar/NextLevel: " + (emberpup.Level + 1));

		// Up to the max level the bar ends showing MAX, and the button hides.
		PlayerPrefs.SetInt("Large XP Up AmountOwned", 20);
		for (int i = 0; i < 20 && emberpup.Level < emberpup.MaxLevel; i++)
		{
			g.Do("tap XPUpButton", "tap XPUpPanel/LargeXPUp/Button", "wait 0.3");
		}
		s = g.Do("wait 20", "show");
		Has(s, "CharacterInfoScreen/XPBar/MaxLevel: MAX");
		Lacks(s, "XPBar/Level:", "XPBar/NextLevel:", "XPUpButton");
	}

	[Fact]
	public void Job11_Battle()
	{
		Game g = Hatched();
		string s = g.Do("tap InfoButton", "tap SmashButton", "wait 0.5", "show");
		Has(s, "panel BattleIntro", "BattleIntro/PlayerName: Emberpup", "BattleIntro/EnemyName: Splashfin",
			"MyHealthBar/Advantage/Label: Advantage");

		s = g.Do("wait 2", "show");
		// During the first-move tutorial only MoveButton1 is listed without " (off)"; the second
		// move and items are disabled.
		Has(s, "MyHealthBar/Health: 68/68", "EnemyHealthBar/Health: 47/47", "panel FirstMoveTutorial",
			"MoveButton1\n", "MoveButton2 (off)", "ItemButton (off)");

		s = g.Do("tap MoveButton1", "wait 4", "show");
		Has(s, "panel FirstDamageTutorial", "BattleLog/Line5: Emberpup 使用了 Scratch(-", "BattleLog/Line6: Splashfin 使用了 Tackle(-");
		// Both health values have changed, and the rampage meter is above 0.
		Lacks(s, "EnemyHealthBar/Health: 47/47", "MyHealthBar/Health: 68/68", "RampageButton: 0.00");

		s = g.Do("wait 4", "show");
		Has(s, "panel SecondMoveTutorial");
		// Holding a move for one second opens its info instead of using it.
		s = g.Do("hold MoveButton2 1", "show");
		Has(s, "panel MoveInfoPanel", "MoveInfoPanel/MoveName: Headbutt", "MoveInfoPanel/CoolDown: 2 回合冷却");
		s = g.Do("tap MoveInfoPanel/CloseButton", "tap MoveButton2", "wait 6", "show");
		Has(s, "Emberpup 使用了 Headbutt", "MoveButton2/CoolDown: 2 回合");
		Lacks(s, "panel SecondMoveTutorial");
	}

	[Fact]
	public void Job12_BattleItems()
	{
		string s;
		Game g = FirstWin(out s);
		s = g.Do("tap NormalComplete/ContinueButton", "tap TournamentInfoTutorial/PlayButton", "wait 3", "tap MoveButton1", "wait 6", "show");
		// The enemy's turn brings Emberpup down to 3/68, and the potion tutorial appears.
		Has(s, "panel PotionTutorial", "MyHealthBar/Health: 3/68");
		s = g.Do("tap ItemButton", "show");
		Has(s, "panel ItemPanel", "ItemSlot#1/Name: Potion", "ItemSlot#1/Owned: x1",
			"ItemSlot#1/UseButton\n", "ItemSlot#3/Name: Antidote", "ItemSlot#3/BuyButton (off)");

		int money = SaveData.Money;
		s = g.Do("tap ItemSlot#1/UseButton", "wait 4", "show");
		// A potion heals 20: 3 + 20 = 23.
		Has(s, "Emberpup 使用了 Potion", "MyHealthBar/Health: 23/68");
		s = g.Do("tap ItemButton", "show");
		// After the potion tutorial every slot answers its tap again.
		Has(s, "ItemSlot#1/Owned: x0", "ItemSlot#1/BuyButton\n", "button BattleScreen/ItemPanel/Items/ItemSlot#4\n",
			"ItemSlot#1/BuyButton/Price: 50 <sprite=0>", "ItemSlot#3/BuyButton (off)");
		// Buy uses the potion at once: health goes 23 + 20 = 43, money drops by 50, and the owned
		// count stays 0.
		s = g.Do("tap ItemSlot#1/BuyButton", "wait 4", "show");
		Has(s, "MyHealthBar/Health: 43/68");
		Assert.Equal(money - 50, SaveData.Money);
		Assert.Equal(0, GameSceneBuilder.Content.HealthPotion.AmountOwned);
	}

	[Fact]
	public void Job13_Rampage()
	{
		string s;
		Game g = FirstWin(out s);
		s = g.Do("tap NormalComplete/ContinueButton", "tap TournamentInfoTutorial/PlayButton", "wait 3", "tap MoveButton1", "wait 6", "show");
		// The meter is full after the first turn of the second round.
		Has(s, "RampageButton: 1.00");
		s = g.Do("tap ItemButton", "tap ItemSlot#1/UseButton", "wait 4", "tap MoveButton1", "wait 6", "show");
		Has(s, "panel RampageTutorial", "MoveButton1 (off)");

		FallBuilding[] buildings = UnityEngine.Object.FindObjectsOfType<FallBuilding>();
		Assert.NotEmpty(buildings);
		// Before Rampage every building stands at height 0.
		Assert.All(buildings, b => Assert.Equal(0f, b.transform.position.y));
		s = g.Do("tap RampageButton", "wait 2", "show");
		Has(s, "Emberpup 使用了 Rampage");
		Lacks(s, "panel RampageTutorial");
		bool fell = false;
		// The loop polls for up to 8 × 0.5 = 4 seconds until any building has sunk below -0.5.
		// Null checks skip buildings that have been destroyed.
		for (int i = 0; i < 8 && !fell; i++)
		{
			g.Do("wait 0.5");
			fell = Array.Exists(buildings, b => b != null && b.transform.position.y < -0.5f);
		}
		Assert.True(fell);
		// Using Rampage spends the prefab's stored meter.
		Assert.True(Prefab("Emberpup").PrefabRampagePerc < 1f);
	}

	[Fact]
	public void Job14_Revive()
	{
		// seed 3: Leafling first, Emberpup second; round 3 (Emberpup, level 4) beats a Leafling that only hardens.
		Game g = Hatched(null, 3);
		g.Do("tap InfoButton", "tap SmashButton");
		g.Fight();
		Rewards(g);
		g.Do("tap NormalComplete/ContinueButton", "tap TournamentInfoTutorial/PlayButton");
		g.Fight();
		Rewards(g);
		HatchSecond(g);
		ThirdRoundSelect(g);
		string s = g.Do("tap TypeTutorial/CloseButton", "pick SortDropdown 2", "show");
		Has(s, "CharacterSelectButton#2/Name: Leafling");
		g.Do("tap CharacterSelectButton#2", "tap SmashButton");
		s = Lose(g);
		Has(s, "panel RevivePanel", "MyHealthBar/Health: 0/68", "ReviveButton/Owned: 0", "ReviveButton/Label: 100 <sprite=0>",
			"FullReviveButton/Label: 5 <sprite=2>", "MoveButton1 (off)");

		int money = SaveData.Money;
		// At least 100 coins and fewer than 5 gems mean the coin revive can be paid and the 5-gem
		// full revive cannot.
		Assert.True(money >= 100 && SaveData.Gems < 5);
		// The full revive tap is refused, so the panel stays up for the video button.
		s = g.Do("tap FullReviveButton", "wait 4", "tap VideoButton", "show");
		Has(s, "msgbox No Video Available |");
		// A second video tap restarts the countdown again.
		s = g.Do("tap OkButton", "wait 4", "tap VideoButton", "tap OkButton", "wait 7", "show");
		Has(s, "panel RevivePanel");
		s = g.Do("tap ReviveButton", "wait 2", "show");
		Lacks(s, "panel RevivePanel");
		// A coin revive brings the monster back at half health: 68 / 2 = 34.
		Has(s, "MyHealthBar/Health: 34/68");
		Assert.Equal(money - 100, SaveData.Money);

		s = Lose(g);
		Has(s, "panel RevivePanel");
		// After one coin revive the button is gone from the panel.
		Lacks(s, "RevivePanel/ReviveButton");
		s = g.Do("wait 9", "show");
		Has(s, "panel RevivePanel");
		// The panel outlasts 9 seconds and is gone within 12, giving way to the defeat screen.
		s = g.Do("wait 3", "show");
		Has(s, "screen EndBattleScreen", "Defeat/Label: Defeat");
	}

	[Fact]
	public void Job15_Pause()
	{
		Game g = Hatched();
		string s = g.Do("tap InfoButton", "tap SmashButton", "wait 3", "tap PauseButton", "show");
		Has(s, "panel PauseScreen", "PauseScreen/Title: Rookie Cup");
		s = g.Do("tap PauseScreen/ResumeButton", "show");
		Lacks(s, "panel PauseScreen");
		Has(s, "screen BattleScreen");
		s = g.Do("tap PauseButton", "tap AbandonButton", "wait 2", "show");
		Has(s, "screen EndBattleScreen", "Defeat/Label: Defeat");
		// An abandoned round adds no progress.
		Assert.Equal(0, Tournaments.Instance.TournamentList[0].Progress);

		// In a rematch, "back" opens the pause screen, and a second "back" closes it.
		s = g.Do("tap XPTutorial/DismissButton", "wait 2", "tap RematchButton", "wait 3", "back", "show");
		Has(s, "panel PauseScreen");
		Lacks(g.Do("back", "show"), "panel PauseScreen");
	}

	[Fact]
	public void Job16_EndOfBattle()
	{
		string s;
		Game g = FirstWin(out s);
		// The first win pays 120 XP, 100 coins and 40 player XP, with no gems and no egg.
		Has(s, "Victory/Label: Victory!", "XpReward/Amount: x120", "CoinReward/Amount: x100");
		Lacks(s, "GemReward");
		Has(s, "PlayerXpReward/Amount: x40");
		Lacks(s, "EggReward");
		Assert.Equal(100, SaveData.Money);
		Assert.Equal(41, SaveData.PlayerXP);
		Assert.Equal(1, Tournaments.Instance.TournamentList[0].Progress);

		// With no video to show, double coins leaves the money at 100.
		s = g.Do("tap DoubleCoinsButton", "show");
		Has(s, "msgbox No Video Available |");
		Assert.Equal(100, SaveData.Money);
		s = g.Do("tap OkButton", "tap NormalComplete/ContinueButton", "tap TournamentInfoTutorial/DismissButton", "show");
		// The current round's Play button, moved onto the tutorial's cover, is back on its row.
		Has(s, "button TournamentInfoScreen/ScrollView/Rounds/TournamentSlot#2/PlayButton\n");
		// Replaying the already-won first round pays 40 coins, so money goes 100 + 40 = 140, but
		// progress stays at 1.
		g.Do("tap TournamentSlot#3/PlayButton");
		g.Fight();
		s = Rewards(g);
		Lacks(s, "XPTutorial");
		Has(s, "CoinReward/Amount: x40");
		Assert.Equal(140, SaveData.Money);
		Assert.Equal(1, Tournaments.Instance.TournamentList[0].Progress);

		// Abandoning round 2 is a defeat: 40 XP, no coins, no Continue, and a gauntlet offer.
		g.Do("tap NormalComplete/ContinueButton", "tap TournamentSlot#2/PlayButton", "wait 3", "tap PauseButton", "tap AbandonButton", "wait 2");
		s = Rewards(g);
		Has(s, "Defeat/Label: Defeat", "XpReward/Amount: x40");
		Lacks(s, "CoinReward", "NormalComplete/ContinueButton", "DoubleCoinsButton");
		Has(s, "TryGauntletButton");
		Assert.Equal(140, SaveData.Money);
		int energy = Prefab("Emberpup").EnergyRemaining;
		s = g.Do("tap RematchButton", "wait 1", "show");
		Has(s, "screen BattleScreen");
		// A rematch starts at once and costs 5 energy.
		Assert.Equal(energy - 5, Prefab("Emberpup").EnergyRemaining);

		g.Do("wait 2", "tap PauseButton", "tap AbandonButton", "wait 2");
		Rewards(g);
		// The gauntlet is unlocked by tapping Try Gauntlet, not by the defeat itself.
		Assert.False(SaveData.UnlockedGauntlett);
		s = g.Do("tap TryGauntletButton", "wait 1", "show");
		Assert.True(SaveData.UnlockedGauntlett);
		Has(s, "panel GauntletInfo");
	}
}
