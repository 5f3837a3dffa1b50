/*
 * After fallTime seconds, plays every child particle system and then sinks the object at 3.5 units
 * per second while jittering it sideways.
 */
using UnityEngine;
using System.Collections;

public class FallBuilding : MonoBehaviour
{
	public float fallTime;

	internal IEnumerator Fall ()
	{
		yield return new WaitForSeconds (fallTime);
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem> ();
		foreach (var particle in particles) {
			particle.Play ();
		}

		float time = 0;
		// time advances at half the frame rate, so the loop lasts about 2.4 seconds.
		// Random.Range(-1, 2) picks -1, 0 or 1 as the jitter direction.
		while (time < 1.2f) {
			time += Time.deltaTime / 2;
			yield return new WaitForEndOfFrame ();
			transform.Translate (new Vector3 (Random.Range (0f, 2f) * Random.Range (-1, 2) * Time.deltaTime, -3.5f * Time.deltaTime, Random.Range (0f, 0.1f) * Random.Range (-1, 2) * Time.deltaTime));
		}

		yield break;
	}
}
