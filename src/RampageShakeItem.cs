/*
 * Battle-only item like the juice item but calling FillRampage(2). It stays usable while
 * RampagePerc is below 2, so it still works after one full gauge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RampageShakeItem : Item
{
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.RampagePerc < 2f;
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        // Filling happens only after the base action's coroutine completes.
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));
        monster.FillRampage(2);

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
