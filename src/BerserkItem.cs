using UnityEngine;

public class BerserkItem : Item
{
    public Sprite BerserkIcon;

    /// <summary>
    /// Refused while the monster already has Berserk, so the effect cannot stack.
    /// </summary>
    public override bool CanUse(Monster monser, Monster opponent)
    {
        return !monser.HasStatusEffect("Berserk");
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
