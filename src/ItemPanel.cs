using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle's item list: one BattleItemSlot for each shop item usable in battle.
/// </summary>
public class ItemPanel : MonoBehaviour
{
	[SerializeField]
	private Transform slotHolder;

	[SerializeField]
	private BattleItemSlot slotPrefab;

	[SerializeField]
	private BuyItemPanel buyItemPanel;

	private List<BattleItemSlot> slots = new List<BattleItemSlot>();

	/// <summary>
	/// Rebuilds the slots from the shop's items, so a new battle never keeps old ones.
	/// </summary>
	public void SetUp(Monster monster, Monster enemy, BattleScreen battleScreen)
	{
		foreach (BattleItemSlot oldSlot in slots)
		{
			Destroy(oldSlot.gameObject);
		}
		slots.Clear();
		foreach (Item item in MenuManager.Instance.ItemShopScreen.ItemPrefabs)
		{
			if (item.UsableInBattle())
			{
				BattleItemSlot slot = Instantiate(slotPrefab, slotHolder, false);
				slot.SetItem(item, monster, enemy, battleScreen, buyItemPanel);
				slots.Add(slot);
			}
		}
	}

	/// <summary>
	/// Refreshes every slot. During the potion tutorial every slot but the potion's is dimmed and
	/// its buttons are disabled, so only the potion can be used.
	/// </summary>
	public void UpdateInfo(Monster monster, Monster enemy, BattleScreen battleScreen, bool potionTutorial)
	{
		Item potion = MenuManager.Instance.ItemShopScreen.PotionPrefab;
		foreach (BattleItemSlot slot in slots)
		{
			Button own = slot.GetComponent<Button>();
			slot.UpdateInfo(monster, enemy);
			if (potionTutorial && slot.CurrentItem != potion)
			{
				slot.Hide();
				// Hide leaves the use button on, so an owned item would still be usable.
				foreach (Button button in slot.GetComponentsInChildren<Button>())
				{
					button.interactable = false;
				}
			}
			else if (own != null)
			{
				// The slot's own button, turned off above during the tutorial, answers taps again.
				own.interactable = true;
			}
		}
	}
}
