// Stand-in for the engine's ray casts: Ray, RaycastHit, Collider, SphereCollider and Physics.Raycast. A ray is
// tested against every active collider on the layers asked for, and the nearest hit is returned.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public class Collider : Component
	{
		/// <summary>The distance along the ray to where it enters this collider; false when it misses.</summary>
		internal virtual bool StandInHit(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}
	}

	/// <summary>A sphere around the object's position, its radius scaled by the largest of the object's scales.</summary>
	public class SphereCollider : Collider
	{
		[field: SerializeField] public float radius { get; set; } = 0.5f;

		internal override bool StandInHit(Ray ray, out float distance)
		{
			Vector3 scale = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			Vector3 toOrigin = ray.origin - transform.position;
			float along = Vector3.Dot(toOrigin, ray.direction);
			float square = along * along - (Vector3.Dot(toOrigin, toOrigin) - r * r);
			distance = 0f;
			if (square < 0f)
			{
				return false;
			}
			float root = Mathf.Sqrt(square);
			// From inside the sphere the ray leaves it at the far side.
			distance = -along - root >= 0f ? -along - root : -along + root;
			return distance >= 0f;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				float distance;
				if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.StandInHit(ray, out distance) && distance <= maxDistance
					&& (!found || distance < hitInfo.distance))
				{
					hitInfo = new RaycastHit { collider = collider, distance = distance };
					found = true;
				}
			}
			return found;
		}
	}
}
