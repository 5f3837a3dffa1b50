/*
 * Battle-only item that is usable only when the monster is poisoned.
 */
using System.Collections;
using UnityEngine;

public class CurePoisonItem : Item
{
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return monster.HasStatusEffect("Poison");
    }

    public override IEnumerator DoAction(Monster monster, Monster opponent)
    {
        // The base action runs first as a coroutine on MenuManager, and the poison is removed only
        // after it finishes.
        yield return MenuManager.Instance.StartCoroutine(base.DoAction(monster, opponent));

        monster.RemoveStatus("Poison");

        // Waits until the end of the frame before the item action completes.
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
