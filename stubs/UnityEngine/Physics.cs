// Stand-in for the Unity engine: physics on axis-aligned boxes (colliders, CharacterController, triggers, Raycast, Rigidbody as data).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] private bool m_enabled = true;
		public bool isTrigger;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale, size = LocalSize;
				// The box takes the collider's local size times lossyScale and ignores rotation,
				// so a turned collider keeps its unturned size. Unity instead returns the world
				// box that encloses the rotated shape.
				return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)));
			}
		}
		internal bool Live { get { return m_enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
	}

	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float height = 2f;
		public float radius = 0.5f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		internal override Vector3 LocalCenter { get { return center; } }
		/// <summary>
		/// Here the controller is a box of radius*2 by height by radius*2, while Unity's
		/// CharacterController is a capsule.
		/// </summary>
		internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, height, radius * 2f); } }

		/// <summary>Moves an axis at a time, stopping at solid colliders; each contact sends OnControllerColliderHit.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			var flags = CollisionFlags.None;
			var hits = new List<ControllerColliderHit>();
			Collider[] solids = Physics.Solids(this).ToArray();
			// Motion is applied along x, then z, then y, stopping flat at each blocker with no
			// sliding, and Move never reads slopeLimit or stepOffset. Unity's controller climbs
			// steps and slopes by those values.
			foreach (int axis in new[] { 0, 2, 1 })
			{
				float d = motion[axis];
				if (d == 0f) continue;
				Bounds me = bounds;
				float travel = Mathf.Abs(d), sign = Mathf.Sign(d);
				Collider blocker = null;
				foreach (Collider c in solids)
				{
					Bounds other = c.bounds;
					if (!Physics.Overlap(me, other, axis)) continue;
					float gap = d > 0f ? other.min[axis] - me.max[axis] : me.min[axis] - other.max[axis];
					if (gap < -1e-3f || gap >= travel) continue;
					travel = Mathf.Max(gap, 0f);
					blocker = c;
				}
				Vector3 step = Vector3.zero;
				step[axis] = sign * travel;
				transform.position += step;
				if (blocker == null) continue;
				me = bounds;
				Vector3 normal = Vector3.zero, point = me.center;
				normal[axis] = -sign;
				point[axis] = d > 0f ? me.max[axis] : me.min[axis];
				hits.Add(new ControllerColliderHit { controller = this, collider = blocker, point = point, normal = normal, moveDirection = motion.normalized, moveLength = motion.magnitude });
				flags |= axis == 1 ? (d < 0f ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
			}
			isGrounded = (flags & CollisionFlags.Below) != 0;
			collisionFlags = flags;
			velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			foreach (ControllerColliderHit hit in hits)
				foreach (Component c in gameObject.components.ToArray()) PlayerLoop.Send(c, "OnControllerColliderHit", hit);
			return flags;
		}
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
	}

	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	/// <summary>Kept as data: nothing simulates bodies; position is the transform's.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic, useGravity = true;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;
		public Vector3 velocity;
		public float mass = 1f;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			// Velocity changes at once here, whereas in Unity a force takes effect at the next
			// physics step. ForceMode.Acceleration falls to the last branch and is divided by
			// mass, unlike Unity, where Acceleration ignores mass.
			velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force / (mode == ForceMode.Impulse ? mass : 1f) : force * Time.deltaTime / mass;
		}
		public void Sleep() { velocity = Vector3.zero; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static int solverIterationCount = 6;
		public const int DefaultRaycastLayers = -5;
		static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static IEnumerable<Collider> All()
		{
			foreach (GameObject go in PlayerLoop.sceneObjects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is Collider && ((Collider)c).Live) yield return (Collider)c;
		}

		/// <summary>Boxes that overlap by more than a hair; resting on a floor is not an overlap.</summary>
		internal static bool Overlap(Bounds a, Bounds b, int exceptAxis = -1)
		{
			for (int i = 0; i < 3; i++)
				if (i != exceptAxis && (a.min[i] >= b.max[i] - 1e-4f || a.max[i] <= b.min[i] + 1e-4f)) return false;
			return true;
		}

		internal static IEnumerable<Collider> Solids(CharacterController self)
		{
			return All().Where(c => c != self && !c.isTrigger && !(c is CharacterController) && !c.transform.IsChildOf(self.transform));
		}

		/// <summary>Sends OnTriggerEnter/Stay/Exit to both sides of each pair where one is a trigger and one moves (Rigidbody or CharacterController).</summary>
		internal static void Step()
		{
			Collider[] all = All().ToArray();
			var moving = new HashSet<Collider>(all.Where(c => c is CharacterController || c.attachedRigidbody != null));
			Dictionary<Collider, Bounds> bounds = all.ToDictionary(c => c, c => c.bounds);
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider a in moving)
			{
				foreach (Collider b in all)
				{
					if (a == b || (!a.isTrigger && !b.isTrigger) || b.transform.IsChildOf(a.transform) || a.transform.IsChildOf(b.transform)) continue;
					if (moving.Contains(b) && b.GetInstanceID() < a.GetInstanceID()) continue;
					if (Overlap(bounds[a], bounds[b])) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			}
			foreach (var pair in now) Notify(pair, s_touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in s_touching) if (!now.Contains(pair)) Notify(pair, "OnTriggerExit");
			s_touching = now;
		}

		static void Notify(KeyValuePair<Collider, Collider> pair, string message)
		{
			if (pair.Key) foreach (Component c in pair.Key.gameObject.components.ToArray()) if (pair.Value) PlayerLoop.Send(c, message, pair.Value);
			if (pair.Value) foreach (Component c in pair.Value.gameObject.components.ToArray()) if (pair.Key) PlayerLoop.Send(c, message, pair.Key);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hit = new RaycastHit();
			float best = distance;
			bool found = false;
			foreach (Collider c in All())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// Every collider, spheres and controllers included, is hit-tested as its bounds
				// box, unlike Unity, which tests the real shape.
				Bounds b = c.bounds;
				if (b.Contains(ray.origin)) continue;
				float t;
				Vector3 n;
				if (Slab(ray, b, out t, out n) && t <= best)
				{
					best = t; found = true;
					hit = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t, normal = n };
				}
			}
			return found;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray { origin = origin, direction = direction }, out hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray { origin = origin, direction = direction }, out hit, distance, layerMask);
		}

		static bool Slab(Ray ray, Bounds b, out float tEnter, out Vector3 normal)
		{
			tEnter = 0f; normal = Vector3.zero;
			float tExit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], min = b.min[i], max = b.max[i];
				if (Mathf.Abs(d) < 1e-6f) { if (o < min || o > max) return false; continue; }
				float t1 = (min - o) / d, t2 = (max - o) / d;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				if (t1 > tEnter) { tEnter = t1; normal = Vector3.zero; normal[i] = -Mathf.Sign(d); }
				tExit = Mathf.Min(tExit, t2);
				if (tEnter > tExit) return false;
			}
			return true;
		}
	}
}
