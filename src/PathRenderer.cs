using System.Collections;
using UnityEngine;

/// <summary>
/// Draws the map path from this object to a target flag as a flat strip of quads on the ground
/// (x, z) plane, one quad per step of StepLength, into the MeshFilter on this object.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class PathRenderer : MonoBehaviour
{
	public float Width = 1f;

	public float StepLength = 1f;

	/// <summary>
	/// Seconds between steps while the path grows.
	/// </summary>
	public float StepTime = 0.05f;

	private Mesh mesh;

	/// <summary>
	/// Builds the first steps quads of the path (int.MaxValue for all of it). A null target
	/// clears the path.
	/// </summary>
	public void GenerateMesh(TournamentFlag targetFlag, int steps)
	{
		if (mesh == null)
		{
			mesh = new Mesh();
			GetComponent<MeshFilter>().mesh = mesh;
		}
		mesh.Clear();
		if (targetFlag == null)
		{
			return;
		}

		Vector3 end = PathEnd(targetFlag);
		float length = end.magnitude;
		int count = Mathf.Min(StepCount(length), steps);
		if (count <= 0)
		{
			return;
		}
		Vector3 direction = end / length;
		// Perpendicular to the path in the ground plane, half the width long.
		Vector3 side = new Vector3(direction.z, 0f, -direction.x) * (Width / 2f);

		Vector3[] vertices = new Vector3[(count + 1) * 2];
		Vector2[] uv = new Vector2[vertices.Length];
		int[] triangles = new int[count * 6];
		for (int i = 0; i <= count; i++)
		{
			float distance = Mathf.Min(i * StepLength, length);
			Vector3 centre = direction * distance;
			vertices[i * 2] = centre - side;
			vertices[i * 2 + 1] = centre + side;
			uv[i * 2] = new Vector2(0f, distance / Width);
			uv[i * 2 + 1] = new Vector2(1f, distance / Width);
		}
		for (int i = 0; i < count; i++)
		{
			int v = i * 2;
			triangles[i * 6] = v;
			triangles[i * 6 + 1] = v + 2;
			triangles[i * 6 + 2] = v + 1;
			triangles[i * 6 + 3] = v + 1;
			triangles[i * 6 + 4] = v + 2;
			triangles[i * 6 + 5] = v + 3;
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
	}

	/// <summary>
	/// Clears the path and grows it again one step every StepTime, for the map's pan to the next
	/// tournament.
	/// </summary>
	public void GenerateMeshInSteps(TournamentFlag targetFlag)
	{
		StopAllCoroutines();
		StartCoroutine(GrowMesh(targetFlag));
	}

	private IEnumerator GrowMesh(TournamentFlag targetFlag)
	{
		int count = targetFlag != null ? StepCount(PathEnd(targetFlag).magnitude) : 0;
		for (int i = 0; i <= count; i++)
		{
			GenerateMesh(targetFlag, i);
			yield return new WaitForSeconds(StepTime);
		}
	}

	/// <summary>
	/// The target flag's position in this object's space, flattened onto the ground plane.
	/// </summary>
	private Vector3 PathEnd(TournamentFlag targetFlag)
	{
		Vector3 end = transform.InverseTransformPoint(targetFlag.transform.position);
		end.y = 0f;
		return end;
	}

	private int StepCount(float length)
	{
		if (length <= 0f || StepLength <= 0f)
		{
			return 0;
		}
		return Mathf.CeilToInt(length / StepLength);
	}
}
