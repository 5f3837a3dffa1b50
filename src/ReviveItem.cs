/*
 * Item that revives a fallen monster with Revive(0.5f). It is allowed only when CurrentHealth is
 * at or below zero, and both usable flags return false.
 */
using System.Collections;
using System.Collections.Generic;

public class ReviveItem : Item
{


    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.CurrentHealth <= 0;
    }


    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        // The base action is started on the monster but not awaited, so the revive happens in the
        // same frame it begins.
        monster.StartCoroutine(base.DoAction(monster, opponent));
        monster.Revive(0.5f);
        yield return new UnityEngine.WaitForEndOfFrame();


    }

    public override bool UsableInBattle()
    {
        return false;
    }

    public override bool UsableOutsideBattle()
    {
        return false;
    }
}
