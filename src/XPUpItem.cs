/*
 * An item worth a fixed 1000 XP. It can be used only outside battle and only on a monster below
 * its max level. DoAction runs the base Item action to completion first, then adds the XP and
 * waits one frame.
 */
using UnityEngine;
using System.Collections;

public class XPUpItem : Item {
    public const int XP_AMOUNT = 1000;
	public XPUpItem () : base() {
    }

    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.Level < monster.MaxLevel;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent) {
        yield return MenuManager.Instance.StartCoroutine(this.BaseDoAction(monster, opponent));
        monster.XP += GetRewardAmount();
        yield return new WaitForEndOfFrame();
        yield break;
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
    /// Lets DoAction run the base Item.DoAction as its own coroutine through MenuManager.
    /// </summary>
    IEnumerator BaseDoAction(Monster monster, Monster opponent) {
        return base.DoAction(monster, opponent);
    }
}
