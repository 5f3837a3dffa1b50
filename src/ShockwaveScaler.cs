/*
 * Resets scale to 1 on each enable, then grows X and Y by 10 units per second while Z stays fixed.
 * After 0.5 s, X and Y are about 6.
 */
using UnityEngine;

public class ShockwaveScaler : MonoBehaviour
{
    private void OnEnable()
    {
        transform.localScale = Vector3.one;
    }
    // Update is called once per frame
    void Update()
    {
        transform.localScale = new Vector3(transform.localScale.x + 10f * Time.deltaTime, transform.localScale.y + 10f * Time.deltaTime, transform.localScale.z);
    }
}
