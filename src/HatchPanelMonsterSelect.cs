/*
 * Variant of the hatch panel that also previews one monster for purchase. SetMonsterInfo shows it
 * in a lazily created preview and fills in the name, rarity, stats and price, and PurchaseMonster
 * sends its in-app purchase request and closes. Show, Close, CheckToRate and BackPressed hide the
 * base members with new rather than override, so a caller holding a HatchPanel reference runs the
 * base versions. The preview is destroyed before switching to the hatch screen and whenever the
 * panel is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class HatchPanelMonsterSelect : HatchPanel {
	[SerializeField]
	private MonsterPreview monsterRendererPrefab;

	private MonsterPreview monsterRenderer;

	[SerializeField]
	private Text monsterName;

	[SerializeField]
	private Text monsterRarity;

	[SerializeField]
	private Text statsTxt;

	[SerializeField]
	private Text IAPPrice;

	/// <summary>
	/// Set by SetMonsterInfo; PurchaseMonster does nothing until it is.
	/// </summary>
	private Monster currentMonster;

	internal new void Show(bool forceFreeHatch)
	{
		eggChoicePanel.MyStart(this);
		if (SaveData.FreeEggs <= 0 && SaveData.GoldenEggs <= 0 && SaveData.HatchedFirstMonster)
		{
			eggChoicePanel.gameObject.SetActive(true);
			hatchMonsterScreen.gameObject.SetActive(false);
		}
		else
		{
			// As in the base panel, a golden egg is used only after free eggs run out, and never on
			// a forced free hatch.
			hatchMonsterScreen.SetRare(SaveData.GoldenEggs > 0 && !forceFreeHatch && SaveData.FreeEggs <= 0 && SaveData.HatchedFirstMonster);
			eggChoicePanel.gameObject.SetActive(false);
			hatchMonsterScreen.gameObject.SetActive(true);
			hatchMonsterScreen.Show(this);
		}
		gameObject.SetActive(true);
		closeButton.SetActive(SaveData.EggsHatched > 0);
	}

	public void PurchaseMonster()
	{
		if (currentMonster != null)
		{
			// The request is sent before Close, which runs the rate check since checkRate defaults
			// to true.
			PluginInterface.BillingInstance.RequestPurchase(currentMonster.MonsterIAP);
			Close();
		}
	}

	public void SetMonsterInfo(Monster monster)
	{
		currentMonster = monster;
		// One preview is reused across calls; after it has been destroyed Unity reports it as
		// null, so a new one is created.
		if (monsterRenderer == null)
		{
			monsterRenderer = Object.Instantiate(monsterRendererPrefab); 
		}
		monsterRenderer.SetMonster(monster);
		DisplayInformation(monster);
		IAPPrice.text = "BUY NOW! " + monster.MonsterIAP.price;
	}

	private void DisplayInformation(Monster myMonster)
	{
		monsterName.text = myMonster.CharacterName;
		monsterRarity.text = myMonster.CharacterRarity.ToString();
		statsTxt.text = myMonster.GetHiddenStats();
	}

	public new void Close(bool checkRate = true)
	{
		if (checkRate)
		{
			CheckToRate();
		}
		gameObject.SetActive(false);
	}

	public new void CheckToRate()
	{
		if (SaveData.AskToRateNext)
		{
			MenuManager.Instance.AskToRate();
		}
	}

	public override void ShowHatchMonsterScreen()
	{
		// The preview is removed so it doesn't stay visible while the hatch screen is shown.
		if (monsterRenderer != null)
		{
			Destroy(monsterRenderer.gameObject);
		}
		hatchMonsterScreen.SetRare(false);
		eggChoicePanel.gameObject.SetActive(false);
		hatchMonsterScreen.gameObject.SetActive(true);
		hatchMonsterScreen.Show(this);
	}

	public override void ShowHatchRareMonsterScreen()
	{
		if (monsterRenderer != null)
		{
			Destroy(monsterRenderer.gameObject);
		}
		hatchMonsterScreen.SetRare(true);
		eggChoicePanel.gameObject.SetActive(false);
		hatchMonsterScreen.gameObject.SetActive(true);
		hatchMonsterScreen.Show(this);
	}

	private void OnDisable()
	{
		if (monsterRenderer != null)
		{
			Destroy(monsterRenderer.gameObject);
		}
		// Runs on every disable, whether from Close or from the object being switched off
		// elsewhere.
		MenuManager.Instance.RefreshMonsterSelectScroll();
	}

	internal new void BackPressed()
	{
		if (closeButton.activeSelf)
		{
			Close ();
		}
	}
}
