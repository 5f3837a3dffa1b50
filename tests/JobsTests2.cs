/*
 * Plays jobs through the game's host commands and checks the text that "show" dumps, together with
 * values read back from PlayerPrefs and SaveData. Most tests start a new Game through Hatched,
 * which plays up to the first monster's info screen, and ToMap then moves on to the map.
 * PlayerPrefs keys are written before the navigation that reads them, to unlock content or set
 * currency and progress. Rewards gets through an end-of-battle screen whether or not the XP
 * tutorial appears. Logged attaches a fresh list to StandInEngine.Log, so it only sees lines
 * logged after the call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>Jobs 17 to 32 of the job list, each played from a fresh save folder through host commands.</summary>
public class JobsTests2
{
	/// <summary>
	/// From the info screen that Hatched leaves open, back goes to the start screen and Play then
	/// opens the map.
	/// </summary>
	static readonly string[] ToMap = { "tap TopBar/BackButton", "tap StartScreen/PlayButton" };

	/// <summary>
	/// The first argument is always 1 here; saveDir stays null unless a test prepares a folder of
	/// files first, as Job27 does.
	/// </summary>
	static Game Start(string saveDir = null)
	{
		return Play.NewGame(1, saveDir);
	}

	/// <summary>A new player hatches the first egg (Emberpup) and opens its info, the starter cup's first round ready.</summary>
	static Game Hatched()
	{
		Game g = Start();
		// The sequence ends on the info screen, which is where ToMap and the back-button job
		// begin.
		g.Do("wait 3", "tap StartScreen/PlayButton", "tap HatchButton", "wait 3", "tap InfoButton");
		return g;
	}

	/// <summary>Skips through the end-of-battle reveal (dismissing the XP tutorial) and shows the result.</summary>
	static string Rewards(Game g)
	{
		// The first show only checks whether the XP tutorial came up; when it did, it has to be
		// dismissed and Skip tapped again before the reward screen can be read.
		string s = g.Do("tap SkipButton", "wait 2", "show");
		if (s.Contains("panel XPTutorial"))
		{
			g.Do("tap XPTutorial/DismissButton", "tap SkipButton");
		}
		// The wait lets the reward screen settle, so the returned dump is the final state the
		// callers assert on.
		return g.Do("wait 3", "show");
	}

	static List<string> Logged()
	{
		List<string> lines = new List<string>();
		// Each call subscribes a new list to the static event, so a test calls this just before
		// the action whose log output it checks.
		StandInEngine.Log += lines.Add;
		return lines;
	}

	[Fact]
	public void Job17_TournamentComplete()
	{
		Game g = Hatched();
		// With two rounds already recorded, the single fight below is the cup's last round, so the
		// tournament completes.
		PlayerPrefs.SetInt("TournamentRookie Cup", 2);
		g.Do(ToMap);
		g.Do("tap MapScreen/SmashButton", "tap TournamentInfoTutorial/DismissButton", "tap TournamentSlot#1/PlayButton");
		g.Fight();
		string s = Rewards(g);
		// On the cup's final round the end screen offers Collect in place of the usual Continue.
		Assert.Contains("button EndBattleScreen/NormalComplete/CollectButton", s);
		Assert.DoesNotContain("NormalComplete/ContinueButton", s);
		Assert.Equal(1, PlayerPrefs.GetInt("AchievementReachedcomplete_a_tournament"));
		// Currency is read here so the prize can be checked as a difference and not as an absolute
		// amount.
		int coins = SaveData.Money, gems = SaveData.Gems;

		s = g.Do("tap CollectButton", "wait 1", "show");
		Assert.Contains("screen CompletedTournamentScreen", s);
		Assert.Contains("ClaimPrize: TAP TO OPEN", s);
		// The box takes two taps before the prize text is shown.
		s = g.Do("tap BoxButton", "tap BoxButton", "show");
		// The dump shows line breaks as a literal backslash-n, which is why the pattern has \\n;
		// for a prize text ending "+ X", the group captures X, which is then used as the prefix of
		// its "AmountOwned" key.
		string item = Regex.Match(s, @"ClaimPrize: 300 COINS\\n\+ 5 GEM\(S\)\\n\+ (.+)").Groups[1].Value;
		Assert.Equal(1, PlayerPrefs.GetInt(item + " AmountOwned"));
		Assert.Equal(coins + 300, SaveData.Money);
		Assert.Equal(gems + 5, SaveData.Gems);
		Assert.Equal(1, SaveData.FreeEggs);

		// Continue goes back to the map with the next cup selected and the hatch panel open for
		// the free egg that was just won.
		s = g.Do("tap CompletedTournamentScreen/ContinueButton", "wait 3", "show");
		Assert.Contains("screen MapScreen", s);
		Assert.Contains("TournamentNameText: Forest Cup", s);
		Assert.Contains("panel HatchPanel", s);
	}

	[Fact]
	public void Job18_Gauntlet()
	{
		Game g = Hatched();
		// The key is spelled as the game reads it; without it the gauntlet stays locked, as Job29
		// shows.
		PlayerPrefs.SetInt("UnlockedGauntlett", 1);
		g.Do(ToMap);
		g.Do("tap GauntletButton", "wait 1", "tap CharacterSelectButton");
		string s = g.Do("tap SmashButton", "wait 4", "tap GauntletInfo/CloseButton", "show");
		// Entering the gauntlet leaves the monster's energy at 15, the same value Job25 reads
		// after entering a tournament battle.
		Assert.Equal(15, PlayerPrefs.GetInt("Emberpup energyRemaining"));
		Assert.Contains("EnemyHealthBar/MonsterName: Sparkit", s);
		Assert.True(int.Parse(Regex.Match(s, @"EnemyHealthBar/Level: (\d+)").Groups[1].Value) < 5);

		// Fight plays the battle out and returns the dump, which should now offer perks between
		// enemies.
		s = g.Fight();
		Assert.Contains("panel GauntletPerkPanel", s);
		Assert.Equal(3, Regex.Matches(s, @"GauntletPerkPanel/Perk\d/Label: \S").Count);
		s = g.Do("tap Perk1", "wait 4", "show");
		Assert.DoesNotContain("panel GauntletPerkPanel", s);
		Assert.Contains("EnemyHealthBar/MonsterName: Splashfin", s);

		// Abandoning during the second fight ends the run; the summary lists both enemies but
		// gives XP only for the one that was defeated.
		s = g.Do("tap PauseButton", "tap AbandonButton", "wait 1", "tap SkipButton", "wait 2", "show");
		Assert.Contains("GauntletCompleteTitle/Label: Gauntlet Complete", s);
		Assert.Contains("GauntletDefeatedSlot#1/Portrait: Sparkit", s);
		Assert.Contains("GauntletDefeatedSlot#1/XP: 100xp", s);
		Assert.Contains("GauntletDefeatedSlot#2/Portrait: Splashfin", s);
		Assert.DoesNotContain("GauntletDefeatedSlot#2/XP", s);
		Assert.Contains("button EndBattleScreen/GauntletComplete/ContinueButton", s);
	}

	[Fact]
	public void Job19_Training()
	{
		Game g = Hatched();
		g.Do(ToMap);
		string s = g.Do("tap MapScreen/TrainingButton", "wait 1", "tap CharacterSelectButton", "wait 3", "show");
		Assert.Contains("panel TrainingTutorial", s);
		// Starting a training session uses one of the five, which shows later as "4/5".
		Assert.Equal(4, SaveData.TrainingLeft);
		// Reading the tower, the player taps the side that neither the bottom floor nor the one
		// dropping onto it blocks.
		for (int i = 0; i < 20; i++)
		{
			// Floors are read bottom first: when either of the lowest two is "LeftObstacle" the
			// player touches right, and otherwise left; for example "LeftObstacle | ..." gives
			// "touch right".
			string[] tower = Regex.Match(s, @"tower \(bottom up\): (.*)").Groups[1].Value.Split(" | ");
			s = g.Do(tower[0] == "LeftObstacle" || tower[1] == "LeftObstacle" ? "touch right" : "touch left", "show");
		}
		// All 20 touches score and the battle screen is still up, so no timer ended the tutorial
		// session during them.
		Assert.Contains("TimberScore: Score: 20", s);
		Assert.Contains("screen BattleScreen", s);
		s = g.Do("wait 12", "show");
		Assert.Contains("TrainingCompleteTitle/Label: Training Complete", s);
		Match floors = Regex.Match(s, @"FloorsSmashed: FLOORS SMASHED: (\d+)");
		Assert.True(floors.Success);
		// XP earned equals the floors smashed, and no XP Up bonus is added.
		Assert.Contains("XPEarned: XP EARNED: " + floors.Groups[1].Value, s);
		Assert.Contains("XPUp: XP UP: 0", s);
		Assert.Contains("TrainingCapacity: 4/5", s);
		// The stored XP equals this one session's floors, so the monster had no XP before it.
		Assert.Equal(int.Parse(floors.Groups[1].Value), PlayerPrefs.GetInt("Emberpup XP"));

		// After the tutorial the timer runs, but only from the first point.
		g.Do("tap TrainingComplete/TrainingButton", "wait 1", "tap CharacterSelectButton", "wait 3", "wait 8");
		// Eleven seconds go by without a touch and the session is still running, so the timer has
		// not started yet.
		Assert.Contains("screen BattleScreen", g.Show());
		// The pause screen stops the timer while it is open.
		s = g.Do("touch right", "tap TrainingUI/PauseButton", "wait 10", "show");
		Assert.Contains("panel PauseScreen", s);
		Assert.DoesNotContain("TrainingComplete", s);
		// Only after resuming does the remaining time run out, giving one floor and one more
		// session used.
		s = g.Do("tap PauseScreen/ResumeButton", "wait 8", "tap SkipButton", "wait 2", "show");
		Assert.Contains("FLOORS SMASHED: 1", s);
		Assert.Contains("TrainingCapacity: 3/5", s);
	}

	[Fact]
	public void Job20_Evolution()
	{
		Game g = Hatched();
		// Two XP Up items are owned, and both are used below on the hatched monster.
		PlayerPrefs.SetInt("XP Up AmountOwned", 2);
		g.Do("tap XPUpButton", "tap XPUp/Button", "wait 3", "tap XPUpButton", "tap XPUp/Button", "wait 3");
		// The evolution is not announced on the start screen; the panel appears only once Play is
		// tapped.
		string s = g.Do("tap TopBar/BackButton", "show");
		Assert.DoesNotContain("panel EvolveMonsterPanel", s);
		s = g.Do("tap StartScreen/PlayButton", "show");
		Assert.Contains("panel EvolveMonsterPanel", s);
		Assert.Contains("EvolveText: Emberpup evolved to Blazehound", s);
		Assert.Equal(1, PlayerPrefs.GetInt("BlazehoundUnlocked"));
		// After the panel closes, the monster list shows the evolved form in the first slot, and
		// the old name is gone from it.
		s = g.Do("tap EvolveMonsterPanel/CloseButton", "tap BaseBar/MonsterButton", "wait 1", "show");
		Assert.DoesNotContain("panel EvolveMonsterPanel", s);
		Assert.Contains("CharacterSelectSmallButton#1/Name: Blazehound", s);
		Assert.DoesNotContain("Name: Emberpup", s);
	}

	[Fact]
	public void Job21_PlayerLevel()
	{
		Game g = Hatched();
		// Starting at 90 player XP, a single win is enough to reach level 1.
		PlayerPrefs.SetInt("PlayerXP", 90);
		g.Do("tap SmashButton");
		g.Fight();
		string s = Rewards(g);
		Assert.Contains("panel OpenBoxPanel", s);
		Assert.Contains("OpenBoxPanel/Title/Label: Level Up!", s);
		Assert.Contains("TopBar/PlayerLevelText: LV1", s);
		int coins = SaveData.Money;
		// Back on the unopened box opens it, as a tap does; on the opened one it closes the panel.
		s = g.Do("back", "show");
		// The number in front of "COINS" is the amount that must have been added to Money.
		Match won = Regex.Match(s, @"OpenBoxPanel/TopText: (\d+) COINS\\n\+ \S");
		Assert.True(won.Success);
		Assert.Equal(coins + int.Parse(won.Groups[1].Value), SaveData.Money);
		s = g.Do("back", "show");
		Assert.DoesNotContain("panel OpenBoxPanel", s);

		// Large XP Up needs player level 1.
		s = g.Do("tap NormalComplete/ContinueButton", "wait 1", "tap BaseBar/ShopButton", "show");
		Assert.Contains("screen ShopScreen", s);
		Assert.Contains("/Name: Large XP Up", s);
	}

	[Fact]
	public void Job22_Shop()
	{
		Game g = Hatched();
		g.Do(ToMap);
		// A new save has neither coins nor gems, so both purchases fail and nothing is owned.
		string s = g.Do("tap BaseBar/ShopButton", "tap ShopSlot#1/Buy1Button", "tap ShopSlot#5/Buy1Button", "show");
		Assert.Contains("ShopSlot#1/Name: Potion", s);
		Assert.Contains("ShopSlot#1/Description: Heals 20 HP.", s);
		Assert.Contains("ShopSlot#1/Owned: 0", s);
		Assert.Contains("ShopSlot#1/Buy1Button/Price: 50 <sprite=0>", s);
		Assert.Contains("ShopSlot#5/Name: Full Revive", s);
		Assert.Contains("ShopSlot#5/Owned: 0", s);
		Assert.Contains("ShopSlot#5/Buy1Button/Price: 5 <sprite=2>", s);
		// Large XP Up is not listed yet, because the player is still below level 1 (see Job21).
		Assert.DoesNotContain("Large XP Up", s);

		PlayerPrefs.SetInt("Money", 300);
		PlayerPrefs.SetInt("Gems", 5);
		// From 300 coins the Buy1 and Buy5 taps leave 50, so the six potions cost 250 in all; 5
		// gems pay for one Full Revive, and the second tap fails with 0 gems left.
		s = g.Do("tap ShopSlot#1/Buy1Button", "tap ShopSlot#1/Buy5Button", "tap ShopSlot#5/Buy1Button", "tap ShopSlot#5/Buy1Button", "show");
		Assert.Contains("ShopSlot#1/Owned: 6", s);
		Assert.Contains("ShopSlot#5/Owned: 1", s);
		Assert.Contains("CoinsButton/CoinText: 50", s);
		Assert.Contains("GemsButton/GemText: 0", s);

		List<string> log = Logged();
		// Tapping the pack only logs a store purchase request; coins stay unchanged.
		s = g.Do("tap ShopScreen/ScrollView/Items/ResourcePack", "show");
		Assert.Contains("AV IAP Request purchase:resource_pack", log);
		Assert.Contains("CoinsButton/CoinText: 50", s);
	}

	[Fact]
	public void Job23_InAppPurchases()
	{
		Game g = Hatched();
		string s = g.Do("tap TopBar/BackButton", "tap TopBar/CoinsButton", "show");
		Assert.Contains("panel IAPScreen", s);
		Assert.Contains("Coins1Button/Line1: 1,000 COINS!", s);
		Assert.Contains("Gems1Button/Line1: 10 GEMS!", s);
		Assert.Contains("ResourcePackButton/Line3: GOLDEN EGG!", s);
		DayOfWeek day = DateTime.Now.DayOfWeek;
		// The sale pack button appears only on Saturday and Sunday, going by the local clock.
		Assert.Equal(day == DayOfWeek.Saturday || day == DayOfWeek.Sunday, s.Contains("button IAPScreen/ResourceSalePackButton"));

		List<string> log = Logged();
		// Each of the three taps logs a request and then a failure event, and nothing is credited.
		s = g.Do("tap Coins4Button", "tap Gems3Button", "tap ResourcePackButton", "show");
		Assert.Equal(3, log.FindAll(l => l.StartsWith("AV IAP Request purchase:")).Count);
		Assert.Equal(3, log.FindAll(l => l.StartsWith("AV IAP OnPurchaseFailedEvent")).Count);
		Assert.Equal(0, SaveData.Money);
		Assert.Equal(0, SaveData.Gems);
		Assert.Equal(0, SaveData.GoldenEggs);
		Assert.Contains("CoinsButton/CoinText: 0", s);
	}

	[Fact]
	public void Job24_Settings()
	{
		Game g = Hatched();
		string s = g.Do("tap TopBar/BackButton", "tap StartScreen/SettingsButton", "show");
		Assert.Contains("screen SettingsScreen", s);
		Assert.Contains("NotificationsButton/Label: 通知: 开", s);
		Assert.Contains("slider SettingsScreen/VolumeSlider: 1", s);
		Assert.Contains("slider SettingsScreen/BattleLogSlider: 4", s);
		// The volume slider sets AudioListener.volume at once, but SaveData.Volume stays 1 until
		// the settings screen is left.
		g.Do("slide VolumeSlider 0.3", "slide BattleLogSlider 1");
		Assert.Equal(0.3f, AudioListener.volume, 3);
		Assert.Equal(1f, SaveData.Volume);
		bool notify = SaveData.Notifications;
		// Notifications toggle on each tap; Privacy and Terms open URLs, which are checked by
		// substring below.
		g.Do("tap NotificationsButton", "tap PrivacyButton", "tap TermsButton", "tap AchievementsButton", "tap ContactButton");
		Assert.NotEqual(notify, SaveData.Notifications);
		Assert.Contains("NotificationsButton/Label: 通知: 关", g.Show());
		Assert.Contains(StandInEngine.OpenedUrls, u => u.Contains("privacy"));
		Assert.Contains(StandInEngine.OpenedUrls, u => u.Contains("tos"));

		// Leaving settings stores the slider values that were set earlier.
		s = g.Do("tap TopBar/BackButton", "show");
		Assert.Contains("screen StartScreen", s);
		Assert.Equal(0.3f, SaveData.Volume, 3);
		Assert.Equal(1, SaveData.BattleLogLines);

		g.Do("tap StartScreen/PlayButton", "tap MapScreen/SmashButton", "tap TournamentSlot#3/PlayButton", "wait 3");
		s = g.Do("tap MoveButton1", "wait 3", "show");
		// With the battle log set to one line, Line6 is shown and Line5 is not.
		Assert.Contains("BattleLog/Line6: ", s);
		Assert.DoesNotContain("BattleLog/Line5", s);
	}

	[Fact]
	public void Job25_PauseResume()
	{
		Game g = Hatched();
		g.Do("tap SmashButton", "wait 1");
		Assert.Equal(15, PlayerPrefs.GetInt("Emberpup energyRemaining"));
		List<string> log = Logged();
		// Pausing logs the reminder days and sets both free-refill times to now.
		g.Do("pause");
		DateTime noon = DateTime.Today.AddHours(12);
		// The expected day counts come from RulesReminderTests.DaysUntil, counted from today's
		// noon.
		Assert.Contains("Saturday = " + noon.AddDays(RulesReminderTests.DaysUntil(noon, DayOfWeek.Saturday)), log);
		Assert.Contains("DAYS UNTIL MONDAY = " + RulesReminderTests.DaysUntil(noon, DayOfWeek.Monday), log);
		Assert.Contains("DAYS UNTIL THURSDAY = " + RulesReminderTests.DaysUntil(noon, DayOfWeek.Thursday), log);
		Assert.True(DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("lastFreeEnergy")) < TimeSpan.FromMinutes(1));
		Assert.True(DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("lastFreeTrain")) < TimeSpan.FromMinutes(1));

		// Eleven minutes and a day away.
		PlayerPrefs.SetString("lastFreeEnergy", DateTime.Now.AddMinutes(-11).ToString());
		PlayerPrefs.SetString("lastFreeTrain", DateTime.Now.AddHours(-25).ToString());
		PlayerPrefs.SetInt("TrainingLeft", 0);
		g.Do("resume");
		Assert.Equal(17, PlayerPrefs.GetInt("Emberpup energyRemaining"));
		Assert.Equal(5, SaveData.TrainingLeft);
	}

	[Fact]
	public void Job26_Ads()
	{
		Game g = Hatched();
		// With the first cup finished the game may show interstitials; the gauntlet key is also
		// set.
		PlayerPrefs.SetInt("TournamentRookie Cup", 3);
		PlayerPrefs.SetInt("UnlockedGauntlett", 1);
		// No banner is shown during a battle.
		Assert.DoesNotContain("AdAdjuster/Banner", g.Do("tap SmashButton", "wait 3", "show"));
		for (int i = 1; i <= 7; i++)
		{
			// Energy is reset on each pass so that the rematches never run out.
			PlayerPrefs.SetInt("Emberpup energyRemaining", 20);
			string s = g.Do("tap PauseButton", "tap AbandonButton", "wait 0.7", "tap SkipButton", "wait 0.7", "show");
			if (s.Contains("panel XPTutorial"))
			{
				s = g.Do("tap XPTutorial/DismissButton", "tap SkipButton", "wait 1", "show");
			}
			// Each abandon reaches the end screen and counts as one interstitial call; only the
			// seventh shows the house ad.
			Assert.Equal(i == 7, s.Contains("panel HouseAd"));
			if (i < 7)
			{
				g.Do("tap RematchButton", "wait 1");
			}
		}
		Assert.DoesNotContain("panel HouseAd", g.Do("tap HouseAd/CloseButton", "show"));
		Assert.Contains("text AdAdjuster/Banner", g.Do("tap NormalComplete/ContinueButton", "wait 1", "show"));

		g.Do("tap BaseBar/MonsterButton", "wait 1", "tap CharacterSelectSmallButton#2");
		Assert.Contains("panel HatchPanelMonsterSelect", g.Show());
		// Purchases fail otherwise (see Job23); this makes the monster purchase below succeed,
		// which turns ads off and unlocks the monster.
		OpenIAB.StandInSucceedNextPurchase = true;
		g.Do("tap HatchPanelMonsterSelect/BuyButton", "wait 1");
		Assert.False(SaveData.ShowAds);
		Assert.Equal(1, PlayerPrefs.GetInt("SplashfinUnlocked"));
		string map = g.Do("tap BaseBar/MapButton", "wait 1", "show");
		Assert.Contains("screen MapScreen", map);
		Assert.DoesNotContain("AdAdjuster/Banner", map);
	}

	[Fact]
	public void Job27_HouseAds()
	{
		// The save folder holds a cached image for the interstitial, named slot id plus update
		// time; the banner has no cached image, so its image is loaded from the local file URI and
		// saved as "banner7.png".
		string save = Path.Combine(Path.GetTempPath(), "mb-jobs2-" + Guid.NewGuid().ToString("N"));
		string ads = Path.Combine(save, "HouseAds");
		Directory.CreateDirectory(ads);
		string png = Path.Combine(save, "banner.png");
		File.WriteAllBytes(png, new Texture2D(64, 32).EncodeToPNG());
		File.WriteAllBytes(Path.Combine(ads, "interstitial3.png"), new Texture2D(48, 48).EncodeToPNG());
		File.WriteAllText(Path.Combine(ads, "advertCache.xml"),
			"<ads><ad slotid=\"interstitial\" updatetime=\"3\" adurl=\"http://studio.example/a\" imgurl=\"http://studio.example/a.png\" active=\"1\"/>"
			+ "<ad slotid=\"banner\" updatetime=\"7\" adurl=\"http://studio.example/b\" imgurl=\"" + new Uri(png).AbsoluteUri + "\" active=\"1\"/></ads>");
		Game g = Start(save);
		g.Do("wait 3");
		Assert.True(File.Exists(Path.Combine(ads, "banner7.png")));
		AVHouseAd cached = PluginInterface.HouseAdInstance.GetAdFromSlot("interstitial");
		AVHouseAd downloaded = PluginInterface.HouseAdInstance.GetAdFromSlot("banner");
		// Width 48 comes from the cached file, and width 64 from the downloaded one.
		Assert.Equal(48, cached.image.width);
		Assert.Equal("http://studio.example/b", downloaded.adURL);
		Assert.Equal(64, downloaded.image.width);

		// A cache with no advert in it starts as well.
		File.WriteAllText(Path.Combine(ads, "advertCache.xml"), "<ads></ads>");
		g = Start(save);
		List<string> log = Logged();
		g.Do("wait 3");
		Assert.DoesNotContain(log, l => l.Contains("Exception"));
	}

	[Fact]
	public void Job28_Achievements()
	{
		Game g = Hatched();
		// Hatching marks the one-off achievement and sets the "hatch 10" counter to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("AchievementReachedhatch_a_monster"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("Achievementhatch_10_monsters"));
		PlayerPrefs.SetInt("UnlockedGauntlett", 1);
		g.Do(ToMap);
		g.Do("tap GauntletButton", "wait 1", "tap CharacterSelectButton", "tap SmashButton", "wait 4", "tap GauntletInfo/CloseButton");
		Assert.Equal(1, PlayerPrefs.GetInt("AchievementReachedplay_the_gauntlet"));
		float run = PlayerPrefs.GetFloat("Achievementgauntlet_5_monsters_in_a_run"), total = PlayerPrefs.GetFloat("Achievementgauntlet_100_monsters");
		// The first enemy isn't counted as it appears.
		Assert.Equal(0f, run);
		Assert.Equal(0f, total);
		Assert.Contains("panel GauntletPerkPanel", g.Fight());
		g.Do("tap Perk1", "wait 3");
		Assert.Equal(run + 1, PlayerPrefs.GetFloat("Achievementgauntlet_5_monsters_in_a_run"));
		Assert.Equal(total + 1, PlayerPrefs.GetFloat("Achievementgauntlet_100_monsters"));
		// Abandoning resets the per-run counter to 0 and keeps the total.
		g.Do("tap PauseButton", "tap AbandonButton", "wait 1");
		Assert.Contains("screen EndBattleScreen", g.Show());
		Assert.Equal(0f, PlayerPrefs.GetFloat("Achievementgauntlet_5_monsters_in_a_run"));
		Assert.Equal(total + 1, PlayerPrefs.GetFloat("Achievementgauntlet_100_monsters"));
	}

	[Fact]
	public void Job29_BackButton()
	{
		Game g = Hatched();
		g.Do(ToMap);
		// Without the unlock key the gauntlet shows a locked message box; Back closes it and stays
		// on the map.
		string s = g.Do("tap MapScreen/Gauntlet", "show");
		Assert.Contains("msgbox Locked | Coming Soon | OK", s);
		s = g.Do("tap TopBar/BackButton", "show");
		Assert.DoesNotContain("msgbox", s);
		Assert.Contains("screen MapScreen", s);

		g.Do("tap BaseBar/MonsterButton", "wait 1", "tap CharacterSelectSmallButton#1", "tap TopBar/CoinsButton");
		// Back closes the innermost layer first: the IAP panel, then character info, then the
		// hatch panel, and only then changes screens.
		s = g.Do("tap TopBar/BackButton", "show");
		Assert.DoesNotContain("panel IAPScreen", s);
		Assert.Contains("panel CharacterInfoScreen", s);
		s = g.Do("tap TopBar/BackButton", "show");
		Assert.DoesNotContain("panel CharacterInfoScreen", s);
		Assert.Contains("screen CharacterSelectScreen", s);
		Assert.Contains("panel HatchPanel", g.Do("tap HatchEggButton", "show"));
		s = g.Do("tap TopBar/BackButton", "show");
		Assert.DoesNotContain("panel HatchPanel", s);
		Assert.Contains("screen CharacterSelectScreen", s);
		Assert.Contains("screen MapScreen", g.Do("tap TopBar/BackButton", "show"));
		Assert.Contains("screen StartScreen", g.Do("tap TopBar/BackButton", "show"));
	}

	public class Record
	{
		/// <summary>
		/// Public fields and a public parameterless class are what XML serialization reads and
		/// writes.
		/// </summary>
		public string Name;
		public int Score;
	}

	[Fact]
	public void Job30_XmlSaveHelper()
	{
		string dir = Path.Combine(Path.GetTempPath(), "mb-jobs2-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string path = Path.Combine(dir, "save.xml");
		Assert.True(XmlSerializer.Serialize(new Record { Name = "Emberpup", Score = 12 }, path));
		// Writing to the same path again replaces the first record, as the read-back shows.
		Assert.True(XmlSerializer.Serialize(new Record { Name = "Blazehound", Score = 3 }, path));
		// A control character cannot be written to XML, so Serialize reports false.
		Assert.False(XmlSerializer.Serialize(new Record { Name = "Blaze\u0001", Score = 4 }, Path.Combine(dir, "failed.xml")));
		Record back = XmlSerializer.Deserialize<Record>(path);
		Assert.Equal("Blazehound", back.Name);
		Assert.Equal(3, back.Score);
		// A missing file and truncated XML each give null in place of an exception.
		Assert.Null(XmlSerializer.Deserialize<Record>(Path.Combine(dir, "missing.xml")));
		File.WriteAllText(path, "<Record><Name>broken");
		Assert.Null(XmlSerializer.Deserialize<Record>(path));
	}

	[Fact]
	public void Job31_SceneDecorations()
	{
		Game g = Start();
		g.Do("wait 3");
		RectTransform logo = UnityEngine.Object.FindObjectOfType<Floater>().GetComponent<RectTransform>();
		// The logo moves only vertically: x stays 0 while y changes within a second.
		Assert.Equal(0f, logo.anchoredPosition.x);
		float y = logo.anchoredPosition.y;
		g.Do("wait 1");
		Assert.NotEqual(y, logo.anchoredPosition.y);

		g.Do("tap StartScreen/PlayButton", "tap HatchButton", "wait 3", "tap InfoButton");
		g.Do(ToMap);
		Transform pin = UnityEngine.Object.FindObjectOfType<BouncePointer>().transform;
		Vector3 at = pin.localPosition;
		g.Do("wait 0.5");
		Assert.NotEqual(at, pin.localPosition);

		g.Do("tap MapScreen/SmashButton", "tap TournamentSlot#3/PlayButton");
		Camera camera = UnityEngine.Object.FindObjectOfType<SimpleBlit>().GetComponent<Camera>();
		// The camera requests a depth texture; during the render the pre-cull handler sees a field
		// of view of 100, and afterwards it is back at 60.
		Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
		float culledFov = 0f;
		// The static onPreCull event records the field of view at the moment of culling.
		Camera.onPreCull += c => culledFov = c.fieldOfView;
		Graphics.StandInBlits.Clear();
		camera.Render();
		Assert.Contains(Graphics.StandInBlits, b => b.mat == MenuManager.Instance.fadeMaterial);
		Assert.Equal(100f, culledFov);
		Assert.Equal(60f, camera.fieldOfView);

		string s = g.Do("wait 3", "show");
		Transform sky = UnityEngine.Object.FindObjectOfType<SpinSky>().transform;
		Quaternion turn = sky.rotation;
		// The intro frame text is captured so the check below can show that it changes after 0.1
		// s.
		string frame = Regex.Match(s, @"image BattleScreen/IntroLines: \S+").Value;
		Assert.NotEqual("", frame);
		s = g.Do("wait 0.1", "show");
		Assert.NotEqual(turn, sky.rotation);
		Assert.DoesNotContain(frame, s);

		s = g.Do("tap MoveButton1", "wait 1", "show");
		Assert.Matches(@"EnemyHealthBar/HealthChange\d/Amount: -\d+", s);
		HealthBarScaler enemyHp = MenuManager.Instance.BattleScreen.EnemyHealthBar.GetComponentInChildren<HealthBarScaler>();
		// Child 0 is the top bar and child 1 is the bar showing the change; right after a hit the
		// change bar is wider, and after three seconds both widths agree to three decimals.
		Transform top = enemyHp.transform.GetChild(0), change = enemyHp.transform.GetChild(1);
		Assert.Equal("Top", top.name);
		Assert.True(change.localScale.x > top.localScale.x);
		s = g.Do("wait 3", "show");
		Assert.DoesNotMatch(@"EnemyHealthBar/HealthChange\d/Amount", s);
		Assert.Equal(top.localScale.x, change.localScale.x, 3);
	}

	[Fact]
	public void Job32_PurchaseCallbackDebugScreen()
	{
		// Engine state is reset because this job builds the component directly, without a Game.
		StandInEngine.Reset();
		PluginReciver screen = new GameObject("Debug").AddComponent<PluginReciver>();
		// Each callback adds its product id to the label as a line ending in "\n".
		screen.ConsumableCallback("coins_1");
		screen.NonconsumableCallback("no_ads");
		screen.SubscriptionCallback("vip");
		StandInEngine.RunOnGUI();
		Assert.Contains(("Label", "coins_1\nno_ads\nvip\n"), GUI.Drawn);
		Assert.Contains(GUI.Drawn, d => d.kind == "Button" && d.text == "Clear");
		GUI.Press("Clear");
		// GUI.Drawn is checked only after the two passes that follow the press.
		StandInEngine.RunOnGUI();
		StandInEngine.RunOnGUI();
		Assert.Contains(("Label", ""), GUI.Drawn);
	}
}
