// Builds "GameScene" as the engine would load it: the game data and world objects from Content
// (H2), then the UI: MenuManager, every menu screen, the top and base bars, the panels, the message
// box, the IAP screen, the house ad, the camera and the decorations. Every object is made under
// inactive roots and activated at the end, so Awake/OnEnable see their fields set as in a loaded
// scene. Screen code is in Screens*.cs, panels in Panels.cs, list prefabs in Prefabs.cs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameSceneBuilder
{
	/// <summary>Overlays listed by `show` as `panel NAME` while active.</summary>
	public static List<GameObject> Overlays = new List<GameObject>();

	/// <summary>The last built scene's data (tests may read it).</summary>
	public static Content Content;

	Content content;
	GameObject holder;
	readonly List<GameObject> roots = new List<GameObject>();
	readonly List<GameObject> startActive = new List<GameObject>();

	MenuManager menuManager;
	StartScreen startScreen;
	MapScreen mapScreen;
	TournamentInfoScreen tournamentScreen;
	CharacterSelectScreen characterSelectScreen;
	BattleScreen battleScreen;
	EndBattleScreen endBattleScreen;
	SettingsScreen settingsScreen;
	ShopScreen shopScreen;
	CompletedTournamentScreen completeScreen;
	TopBar topBar;
	BaseBar baseBar;
	CharacterInfoScreen characterInfo;
	RefillEnergyPanel refillEnergyPanel;
	HatchPanel hatchPanel;
	HatchPanelMonsterSelect hatchPanelMonsterSelect;
	EvolveMonsterPanel evolvePanel;
	OpenBoxPanel openBoxPanel;
	IAPScreen iapScreen;
	GameObject houseAd;
	SimpleBlit simpleBlit;
	Material fadeMaterial;
	BattleIntroLines introLines;

	public static void Build()
	{
		new GameSceneBuilder().BuildScene();
	}

	void BuildScene()
	{
		Overlays = new List<GameObject>();
		holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject contentRoot = new GameObject("Content");
		contentRoot.SetActive(false);
		content = global::Content.Build(contentRoot.transform, holder.transform);
		Content = content;

		BuildCamera();
		menuManager = Root("MenuManager", true).AddComponent<MenuManager>();
		GameObject background = Root("Background", true);
		Ui.Add<Image>("Image", background);

		startScreen = BuildStartScreen();
		mapScreen = BuildMapScreen();
		tournamentScreen = BuildTournamentInfoScreen();
		characterSelectScreen = BuildCharacterSelectScreen();
		battleScreen = BuildBattleScreen();
		endBattleScreen = BuildEndBattleScreen();
		settingsScreen = BuildSettingsScreen();
		shopScreen = BuildShopScreen();
		completeScreen = BuildCompletedTournamentScreen();

		introLines = BuildIntroLines();
		topBar = BuildTopBar();
		baseBar = BuildBaseBar();
		GameObject adAdjuster = Root("AdAdjuster", false);
		// The room kept for the ad service's banner, shown on the screens that allow one.
		Ui.Label("Banner", adAdjuster, "Ad banner");

		characterInfo = BuildCharacterInfoScreen();
		refillEnergyPanel = BuildRefillEnergyPanel();
		hatchPanel = BuildHatchPanel<HatchPanel>("HatchPanel");
		hatchPanelMonsterSelect = BuildHatchPanel<HatchPanelMonsterSelect>("HatchPanelMonsterSelect");
		evolvePanel = BuildEvolvePanel();
		openBoxPanel = BuildOpenBoxPanel();
		iapScreen = BuildIAPScreen();
		houseAd = BuildHouseAd();
		BuildMsgBox();

		// Late links between screens and panels built above.
		Ui.Set(characterInfo, "refillEnergyPanel", refillEnergyPanel);
		Ui.Set(endBattleScreen, "refillEnergyPanel", refillEnergyPanel);
		Ui.Set(shopScreen, "iapScreen", iapScreen);

		Ui.Set(menuManager, "startScreen", startScreen);
		Ui.Set(menuManager, "battleScreen", battleScreen);
		Ui.Set(menuManager, "mapScreen", mapScreen);
		Ui.Set(menuManager, "endBattleScreen", endBattleScreen);
		Ui.Set(menuManager, "tournamentScreen", tournamentScreen);
		Ui.Set(menuManager, "characterSelectScreen", characterSelectScreen);
		Ui.Set(menuManager, "settingsMenu", settingsScreen);
		menuManager.ItemShopScreen = shopScreen;
		Ui.Set(menuManager, "tournamentCompleteScreen", completeScreen);
		Ui.Set(menuManager, "topBar", topBar);
		Ui.Set(menuManager, "baseBar", baseBar);
		Ui.Set(menuManager, "background", background);
		Ui.Set(menuManager, "hatchPanel", hatchPanel);
		Ui.Set(menuManager, "hatchPanelMonsterSelect", hatchPanelMonsterSelect);
		Ui.Set(menuManager, "characterInfoPanel", characterInfo);
		Ui.Set(menuManager, "evolveMonsterPanel", evolvePanel);
		Ui.Set(menuManager, "openBoxPanel", openBoxPanel);
		Ui.Set(menuManager, "iAPScreen", iapScreen);
		menuManager.cameraCover = simpleBlit;
		menuManager.fadeMaterial = fadeMaterial;
		menuManager.adAdjuster = adAdjuster;
		menuManager.IntroLines = introLines;
		menuManager.PulseMaterial = Blanks.NewMaterial("Pulse");
		menuManager.HouseAd = houseAd;
		Ui.Set(menuManager, "simpleBlit", simpleBlit);

		foreach (GameObject root in roots)
		{
			Blanks.Fill(root);
		}
		Blanks.Fill(holder);

		// Activation: the game data first, then the UI in drawing order.
		contentRoot.SetActive(true);
		foreach (GameObject root in startActive)
		{
			root.SetActive(true);
		}
	}

	/// <summary>A UI root object, made inactive; `active` says whether the scene starts with it shown.</summary>
	GameObject Root(string name, bool active)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		roots.Add(go);
		if (active)
		{
			startActive.Add(go);
		}
		return go;
	}

	static GameObject Overlay(GameObject go)
	{
		Overlays.Add(go);
		return go;
	}

	/// <summary>A prefab asset: kept under the inactive holder.</summary>
	GameObject Prefab(string name)
	{
		return Ui.Obj(name, holder);
	}

	static Menu.MenuSettings Settings(string screenName, bool topBar, bool baseBar, bool background, bool canBack, BGMManager.BGM bgm, bool banner = false, bool lines = false)
	{
		Menu.MenuSettings s = new Menu.MenuSettings();
		s.screenName = screenName;
		s.ShowTopBar = topBar;
		s.ShowBaseBar = baseBar;
		s.ShowBackground = background;
		s.CanPressBack = canBack;
		s.backgroundSound = bgm;
		s.showAdMobBanner = banner;
		s.PlayLines = lines;
		return s;
	}

	void BuildCamera()
	{
		GameObject cam = Root("MainCamera", true);
		Camera camera = cam.AddComponent<Camera>();
		fadeMaterial = Blanks.NewMaterial("Fade");
		simpleBlit = cam.AddComponent<SimpleBlit>();
		simpleBlit.TransitionMaterial = fadeMaterial;
		simpleBlit.enabled = false;
		CullingExtender culling = cam.AddComponent<CullingExtender>();
		culling._camera = camera;
		culling.extraCullHeight = 0.1f;
		cam.AddComponent<EnableCameraDepthInForward>();
	}

	BattleIntroLines BuildIntroLines()
	{
		// Speed lines over the battle (the only screen that plays them), three frames.
		GameObject go = Ui.Obj("IntroLines", battleScreen.gameObject);
		BattleIntroLines lines = go.AddComponent<BattleIntroLines>();
		Ui.Set(lines, "sprites", new Sprite[] { Ui.Sprite("lines1"), Ui.Sprite("lines2"), Ui.Sprite("lines3") });
		Image image = go.AddComponent<Image>();
		Ui.Set(lines, "image", image);
		lines.enabled = false;
		return lines;
	}

	TopBar BuildTopBar()
	{
		GameObject go = Root("TopBar", true);
		TopBar bar = go.AddComponent<TopBar>();
		Ui.Set(bar, "energyRefiller", content.EnergyRefiller);
		Ui.Set(bar, "backButton", Ui.Button("BackButton", go, () => MenuManager.Instance.BackPressed()));
		Ui.Set(bar, "playerLevelText", Ui.Text("PlayerLevelText", go));
		Button coins = Ui.Button("CoinsButton", go, bar.MoreCoinsPress);
		Ui.Set(bar, "coinText", Ui.Text("CoinText", coins.gameObject));
		Button gems = Ui.Button("GemsButton", go, bar.MoreGemsPressed);
		Ui.Set(bar, "gemText", Ui.Text("GemText", gems.gameObject));
		return bar;
	}

	BaseBar BuildBaseBar()
	{
		GameObject go = Root("BaseBar", true);
		BaseBar bar = go.AddComponent<BaseBar>();
		bar.backBtn = Ui.Button("BackButton", go, () => MenuManager.Instance.BackPressed());
		bar.mapBtn = Ui.Button("MapButton", go, bar.MapPressed);
		bar.monsterBtn = Ui.Button("MonsterButton", go, bar.MonsterPressed);
		bar.shopBtn = Ui.Button("ShopButton", go, bar.ShopPressed);
		return bar;
	}

	GameObject BuildHouseAd()
	{
		GameObject go = Overlay(Root("HouseAd", false));
		CloseButton close = go.AddComponent<CloseButton>();
		Ui.Add<Image>("AdImage", go);
		Ui.Button("CloseButton", go, close.CloseClick);
		return go;
	}
}
