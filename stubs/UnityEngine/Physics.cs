// Stand-in for Unity's physics: rigidbodies move by their velocity (no gravity, no collision
// response); colliders are world-space boxes or spheres that send OnTriggerEnter/Stay/Exit and
// OnCollisionEnter when they start, keep or stop overlapping; Raycast tests the same shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool isKinematic;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Impulse)
				velocity += force / mass;
			else if (mode == ForceMode.VelocityChange)
				velocity += force;
			else if (mode == ForceMode.Acceleration)
				velocity += force * Time.fixedDeltaTime;
			else
				velocity += force * Time.fixedDeltaTime / mass;
		}
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool isTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

		// The world shape: a box (center, half extents) or, when radius > 0, a sphere.
		internal virtual void Shape(out Vector3 center, out Vector3 extents, out float radius)
		{
			center = transform.position;
			extents = Vector3.zero;
			radius = 0;
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Shape(out Vector3 c, out Vector3 extents, out float radius)
		{
			c = transform.TransformPoint(center);
			extents = Abs(Vector3.Scale(transform.lossyScale, size)) / 2;
			radius = 0;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override void Shape(out Vector3 c, out Vector3 extents, out float r)
		{
			Vector3 s = Abs(transform.lossyScale);
			c = transform.TransformPoint(center);
			extents = Vector3.zero;
			r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
		}
	}

	// A capsule is taken as the box around it.
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override void Shape(out Vector3 c, out Vector3 extents, out float r)
		{
			Vector3 size = new Vector3(radius * 2, radius * 2, radius * 2);
			size[direction] = Math.Max(height, radius * 2);
			c = transform.TransformPoint(center);
			extents = Abs(Vector3.Scale(transform.lossyScale, size)) / 2;
			r = 0;
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		struct Contact
		{
			public Collider a, b;
			public bool trigger;
		}

		static List<Contact> contacts = new List<Contact>();

		internal static void Reset() { contacts.Clear(); }

		static List<Collider> ActiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).enabled && !c.destroyed)
							list.Add((Collider)c);
			return list;
		}

		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = EngineHost.SceneObjects().Where(go => go.activeInHierarchy)
				.Select(go => go.GetComponent<Rigidbody>()).Where(r => r != null && !r.isKinematic).ToList();
			float fastest = bodies.Count == 0 ? 0 : bodies.Max(r => r.velocity.magnitude) * dt;
			// Fast bodies move in steps of at most 4 units, so a bullet does not pass through a target.
			int steps = Math.Min(50, Math.Max(1, (int)Math.Ceiling(fastest / 4f)));
			for (int i = 0; i < steps; i++)
			{
				foreach (Rigidbody r in bodies)
					if (!r.destroyed)
						r.transform.position += r.velocity * (dt / steps);
				Detect(i == steps - 1);
			}
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 ca, ea, cb, eb;
			float ra, rb;
			a.Shape(out ca, out ea, out ra);
			b.Shape(out cb, out eb, out rb);
			if (ra > 0 && rb > 0)
				return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
			if (ra > 0 || rb > 0)
			{
				Vector3 sc = ra > 0 ? ca : cb, bc = ra > 0 ? cb : ca, be = ra > 0 ? eb : ea;
				float r = Math.Max(ra, rb);
				Vector3 closest = new Vector3(Mathf.Clamp(sc.x, bc.x - be.x, bc.x + be.x), Mathf.Clamp(sc.y, bc.y - be.y, bc.y + be.y), Mathf.Clamp(sc.z, bc.z - be.z, bc.z + be.z));
				return (closest - sc).sqrMagnitude <= r * r;
			}
			return Math.Abs(ca.x - cb.x) <= ea.x + eb.x && Math.Abs(ca.y - cb.y) <= ea.y + eb.y && Math.Abs(ca.z - cb.z) <= ea.z + eb.z;
		}

		static void Detect(bool lastStep)
		{
			List<Collider> colliders = ActiveColliders();
			List<Contact> now = new List<Contact>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || (ra != null && ra == rb) || a.gameObject == b.gameObject)
						continue;
					if (Overlap(a, b))
						now.Add(new Contact { a = a, b = b, trigger = a.isTrigger || b.isTrigger });
				}
			foreach (Contact c in now)
			{
				bool known = contacts.Any(k => k.a == c.a && k.b == c.b);
				if (!known)
					Send(c, c.trigger ? "OnTriggerEnter" : "OnCollisionEnter");
				else if (lastStep && c.trigger)
					Send(c, "OnTriggerStay");
			}
			foreach (Contact k in contacts)
				if (k.trigger && !now.Any(c => c.a == k.a && c.b == k.b) && k.a != null && k.b != null
					&& k.a.gameObject.activeInHierarchy && k.b.gameObject.activeInHierarchy)
					Send(k, "OnTriggerExit");
			contacts = now;
		}

		static void Send(Contact c, string message)
		{
			Deliver(c.a, c.b, message);
			if (c.a != null && c.b != null)
				Deliver(c.b, c.a, message);
		}

		static void Deliver(Collider self, Collider other, string message)
		{
			if (self == null || other == null || !self.gameObject.activeInHierarchy)
				return;
			object arg = message == "OnCollisionEnter" ? new Collision { collider = other } : (object)other;
			foreach (Component comp in self.gameObject.components.ToArray())
				if (comp is MonoBehaviour && ((MonoBehaviour)comp).enabled && !comp.destroyed)
					Messages.Send((MonoBehaviour)comp, message, arg);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = float.MaxValue;
			foreach (Collider col in ActiveColliders())
			{
				Vector3 c, e;
				float r, t;
				col.Shape(out c, out e, out r);
				if (!(r > 0 ? RaySphere(origin, d, c, r, out t) : RayBox(origin, d, c, e, out t)) || t > maxDistance || t >= best)
					continue;
				best = t;
				hitInfo = new RaycastHit { collider = col, distance = t };
			}
			return best < float.MaxValue;
		}

		// A ray that starts inside a shape does not hit it, as in Unity.
		static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			t = -b - (float)Math.Sqrt(Math.Max(disc, 0));
			return q > 0 && disc >= 0 && t >= 0;
		}

		static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 e, out float t)
		{
			float tmin = float.MinValue, tmax = float.MaxValue;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				float lo = c[i] - e[i], hi = c[i] + e[i];
				if (o[i] < lo || o[i] > hi)
					inside = false;
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo || o[i] > hi)
					{
						t = 0;
						return false;
					}
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			t = tmin;
			return !inside && tmax >= tmin && tmin >= 0;
		}
	}
}
