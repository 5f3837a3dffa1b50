/*
 * Tests progression: monster and player XP level-ups, energy and training refills over time, and
 * the rarity and type of hatched eggs. Each test starts a seeded game with Rules.Started and sets
 * SaveData or monster fields directly. Refill tests fake time away by writing a past timestamp
 * into PlayerPrefs between the pause and resume commands. Hatch tests call HatchMonsterScreen
 * directly and read each result from HatchMonsterRenderer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Monster.XP and SaveData.PlayerXP level-ups.</summary>
public class RulesXPTests
{
	[Fact]
	public void MonsterXPCarriesOverAndStopsAtMaxLevel()
	{
		Rules.Started(31);
		// table[n] is the XP needed to go from level n - 1 to level n.
		int[] table = SaveData.Instance.XPPerLevel;
		Monster monster = MonsterPrefabs.Instance.CommonMonsters[0];
		Assert.Equal(5, monster.Level);

		// From level 5, table[6] + table[7] + 20 reaches level 7 with 20 carried over, and the
		// next need is table[8].
		monster.XP = table[6] + table[7] + 20;
		Assert.Equal(7, monster.Level);
		Assert.Equal(20, monster.XP);
		Assert.Equal(table[8], monster.NextLevelXP);

		// Enough XP for two levels from one below the cap stops at MaxLevel. XP is set to 0 there,
		// and later XP is dropped.
		monster.Level = monster.MaxLevel - 1;
		monster.XP = table[monster.MaxLevel] + table[monster.MaxLevel + 1] + 7;
		Assert.Equal(monster.MaxLevel, monster.Level);
		Assert.Equal(0, monster.XP);
		monster.XP += 500;
		Assert.Equal(monster.MaxLevel, monster.Level);
		Assert.Equal(0, monster.XP);
	}

	[Fact]
	public void PlayerXPLevelsUpWithTheCurve()
	{
		Rules.Started(32);
		AnimationCurve curve = SaveData.Instance.PlayerLevelXP;
		// curve.Evaluate(n) is the XP needed to reach player level n.
		int need1 = (int)curve.Evaluate(1), need2 = (int)curve.Evaluate(2), need3 = (int)curve.Evaluate(3);
		// Distinct needs make an off-by-one level lookup fail the test.
		Assert.NotEqual(need1, need2);
		int changes = 0;
		Action counter = () => changes++;
		// The event fires once per level gained, so two levels count 2. The handler is removed in
		// finally because the static event outlives the test.
		SaveData.PlayerLevelChanged += counter;
		try
		{
			Assert.Equal(0, SaveData.PlayerLevel);
			SaveData.PlayerXP = need1 + need2 + 5;
			Assert.Equal(2, SaveData.PlayerLevel);
			Assert.Equal(5, SaveData.PlayerXP);
			Assert.Equal(2, changes);
			Assert.Equal(need3, SaveData.NextLevelXP);

			// Exactly a level's need levels up, as monster XP does.
			SaveData.PlayerXP = need3;
			Assert.Equal(3, SaveData.PlayerLevel);
			Assert.Equal(0, SaveData.PlayerXP);
		}
		finally
		{
			SaveData.PlayerLevelChanged -= counter;
		}
	}
}

/// <summary>EnergyRefiller and TrainingRefiller: time away credited on resume (saved time in the past), refills due while running.</summary>
public class RulesRefillTests
{
	/// <summary>
	/// Reads "h:m:s" or "m:s" in base 60. For example, "1:02:03" gives 3723.
	/// </summary>
	static int Seconds(string time)
	{
		string[] parts = time.Split(':');
		int total = 0;
		foreach (string p in parts)
		{
			total = total * 60 + int.Parse(p);
		}
		return total;
	}

	/// <summary>
	/// Backdating the key while paused makes the resume handling credit the time away.
	/// </summary>
	static void Away(Game game, string key, TimeSpan away)
	{
		game.Do("pause");
		PlayerPrefs.SetString(key, (DateTime.Now - away).ToString());
		game.Do("resume");
	}

	[Fact]
	public void EnergyOnePointPerFiveMinutesAwayUpToFull()
	{
		Game game = Rules.Started(41);
		Monster common = MonsterPrefabs.Instance.CommonMonsters[0], epic = MonsterPrefabs.Instance.EpicMonster[0];
		common.EnergyRemaining = 3;
		epic.EnergyRemaining = 0;

		// 13 minutes gives two 5-minute points, common 3 to 5 and epic 0 to 2, with 3 minutes
		// counted toward the next point.
		Away(game, "lastFreeEnergy", TimeSpan.FromMinutes(13));
		Assert.Equal(5, common.EnergyRemaining);
		Assert.Equal(2, epic.EnergyRemaining);
		// The 3 minutes left over count toward the next point, due in about 2 minutes.
		Assert.InRange(Seconds(EnergyRefiller.Instance.GetTimeToRefill()), 100, 121);

		// 3 hours is worth 36 points but stops at MaxEnergy, and the timer restarts a full 5
		// minutes.
		Away(game, "lastFreeEnergy", TimeSpan.FromHours(3));
		Assert.Equal(Monster.MaxEnergy, common.EnergyRemaining);
		Assert.Equal(Monster.MaxEnergy, epic.EnergyRemaining);
		Assert.InRange(Seconds(EnergyRefiller.Instance.GetTimeToRefill()), 280, 300);
	}

	[Fact]
	public void TrainingFiveRunsAfterADayAway()
	{
		Game game = Rules.Started(42);
		SaveData.TrainingLeft = 0;

		// 23 hours is short of the day a refill takes, so nothing is given and about an hour is
		// left.
		Away(game, "lastFreeTrain", TimeSpan.FromHours(23));
		Assert.Equal(0, SaveData.TrainingLeft);
		Assert.InRange(Seconds(TrainingRefiller.Instance.GetTimeToRefill()), 3500, 3600);

		// After a day, training is refilled to maxTraining and the timer restarts a full day.
		Away(game, "lastFreeTrain", TimeSpan.FromHours(25));
		Assert.Equal(SaveData.maxTraining, SaveData.TrainingLeft);
		Assert.InRange(Seconds(TrainingRefiller.Instance.GetTimeToRefill()), 86300, 86400);
	}

	[Fact]
	public void RefillsComeDueWhileTheGameRuns()
	{
		string save = Path.Combine(Path.GetTempPath(), "mb-test-" + Guid.NewGuid().ToString("N"));
		// The save folder is set before the prefs are written, so the game started on the same
		// folder reads them.
		StandInEngine.SaveFolder = save;
		DateTime due = DateTime.Now.AddSeconds(3);
		// Saved times make the next energy point (after 2 credited at launch) and the next 5 runs due in 3 s.
		PlayerPrefs.SetString("lastFreeEnergy", due.AddMinutes(-15).ToString());
		PlayerPrefs.SetString("lastFreeTrain", due.AddDays(-1).ToString());
		PlayerPrefs.SetInt("TrainingLeft", 0);
		// The key is built from the character name, which is checked below.
		PlayerPrefs.SetInt("Emberpup energyRemaining", 3);
		Game game = Rules.Started(43, save);
		Monster common = MonsterPrefabs.Instance.CommonMonsters[0];
		// The time away is credited once as the game starts.
		Assert.Equal("Emberpup", common.CharacterName);
		Assert.Equal(5, common.EnergyRemaining);
		Assert.Equal(0, SaveData.TrainingLeft);

		// Sleeps until half a second past due. A short Wait then lets frames run the refill check.
		Thread.Sleep(due.AddSeconds(0.5) - DateTime.Now);
		game.Wait(0.2f);
		Assert.Equal(6, common.EnergyRemaining);
		Assert.Equal(SaveData.maxTraining, SaveData.TrainingLeft);
	}
}

/// <summary>HatchMonsterScreen: the tiers of normal and golden eggs, the second and third egg's types.</summary>
public class RulesHatchTests
{
	static HatchMonsterScreen OpenHatch(bool golden)
	{
		// Plenty of free eggs and no golden ones, so a long run of hatches never runs out.
		SaveData.FreeEggs = 1000;
		SaveData.GoldenEggs = 0;
		MenuManager.Instance.ShowMonsterMenu();
		HatchMonsterScreen screen = UnityEngine.Object.FindObjectOfType<HatchMonsterScreen>();
		if (golden)
		{
			UnityEngine.Object.FindObjectOfType<HatchPanel>().ShowHatchRareMonsterScreen();
		}
		return screen;
	}

	/// <summary>Hatches one egg on a freshly shown hatch screen and returns the monster it gave.</summary>
	static Monster Hatch(Game game, HatchMonsterScreen screen)
	{
		// Turning the screen off for a frame and on again makes it pass through being shown before
		// each hatch.
		screen.gameObject.SetActive(false);
		game.Frames(1);
		screen.gameObject.SetActive(true);
		screen.HatchMonster();
		return UnityEngine.Object.FindObjectOfType<HatchMonsterRenderer>().CurrentPrefab;
	}

	[Fact]
	public void NormalAndGoldenEggTiers()
	{
		Game game = Rules.Started(51);
		// Three hatched eggs puts the draws past the fixed second and third eggs.
		SaveData.EggsHatched = 3;
		HatchMonsterScreen screen = OpenHatch(false);
		Dictionary<Monster.Rarity, int> tiers = new Dictionary<Monster.Rarity, int>();
		foreach (Monster.Rarity r in Enum.GetValues(typeof(Monster.Rarity)))
		{
			tiers[r] = 0;
		}
		// 54.5% common, 35% uncommon, 10% rare, 0.5% epic
		for (int i = 0; i < 80; i++)
		{
			tiers[Hatch(game, screen).CharacterRarity]++;
		}
		Assert.InRange(tiers[Monster.Rarity.COMMON], 30, 58);
		Assert.InRange(tiers[Monster.Rarity.UNCOMMON], 16, 41);
		Assert.InRange(tiers[Monster.Rarity.RARE], 2, 16);
		Assert.InRange(tiers[Monster.Rarity.EPIC], 0, 3);

		// Golden: rare while no golden egg has hatched yet, then 90% rare, 10% epic.
		screen = OpenHatch(true);
		for (int i = 0; i < 30; i++)
		{
			// Resetting the count each time keeps every hatch the first golden one, which is
			// always rare.
			SaveData.RareEggsHatched = 0;
			Assert.Equal(Monster.Rarity.RARE, Hatch(game, screen).CharacterRarity);
		}
		int epic = 0;
		for (int i = 0; i < 40; i++)
		{
			Monster.Rarity r = Hatch(game, screen).CharacterRarity;
			Assert.True(r == Monster.Rarity.RARE || r == Monster.Rarity.EPIC, r.ToString());
			if (r == Monster.Rarity.EPIC) epic++;
		}
		Assert.InRange(epic, 1, 9);
		// The last reset left the count at 1, and 40 more hatches make 41.
		Assert.Equal(41, SaveData.RareEggsHatched);
	}

	[Fact]
	public void AFreeEggHatchesBeforeAGoldenOneAndEachSpendsItsOwn()
	{
		Game game = Rules.Started(53);
		SaveData.EggsHatched = 3;
		SaveData.FreeEggs = 1;
		SaveData.GoldenEggs = 1;
		MenuManager.Instance.ShowMonsterMenu();
		// Opening the monster menu with eggs hatches one. The free egg goes first.
		game.Wait(2);
		Assert.Equal(0, SaveData.FreeEggs);
		Assert.Equal(1, SaveData.GoldenEggs);

		// Closing and reopening hatches the remaining golden egg, which is never common.
		UnityEngine.Object.FindObjectOfType<HatchPanel>().Close(false);
		MenuManager.Instance.ShowMonsterMenu();
		game.Wait(2);
		Assert.Equal(0, SaveData.GoldenEggs);
		Assert.NotEqual(Monster.Rarity.COMMON, UnityEngine.Object.FindObjectOfType<HatchMonsterRenderer>().CurrentPrefab.CharacterRarity);
	}

	[Fact]
	public void SecondEggColourFollowsTheFirstAndThirdAvoidsBoth()
	{
		Game game = Rules.Started(52);
		HatchMonsterScreen screen = OpenHatch(false);
		// The second egg's type pairs RED with GREEN and BLUE with YELLOW, whichever of each pair
		// came first.
		Dictionary<Monster.MonsterType, Monster.MonsterType> second = new Dictionary<Monster.MonsterType, Monster.MonsterType>
		{
			{ Monster.MonsterType.RED, Monster.MonsterType.GREEN },
			{ Monster.MonsterType.BLUE, Monster.MonsterType.YELLOW },
			{ Monster.MonsterType.GREEN, Monster.MonsterType.RED },
			{ Monster.MonsterType.YELLOW, Monster.MonsterType.BLUE },
		};
		foreach (KeyValuePair<Monster.MonsterType, Monster.MonsterType> pair in second)
		{
			SaveData.EggsHatched = 1;
			SaveData.FirstHatchedMonsterType = pair.Key;
			Monster egg = Hatch(game, screen);
			Assert.Equal(pair.Value, egg.Type);
			Assert.Equal(Monster.Rarity.COMMON, egg.CharacterRarity);
		}

		// The third egg, after RED and GREEN, comes only as BLUE or YELLOW. Over 30 draws both
		// appear, and not all of them are common.
		SaveData.FirstHatchedMonsterType = Monster.MonsterType.RED;
		HashSet<Monster.MonsterType> types = new HashSet<Monster.MonsterType>();
		int notCommon = 0;
		for (int i = 0; i < 30; i++)
		{
			SaveData.EggsHatched = 2;
			SaveData.PreviousHatchedMonsterType = Monster.MonsterType.GREEN;
			Monster egg = Hatch(game, screen);
			types.Add(egg.Type);
			if (egg.CharacterRarity != Monster.Rarity.COMMON) notCommon++;
		}
		Assert.Equal(new HashSet<Monster.MonsterType> { Monster.MonsterType.BLUE, Monster.MonsterType.YELLOW }, types);
		Assert.True(notCommon > 0);
	}
}
