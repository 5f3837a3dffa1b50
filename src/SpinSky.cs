using UnityEngine;

public class SpinSky : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// One degree per second around local Y, independent of frame rate; a full turn takes 360
		// seconds.
		transform.Rotate(new Vector3( 0, 1f* Time.deltaTime, 0 ));
	}
}
