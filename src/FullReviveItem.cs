/*
 * An item that can be used only on a monster whose health is zero or below. Using it starts the
 * base item action on MenuManager and calls Revive(1). It reports itself usable neither in nor out
 * of battle.
 */
using UnityEngine;
using System.Collections;

public class FullReviveItem : Item
{
	public override bool CanUse (Monster monster, Monster opponent)
	{
		return monster.CurrentHealth <= 0;
	}

	public override IEnumerator DoAction (Monster monster, Monster opponent)
	{
		// Started on MenuManager, so the base action runs as its own coroutine alongside this one.
		MenuManager.Instance.StartCoroutine (base.DoAction (monster, opponent));
		monster.Revive (1);
		yield return new WaitForEndOfFrame ();

		yield break;
	}

	public override bool UsableInBattle ()
	{
		return false;
	}

	public override bool UsableOutsideBattle ()
	{
		return false;
	}
}
