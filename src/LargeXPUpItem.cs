using UnityEngine;
using System.Collections;

/// <summary>
/// Item that adds a fixed 5000 XP to a monster below its max level, only outside battle.
/// </summary>
public class LargeXPUpItem : Item {
	public const int XP_AMOUNT = 5000;

	public override bool CanUse(Monster monster, Monster opponent)
	{
		return monster.Level < monster.MaxLevel;
	}

	public override IEnumerator DoAction(Monster monster, Monster opponent) {
		// The base action runs to completion before the XP is added.
		yield return MenuManager.Instance.StartCoroutine(this.BaseDoAction(monster, opponent));
		monster.XP += XP_AMOUNT;
		yield return new WaitForEndOfFrame();
	}

	public override bool UsableInBattle()
	{
		return false;
	}

	public override bool UsableOutsideBattle()
	{
		return true;
	}

	public override int GetRewardAmount()
	{
		return XP_AMOUNT;
	}

	/// <summary>
	/// Wrapper so the base iterator can be started from inside this iterator.
	/// </summary>
	IEnumerator BaseDoAction(Monster monster, Monster opponent) {
		return base.DoAction(monster, opponent);
	}
}
