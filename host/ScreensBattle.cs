// The battle screen (tournament, gauntlet and training) and the end-of-battle screen.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public partial class GameSceneBuilder
{
	/// <summary>Lines the battle log holds (the settings slider's maximum).</summary>
	const int BattleLogLineCount = 6;

	/// <summary>
	/// One screen object serves tournament, gauntlet and training battles; its panels are children
	/// of this root, and their sibling order decides which draws on top.
	/// </summary>
	BattleScreen BuildBattleScreen()
	{
		GameObject go = Root("BattleScreen", false);
		BattleScreen s = go.AddComponent<BattleScreen>();
		s.cameraSettings = Settings("Battle", false, false, false, true, BGMManager.BGM.BATTLE, false, true);
		Ui.Set(s, "statusEffecManagerPrefab", content.StatusEffectManagerPrefab);
		Ui.Set(s, "attackEffecManagerPrefab", content.AttackEffectManagerPrefab);
		Ui.Set(s, "gauntlettStagePrefab", content.GauntletStagePrefab);
		Ui.Set(s, "trainingStage", content.TrainingStagePrefab);
		Ui.Set(s, "statusEffectSpeedUp", content.SpeedUp);
		Ui.Set(s, "statusEffectDefenceUp", content.DefenceUp);
		Ui.Set(s, "statusEffectAttackUp", content.AttackUp);
		Ui.Set(s, "statusEffectSpeedDown", content.SpeedDown);
		Ui.Set(s, "statusEffectDefenceDown", content.DefenceDown);
		Ui.Set(s, "statusEffectAttackDown", content.AttackDown);

		// The battle's UI; its controls hide while the camera is close on a monster.
		GameObject ui = Ui.Obj("BattleUI", go);
		Ui.Set(s, "battleUI", ui);
		s.MyHealthBar = BuildHealthBar("MyHealthBar", ui, true);
		s.EnemyHealthBar = BuildHealthBar("EnemyHealthBar", ui, false);
		Ui.Set(s, "myMonsterStats", Ui.Text("MyMonsterStats", ui));
		Ui.Set(s, "enemyMonsterStats", Ui.Text("EnemyMonsterStats", ui));
		Ui.Set(s, "battleLog", BuildBattleLog(ui));
		GameObject controls = Ui.Obj("Controls", ui);
		Ui.Set(s, "rootObject", controls);
		Ui.Set(s, "rampagebar", BuildRampageBar(controls, s));

		// Move info pops up on a held move button.
		MoveInfoPanel moveInfo = BuildMoveInfoPanel(go);
		Ui.Set(s, "moveInfoPanel", moveInfo);
		GameObject moves = Ui.Obj("Moves", controls);
		// Always four move buttons: the loop names them MoveButton1 to MoveButton4 and fills the
		// screen fields moveButton1 to moveButton4, so the count and those field names must change
		// together.
		MoveButton[] moveButtons = new MoveButton[4];
		Button[] buttons = new Button[4];
		for (int i = 0; i < 4; i++)
		{
			moveButtons[i] = BuildMoveButton("MoveButton" + (i + 1), moves, s, moveInfo);
			buttons[i] = moveButtons[i].TargetButton;
			Ui.Set(s, "moveButton" + (i + 1), moveButtons[i]);
		}
		// Each entry is the TargetButton of the matching MoveButton, so basicAttackButton and
		// secondMoveButton are the first two move buttons' own Buttons, not extra controls.
		Ui.Set(s, "buttons", buttons);
		Ui.Set(s, "basicAttackButton", buttons[0]);
		Ui.Set(s, "secondMoveButton", buttons[1]);
		Ui.Set(s, "itemButton", Ui.Button("ItemButton", controls, s.ToggleItemPanel));
		// Not stored on the screen; this button only calls PauseClicked.
		Ui.Button("PauseButton", controls, s.PauseClicked);

		GameObject training = Ui.Obj("TrainingUI", go, false);
		Ui.Set(s, "trainingUI", training);
		Ui.Set(s, "timberScore", Ui.Text("TimberScore", training));
		Ui.Set(s, "trainingTimerBar", Ui.Add<Image>("TrainingTimerBar", training));
		// TrainingUI sits outside Controls, so it carries its own pause button wired to the same
		// handler.
		Ui.Button("PauseButton", training, s.PauseClicked);
		Ui.Set(s, "TutorialOne", Overlay(Ui.Label("TrainingTutorial", training, "Tap left or right to smash the bottom floor; avoid the obstacles", false)));

		Ui.Set(s, "criticalHitText", Ui.Add<CanvasGroup>("CriticalHitText", go, false));
		// Read back from the screen so the label becomes a child of the CanvasGroup's object and
		// fades with the group's alpha.
		Ui.Text("Label", Ui.Get<CanvasGroup>(s, "criticalHitText").gameObject, "Critical Hit!");
		Ui.Set(s, "missText", Ui.Add<CanvasGroup>("MissText", go, false));
		Ui.Text("Label", Ui.Get<CanvasGroup>(s, "missText").gameObject, "Miss!");

		Ui.Set(s, "battleIntro", BuildBattleIntro(go));
		Ui.Set(s, "firstMoveTutorial", Overlay(Ui.Label("FirstMoveTutorial", go, "Tap a move to attack", false)));
		Ui.Set(s, "firstDamageTutorial", Overlay(Ui.Label("FirstDamageTutorial", go, "Your monster took damage", false)));
		Ui.Set(s, "secondMoveTutorial", Overlay(Ui.Label("SecondMoveTutorial", go, "Hold a move to see what it does", false)));
		Ui.Set(s, "potionTutorial", Overlay(Ui.Label("PotionTutorial", go, "Low health! Use a potion", false)));
		Ui.Set(s, "rampageTutorial", Overlay(Ui.Label("RampageTutorial", go, "Rampage is full! Tap it", false)));

		GameObject gauntletInfo = Overlay(Ui.Label("GauntletInfo", go, "Beat as many monsters as you can", false));
		// The GauntletInfo component is added to the overlay before the close button exists, and
		// the button calls that component's Close.
		Ui.Button("CloseButton", gauntletInfo, gauntletInfo.AddComponent<GauntletInfo>().Close);
		Ui.Set(s, "gauntletInfo", gauntletInfo);

		ItemPanel itemPanel = BuildItemPanel(go);
		Ui.Set(s, "itemPanel", itemPanel);
		Ui.Set(s, "revivePanel", BuildRevivePanel(go, s));
		Ui.Set(s, "pauseScreen", BuildPauseScreen(go, s));
		Ui.Set(s, "gauntlettPerkPanel", BuildPerkPanel(go, s));
		// Moved after the item, revive, pause and perk panels so the move info draws above all of
		// them; in Unity UI a later sibling draws on top.
		moveInfo.transform.SetAsLastSibling();
		// Built after the move info is moved last, so the buy panel is a later sibling and draws
		// above it. It is stored on the item panel, not on the screen.
		Ui.Set(itemPanel, "buyItemPanel", BuildBuyItemPanel(go));
		return s;
	}

	HealthBar BuildHealthBar(string name, GameObject parent, bool mine)
	{
		GameObject go = Ui.Obj(name, parent);
		HealthBar bar = go.AddComponent<HealthBar>();
		Ui.Set(bar, "MonsterNameTxt", Ui.Text("MonsterName", go));
		Ui.Set(bar, "HealthTxt", Ui.Text("Health", go));
		Ui.Set(bar, "levelTxt", Ui.Text("Level", go));
		Ui.Set(bar, "monsterPortrait", Ui.Add<Image>("Portrait", go));
		Ui.Set(bar, "colorImage", Ui.Add<Image>("Type", go));
		Ui.Set(bar, "hpBar", BuildHealthBarScaler("HpBar", go));
		Ui.Set(bar, "shieldBar", BuildHealthBarScaler("ShieldBar", go));
		GameObject statuses = Ui.Obj("Status", go);
		Image[] images = new Image[4];
		for (int i = 0; i < images.Length; i++)
		{
			images[i] = Ui.Add<Image>("Status" + (i + 1), statuses, false);
		}
		Ui.Set(bar, "statusImages", images);
		HealthChange[] changes = new HealthChange[3];
		for (int i = 0; i < changes.Length; i++)
		{
			GameObject change = Ui.Obj("HealthChange" + (i + 1), go, false);
			Ui.Rect(change);
			Ui.Text("Amount", change);
			changes[i] = change.AddComponent<HealthChange>();
		}
		Ui.Set(bar, "healthChanges", changes);
		// Only the player's bar gets the matchup labels; on the enemy's bar the advantage,
		// disadvantage and neutral fields stay unassigned.
		if (mine)
		{
			Ui.Set(bar, "advantage", Ui.Label("Advantage", go, "Advantage", false));
			Ui.Set(bar, "disadvantage", Ui.Label("Disadvantage", go, "Disadvantage", false));
			Ui.Set(bar, "neutral", Ui.Label("Neutral", go, "Neutral", false));
		}
		return bar;
	}

	static HealthBarScaler BuildHealthBarScaler(string name, GameObject parent)
	{
		GameObject go = Ui.Obj(name, parent);
		HealthBarScaler s = go.AddComponent<HealthBarScaler>();
		Ui.Set(s, "topBar", Ui.Rect(Ui.Obj("Top", go)));
		Ui.Set(s, "changeBar", Ui.Rect(Ui.Obj("Change", go)));
		// Read back so the Image sits on the Change object itself rather than on the scaler's
		// object.
		Ui.Set(s, "changeImage", Ui.Get<RectTransform>(s, "changeBar").gameObject.AddComponent<Image>());
		Ui.Set(s, "healColor", Color.green);
		Ui.Set(s, "damageColor", Color.red);
		return s;
	}

	static RampageBar BuildRampageBar(GameObject parent, BattleScreen s)
	{
		// The rampage button; its blocker catches taps until rampage is full.
		Button button = Ui.Button("RampageButton", parent, s.TriggerRampage);
		RampageBar bar = button.gameObject.AddComponent<RampageBar>();
		bar.Bar = Ui.Rect(Ui.Obj("Bar", button.gameObject));
		Ui.Set(bar, "x2Text", Ui.Text("X2", button.gameObject, "x2"));
		Ui.Set(bar, "flashImage", Ui.Add<Image>("Flash", button.gameObject));
		// Added last, so the blocker is the button's last child and draws over the bar, the x2
		// text and the flash.
		bar.blocker = Ui.Add<Image>("Blocker", button.gameObject);
		return bar;
	}

	static MoveInfoPanel BuildMoveInfoPanel(GameObject parent)
	{
		GameObject go = Overlay(Ui.Obj("MoveInfoPanel", parent, false));
		MoveInfoPanel p = go.AddComponent<MoveInfoPanel>();
		p.MoveNameText = Ui.Text("MoveName", go);
		p.MoveDescriptionText = Ui.Text("Description", go);
		p.MoveCoolDownText = Ui.Text("CoolDown", go);
		p.MoveIcon = Ui.Add<Image>("Icon", go);
		Ui.Button("CloseButton", go, p.Pressed);
		return p;
	}

	static MoveButton BuildMoveButton(string name, GameObject parent, BattleScreen s, MoveInfoPanel info)
	{
		GameObject go = Ui.Obj(name, parent);
		MoveButton m = go.AddComponent<MoveButton>();
		m.ButtonBack = go.AddComponent<Image>();
		m.TargetButton = go.AddComponent<Button>();
		Ui.Listen(m.TargetButton.onClick, m.Clicked);
		m.MoveNameText = Ui.Text("MoveName", go);
		m.CoolDownText = Ui.Text("CoolDown", go);
		m.MoveInfoPanel = info;
		Ui.Set(m, "canvasGroup", go.AddComponent<CanvasGroup>());
		Ui.Set(m, "battleScreen", s);
		return m;
	}

	static BattleLog BuildBattleLog(GameObject parent)
	{
		GameObject go = Ui.Obj("BattleLog", parent);
		BattleLog log = go.AddComponent<BattleLog>();
		Ui.Set(log, "rect", go.AddComponent<LayoutElement>());
		// Sized by BattleLogLineCount, so the log has exactly that many Text lines: Line1 to Line6
		// with the current value of 6.
		log.Lines = new Text[BattleLogLineCount];
		for (int i = 0; i < log.Lines.Length; i++)
		{
			log.Lines[i] = Ui.Text("Line" + (i + 1), go);
		}
		return log;
	}

	static BattleIntro BuildBattleIntro(GameObject parent)
	{
		GameObject go = Overlay(Ui.Obj("BattleIntro", parent, false));
		BattleIntro intro = go.AddComponent<BattleIntro>();
		Animator animator = go.AddComponent<Animator>();
		animator.StandInStateLength = 2f;
		Ui.Set(intro, "animator", animator);
		Ui.Set(intro, "playerBack", Ui.Add<Image>("PlayerBack", go));
		Ui.Set(intro, "playerImage", Ui.Add<Image>("PlayerImage", go));
		Ui.Set(intro, "playerName", Ui.Text("PlayerName", go));
		Ui.Set(intro, "vs", Ui.Label("VS", go, "VS"));
		Ui.Set(intro, "opponentBack", Ui.Add<Image>("OpponentBack", go));
		Ui.Set(intro, "enemyImage", Ui.Add<Image>("EnemyImage", go));
		Ui.Set(intro, "enemyName", Ui.Text("EnemyName", go));
		return intro;
	}

	EndBattleScreen BuildEndBattleScreen()
	{
		GameObject go = Root("EndBattleScreen", false);
		EndBattleScreen s = go.AddComponent<EndBattleScreen>();
		s.cameraSettings = Settings("EndBattle", true, false, true, false, BGMManager.BGM.MENU);
		Ui.Set(s, "xpUpItem", content.XPUp);
		Ui.Set(s, "monsterRendererPrefab", content.MonsterPreviewPrefab);
		Ui.Set(s, "gauntlettDefeatedPrefab", GauntlettDefeatedSlotPrefab());

		// Tapping anywhere skips the reward reveal.
		Ui.Button("SkipButton", go, s.SkipRewards);
		s.Victory = Ui.Label("Victory", go, "Victory!", false);
		GameObject wave = Ui.Obj("Shockwave", s.Victory);
		wave.AddComponent<ShockwaveScaler>();
		Ui.Set(wave.AddComponent<SleepAfterSeconds>(), "secondsBeforeSleep", 1f);
		s.Defeat = Ui.Label("Defeat", go, "Defeat", false);
		s.GauntlettComplete = Ui.Label("GauntletCompleteTitle", go, "Gauntlet Complete", false);
		s.TrainingCompleteText = Ui.Label("TrainingCompleteTitle", go, "Training Complete", false);

		Ui.Set(s, "monsterName", Ui.Text("MonsterName", go));
		Ui.Set(s, "statsText", Ui.Text("Stats", go));
		GameObject xp = Ui.Obj("XPBar", go);
		Ui.Set(s, "xpBar", BuildXPBar(xp, s));

		// Tournament battle layout.
		GameObject normal = Ui.Obj("NormalComplete", go, false);
		Ui.Set(s, "normalComplete", normal);
		GameObject rewards = Ui.Obj("Rewards", normal);
		// Monster XP is given on a defeat too, so its slot is not among the win-only rewards; player
		// XP is given by training too, so its slot is in both layouts.
		Ui.Set(s, "rewards", rewards);
		RewardSlot(s, normal, "xp", "XP");
		RewardSlot(s, rewards, "coin", "Coins");
		RewardSlot(s, rewards, "gem", "Gems");
		RewardSlot(s, go, "playerXp", "Player XP");
		RewardSlot(s, rewards, "egg", "Egg");
		GameObject levelBar = Ui.Obj("PlayerLevelBar", normal);
		Ui.Set(s, "playerLevelBar", BuildPlayerLevelBar(levelBar));
		// The screen's playerLevel is the bar's own LevelText, so both refer to the same text
		// object.
		Ui.Set(s, "playerLevel", Ui.Get<PlayerLevelBar>(s, "playerLevelBar").LevelText);
		Button doubleCoins = Ui.Button("DoubleCoinsButton", normal, s.DoubleClick, "Double coins");
		Ui.Set(s, "doubleCoins", doubleCoins.gameObject);
		GameObject doubled = Ui.Label("DoubleCoinReward", normal, "Coins doubled", false);
		Ui.Set(s, "doubleCoinReward", doubled);
		Ui.Set(s, "doubleCoinRewardText", Ui.Text("Amount", doubled));
		Ui.Set(s, "tryGauntlett", Ui.Button("TryGauntletButton", normal, s.TryGauntletPressed, "Try the Gauntlet").gameObject);
		Ui.Set(s, "continueButton", Ui.Button("ContinueButton", normal, s.ReturnToTournamentInfoScreen));
		Ui.Set(s, "rematchButton", Ui.Button("RematchButton", normal, s.RematchClicked));
		Ui.Set(s, "collectButton", Ui.Button("CollectButton", normal, s.CollectClicked, null, false));
		GameObject tutorial = Overlay(Ui.Label("XPTutorial", go, "Monsters earn XP from battles and level up", false));
		Ui.Button("DismissButton", tutorial, s.DismissXPTutorial);
		Ui.Set(s, "xpTutorial", tutorial);

		// Gauntlet layout.
		GameObject gauntlet = Ui.Obj("GauntletComplete", go, false);
		Ui.Set(s, "gauntlettComplete", gauntlet);
		Ui.Set(s, "gauntlettDefeatedList", Ui.Obj("Defeated", gauntlet).transform);
		Ui.Set(s, "gauntlettContinueButton", Ui.Button("ContinueButton", gauntlet, s.GauntlettCompleteContinue));

		// Training layout.
		GameObject training = Ui.Obj("TrainingComplete", go, false);
		Ui.Set(s, "trainingComplete", training);
		Ui.Set(s, "floorsSmashedTraining", Ui.Text("FloorsSmashed", training));
		Ui.Set(s, "xpEarnedTraining", Ui.Text("XPEarned", training));
		Ui.Set(s, "xpUpTraining", Ui.Text("XPUp", training));
		GameObject trainingLevelBar = Ui.Obj("PlayerLevelBar", training);
		Ui.Set(s, "playerLevelBarTraining", BuildPlayerLevelBar(trainingLevelBar));
		// Same sharing as in the tournament layout: playerLevelTraining is this bar's LevelText.
		Ui.Set(s, "playerLevelTraining", Ui.Get<PlayerLevelBar>(s, "playerLevelBarTraining").LevelText);
		// Each layout has its own ContinueButton, and each calls a different handler; the names
		// repeat only under different parents.
		Ui.Set(s, "trainingContinueButton", Ui.Button("ContinueButton", training, s.TrainingCompleteContinue));
		// MenuManager.Instance is looked up when the button is clicked, not while the screen is
		// built.
		Button again = Ui.Button("TrainingButton", training, () => MenuManager.Instance.ShowCharacterSelectScreenForTraining());
		Ui.Set(s, "TrainingAvailableButton", again.gameObject);
		Ui.Set(s, "trainingCapacity", Ui.Text("TrainingCapacity", again.gameObject));
		Ui.Set(s, "trainingCountdown", Ui.Tmp("TrainingCountdown", training));
		// mapScreen is read when the button is clicked, so it may be assigned after this screen is
		// built.
		Ui.Set(s, "TrainingVideoButton", Ui.Button("TrainingVideoButton", training, () => mapScreen.TrainingVideoClicked(), null, false).gameObject);
		return s;
	}

	/// <summary>One reward row of the end screen: slot object with its amount text.</summary>
	static void RewardSlot(EndBattleScreen s, GameObject parent, string key, string label)
	{
		// For key "coin" this sets the screen's coinRewardSlot and coinRewardText fields, so every
		// key must be the exact prefix of those two field names.
		GameObject slot = Ui.Label(Blanks.Pascal(key) + "Reward", parent, label, false);
		Ui.Set(s, key + "RewardSlot", slot);
		Ui.Set(s, key + "RewardText", Ui.Text("Amount", slot));
	}

	static InfoBar BuildInfoBar(GameObject go)
	{
		InfoBar bar = go.AddComponent<InfoBar>();
		bar.Bar = Ui.Rect(Ui.Obj("Fill", go));
		return bar;
	}

	/// <summary>An XP bar with the screen's level texts (levelTxt, nextLevelTxt, maxLevelTxt); the bar moves the first two on at each level-up.</summary>
	static InfoBar BuildXPBar(GameObject go, Component screen)
	{
		InfoBar bar = BuildInfoBar(go);
		Ui.Set(screen, "levelTxt", bar.LevelText = Ui.Text("Level", go));
		Ui.Set(screen, "nextLevelTxt", bar.NextLevelText = Ui.Text("NextLevel", go));
		Ui.Set(screen, "maxLevelTxt", bar.MaxLevelText = Ui.Text("MaxLevel", go, "MAX"));
		return bar;
	}

	static PlayerLevelBar BuildPlayerLevelBar(GameObject go)
	{
		PlayerLevelBar bar = go.AddComponent<PlayerLevelBar>();
		bar.Bar = Ui.Rect(Ui.Obj("Fill", go));
		bar.LevelText = Ui.Tmp("PlayerLevel", go);
		return bar;
	}
}
