/*
 * Battle-only item that fills rampage by 1 after the base item action finishes. It can be used
 * only while RampagePerc is below 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RampageJuiceItem : Item
{
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.RampagePerc < 1f;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        // Runs the base action on MenuManager's coroutine host and waits for it to finish before
        // filling rampage.
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));

        monster.FillRampage(1);

        yield return new WaitForEndOfFrame();
    }

    public override bool UsableInBattle()
    {
        return true;
    }

    public override bool UsableOutsideBattle()
    {
        return false;
    }
}
