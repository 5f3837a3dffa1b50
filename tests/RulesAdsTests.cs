using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>MenuManager.ShowInterstitial: every third eligible call or after 120 s; every third ad shown is the house ad.</summary>
public class RulesInterstitialTests
{
	/// <summary>Calls ShowInterstitial; true when the house ad came up (it is then closed again).</summary>
	static bool Call()
	{
		GameObject houseAd = MenuManager.Instance.HouseAd;
		MenuManager.Instance.ShowInterstitial();
		bool shown = houseAd.activeSelf;
		houseAd.SetActive(false);
		return shown;
	}

	static void TwoMinutesPass()
	{
		typeof(MenuManager).GetField("lastShow", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(MenuManager.Instance, DateTime.Now.AddSeconds(-121));
	}

	[Fact]
	public void EveryThirdCallOrAfterTwoMinutesAndEveryThirdIsTheHouseAd()
	{
		Rules.Started(61);
		Tournaments.Tournament first = Tournaments.Instance.TournamentList[0];
		// Not eligible (first tournament not complete, or ads off): no ad, and the calls count for nothing.
		for (int i = 0; i < 7; i++)
		{
			Assert.False(Call());
		}
		first.Progress = first.Rounds.Length;
		SaveData.ShowAds = false;
		for (int i = 0; i < 7; i++)
		{
			Assert.False(Call());
		}
		SaveData.ShowAds = true;

		// Shown on calls 1, 4 and 7; the third shown (call 7) is the house ad.
		List<int> houseAds = new List<int>();
		for (int call = 1; call <= 7; call++)
		{
			if (Call())
			{
				houseAds.Add(call);
			}
		}
		Assert.Equal(new List<int> { 7 }, houseAds);

		// With over 120 s since the last ad, each of the next three calls shows one: the third is the house ad.
		TwoMinutesPass();
		Assert.False(Call());
		TwoMinutesPass();
		Assert.False(Call());
		TwoMinutesPass();
		Assert.True(Call());
	}
}

/// <summary>MenuManager.OnApplicationPause: the reminders' days (logged by the game).</summary>
public class RulesReminderTests
{
	/// <summary>Days from today's noon to the next noon on that day that has not passed.</summary>
	internal static int DaysUntil(DateTime from, DayOfWeek day)
	{
		int days = 0;
		while (from.AddDays(days) < DateTime.Now || from.AddDays(days).DayOfWeek != day)
		{
			days++;
		}
		return days;
	}

	[Fact]
	public void RemindersOnTheNextMondayThursdayAndSaturdayNoonWhenTheSettingIsOn()
	{
		Game game = Rules.Started(62);
		List<string> log = new List<string>();
		StandInEngine.Log += log.Add;
		DateTime noon = DateTime.Now.Date.AddHours(12);
		game.Do("pause");
		int saturday = DaysUntil(noon, DayOfWeek.Saturday);
		Assert.Contains("DAYS UNTIL SATURDAY = " + saturday, log);
		Assert.Contains("DAYS UNTIL MONDAY = " + DaysUntil(noon, DayOfWeek.Monday), log);
		Assert.Contains("DAYS UNTIL THURSDAY = " + DaysUntil(noon, DayOfWeek.Thursday), log);
		Assert.Contains("Saturday = " + noon.AddDays(saturday), log);
		game.Do("resume");

		// With the setting off, pausing schedules none.
		SaveData.Notifications = false;
		log.Clear();
		game.Do("pause");
		Assert.DoesNotContain(log, l => l.StartsWith("DAYS UNTIL"));
		game.Do("resume");
	}
}

/// <summary>PluginInterface.AVHouseAdManager: the cached ads XML, slot look-ups, image cache and download.</summary>
public class RulesHouseAdTests
{
	static byte[] Png(int width, int height)
	{
		return new Texture2D(width, height).EncodeToPNG();
	}

	[Fact]
	public void CachedXmlSlotsAndImages()
	{
		string save = Path.Combine(Path.GetTempPath(), "mb-test-" + Guid.NewGuid().ToString("N"));
		string ads = Path.Combine(save, "HouseAds");
		Directory.CreateDirectory(ads);
		string source = Path.Combine(save, "banner.png");
		File.WriteAllBytes(source, Png(64, 32));
		File.WriteAllBytes(Path.Combine(ads, "menu_27.png"), Png(40, 30));
		File.WriteAllBytes(Path.Combine(ads, "small_13.png"), Png(10, 10));
		string url = new Uri(source).AbsoluteUri;
		File.WriteAllText(Path.Combine(ads, "advertCache.xml"),
			"<ads>" +
			"<ad slotid=\"menu_1\" updatetime=\"5\" adurl=\"http://localhost/one\" imgurl=\"" + url + "\" active=\"1\" x=\"0.5\" y=\"0.25\" hd=\"true\"/>" +
			"<ad slotid=\"menu_2\" updatetime=\"6\" imgurl=\"file:///nowhere/old.png\" active=\"1\"/>" +
			"<ad slotid=\"menu_2\" updatetime=\"7\" imgurl=\"file:///nowhere/new.png\" active=\"1\"/>" +
			"<ad slotid=\"small_1\" updatetime=\"3\" imgurl=\"file:///nowhere/small.png\" active=\"0\"/>" +
			"<ad slotid=\"menuFallBack_1\" updatetime=\"1\" imgurl=\"file:///nowhere/fb.png\" active=\"0\"/>" +
			"</ads>");

		Game game = Rules.Started(63, save);
		PluginInterface.AVHouseAdManager manager = PluginInterface.HouseAdInstance;
		game.Wait(3);

		AVHouseAd one = manager.GetAdvertAtSlot("menu_1");
		Assert.NotNull(one);
		Assert.Equal("http://localhost/one", one.adURL);
		Assert.Equal(0.5f, one.x);
		Assert.Equal(0.25f, one.y);
		Assert.True(one.HD);
		// Missing image: downloaded from imgurl and cached as slotId + updateTime + ".png".
		Assert.Equal(64, one.image.width);
		Assert.True(File.Exists(Path.Combine(ads, "menu_15.png")));

		// A newer updatetime replaces the slot's advert; its image comes from the cache.
		AVHouseAd two = manager.GetAdvertAtSlot("menu_2");
		Assert.Equal(7, two.updateTime);
		Assert.Equal(40, two.image.width);

		// A cached image of 20 px or less is not used, so the advert has no image yet.
		Assert.Null(manager.GetAdvertAtSlot("small_1"));
		Assert.Null(manager.GetAdvertAtSlot("small_1", true).image);

		// A slot hands out its adverts in turn, fallback adverts only to a fallback slot.
		AVHouseAd firstAd = manager.GetAdFromSlot("menu");
		HashSet<string> turn = new HashSet<string> { firstAd.slotId, manager.GetAdFromSlot("menu").slotId };
		Assert.Equal(new HashSet<string> { "menu_1", "menu_2" }, turn);
		Assert.Same(firstAd, manager.GetAdFromSlot("menu"));
		Assert.Equal("menuFallBack_1", manager.GetAdFromSlot("menuFallBack").slotId);
		Assert.Null(manager.GetAdFromSlot("shop"));

		// Next start: the downloaded image is read from the cache.
		File.Delete(source);
		game = Rules.Started(64, save);
		Assert.Equal(64, PluginInterface.HouseAdInstance.GetAdvertAtSlot("menu_1").image.width);
	}
}
