/*
 * Culls a camera with a wider field of view than the one it renders with.
 */
using UnityEngine;

public class CullingExtender : MonoBehaviour
{
	[Range(0f, 0.5f)]
	public float extraCullHeight;
	public Camera _camera;

	void Start ()
	{
		if (_camera == null)
		{
			_camera = GetComponent<Camera>();
		}
	}

	public void PreRenderAdjustFOV(Camera cam)
	{
		// The static camera events fire for every camera, so only the camera set on this component
		// is changed.
		if (cam == _camera)
		{
			// Sets the view back to 60 degrees after culling so the image renders at the normal
			// field of view.
			cam.fieldOfView = 60.0f;
		}
	}

	public void PreCullAdjustFOV(Camera cam)
	{
		if (cam == _camera)
		{
			// A 100-degree view during culling keeps objects just outside the rendered view from
			// being culled. The matrices are reset so the culling frustum follows the new value.
			cam.fieldOfView = 100.0f;
			cam.ResetWorldToCameraMatrix();
			cam.ResetProjectionMatrix();
		}
	}

	public void OnEnable()
	{
		Camera.onPreCull += PreCullAdjustFOV;
		Camera.onPreRender += PreRenderAdjustFOV;
	}

	public void OnDisable()
	{
		Camera.onPreCull -= PreCullAdjustFOV;
		Camera.onPreRender -= PreRenderAdjustFOV;
	}
}
