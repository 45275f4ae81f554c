// Stand-in for the engine's physics (UnityEngine): bodies integrate their velocities, box and
// sphere colliders report overlaps as trigger and collision messages. No collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		/// <summary>
		/// useGravity starts false here, so bodies fall only when a script sets it. Unity's
		/// Rigidbody starts with useGravity true.
		/// </summary>
		public bool isKinematic, useGravity;
		bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) { WakeUp(); velocity += Delta(force, mode); } }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) { WakeUp(); angularVelocity += Delta(torque, mode); } }
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
		Vector3 Delta(Vector3 v, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return v / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				case ForceMode.Impulse: return v / mass;
				default: return v;
			}
		}
		public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		internal void Integrate(float dt)
		{
			if (isKinematic || sleeping) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Max(0, 1 - drag * dt);
			angularVelocity *= Mathf.Max(0, 1 - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			transform.position += velocity * dt;
			transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt)) * transform.rotation;
		}
	}

	public partial class Collider : Behaviour
	{
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal virtual Vector3 Center { get { return transform.position; } }
		/// <summary>
		/// A collider type that doesn't override these members is treated as a single point at its
		/// transform's position. Unity tests such a collider against its real shape.
		/// </summary>
		internal virtual Vector3 Closest(Vector3 p) { return Center; }
		internal virtual float Radius { get { return 0; } }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 half = Vector3.Scale(transform.lossyScale, size) * 0.5f;
			Quaternion r = transform.rotation;
			Vector3 d = Quaternion.Inverse(r) * (p - Center);
			d = new Vector3(Mathf.Clamp(d.x, -Mathf.Abs(half.x), Mathf.Abs(half.x)), Mathf.Clamp(d.y, -Mathf.Abs(half.y), Mathf.Abs(half.y)), Mathf.Clamp(d.z, -Mathf.Abs(half.z), Mathf.Abs(half.z)));
			return Center + r * d;
		}
	}

	public partial class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal override float Radius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
		}
		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 d = p - Center;
			return d.magnitude <= Radius ? p : Center + d.normalized * Radius;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { touching.Clear(); }

		internal static void Step(float dt)
		{
			List<GameObject> live = Engine.Live().Where(g => g.activeInHierarchy).ToList();
			foreach (Rigidbody b in live.SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) b.Integrate(dt);
			List<Collider> colliders = live.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra == rb) continue;
					if (Contact(a, b, out Vector3 point)) now.Add((a, b));
					else continue;
					bool trigger = a.isTrigger || b.isTrigger;
					string phase = touching.Contains((a, b)) ? "Stay" : "Enter";
					if (trigger) { Notify(a, b, "OnTrigger" + phase, b); Notify(b, a, "OnTrigger" + phase, a); }
					else { Notify(a, b, "OnCollision" + phase, Hit(a, b, point)); Notify(b, a, "OnCollision" + phase, Hit(b, a, point)); }
				}
			foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && p.Item1.enabled && p.Item2.enabled && p.Item1.go.activeInHierarchy && p.Item2.go.activeInHierarchy).ToList())
			{
				if (a.isTrigger || b.isTrigger) { Notify(a, b, "OnTriggerExit", b); Notify(b, a, "OnTriggerExit", a); }
				else { Notify(a, b, "OnCollisionExit", Hit(a, b, a.Center)); Notify(b, a, "OnCollisionExit", Hit(b, a, b.Center)); }
			}
			touching = now;
		}

		static bool Contact(Collider a, Collider b, out Vector3 point)
		{
			if (a.Radius == 0 && b.Radius > 0) return Contact(b, a, out point);
			Vector3 onB = b.Closest(a.Center);
			point = onB;
			if (a.Radius > 0) return (onB - a.Center).magnitude <= a.Radius;
			Vector3 onA = a.Closest(b.Center);
			point = (onA + onB) * 0.5f;
			return (a.Closest(onB) - onB).magnitude < 1e-4f || (b.Closest(onA) - onA).magnitude < 1e-4f;
		}

		static Collision Hit(Collider self, Collider other, Vector3 point)
		{
			Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
			return new Collision
			{
				collider = other, rigidbody = theirs,
				relativeVelocity = (theirs != null ? theirs.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero),
				contacts = new[] { new ContactPoint { point = point, normal = (self.Center - point).normalized, thisCollider = self, otherCollider = other } }
			};
		}

		static void Notify(Collider self, Collider other, string message, object arg)
		{
			self.go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.go != self.go) body.go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
