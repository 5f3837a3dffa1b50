/*
 * Objects that react to a click implement a single parameterless HandleClick method.
 */
using UnityEngine;

public interface MapTouchResponder {
    void HandleClick();
}
