using System;
using UnityEngine;

/// <summary>
/// Holds a monster's attack effects as inactive children, one per AttackEffects value. Each monster
/// in a battle gets its own instance beside it (Monster.SetAttackEffectController), so an effect's
/// default place is its place in this object, on that monster's side.
/// </summary>
public class AttackEffectManager : MonoBehaviour
{
    /// <summary>
    /// Stored as integers in MoveInfo.AttackEffect, so new values go at the end.
    /// </summary>
    public enum AttackEffects
    {
        NONE,
        SOUND_WAVES,
        ELEPHANT_WATER,
        FIREWORK,
        FIRE_RAIN,
        EXPLOSION,
        SPLASH,
        LEAVES,
        LIGHTNING
    }

    [Serializable]
    public class Effect
    {
        public AttackEffects Type;
        public GameObject EffectObject;

        // Where the object sits in this manager, read in Awake.
        [NonSerialized] public Vector3 defaultPosition;
        [NonSerialized] public Quaternion defaultRotation;
    }

    [SerializeField] private Effect[] effects = new Effect[0];

    private void Awake()
    {
        foreach (Effect effect in effects)
        {
            if (effect.EffectObject != null)
            {
                Transform t = effect.EffectObject.transform;
                effect.defaultPosition = t.localPosition;
                effect.defaultRotation = t.localRotation;
            }
        }
    }

    /// <summary>
    /// Restarts the effect's object. With an attach point it is placed at the attach point's
    /// position plus offset, turned by rotation; without one it goes back to its default place. An
    /// effect with no object here plays nothing.
    /// </summary>
    public void PlayAttackEffect(AttackEffects effect, Transform attachPoint, Vector3 offset, Quaternion rotation)
    {
        Effect e = GetEffect(effect);
        if (e == null)
        {
            return;
        }

        Transform t = e.EffectObject.transform;
        if (attachPoint != null)
        {
            t.position = attachPoint.position + offset;
            t.rotation = rotation;
        }
        else
        {
            t.localPosition = e.defaultPosition;
            t.localRotation = e.defaultRotation;
        }

        // Turning it off and on again restarts effects that are still showing from the last move;
        // the effect hides itself when done (SleepAfterSeconds, RainFire).
        e.EffectObject.SetActive(false);
        e.EffectObject.SetActive(true);
        foreach (ParticleSystem particles in e.EffectObject.GetComponentsInChildren<ParticleSystem>())
        {
            particles.Play();
        }
    }

    private Effect GetEffect(AttackEffects effect)
    {
        foreach (Effect e in effects)
        {
            if (e.Type == effect && e.EffectObject != null)
            {
                return e;
            }
        }
        return null;
    }
}
