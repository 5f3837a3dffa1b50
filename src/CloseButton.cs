/*
 * Hides the GameObject this component is attached to when CloseClick is called.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour {

    public void CloseClick()
    {
        gameObject.SetActive(false);
    }
}
