// Stand-in for the Unity engine (Rigidbody, colliders, Physics, RaycastHit, Collision, Cloth): not Unity itself, written from what src/ calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	// A point mass with unit inertia, integrated once per fixed step (Engine.PhysicsStep).
	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> All = new List<Rigidbody>();
		static Rigidbody() { Engine.PhysicsStep += StepAll; }
		public Rigidbody() { All.Add(this); }

		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		// motion is not copied by Instantiate, as in Unity
		[NonSerialized] public Vector3 velocity, angularVelocity;
		[NonSerialized] Vector3 accel, dv, angAccel, angDv;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// The position changes at once, where Unity's MovePosition applies it during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }

		// Force/Impulse divide by mass; Acceleration/VelocityChange do not. Force/Acceleration act over the step.
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: accel += f / mass; break;
				case ForceMode.Acceleration: accel += f; break;
				case ForceMode.Impulse: dv += f / mass; break;
				default: dv += f; break;
			}
		}
		public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: angAccel += t / mass; break;
				case ForceMode.Acceleration: angAccel += t; break;
				case ForceMode.Impulse: angDv += t / mass; break;
				default: angDv += t; break;
			}
		}
		public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * new Vector3(x, y, z), mode); }

		static void StepAll(float dt)
		{
			for (int i = All.Count - 1; i >= 0; i--)
				if (All[i] == null) All.RemoveAt(i);
			foreach (Rigidbody rb in All.ToArray())
				if (rb != null && rb.gameObject != null && rb.gameObject.activeInHierarchy) rb.Step(dt);
			Collider.DetectCollisions();
		}

		void Step(float dt)
		{
			if (isKinematic) { accel = dv = angAccel = angDv = Vector3.zero; return; }
			// Unlike Unity, no gravity is applied: a body that gets no force keeps its velocity,
			// apart from drag.
			velocity += accel * dt + dv;
			velocity *= 1f / (1f + drag * dt);
			angularVelocity += angAccel * dt + angDv;
			angularVelocity *= 1f / (1f + angularDrag * dt);
			accel = dv = angAccel = angDv = Vector3.zero;
			RigidbodyConstraints c = constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;
			if (velocity != Vector3.zero) transform.position = transform.position + velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f)
			{
				// rotate by |w|*dt radians about the world axis w/|w|
				Vector3 a = angularVelocity / w;
				float h = w * dt * 0.5f, s = (float)Math.Sin(h);
				transform.rotation = new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(h)) * transform.rotation;
			}
		}
	}

	public class Collider : Component
	{
		internal static readonly List<Collider> All = new List<Collider>();
		public Collider() { All.Add(this); }
		public bool enabled = true, isTrigger;

		internal bool Live { get { return this != null && enabled && gameObject != null && gameObject.activeInHierarchy; } }

		internal Vector3 Scale() { return transform.lossyScale; }
		internal static Vector3 InvRotate(Quaternion q, Vector3 v) { return Quaternion.Inverse(q) * v; }

		// Distance along the normalized dir to the first hit, or -1.
		internal virtual float Cast(Vector3 o, Vector3 dir, out Vector3 normal) { normal = Vector3.zero; return -1f; }
		// Centre and radius of a sphere around the collider, for contact tests.
		internal virtual void Sphere(out Vector3 c, out float r) { c = transform.position; r = 0f; }

		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Contacts of bodies: OnCollisionEnter on both objects when the bounding spheres of a body's collider and another collider start to overlap.
		// There is no response: bodies pass through each other.
		internal static void DetectCollisions()
		{
			All.RemoveAll(c => c == null);
			// Trigger colliders are left out, so OnTriggerEnter is never sent. Unity also sends
			// OnCollisionStay and OnCollisionExit, but only OnCollisionEnter is sent here.
			List<Collider> cs = All.FindAll(c => c.Live && !c.isTrigger && (c is SphereCollider || c is BoxCollider));
			Rigidbody[] body = new Rigidbody[cs.Count];
			for (int i = 0; i < cs.Count; i++) body[i] = cs[i].GetComponentInParent<Rigidbody>();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Count; i++)
			{
				if (body[i] == null) continue;
				for (int j = 0; j < cs.Count; j++)
				{
					if (j == i || (body[j] != null && (j < i || body[j] == body[i]))) continue;
					Collider a = cs[i], b = cs[j];
					Vector3 ca, cb; float r1, r2;
					a.Sphere(out ca, out r1); b.Sphere(out cb, out r2);
					Vector3 d = cb - ca;
					if (d.sqrMagnitude > (r1 + r2) * (r1 + r2)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					float m = d.magnitude;
					Vector3 n = m > 0f ? d / m : Vector3.up;
					Vector3 p = ca + d * (r1 / (r1 + r2 > 0f ? r1 + r2 : 1f));
					Vector3 va = body[i].velocity, vb = body[j] != null ? body[j].velocity : Vector3.zero;
					Send(a, body[i], new Collision(b, va - vb, p, -n));
					Send(b, body[j], new Collision(a, vb - va, p, n));
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		// To the collider's object and, as in Unity, to its body's object.
		static void Send(Collider c, Rigidbody rb, Collision col)
		{
			c.gameObject.SendMessage("OnCollisionEnter", col);
			if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage("OnCollisionEnter", col);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override void Sphere(out Vector3 c, out float r)
		{
			Vector3 s = Scale();
			c = transform.position + transform.rotation * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}
		internal override float Cast(Vector3 o, Vector3 dir, out Vector3 normal)
		{
			Vector3 c; float r;
			Sphere(out c, out r);
			Vector3 oc = o - c;
			float b = oc.x * dir.x + oc.y * dir.y + oc.z * dir.z, q = oc.sqrMagnitude - r * r, disc = b * b - q;
			normal = Vector3.zero;
			// As in Unity, a ray that starts inside the collider does not hit it.
			if (disc < 0f || q <= 0f) return -1f;
			float sq = (float)Math.Sqrt(disc), t = -b - sq;
			if (t < 0f) return -1f;
			normal = (o + dir * t - c) / r;
			return t;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);
		internal override void Sphere(out Vector3 c, out float r)
		{
			Vector3 s = Scale();
			c = transform.position + transform.rotation * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			r = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z).magnitude * 0.5f;
		}
		// Slab test in the box's own space; the ray parameter is the same in both spaces.
		internal override float Cast(Vector3 o, Vector3 dir, out Vector3 normal)
		{
			Vector3 s = Scale();
			Vector3 lo = InvRotate(transform.rotation, o - transform.position), ld = InvRotate(transform.rotation, dir);
			float[] p = { lo.x / s.x - center.x, lo.y / s.y - center.y, lo.z / s.z - center.z };
			float[] d = { ld.x / s.x, ld.y / s.y, ld.z / s.z };
			float[] h = { Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f };
			float tmin = 0f, tmax = float.MaxValue; int axis = -1; float sign = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(p[i]) > h[i]) return -1f; continue; }
				float t1 = (-h[i] - p[i]) / d[i], t2 = (h[i] - p[i]) / d[i];
				float sg = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; sg = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return -1f;
			}
			// As in Unity, a ray that starts inside the collider does not hit it.
			if (axis < 0) return -1f;
			Vector3 n = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
			normal = transform.rotation * n;
			return tmin;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		/// <summary>
		/// Gives the hit collider's own transform, where Unity gives the transform of the attached
		/// Rigidbody when there is one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public Collision(Collider other, Vector3 relVel, Vector3 point, Vector3 normal)
		{
			collider = other;
			relativeVelocity = relVel;
			contacts = new[] { new ContactPoint { point = point, normal = normal } };
		}
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	// Rays against the sphere and box colliders of active objects; nothing else is solid (the open sea hits nothing).
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
		{
			RaycastHit h;
			return Raycast(origin, direction, out h, maxDistance);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = new RaycastHit();
			float m = direction.magnitude;
			if (m <= 0f) return false;
			Vector3 dir = direction / m;
			float best = maxDistance;
			bool hit = false;
			foreach (Collider c in Collider.All)
			{
				// Layers are not checked, so colliders on the Ignore Raycast layer are hit too;
				// Unity's default layer mask leaves them out.
				if (!c.Live) continue;
				Vector3 n;
				float t = c.Cast(origin, dir, out n);
				if (t < 0f || t > best) continue;
				best = t; hit = true;
				hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
			}
			return hit;
		}
	}

	// Cloth simulation is not run; it keeps what scripts set.
	public class Cloth : Component
	{
		public bool enabled = true;
		public Vector3 externalAcceleration;
	}
}
