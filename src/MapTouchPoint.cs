/*
 * Marks a tappable spot on the map. Awake puts it on layer 11, the layer the map's tap raycast
 * looks for, applies Scale and re-applies MeshColor, whose setter paints every vertex of the mesh
 * but only while playing.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MapTouchPoint : MonoBehaviour
{
	public MapTouchResponder mtpr;

	[SerializeField]
	private Mesh mesh;

	private Color meshColor;

	public Vector3 Scale = new Vector3(2f, 2f, 2f);

	public Color MeshColor
	{
		get
		{
			return meshColor;
		}
		set
		{
			meshColor = value;
			if (Application.isPlaying)
			{
				if (mesh == null)
				{
					mesh = GetComponent<MeshFilter>().mesh;
				}
				Color[] colors = new Color[mesh.vertices.Length];
				for (int i = 0; i < colors.Length; i++)
				{
					colors[i] = value;
				}
				mesh.colors = colors;
			}
		}
	}

	private void Awake()
	{
		MeshColor = meshColor;
		gameObject.layer = 11;
		transform.localScale = Scale;
	}
}
