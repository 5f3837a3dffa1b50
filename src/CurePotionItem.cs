/*
 * Battle-only item that is usable when the monster has any negative status.
 */
using System.Collections;
using UnityEngine;

public class CurePotionItem : Item
{
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.HasNegativeStatusEffect();
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        // The base action is awaited first, and all negative statuses are removed only after it
        // finishes.
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));

        monster.RemoveNegativeStatuses();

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
