/*
 * Forwards animation event calls to assignable delegates; each method invokes its delegate with no
 * null check, so the delegate must be set before the clip fires it.
 */
using UnityEngine;

public class MonsterAnimationEvents : MonoBehaviour
{
    public System.Action LeftAttack;
    public System.Action RightAttack;
    public System.Action BothAttack;
    public System.Action LeftFootAttack;

    public void PlayLeftAttack()
    {
        LeftAttack();
    }

    public void PlayRightAttack()
    {
        RightAttack();
    }

    public void PlayBothAttack()
    {
        BothAttack();
    }

    public void AttackLeftFoot()
    {
        LeftFootAttack();
    }

    /// <summary>
    /// Mouth-attack events reuse the BothAttack delegate.
    /// </summary>
    public void PlayMouthAttack()
    {
        BothAttack();
    }
}
