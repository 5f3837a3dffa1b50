/*
 * Item that clears every move's cooldown. It can be used in and out of battle while at least one
 * of the four moves has a non-zero CoolDownLeft.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoveCoolDownsItem : Item
{


    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.Move1.CoolDownLeft != 0 ||
        monster.Move2.CoolDownLeft != 0 ||
       monster.Move3.CoolDownLeft != 0 ||
       monster.Move4.CoolDownLeft != 0;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
        // The reset runs after the base action completes, and all four slots are zeroed even if
        // only one was cooling down.
        monster.Move1.CoolDownLeft = 0;
        monster.Move2.CoolDownLeft = 0;
        monster.Move3.CoolDownLeft = 0;
        monster.Move4.CoolDownLeft = 0;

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
