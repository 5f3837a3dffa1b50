/*
 * Holds the tuned data of one battle move, from damage and status effects to sounds and camera
 * work, plus two pieces of live state: the remaining cooldown, which notifies listeners through
 * CoolDownChanged, and the current enemy set by SetEnemy.
 */
using System;
using UnityEngine;

public class MoveInfo : MonoBehaviour
{
    public enum MoveType
    {
        BASIC_ATTACK,
        STRONG_ATTACK,
        STAT_CHANGE,
        POISON,
        HEAL,
    }

    public string moveName;
    public string moveDesctiption;

    public bool PlaysAnimation = false;
    public string AnimationName = string.Empty;
    public float MoveDuration = 2;

    [Header("Status Effects")]
    public StatusEffect[] EffectOnMe;
    public StatusEffect[] EffectOnOpponent;

    [Header("Recoil")]
    [Tooltip("Used for moves with recoil")]
    public float SelfDamage;

    /// <summary>
    /// Both effect probabilities and Accuracy are held by the inspector to the 0 to 1 range;
    /// MultiHitChance is capped at 0.5.
    /// </summary>
    [Range(0, 1.0f)]
    public float EffectOnMeProbability = 1;

    [Range(0, 1.0f)]
    public float EffectOnOpponentProbability = 1;

    public int HealAmount;

    [Header("Payday value")]
    public int CoinReward;

    [Range(0, 1.0f)]
    public float Accuracy = 1;

    public bool DelayMyEffect = false;

    public AttackEffectDelay[] AttackEffect;
    public StatusEffectManager.StatusEffects[] MyEffectsToPlay;
    public StatusEffectManager.StatusEffects[] EnemyEffectsToPlay;
    public ParticleSystem EnemyHitParticleSystem;
    public float EnemyHitParticleDelay;

    public float AttackDamage;

    [Range(0f, 1f)]
    public float DefenceNegation;
    public bool CanCriticalHit = true;
    public bool CarryAfterShield;
    public int LeaveAtLeastThisMuchHealth;

    [Header("Sound")]
    public bool PlaysSound = false;
    public float SoundTime;
    public AudioClip[] Sound;

    public bool PlaysMultiSound = false;
    public AudioClip[] MultiSound;

    public int MultiHitMaxStrikes = 1;

    [Range(0f, 0.5f)]
    public float MultiHitChance;

    [Header("Cooldowns")]
    public int CoolDownDuration;

    int coolDownLeft;
    /// <summary>
    /// Raised on every set of CoolDownLeft, even when the value does not change.
    /// </summary>
    public System.Action CoolDownChanged;

    public int CoolDownLeft
    {
        get => coolDownLeft;
        set
        {
            // Negative values clamp to zero, so setting 1 minus 3 leaves 0 rather than -2.
            coolDownLeft = value >= 0 ? value : 0;
            CoolDownChanged?.Invoke();
        }
    }

    Monster enemy;

    [Header("UI Info")]
    public Sprite Icon;
    public MoveType MoveTypeForUI;

    [Header("Camera Info")]
    public GameCameraController.CameraEffect MoveCameraEffect;
    public GameCameraController.CameraPosition MoveCameraPosition1;
    public Vector3 RampageMoveToTarget;
    public float MoveCameraPosition2Time;
    public GameCameraController.CameraPosition MoveCameraPosition2;
    public GameCameraController.RampageBackground CameraRampageBackground;

    public void SetEnemy(Monster enemy)
    {
        this.enemy = enemy;
        // The hit particle system is moved under the enemy with worldPositionStays false, so its
        // local position and rotation now apply relative to the enemy.
        if (EnemyHitParticleSystem != null)
        {
            EnemyHitParticleSystem.transform.SetParent(enemy.transform, false);
        }
    }

    [Serializable]
    public class AttackEffectDelay
    {
        public AttackEffectManager.AttackEffects Effect;
        public float delay;
        /// <summary>
        /// Hidden from the inspector, so it holds runtime state rather than authored data.
        /// </summary>
        [HideInInspector] public bool played;
    }
}
