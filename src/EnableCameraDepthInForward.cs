using UnityEngine;

/// <summary>
/// Switches the camera to produce a depth texture only when it has none; any other depth mode is
/// left unchanged.
/// </summary>
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		Set();
	}

	private void Set()
	{
		if(GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
		{
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
