// Stand-in for the Unity engine (UnityEngine.Ray, Plane): not Unity itself, written from what src/ calls.
namespace UnityEngine
{
	public struct Ray
	{
		public readonly Vector3 origin;
		public readonly Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	// The points p with Dot(normal, p) + distance == 0.
	public struct Plane
	{
		readonly Vector3 normal;
		readonly float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}

		// True when the ray meets the plane in front of its origin; enter is the distance along the ray
		// (negative behind the origin, 0 when parallel).
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, normal);
			float ndot = -Vector3.Dot(ray.origin, normal) - distance;
			if (Mathf.Abs(vdot) < 1E-06f)
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
