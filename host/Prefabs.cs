// The UI list prefabs (assets under the inactive holder): tournament round rows, prize slot,
// monster list buttons, the hatch button, shop slots, gauntlet defeated slots and battle item slots.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public partial class GameSceneBuilder
{
	/// <summary>
	/// The round row prefab lives under the inactive holder, so it is never shown itself. Some
	/// parts go to public fields and the rest through Ui.Set.
	/// </summary>
	TournamentSlot TournamentSlotPrefab()
	{
		GameObject go = Prefab("TournamentSlot");
		TournamentSlot t = go.AddComponent<TournamentSlot>();
		Ui.Set(t, "canvasGroup", go.AddComponent<CanvasGroup>());
		t.RoundNumberText = Ui.Text("RoundNumber", go);
		t.Portrait = Ui.Add<Image>("Portrait", go);
		Ui.Set(t, "monsterType", Ui.Add<Image>("MonsterType", go));
		t.MonsterNameText = Ui.Text("MonsterName", go);
		t.RewardText = Ui.Text("Reward", go);
		t.RoundCostText = Ui.Text("EnergyCost", go);
		t.PlayButton = Ui.Button("PlayButton", go, t.PlayButtonPressed);
		// buttonImage is the Image on the play button's own object.
		Ui.Set(t, "buttonImage", t.PlayButton.GetComponent<Image>());
		t.PlayButtonText = Ui.Text("Label", t.PlayButton.gameObject, "Play");
		// The replay and lock icons are children of the play button, next to its Play label.
		Image repeat = Ui.Add<Image>("Replay", t.PlayButton.gameObject);
		repeat.sprite = Ui.Sprite("replay");
		Ui.Set(t, "repeatImage", repeat);
		Image locked = Ui.Add<Image>("Lock", t.PlayButton.gameObject);
		locked.sprite = Ui.Sprite("locked");
		Ui.Set(t, "lockImage", locked);
		Ui.Button("AdButton", go, t.AD);
		return t;
	}

	/// <summary>
	/// For each key, an object named Blanks.Pascal(key) is stored under the key and its Amount text
	/// under key + "Text". For example, "gem" fills the fields gem and gemText.
	/// </summary>
	PrizeSlot PrizeSlotPrefab()
	{
		GameObject go = Prefab("PrizeSlot");
		PrizeSlot p = go.AddComponent<PrizeSlot>();
		foreach (string key in new[] { "coin", "egg", "gem" })
		{
			GameObject o = Ui.Obj(Blanks.Pascal(key), go);
			Ui.Set(p, key, o);
			Ui.Set(p, key + "Text", Ui.Tmp("Amount", o));
		}
		return p;
	}

	/// <summary>
	/// One builder serves the large and small monster buttons. With small true the energy, XP and
	/// rampage bars are left out.
	/// </summary>
	CharacterSelectButton CharacterSelectButtonPrefab(string name, bool small)
	{
		GameObject go = Prefab(name);
		CharacterSelectButton b = go.AddComponent<CharacterSelectButton>();
		// MakeButton turns go itself into the button, so background reads the Image found on go,
		// and back holds that same button.
		Button button = Ui.MakeButton(go, b.ButtonPressed);
		Ui.Set(b, "background", go.GetComponent<Image>());
		Ui.Set(b, "back", button);
		b.Portrait = Ui.Add<Image>("Portrait", go);
		Ui.Set(b, "monsterType", Ui.Add<Image>("MonsterType", go));
		Ui.Set(b, "characterNameText", Ui.Text("Name", go));
		Ui.Set(b, "monsterRarityText", Ui.Text("Rarity", go));
		b.LevelText = Ui.Text("Level", go);
		Image locked = Ui.Add<Image>("Lock", go);
		locked.sprite = Ui.Sprite("locked");
		Ui.Set(b, "lockedImage", locked);
		if (!small)
		{
			Ui.Set(b, "energyBar", BuildInfoBar(Ui.Obj("EnergyBar", go)));
			Ui.Set(b, "xpBar", BuildInfoBar(Ui.Obj("XPBar", go)));
			Ui.Set(b, "rampageBar", BuildInfoBar(Ui.Obj("RampageBar", go)));
		}
		return b;
	}

	/// <summary>
	/// The hatch-egg prefab is returned as a plain GameObject. Its CharacterSelectEgg handles the
	/// press.
	/// </summary>
	GameObject HatchButtonPrefab()
	{
		GameObject go = Prefab("HatchEggButton");
		CharacterSelectEgg egg = go.AddComponent<CharacterSelectEgg>();
		Ui.MakeButton(go, egg.ButtonPressed, "Hatch an egg");
		return go;
	}

	ShopSlot ShopSlotPrefab()
	{
		return BuildShopSlot(Prefab("ShopSlot"));
	}

	/// <summary>
	/// Static and shared by the shop's slot prefab and BuyItemPanel's live slot, so both are wired
	/// the same way.
	/// </summary>
	static ShopSlot BuildShopSlot(GameObject go)
	{
		ShopSlot s = go.AddComponent<ShopSlot>();
		Ui.Set(s, "itemImage", Ui.Add<Image>("Icon", go));
		Ui.Set(s, "itemNameText", Ui.Text("Name", go));
		Ui.Set(s, "itemDescriptionText", Ui.Text("Description", go));
		Ui.Set(s, "amountOwnedText", Ui.Tmp("Owned", go));
		Button buy1 = Ui.Button("Buy1Button", go, s.Buy1);
		Ui.Set(s, "singleButtonText", Ui.Tmp("Price", buy1.gameObject));
		// The Coin and Gem markers sit inside the Buy1 button and go to the public x1Coin and
		// x1Gem fields.
		s.x1Coin = Ui.Obj("Coin", buy1.gameObject);
		s.x1Gem = Ui.Obj("Gem", buy1.gameObject);
		// The Buy5 button is labelled "x5" but is not stored on the slot.
		Ui.Button("Buy5Button", go, s.Buy5, "x5");
		return s;
	}

	GauntlettDefeatedSlot GauntlettDefeatedSlotPrefab()
	{
		GameObject go = Prefab("GauntletDefeatedSlot");
		GauntlettDefeatedSlot s = go.AddComponent<GauntlettDefeatedSlot>();
		Ui.Set(s, "defeatedMonsterImage", Ui.Add<Image>("Portrait", go));
		Ui.Set(s, "xpText", Ui.Tmp("XP", go));
		Ui.Set(s, "defeatedIcon", Ui.Label("Defeated", go, "Defeated"));
		return s;
	}

	BattleItemSlot BattleItemSlotPrefab()
	{
		GameObject go = Prefab("ItemSlot");
		BattleItemSlot s = go.AddComponent<BattleItemSlot>();
		Ui.Set(s, "canvasGroup", go.AddComponent<CanvasGroup>());
		// The whole slot and its UseButton both call Pressed.
		Ui.MakeButton(go, s.Pressed);
		Ui.Set(s, "image", Ui.Add<Image>("Icon", go));
		Ui.Set(s, "itemNameText", Ui.Text("Name", go));
		Ui.Set(s, "itemAmountText", Ui.Text("Owned", go));
		Ui.Set(s, "useBtn", Ui.Button("UseButton", go, s.Pressed, "Use"));
		Button buy = Ui.Button("BuyButton", go, s.Buy1);
		Ui.Set(s, "buyBtn", buy);
		Ui.Set(s, "costTxt", Ui.Tmp("Price", buy.gameObject));
		Ui.Set(s, "coin", Ui.Obj("Coin", buy.gameObject));
		// The buy button holds the price text plus Coin and Gem markers, like ShopSlot's Buy1
		// button.
		Ui.Set(s, "gem", Ui.Obj("Gem", buy.gameObject));
		return s;
	}
}

