/*
 * Battle-only item that can be used only while the monster does not already have the "CritUp"
 * status. It keeps the base DoAction.
 */
using UnityEngine;

public class CriticalHitItem : Item
{
    public Sprite CriticalHitIcon;
    
    public override bool CanUse(Monster monster, Monster opponent)
    {
        return !monster.HasStatusEffect("CritUp");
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
