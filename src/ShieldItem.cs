/*
 * Battle-only item that can be used while the user's own monster has no "Shield" status effect; it
 * is never usable outside battle.
 */
using UnityEngine;

public class ShieldItem : Item
{
    public Sprite ShieldIcon;

    public override bool CanUse(Monster monster, Monster opponent)
    {
        return !monster.HasStatusEffect("Shield");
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
