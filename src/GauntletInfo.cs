/*
 * Close hides the panel's own GameObject and does nothing else.
 */
using UnityEngine;

public class GauntletInfo : MonoBehaviour
{
	public void Close ()
	{
		gameObject.SetActive (false);
	}
}
