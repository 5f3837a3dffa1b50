/*
 * Bobs an object up and down above its starting local position, after scaling its z down to 30
 * percent once at start.
 */
using UnityEngine;

public class BouncePointer : MonoBehaviour
{
    private Vector3 position;

    // Use this for initialization
    private void Start()
    {
        this.position = this.transform.localPosition;
        this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z * 0.3f);
    }

    private float time = 0;

    // Update is called once per frame
    private void Update()
    {
        time += Time.deltaTime;

        // The y offset is 0.5 + 0.5·sin(time), so it ranges from 0 to 1 and repeats about every
        // 6.28 seconds.
        this.transform.localPosition = this.position + new Vector3(0, 0.5f + Mathf.Sin(time) * 0.5f, 0);
    }
}
