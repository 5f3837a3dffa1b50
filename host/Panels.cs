// The overlays of GameScene: monster info (with XP-up), energy refill, the hatch panels, evolve,
// the level-up box, the battle's item, revive, pause, perk and buy panels, and the message box.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public partial class GameSceneBuilder
{
	/// <summary>
	/// Builds the monster info overlay as a root that stays hidden after the build, because Root
	/// with false never adds it to startActive, and registers it with Overlays. Its
	/// refillEnergyPanel link is set later in BuildScene, so the refill panel need not exist yet
	/// when this runs.
	/// </summary>
	CharacterInfoScreen BuildCharacterInfoScreen()
	{
		GameObject go = Overlay(Root("CharacterInfoScreen", false));
		CharacterInfoScreen s = go.AddComponent<CharacterInfoScreen>();
		Ui.Set(s, "monsterRendererPrefab", content.MonsterPreviewPrefab);
		Ui.Set(s, "monsterName", Ui.Text("MonsterName", go));
		Ui.Set(s, "monsterType", Ui.Add<Image>("MonsterType", go));
		Ui.Set(s, "statsTxt", Ui.Text("Stats", go));
		// The XP-up button is made inside the XPBar object rather than on the screen, so it moves
		// with that bar and is hidden whenever the bar's object is inactive.
		GameObject xp = Ui.Obj("XPBar", go);
		Ui.Set(s, "xpInfoBar", BuildXPBar(xp, s));
		Ui.Set(s, "xpupBtn", Ui.Button("XPUpButton", xp, s.XPUpPressed).gameObject);
		// The energy bar, its text and the refill button share one parent object, in the same way
		// as the XP group above.
		GameObject energy = Ui.Obj("EnergyBar", go);
		Ui.Set(s, "energyBar", BuildInfoBar(energy));
		Ui.Set(s, "energyTxt", Ui.Text("Energy", energy));
		Ui.Set(s, "refreshButton", Ui.Button("RefillButton", energy, s.RefreshEnergyPressed));

		GameObject moves = Ui.Obj("Moves", go);
		// The loop index forms both the object name (Move1 to Move4) and the screen field it is
		// stored under (move1 to move4). A different count therefore needs fields with matching
		// names on CharacterInfoScreen.
		for (int i = 1; i <= 4; i++)
		{
			GameObject m = Ui.Obj("Move" + i, moves);
			MonsterMoveInfoPanel p = m.AddComponent<MonsterMoveInfoPanel>();
			Ui.Set(p, "background", m.AddComponent<Image>());
			Ui.Set(p, "moveNameText", Ui.Text("MoveName", m));
			Ui.Set(p, "moveDescriptionText", Ui.Text("Description", m));
			Ui.Set(p, "moveCoolDownText", Ui.Text("CoolDown", m));
			Ui.Set(s, "move" + i, p);
		}

		// SmashTextSet sits on the smash button itself and receives both the info screen and the
		// button's Label text, so it can read the screen and write the button caption.
		Button smash = Ui.Button("SmashButton", go, s.SmashPressed);
		SmashTextSet smashText = smash.gameObject.AddComponent<SmashTextSet>();
		Ui.Set(smashText, "charInfoScreen", s);
		Ui.Set(smashText, "buttonText", Ui.Text("Label", smash.gameObject));
		Ui.Set(s, "smashButton", smash.gameObject);
		// The continue and close buttons both call s.Close. The close button's RectTransform is
		// also stored in the public closeButtonRect field.
		Ui.Set(s, "continueBtn", Ui.Button("ContinueButton", go, s.Close).gameObject);
		Button close = Ui.Button("CloseButton", go, s.Close);
		Ui.Set(s, "closeButton", close.gameObject);
		s.closeButtonRect = Ui.Rect(close.gameObject);
		// The XP-up panel is built last, as a child of this screen. It can only show while the
		// info screen's object is active.
		Ui.Set(s, "xPUpPanel", BuildXPUpPanel(go));
		return s;
	}

	/// <summary>
	/// Builds the XP-up panel. Its two rows differ only in the item, the click handler and the
	/// three field names passed to XPUpRow.
	/// </summary>
	XPUpPanel BuildXPUpPanel(GameObject parent)
	{
		GameObject go = Overlay(Ui.Obj("XPUpPanel", parent, false));
		XPUpPanel p = go.AddComponent<XPUpPanel>();
		Ui.Set(p, "xpupItem", content.XPUp);
		Ui.Set(p, "largeXPUpItem", content.LargeXPUp);
		XPUpRow(p, go, "XPUp", "xpText", "buyNormalText", "normalCost", content.XPUp, p.XPUpClicked);
		XPUpRow(p, go, "LargeXPUp", "largeXPText", "buyLargeText", "largeCost", content.LargeXPUp, p.LargeXPUpClicked);
		Ui.Button("CloseButton", go, p.CloseClick);
		return p;
	}

	/// <summary>
	/// Builds one buy row: an icon taken from the item, an Owned text, a button with a Label, and a
	/// Cost object under the button. The owned, label and cost arguments are the panel field names
	/// that receive those parts.
	/// </summary>
	static void XPUpRow(XPUpPanel p, GameObject parent, string name, string owned, string label, string cost, Item item, UnityEngine.Events.UnityAction click)
	{
		GameObject row = Ui.Obj(name, parent);
		Ui.Add<Image>("Icon", row).sprite = item.Icon;
		Ui.Set(p, owned, Ui.Text("Owned", row));
		Button b = Ui.Button("Button", row, click);
		Ui.Set(p, label, Ui.Text("Label", b.gameObject));
		GameObject c = Ui.Obj("Cost", b.gameObject);
		// The cost text is fixed when the scene is built. N0 groups thousands with no decimals, so
		// Cost 1500 with CostsGems false gives "1,500 coins" in an English culture.
		Ui.Text("Amount", c, item.Cost.ToString("N0") + (item.CostsGems ? " gems" : " coins"));
		// The panel gets the whole Cost object, not its Amount text, so it can show or hide the
		// price as a unit.
		Ui.Set(p, cost, c);
	}

	/// <summary>
	/// Only the gem button gets a caption here ("1 gem"). The video and close buttons have no text.
	/// </summary>
	RefillEnergyPanel BuildRefillEnergyPanel()
	{
		GameObject go = Overlay(Root("RefillEnergyPanel", false));
		RefillEnergyPanel p = go.AddComponent<RefillEnergyPanel>();
		Ui.Label("Title", go, "Refill energy");
		Ui.Button("GemButton", go, p.GemPressed, "1 gem");
		Ui.Button("VideoButton", go, p.VideoPressed);
		Ui.Button("CloseButton", go, p.ClosePressed);
		return p;
	}

	/// <summary>
	/// Shared builder for both hatch panels, where T picks the component. The `as` cast is null for
	/// a plain HatchPanel, so the monster preview, rarity, stats and buy parts are added only for
	/// HatchPanelMonsterSelect. Both variants get the same egg-choice panel and hatch screen as
	/// children.
	/// </summary>
	T BuildHatchPanel<T>(string name) where T : HatchPanel
	{
		GameObject go = Overlay(Root(name, false));
		T p = go.AddComponent<T>();
		HatchPanelMonsterSelect select = p as HatchPanelMonsterSelect;
		if (select != null)
		{
			Ui.Set(select, "monsterRendererPrefab", content.MonsterPreviewPrefab);
			Ui.Set(select, "monsterName", Ui.Text("MonsterName", go));
			Ui.Set(select, "monsterRarity", Ui.Text("MonsterRarity", go));
			Ui.Set(select, "statsTxt", Ui.Text("Stats", go));
			Button buy = Ui.Button("BuyButton", go, select.PurchaseMonster);
			Ui.Set(select, "IAPPrice", Ui.Text("Price", buy.gameObject));
		}

		// Each hatch cost text sits inside its own hatch button. The collection button has no text
		// stored.
		GameObject eggs = Overlay(Ui.Obj("EggChoicePanel", go, false));
		EggChoicePanel choice = eggs.AddComponent<EggChoicePanel>();
		Ui.Button("CollectionButton", eggs, choice.CollectionClick);
		Ui.Set(choice, "hatchCostText", Ui.Text("Cost", Ui.Button("HatchButton", eggs, choice.HatchClick).gameObject));
		Ui.Set(choice, "hatchRareText", Ui.Text("Cost", Ui.Button("HatchRareButton", eggs, choice.HatchRareClick).gameObject));
		Ui.Set(p, "eggChoicePanel", choice);

		// The hatch result screen's XP bar keeps two references: the bar object itself, and the
		// RectTransform of its Fill child under xpBarScale.
		GameObject hatch = Overlay(Ui.Obj("HatchMonsterScreen", go, false));
		HatchMonsterScreen screen = hatch.AddComponent<HatchMonsterScreen>();
		Ui.Set(screen, "hatchMonsterRendererPrefab", content.HatchMonsterRendererPrefab);
		Ui.Set(screen, "hatchMonsterRendererGoldPrefab", content.HatchMonsterRendererGoldPrefab);
		Ui.Set(screen, "titleText", Ui.Text("Title", hatch));
		Ui.Set(screen, "subtitleText", Ui.Text("Subtitle", hatch));
		Ui.Set(screen, "rarityText", Ui.Text("Rarity", hatch));
		Ui.Set(screen, "hatchButton", Ui.Button("HatchButton", hatch, screen.HatchMonster));
		Ui.Set(screen, "infoButton", Ui.Button("InfoButton", hatch, screen.GoToMonsterInfo));
		GameObject xp = Ui.Obj("XPBar", hatch);
		Ui.Set(screen, "xpBar", xp);
		Ui.Set(screen, "xpBarScale", Ui.Rect(Ui.Obj("Fill", xp)));
		Ui.Set(screen, "levelTxt", Ui.Text("Level", xp));
		Ui.Set(screen, "nextLevelTxt", Ui.Text("NextLevel", xp));
		Ui.Set(p, "hatchMonsterScreen", screen);

		// p and select are the same component. The select variant's close button calls Close
		// through the HatchPanelMonsterSelect type, and the plain one through T. Both pass true.
		UnityEngine.Events.UnityAction close = select != null ? () => select.Close(true) : () => p.Close(true);
		Ui.Set(p, "closeButton", Ui.Button("CloseButton", go, close).gameObject);
		return p;
	}

	/// <summary>
	/// The evolve panel holds only a TextMeshPro text and a close button.
	/// </summary>
	EvolveMonsterPanel BuildEvolvePanel()
	{
		GameObject go = Overlay(Root("EvolveMonsterPanel", false));
		EvolveMonsterPanel p = go.AddComponent<EvolveMonsterPanel>();
		Ui.Set(p, "evolveText", Ui.Tmp("EvolveText", go));
		Ui.Button("CloseButton", go, p.CloseClick);
		return p;
	}

	/// <summary>
	/// The level-up box panel takes its reward renderer prefab from Content. Tapping the box calls
	/// Tapped.
	/// </summary>
	OpenBoxPanel BuildOpenBoxPanel()
	{
		GameObject go = Overlay(Root("OpenBoxPanel", false));
		OpenBoxPanel p = go.AddComponent<OpenBoxPanel>();
		Ui.Set(p, "levelUpRewardRendererPrefab", content.LevelUpRewardRendererPrefab);
		Ui.Label("Title", go, "Level Up!");
		Ui.Set(p, "topText", Ui.Tmp("TopText", go));
		Ui.Button("BoxButton", go, p.Tapped);
		return p;
	}

	/// <summary>
	/// The item panel's slots come from a BattleItemSlot prefab made in the inactive holder and are
	/// placed under the Items object.
	/// </summary>
	ItemPanel BuildItemPanel(GameObject parent)
	{
		GameObject go = Overlay(Ui.Obj("ItemPanel", parent, false));
		ItemPanel p = go.AddComponent<ItemPanel>();
		Ui.Set(p, "slotHolder", Ui.Obj("Items", go).transform);
		Ui.Set(p, "slotPrefab", BattleItemSlotPrefab());
		return p;
	}

	/// <summary>
	/// The shop slot here is built directly on a live child object, not taken from the holder. It
	/// reuses the same BuildShopSlot wiring as the shop's slot prefab.
	/// </summary>
	BuyItemPanel BuildBuyItemPanel(GameObject parent)
	{
		GameObject go = Overlay(Ui.Obj("BuyItemPanel", parent, false));
		BuyItemPanel p = go.AddComponent<BuyItemPanel>();
		Ui.Set(p, "shopSlot", BuildShopSlot(Ui.Obj("ShopSlot", go)));
		Ui.Button("CloseButton", go, p.Close);
		return p;
	}

	/// <summary>
	/// The revive panel links back to the battle screen and takes both revive items from Content.
	/// </summary>
	RevivePanel BuildRevivePanel(GameObject parent, BattleScreen s)
	{
		GameObject go = Overlay(Ui.Obj("RevivePanel", parent, false));
		RevivePanel p = go.AddComponent<RevivePanel>();
		Ui.Set(p, "battleScreen", s);
		Ui.Set(p, "reviveItem", content.Revive);
		Ui.Set(p, "fullReviveItem", content.FullRevive);
		Ui.Set(p, "timerMaterial", Blanks.NewMaterial("ReviveTimer"));
		// Holding the timer makes it run faster.
		GameObject timer = Ui.Obj("Timer", go);
		// The Image gives the timer a graphic for UI raycasts, without which its pointer triggers
		// would not fire.
		timer.AddComponent<Image>();
		// Press on pointer down and Release on pointer up bracket the hold.
		Ui.Trigger(timer, EventTriggerType.PointerDown, p.Press);
		Ui.Trigger(timer, EventTriggerType.PointerUp, p.Release);
		Button revive = Ui.Button("ReviveButton", go, p.ReviveClicked);
		Ui.Set(p, "reviveButton", revive);
		// Each revive button carries its own Owned count and TextMeshPro label. The full-revive
		// button below repeats this layout.
		Ui.Set(p, "reviveCountText", Ui.Text("Owned", revive.gameObject));
		Ui.Set(p, "reviveText", Ui.Tmp("Label", revive.gameObject));
		Button full = Ui.Button("FullReviveButton", go, p.FullReviveClicked);
		Ui.Set(p, "fullReviveButton", full);
		Ui.Set(p, "fullReviveCountText", Ui.Text("Owned", full.gameObject));
		Ui.Set(p, "fullReviveText", Ui.Tmp("Label", full.gameObject));
		Ui.Set(p, "videoButton", Ui.Button("VideoButton", go, p.VideoClicked));
		Ui.Button("NoThanksButton", go, p.NoThanksClicked);
		return p;
	}

	/// <summary>
	/// The pause overlay links to the battle screen. Its resume and abandon buttons are not stored
	/// on the component.
	/// </summary>
	PauseScreen BuildPauseScreen(GameObject parent, BattleScreen s)
	{
		GameObject go = Overlay(Ui.Obj("PauseScreen", parent, false));
		PauseScreen p = go.AddComponent<PauseScreen>();
		Ui.Set(p, "battleScreen", s);
		Ui.Set(p, "titleText", Ui.Text("Title", go));
		Ui.Button("ResumeButton", go, p.ResumeClicked);
		Ui.Button("AbandonButton", go, p.AbandonClicked);
		return p;
	}

	/// <summary>
	/// Perk1 to Perk3 each call their own trigger method, and each button's Label text is stored as
	/// slot1Text to slot3Text.
	/// </summary>
	GauntlettPerkPanel BuildPerkPanel(GameObject parent, BattleScreen s)
	{
		GameObject go = Overlay(Ui.Obj("GauntletPerkPanel", parent, false));
		GauntlettPerkPanel p = go.AddComponent<GauntlettPerkPanel>();
		Ui.Set(p, "battleScreen", s);
		Ui.Set(p, "slot1Text", Ui.Text("Label", Ui.Button("Perk1", go, p.Trigger1).gameObject));
		Ui.Set(p, "slot2Text", Ui.Text("Label", Ui.Button("Perk2", go, p.Trigger2).gameObject));
		Ui.Set(p, "slot3Text", Ui.Text("Label", Ui.Button("Perk3", go, p.Trigger3).gameObject));
		return p;
	}

	void BuildMsgBox()
	{
		// The message box root is created with active true, so AVMsgBox is present from the start.
		// Its visible parts all sit under the Panel child, which the box receives as panel.
		GameObject go = Root("MsgBox", true);
		AVMsgBox box = go.AddComponent<AVMsgBox>();
		GameObject panel = Ui.Obj("Panel", go, false);
		Ui.Set(box, "panel", panel);
		Ui.Set(box, "titleText", Ui.Tmp("Title", panel));
		Ui.Set(box, "messageText", Ui.Tmp("Message", panel));
		Ui.Set(box, "yesButton", Ui.Button("YesButton", panel, box.YesPressed).gameObject);
		Ui.Set(box, "noButton", Ui.Button("NoButton", panel, box.NoPressed).gameObject);
		Ui.Set(box, "okButton", Ui.Button("OkButton", panel, box.OkPressed).gameObject);
	}
}
