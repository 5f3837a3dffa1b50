/*
 * Battle-only item that can be used while the opponent has no "Poison" status effect; it is never
 * usable outside battle.
 */
using UnityEngine;

public class PoisonItem : Item
{
    public Sprite PoisonIcon;

    public override bool CanUse(Monster monster, Monster opponent)
    {
        return !opponent.HasStatusEffect("Poison");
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
