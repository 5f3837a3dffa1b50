/*
 * Labels three gauntlet perk buttons and forwards the chosen perk to BattleScreen.TriggerPerk.
 * SetPerks must run before any Trigger call, because the triggers index the array it stores. That
 * array needs at least three entries, and only the first three are used. PerkToString maps each
 * known perk to its label and any other value to an empty string.
 */
using UnityEngine;
using UnityEngine.UI;

public class GauntlettPerkPanel : MonoBehaviour
{

	[SerializeField] Text slot1Text;
	[SerializeField] Text slot2Text;
	[SerializeField] Text slot3Text;
	[SerializeField] BattleScreen battleScreen;

	BattleScreen.GauntlettPerk [] perks;
	
	public void SetPerks (BattleScreen.GauntlettPerk[] perks)
	{
		this.perks = perks;
		slot1Text.text = PerkToString (perks [0]);
		slot2Text.text = PerkToString (perks [1]);
		slot3Text.text = PerkToString (perks [2]);
	}

	string PerkToString (BattleScreen.GauntlettPerk perk)
	{
		switch (perk) {
		case BattleScreen.GauntlettPerk.HEAL_50:
			return "Heal 50";
		case BattleScreen.GauntlettPerk.HEAL_100:
			return "Heal 100";
		case BattleScreen.GauntlettPerk.HEAL_200:
			return "Heal 200";
		case BattleScreen.GauntlettPerk.MY_DEFENCE_UP:
			return "Defence Up";
		case BattleScreen.GauntlettPerk.ENEMY_DEFENCE_DOWN:
			return "Enemy Defence Down";
		case BattleScreen.GauntlettPerk.MY_ATTACK_UP:
			return "Attack Up";
		case BattleScreen.GauntlettPerk.ENEMY_ATTACK_DOWN:
			return "Enemy Attack Down";
		case BattleScreen.GauntlettPerk.MY_SPEED_UP:
			return "Speed Up";
		case BattleScreen.GauntlettPerk.ENEMY_SPEED_DOWN:
			return "Enemy Speed Down";
		case BattleScreen.GauntlettPerk.RESET_COOLDOWNS:
			return "Reset Cooldowns";
		case BattleScreen.GauntlettPerk.FILL_RAMPAGE:
			return "Fill Rampage";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Trigger1, Trigger2 and Trigger3 use indices 0, 1 and 2 of the stored array.
	/// </summary>
	public void Trigger1 ()
	{
		battleScreen.TriggerPerk(perks[0]);
	}

	public void Trigger2 ()
	{
		battleScreen.TriggerPerk(perks[1]);
	}
	
	public void Trigger3 ()
	{
		battleScreen.TriggerPerk(perks[2]);
	}
}
