using UnityEngine;

/// <summary>
/// Data-only component; holds an effect's values and has no behaviour of its own.
/// </summary>
public class StatusEffect : MonoBehaviour
{
	public string Name;
	
	public Sprite Icon;
	
	public float HealthChange;
	public int Duration = -1;

	public float AttackModifier = 1;
	public float DefenceModifier = 1;
	public float SpeedMultiplyer = 1;
	public float CriticalHitModifier = 1;
	public int DamageBlock;
	public bool Stun;
	public bool Sleep;
	public bool HealBlock;


	public bool Stackable;

	/// <summary>
	/// Animations that StatusEffectManager plays for this effect.
	/// </summary>
	public StatusEffectManager.StatusEffects[] EffectsToPlay;

	/// <summary>
	/// Points to another StatusEffect asset, not a copy.
	/// </summary>
	public StatusEffect OpposingEffect; //the contrasting status effect, if attack up is played, an attack down will be kept
	public bool IsNegative;
}