public partial class GameSceneBuilder
{
	/// <summary>An IAP product button on the given object: three lines and the price.</summary>
	static IAPButton BuildIAPButton(GameObject go)
	{
		// Used for the IAP screen's products and for the shop's resource pack button.
		IAPButton b = go.AddComponent<IAPButton>();
		Ui.MakeButton(go, b.Pressed);
		Ui.Set(b, "line1Text", Ui.Text("Line1", go));
		Ui.Set(b, "line2Text", Ui.Text("Line2", go));
		Ui.Set(b, "line3Text", Ui.Text("Line3", go));
		Ui.Set(b, "priceText", Ui.Text("Price", go));
		return b;
	}

	IAPScreen BuildIAPScreen()
	{
		GameObject go = Overlay(Root("IAPScreen", false));
		IAPScreen s = go.AddComponent<IAPScreen>();
		// Content fills the IAP screen before its buttons are made.
		content.FillIAP(s);
		// Nine products. Each key gives an object named Blanks.Pascal(key) + "Button" and a field
		// named key + "Button", so "gems2" fills gems2Button.
		foreach (string key in new[] { "coins1", "coins2", "coins3", "coins4", "gems1", "gems2", "gems3", "resourcePack", "resourceSalePack" })
		{
			Ui.Set(s, key + "Button", BuildIAPButton(Ui.Obj(Blanks.Pascal(key) + "Button", go)));
		}
		// The sale pack is offered on weekends only.
		Ui.Set(go.AddComponent<ShowOnWeekend>(), "ObjectToShow", Ui.Get<IAPButton>(s, "resourceSalePackButton").gameObject);
		// The close button is added after the weekend switch and is not stored.
		Ui.Button("CloseButton", go, s.Close);
		return s;
	}
}
