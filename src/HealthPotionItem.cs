/*
 * A consumable usable in and out of battle that heals HEAL_AMOUNT, 20 by default and editable in
 * the inspector, when the monster is below full health.
 */
using UnityEngine;
using System.Collections;

public class HealthPotionItem : Item {

	public int HEAL_AMOUNT = 20;

	public override bool CanUse(Monster monster, Monster opponent) {
		return monster.CurrentHealth < monster.MaxHealth;
	}

	public override IEnumerator DoAction(Monster monster, Monster opponent) {
		Debug.Log("HEAL ITEM START");
		// The base Item action runs to completion on MenuManager first, and only then is the heal
		// applied.
		yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
		monster.Heal(HEAL_AMOUNT);
		yield return new WaitForEndOfFrame();
	}

	public override bool UsableInBattle()
	{
		return true;
	}

	public override bool UsableOutsideBattle()
	{
		return true;
	}
}
