/*
 * Plays the on-screen animation for a status effect by starting the matching controller's
 * coroutine and waiting for it to finish. Buff, debuff and stun cases play a sound first. The
 * poison cases also start a colour flash on the monster's material that is never awaited, so it
 * runs alongside the animation. Callers yield on PlayStatusEffect to wait until the animation is
 * over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatusEffectManager : MonoBehaviour
{
	/// <summary>
	/// Identifiers that choose an animation, also listed by StatusEffect in EffectsToPlay.
	/// </summary>
	public enum StatusEffects
	{
		NONE,
		HEAL,
		POISON,
		ATTACK_UP,
		ATTACK_DOWN,
		DEFENCE_UP,
		DEFENCE_DOWN,
		STUN,
		SLEEP,
		SPEED_UP,
		SPEED_DOWN,
		HEAL_BLOCK,
		LEVEL_UP,
		POISON_DAMAGE,
		SHIELD

	}


	[SerializeField]
	private StatusEffectController heal;
	[SerializeField]
	private StatusEffectController poison;
	[SerializeField]
	private StatusEffectController attackUp;
	[SerializeField]
	private StatusEffectController attackDown;
	[SerializeField]
	private StatusEffectController defenceUp;
	[SerializeField]
	private StatusEffectController defenceDown;
	[SerializeField]
	private StatusEffectController stun;
	[SerializeField]
	private StatusEffectController sleep;
	[SerializeField]
	private StatusEffectController shield;
	


	/// <summary>
	/// The tint the monster material fades toward and back from during the poison flash.
	/// </summary>
	public Color PoisonColor;


	public IEnumerator PlayStatusEffect( StatusEffects effect, Material monsterMaterial )
	{
		switch(effect)
		{
			case StatusEffects.HEAL:
				yield return StartCoroutine(heal.PlayEffect());
				break;
			case StatusEffects.POISON:
				// This is not yielded, so the flash plays at the same time as the poison animation
				// and not before it.
				StartCoroutine( FlashMonster( monsterMaterial , PoisonColor) );
				yield return StartCoroutine(poison.PlayEffect());
				break;
			case StatusEffects.ATTACK_UP://attack Buff shows on player side
				AudioManager.Instance.PlayBuffUpSound();
				yield return StartCoroutine(attackUp.PlayEffect());
				break;
			case StatusEffects.ATTACK_DOWN://attack debuff shows on monster side
				AudioManager.Instance.PlayBuffDownSound();
				yield return StartCoroutine(attackDown.PlayEffect());
				break;//defence buff shows on player side
			case StatusEffects.DEFENCE_UP:
				AudioManager.Instance.PlayBuffUpSound();
				yield return StartCoroutine(defenceUp.PlayEffect());
				break;
			case StatusEffects.DEFENCE_DOWN:
				AudioManager.Instance.PlayBuffDownSound();
				yield return StartCoroutine(defenceDown.PlayEffect());
				break;
			case StatusEffects.STUN:
				AudioManager.Instance.PlayStunSound();
				yield return StartCoroutine(stun.PlayEffect());
				break;
			case StatusEffects.SLEEP:
				yield return StartCoroutine(sleep.PlayEffect());
				break;
			case StatusEffects.SPEED_UP:
				// SPEED_UP, SPEED_DOWN, HEAL_BLOCK and LEVEL_UP all reuse the stun controller's
				// animation without calling PlayStunSound.
				yield return StartCoroutine(stun.PlayEffect());
				break;
			case StatusEffects.SPEED_DOWN:
				yield return StartCoroutine(stun.PlayEffect());
				break;
			case StatusEffects.HEAL_BLOCK:
				yield return StartCoroutine(stun.PlayEffect());
				break;
			case StatusEffects.LEVEL_UP://this is an active skill
				yield return StartCoroutine(stun.PlayEffect());
				break;
			case StatusEffects.POISON_DAMAGE:
				// Only the flash is started, and the coroutine ends at once, so a caller waiting
				// on POISON_DAMAGE resumes without waiting for the flash.
				StartCoroutine (FlashMonster( monsterMaterial, PoisonColor ));
				break;
			case StatusEffects.SHIELD:
				yield return StartCoroutine(shield.PlayEffect());
				break;

			
			default:
				// NONE and any value not listed still make the caller wait until the end of one
				// frame.
				yield return new WaitForEndOfFrame();
				break;

		}
		yield break;
	}

	/// <summary>
	/// Lerps the material colour from white to the given colour and back. Because time changes by
	/// deltaTime*3 each frame, each half lasts about a third of a second, which is about 20 frames
	/// at 60 fps.
	/// </summary>
	IEnumerator FlashMonster( Material monsterMaterial, Color color )
	{
		float time = 0;
		Color start = Color.white;
		while (time < 1)
		{
			time += Time.deltaTime * 3;
			yield return new WaitForEndOfFrame();
			monsterMaterial.color = Color.Lerp(start, color, time);
		}
		while (time > 0)
		{
			time -= Time.deltaTime * 3;
			yield return new WaitForEndOfFrame();
			monsterMaterial.color = Color.Lerp(start, color, time);
		}
		// Ends on exact white, so whatever colour the material had before the flash is replaced.
		monsterMaterial.color = start;

		yield break;
	}
}
