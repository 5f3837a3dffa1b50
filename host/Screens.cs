// The menu screens of GameScene (battle and end-battle screens are in ScreensBattle.cs).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public partial class GameSceneBuilder
{
	/// <summary>
	/// Of the screens in this file, only the start screen is a root made with active true, so it is
	/// the one shown when the build ends. It has the top bar, the background and back allowed, but
	/// no base bar.
	/// </summary>
	StartScreen BuildStartScreen()
	{
		GameObject go = Root("StartScreen", true);
		StartScreen s = go.AddComponent<StartScreen>();
		s.cameraSettings = Settings("Start", true, false, true, true, BGMManager.BGM.MENU);
		GameObject logo = Ui.Obj("Logo", go);
		Ui.Rect(logo);
		logo.AddComponent<Image>();
		Ui.Set(logo.AddComponent<Floater>(), "fromLeft", true);
		// The lambdas read MenuManager.Instance when clicked, not during the build, so the manager
		// only has to exist by then.
		Ui.Button("PlayButton", go, () => MenuManager.Instance.ShowMapScreen());
		Ui.Button("SettingsButton", go, () => MenuManager.Instance.ShowSettingsScreen());
		return s;
	}

	MapScreen BuildMapScreen()
	{
		GameObject go = Root("MapScreen", false);
		MapScreen s = go.AddComponent<MapScreen>();
		// The map screen shows both bars and the ad banner but no background.
		s.cameraSettings = Settings("Map", true, true, false, true, BGMManager.BGM.MENU, true);
		Ui.Set(s, "mapRendererPrefab", content.MapRendererPrefab);

		// The touch area over the map: drag pans, a touch picks (MapScreen.Awake rewires these).
		// It covers the screen from its bottom-left corner, so a place on it in fractions of its size is
		// the map camera's viewport point.
		GameObject touch = Ui.Obj("MapImage", go);
		RectTransform image = Ui.Rect(touch);
		image.pivot = Vector2.zero;
		// The size is read from Screen.width and Screen.height at build time.
		image.sizeDelta = new Vector2(Screen.width, Screen.height);
		Ui.Set(s, "mapImage", image);
		touch.AddComponent<Image>();
		// The drag and end-drag entries get null handlers. Only the PointerDown entry is kept on
		// the screen, as eventTrigger.
		Ui.Trigger(touch, EventTriggerType.Drag, (System.Action<BaseEventData>)null);
		Ui.Trigger(touch, EventTriggerType.EndDrag, (System.Action<BaseEventData>)null);
		Ui.Set(s, "eventTrigger", Ui.Trigger(touch, EventTriggerType.PointerDown, (System.Action<BaseEventData>)null));

		Ui.Set(s, "tournamentNameText", Ui.Text("TournamentNameText", go));
		Ui.Set(s, "tournamentRewardText", Ui.Text("TournamentRewardText", go));
		Ui.Set(s, "tournamentLocked", Ui.Label("TournamentLocked", go, "Locked", false));
		Ui.Set(s, "smashButton", Ui.Button("SmashButton", go, s.SmashPressed));
		Ui.Set(s, "leftButton", Ui.Button("LeftButton", go, s.LeftClick));
		Ui.Set(s, "rightButton", Ui.Button("RightButton", go, s.RightClick));

		GameObject rounds = Ui.Obj("Rounds", go);
		// n becomes the largest round count of any tournament, so one set of slots fits them all.
		// Tournaments with 3 and 5 rounds give 5 slots, and an empty list gives an empty array.
		int n = 0;
		foreach (Tournaments.Tournament t in content.Tournaments.TournamentList)
		{
			n = Mathf.Max(n, t.Rounds.Length);
		}
		RoundSlot[] slots = new RoundSlot[n];
		for (int i = 0; i < n; i++)
		{
			// Object names count from 1 (RoundSlot1), while the array index starts at 0.
			GameObject slot = Ui.Obj("RoundSlot" + (i + 1), rounds);
			slots[i] = slot.AddComponent<RoundSlot>();
			Ui.Set(slots[i], "monsterImage", Ui.Add<Image>("MonsterImage", slot));
			Ui.Set(slots[i], "defeated", Ui.Label("Defeated", slot, "Defeated", false));
		}
		Ui.Set(s, "roundSlots", slots);

		// The gauntlet sign is always there (grey while locked, which says "Coming Soon"); its
		// button shows once the gauntlet is unlocked.
		Button gauntletSign = Ui.Button("Gauntlet", go, s.GauntlettClicked);
		Ui.Set(s, "gauntlettButtonImage", gauntletSign.GetComponent<Image>());
		// The sign and the button inside it call the same GauntlettClicked handler.
		Ui.Set(s, "gauntlettButton", Ui.Button("GauntletButton", gauntletSign.gameObject, s.GauntlettClicked));
		Ui.Set(s, "gauntlettLock", Ui.Obj("GauntletLock", gauntletSign.gameObject, false));

		// The training button also carries the capacity text and an Animator stored as trainPulse.
		// The video button beside it is stored as a GameObject.
		Button train = Ui.Button("TrainingButton", go, s.TrainingClicked);
		Ui.Set(s, "TrainingAvailableButton", train.gameObject);
		Ui.Set(s, "trainingCapacity", Ui.Text("TrainingCapacity", train.gameObject));
		Ui.Set(s, "trainPulse", train.gameObject.AddComponent<Animator>());
		Ui.Set(s, "TrainingVideoButton", Ui.Button("TrainingVideoButton", go, s.TrainingVideoClicked).gameObject);
		Ui.Set(s, "trainTimeTxt", Ui.Text("TrainTimeText", go));
		Ui.Set(s, "energyTxt", Ui.Text("EnergyText", go));
		return s;
	}

	TournamentInfoScreen BuildTournamentInfoScreen()
	{
		GameObject go = Root("TournamentInfoScreen", false);
		TournamentInfoScreen s = go.AddComponent<TournamentInfoScreen>();
		// The tournament info screen shows both bars, the background and the banner.
		s.cameraSettings = Settings("TournamentInfo", true, true, true, true, BGMManager.BGM.MENU, true);
		Ui.Set(s, "fightsCompleted", Ui.Text("FightsCompleted", go));
		GameObject scroll = Ui.Obj("ScrollView", go);
		Ui.Set(s, "scrollView", scroll.AddComponent<ScrollRect>());
		s.RoundScrollHolder = Ui.Obj("Rounds", scroll).transform;
		s.TournamentSlotPrefab = TournamentSlotPrefab();
		s.PrizeSlotPrefab = PrizeSlotPrefab();
		// The tutorial label is an overlay child of the screen, and its dismiss button calls
		// DismissTutorial.
		GameObject tutorial = Overlay(Ui.Label("TournamentInfoTutorial", go, "Replay won rounds or fight the next one", false));
		Ui.Button("DismissButton", tutorial, s.DismissTutorial);
		Ui.Set(s, "tournamentInfoTutorial", tutorial);
		return s;
	}

	CharacterSelectScreen BuildCharacterSelectScreen()
	{
		GameObject go = Root("CharacterSelectScreen", false);
		CharacterSelectScreen s = go.AddComponent<CharacterSelectScreen>();
		s.cameraSettings = Settings("CharacterSelect", true, true, true, true, BGMManager.BGM.MENU, true);

		GameObject drop = Ui.Obj("SortDropdown", go);
		TMP_Dropdown dropdown = drop.AddComponent<TMP_Dropdown>();
		// TMP_Dropdown reports the chosen option's index, so OrderingChanged gets 0 for Level, 1
		// for Rarity and 2 for Type.
		dropdown.options.Add(new TMP_Dropdown.OptionData("Level"));
		dropdown.options.Add(new TMP_Dropdown.OptionData("Rarity"));
		dropdown.options.Add(new TMP_Dropdown.OptionData("Type"));
		Ui.Listen(dropdown.onValueChanged, s.OrderingChanged);
		Ui.Set(s, "dropDown", dropdown);

		GameObject opponent = Ui.Obj("OpponentSlot", go);
		Ui.Set(s, "opponentSlot", opponent);
		Ui.Set(s, "opponentImage", Ui.Add<Image>("OpponentImage", opponent));
		Ui.Set(s, "opponentType", Ui.Add<Image>("OpponentType", opponent));

		GameObject scroll = Ui.Obj("ScrollView", go);
		GameObject monsters = Ui.Obj("Monsters", scroll);
		s.CharacterSelectScrollHolder = monsters.transform;
		// The grid layout sits on the Monsters holder that the monster buttons are placed under.
		Ui.Set(s, "gridLayout", monsters.AddComponent<GridLayoutGroup>());
		// Two monster button prefabs: the full one with three bars and the small one without.
		s.CharacterSelectButtonPrefab = CharacterSelectButtonPrefab("CharacterSelectButton", false);
		s.CharacterSelectSmallButtonPrefab = CharacterSelectButtonPrefab("CharacterSelectSmallButton", true);
		Ui.Set(s, "hatchButtonPrefab", HatchButtonPrefab());

		GameObject tutorial = Overlay(Ui.Label("TypeTutorial", go, "Red beats Blue, Blue beats Green, Green beats Yellow, Yellow beats Red; Purple beats all", false));
		Ui.Button("CloseButton", tutorial, s.CloseTutorial);
		Ui.Set(s, "typeTutorial", tutorial);
		return s;
	}

	SettingsScreen BuildSettingsScreen()
	{
		GameObject go = Root("SettingsScreen", false);
		SettingsScreen s = go.AddComponent<SettingsScreen>();
		// The settings screen shows no base bar.
		s.cameraSettings = Settings("Settings", true, false, true, true, BGMManager.BGM.MENU);
		Slider volume = Ui.Add<Slider>("VolumeSlider", go);
		volume.minValue = 0f;
		volume.maxValue = 1f;
		Ui.Listen(volume.onValueChanged, s.VolumeChange);
		Ui.Set(s, "volumeSlider", volume);
		// Whole numbers from 1 up to BattleLogLineCount, so a count of 10 lets the slider pick 1
		// to 10.
		Slider log = Ui.Add<Slider>("BattleLogSlider", go);
		log.minValue = 1f;
		log.maxValue = BattleLogLineCount;
		log.wholeNumbers = true;
		Ui.Listen(log.onValueChanged, s.BattleLogChange);
		Ui.Set(s, "battleLogSlider", log);
		Button notify = Ui.Button("NotificationsButton", go, s.NotificationToggle);
		// The notificationButton field gets the button's Label text, not the button.
		Ui.Set(s, "notificationButton", Ui.Text("Label", notify.gameObject, "Notifications"));
		Ui.Button("PrivacyButton", go, s.PrivacyClicked);
		Ui.Button("TermsButton", go, s.TOSClicked);
		Ui.Button("AchievementsButton", go, s.OpenAchs);
		Ui.Button("LeaderboardsButton", go, () => PluginInterface.GameServicesInstance.ShowLeaderboards());
		Ui.Button("ContactButton", go, s.ContactUs);
		// The version text shows Application.version as it is when the scene is built.
		Ui.Set(s, "versionNumber", Ui.Tmp("VersionNumber", go, Application.version));
		return s;
	}

	ShopScreen BuildShopScreen()
	{
		GameObject go = Root("ShopScreen", false);
		ShopScreen s = go.AddComponent<ShopScreen>();
		s.cameraSettings = Settings("Shop", true, true, true, true, BGMManager.BGM.MENU, true);
		s.ItemPrefabs = content.ShopItems;
		s.PotionPrefab = content.HealthPotion;
		GameObject scroll = Ui.Obj("ScrollView", go);
		GameObject items = Ui.Obj("Items", scroll);
		Ui.Set(s, "scrollHolder", items.transform);
		Ui.Set(s, "shopSlotPrefab", ShopSlotPrefab());
		// The resource pack IAP button is placed inside the Items holder, among the shop slots,
		// and tagged "ResourcePack".
		GameObject pack = Ui.Obj("ResourcePack", items);
		pack.tag = "ResourcePack";
		Ui.Set(s, "resourcePackButton", BuildIAPButton(pack));
		return s;
	}

	CompletedTournamentScreen BuildCompletedTournamentScreen()
	{
		GameObject go = Root("CompletedTournamentScreen", false);
		CompletedTournamentScreen s = go.AddComponent<CompletedTournamentScreen>();
		// The completed tournament screen hides both bars and disables back, but keeps the
		// background.
		s.cameraSettings = Settings("TournamentComplete", false, false, true, false, BGMManager.BGM.MENU);
		Ui.Label("Title", go, "Tournament Complete!");
		Ui.Set(s, "levelUpRewardRendererPrefab", content.LevelUpRewardRendererPrefab);
		Ui.Set(s, "claimPrize", Ui.Tmp("ClaimPrize", go));
		// The box button calls OpenBox, and the continue button is stored as continueBtn.
		Ui.Button("BoxButton", go, s.OpenBox);
		Ui.Set(s, "continueBtn", Ui.Button("ContinueButton", go, s.ContinueClicked).gameObject);
		return s;
	}
}
