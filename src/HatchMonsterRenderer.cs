/*
 * Plays a hatching sequence. It opens the egg animator, spawns a copy of the prefab under
 * monsterHolder on this object's layer, marks the prefab unlocked, and starts the star and scale
 * coroutines and the hatch sound. ScaleMonsterUp grows the holder to the monster's HatchScale over
 * one second, waits, and shrinks the egg away while the monster turns. After that the monster
 * spins forever, until the coroutine is stopped or the object is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HatchMonsterRenderer : MonoBehaviour
{
	[SerializeField] Animator eggAnimator;
	[SerializeField] Transform monsterHolder;
	[SerializeField] Transform starSpin;
	[SerializeField] Transform stars;
	[SerializeField] public AudioSource hatchClip;
	private Monster currentPrefab;

	public Monster CurrentPrefab {
		get {
			return currentPrefab;
		}
	}

	void Awake ()
	{
		starSpin.gameObject.SetActive (false);
		stars.gameObject.SetActive (false);
	}

	internal void HatchMonster (Monster prefab)
	{
		currentPrefab = prefab;
		eggAnimator.SetBool ("Open", true);
		Monster monster = Instantiate<Monster> (prefab);
		monster.transform.parent = monsterHolder;
		monster.transform.localPosition = new Vector3 (0, 0.67f, 0);
		monster.transform.localRotation = Quaternion.Euler (0, 10, 0);
		// The holder starts at zero scale; ScaleMonsterUp then grows the holder, not the monster
		// itself.
		monsterHolder.transform.localScale = Vector3.zero;
		SetLayerRecursively (monster.gameObject, gameObject.layer); 
		// The flag is set on the prefab, not on the spawned copy.
		prefab.Unlocked = true;
		StartCoroutine (ScaleMonsterUp (monster.gameObject.transform, monster.HatchScale));
		starSpin.gameObject.SetActive (true);
		stars.gameObject.SetActive (true);
		StartCoroutine (ExpandStars ());
		hatchClip.Play ();
	}

	IEnumerator ExpandStars ()
	{
		stars.localScale = Vector3.zero;
		starSpin.localScale = Vector3.zero;
		float time = 0;
		// Takes half a second: the stars grow to 10× scale and the spinner to 1×.
		while (time < 1f) {
			time += Time.deltaTime * 2;
			if (time > 1) {
				time = 1;
			}
			yield return new WaitForEndOfFrame ();
			stars.localScale = Vector3.one * time * 10;
			starSpin.localScale = Vector3.one * time;
		}
		yield break;
	}

	IEnumerator ScaleMonsterUp (Transform transform, float targetScale)
	{
		float time = 0;
		while (time < 1f) {
			time += Time.deltaTime;
			if (time >= 1f) {
				time = 1;
			}
			monsterHolder.localScale = Vector3.one * time * targetScale;
			yield return new WaitForEndOfFrame ();
		}
		monsterHolder.parent = this.transform;

		yield return new WaitForSeconds (0.5f);
		eggAnimator.enabled = false;
		time = 0;
		// Over half a second the egg shrinks to nothing while the holder turns at 90° per second.
		while (time < 1f) {
			time += Time.deltaTime * 2;
			if (time > 1) {
				time = 1;
			}
			monsterHolder.Rotate (0, Time.deltaTime * 90f, 0);
			eggAnimator.transform.localScale = new Vector3 (1 - time, 1 - time, 1 - time);
			yield return new WaitForEndOfFrame ();
		}

		eggAnimator.gameObject.SetActive (false);

		// Endless spin; this loop never exits on its own.
		while (true) {
			monsterHolder.Rotate (0, Time.deltaTime * 90f, 0);
			yield return new WaitForEndOfFrame ();
		}

	}

	/// <summary>
	/// Depth-first, so every descendant ends up on newLayer.
	/// </summary>
	void SetLayerRecursively (GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform) {
			SetLayerRecursively (child.gameObject, newLayer);
		}
	}
}
