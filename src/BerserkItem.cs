/*
 * An item usable only in battle, and only when the monster does not already have the Berserk
 * status; the opponent is not checked.
 */
using UnityEngine;

public class BerserkItem : Item
{
    public Sprite BerserkIcon;

    public override bool CanUse(Monster monster, Monster opponent)
    {
        return !monster.HasStatusEffect("Berserk");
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
