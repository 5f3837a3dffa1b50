/*
 * Turns its object off after it has stayed enabled for secondsBeforeSleep seconds, and each
 * re-enable restarts the count from zero.
 */
using UnityEngine;

public class SleepAfterSeconds : MonoBehaviour {

	private float timeSinceSleepStart;
	[SerializeField]
	private float secondsBeforeSleep = 3;

	void OnEnable () {
		timeSinceSleepStart = 0;
    }

    // Update is called once per frame
    void Update () {
		timeSinceSleepStart += Time.deltaTime;
		if (timeSinceSleepStart >= secondsBeforeSleep)
			transform.gameObject.SetActive( false );
	}
}
