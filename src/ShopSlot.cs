/*
 * Shows one shop item in a UI slot and buys one or five of it if the player can afford it. SetItem
 * must run before Buy1 or Buy5, because both read the stored item and then refresh the owned
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Advertisements;

public class ShopSlot : MonoBehaviour
{
	[SerializeField]
	private Text itemNameText;

	[SerializeField]
	private Text itemDescriptionText;

	[SerializeField]
	private TextMeshProUGUI amountOwnedText;

	[SerializeField]
	private Image itemImage;


	[Header ("purchase Buttons")]
	[SerializeField]
	private TextMeshProUGUI singleButtonText;

	[SerializeField]
	public GameObject x1Coin;//button highlights
	[SerializeField]
	public GameObject x1Gem;


	private Item item;




	internal void SetItem(Item item)
	{
		this.item = item;
		itemNameText.text = item.DisplayName;
		itemDescriptionText.text = item.Description;
		itemImage.sprite = item.Icon;
		amountOwnedText.text = "" + item.AmountOwned;
		// Sprite index 0 follows the price for coin items and index 2 for gem items, so a gem item
		// costing 50 shows "50 <sprite=2>".
		singleButtonText.text = item.Cost.ToString() + (!item.CostsGems ? " <sprite=0>" : " <sprite=2>");
	}





	/// <summary>
	/// The item's CostsGems flag picks whether Money or Gems is checked against Cost. With 100
	/// coins and a coin cost of 120, nothing is bought and the label stays as it is.
	/// </summary>
	public void Buy1()
	{
		//check if coins cost or gems cost 
		if (!item.CostsGems && SaveData.Money >= item.Cost)
		{
			item.Purchase1();
			amountOwnedText.text = "" + item.AmountOwned;
		}
		else if (item.CostsGems && SaveData.Gems >= item.Cost)
		{
			item.Purchase1();
			amountOwnedText.text = "" + item.AmountOwned;
		}
		else
		{
			//not enough money or diamonds to purchase
		}
	}
	/// <summary>
	/// Works like Buy1 but checks X5Cost and calls Purchase5.
	/// </summary>
	public void Buy5()
	{
		//check if coins cost or gems cost 
		if (!item.CostsGems && SaveData.Money >= item.X5Cost)
		{
			item.Purchase5();
			amountOwnedText.text = "" + item.AmountOwned;
		}
		else if (item.CostsGems && SaveData.Gems >= item.X5Cost)
		{
			item.Purchase5();
			amountOwnedText.text = "" + item.AmountOwned;
		}
		else
		{
			//not enough money or diamonds to purchase
		}
	}


}
