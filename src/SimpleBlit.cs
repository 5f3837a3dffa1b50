/*
 * Runs every rendered camera frame through TransitionMaterial, in edit mode too, and skips the
 * blit when no material is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimpleBlit : MonoBehaviour
{
    public Material TransitionMaterial;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
		if (TransitionMaterial != null)
			Graphics.Blit(src, dst, TransitionMaterial);
    }
}
