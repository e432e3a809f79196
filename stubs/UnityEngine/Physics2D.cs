// Stand-in for the Unity engine's 2D physics, plain: bodies fall with gravity, drag and forces; overlapping boxes send
// OnTriggerEnter2D/Exit2D where either is a trigger; a body falling onto a solid box comes to rest on its top
// with OnCollisionEnter2D/Exit2D. Enough for running on platforms, jumping, landing, pickups and obstacles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public float drag;
		public float mass = 1f;
		public bool isKinematic;
		[NonSerialized] internal Vector2 force;

		public void AddForce(Vector2 f) { force += f; }
		/// <summary>
		/// Adds torque / mass to angularVelocity at once; Unity divides by rotational inertia and
		/// applies the torque over the physics step.
		/// </summary>
		public void AddTorque(float torque) { angularVelocity += torque / mass; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		/// <summary>
		/// A zero-size box at the object's position here; Unity gives the world bounds of the
		/// collider's shape.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
				// Rotation is ignored here; Unity's bounds enclose the rotated box.
				return new Bounds(c, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		const float ContactSlop = 0.02f;

		static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		internal static void Step()
		{
			// One step per frame on the scaled frame time; Unity steps physics at fixedDeltaTime,
			// zero or more times a frame.
			float dt = Time.deltaTime;
			List<Collider2D> colliders = new List<Collider2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c is Collider2D && ((Collider2D)c).enabled) colliders.Add((Collider2D)c);
					if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
				}
			}
			Dictionary<Collider2D, Rigidbody2D> owner = new Dictionary<Collider2D, Rigidbody2D>();
			foreach (Collider2D c in colliders) owner[c] = c.attachedRigidbody;

			HashSet<(Collider2D, Collider2D)> newContacts = new HashSet<(Collider2D, Collider2D)>();
			foreach (Rigidbody2D rb in bodies)
			{
				// Kinematic bodies do not move here; Unity moves them by their velocity.
				if (rb.isKinematic) { rb.force = Vector2.zero; continue; }
				List<Collider2D> own = colliders.FindAll(c => owner[c] == (object)rb && !c.isTrigger);
				Dictionary<Collider2D, float> bottoms = new Dictionary<Collider2D, float>();
				foreach (Collider2D c in own) bottoms[c] = c.bounds.min.y;

				rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
				rb.force = Vector2.zero;
				rb.velocity = rb.velocity * (1f / (1f + dt * rb.drag));
				rb.transform.position += (Vector3)(rb.velocity * dt);
				if (rb.angularVelocity != 0)
					rb.transform.eulerAngles += new Vector3(0, 0, rb.angularVelocity * dt);

				if (rb.velocity.y > 0) continue;
				foreach (Collider2D mine in own)
					foreach (Collider2D other in colliders)
					{
						// Only landing on the tops of static or kinematic colliders is resolved;
						// Unity also resolves sides, ceilings and dynamic pairs.
						if (other.isTrigger || owner[other] != null && !owner[other].isKinematic) continue;
						Bounds a = mine.bounds, b = other.bounds;
						if (a.min.x >= b.max.x || a.max.x <= b.min.x) continue;
						float top = b.max.y;
						if (bottoms[mine] >= top - ContactSlop && a.min.y <= top + ContactSlop)
						{
							rb.transform.position += new Vector3(0, top - a.min.y, 0);
							rb.velocity = new Vector2(rb.velocity.x, 0);
							newContacts.Add((mine, other));
						}
					}
			}
			foreach (var pair in newContacts)
				if (!contacts.Contains(pair)) Send(pair.Item1, pair.Item2, owner, "OnCollisionEnter2D", true);
			foreach (var pair in contacts)
				if (!newContacts.Contains(pair) && Alive(pair)) Send(pair.Item1, pair.Item2, owner, "OnCollisionExit2D", true);
			contacts = newContacts;

			HashSet<(Collider2D, Collider2D)> newTriggers = new HashSet<(Collider2D, Collider2D)>();
			Dictionary<Collider2D, Bounds> box = new Dictionary<Collider2D, Bounds>();
			foreach (Collider2D c in colliders) box[c] = c.bounds;
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider2D a = colliders[i];
				Rigidbody2D ra = owner[a];
				if (ra == null) continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					Collider2D b = colliders[j];
					Rigidbody2D rbb = owner[b];
					if (i == j || rbb != null && j < i || ra == (object)rbb || !a.isTrigger && !b.isTrigger) continue;
					if (box[a].Intersects(box[b])) newTriggers.Add((a, b));
				}
			}
			foreach (var pair in newTriggers)
				if (!triggers.Contains(pair) && Alive(pair)) Send(pair.Item1, pair.Item2, owner, "OnTriggerEnter2D", false);
			foreach (var pair in triggers)
				if (!newTriggers.Contains(pair) && Alive(pair)) Send(pair.Item1, pair.Item2, owner, "OnTriggerExit2D", false);
			triggers = newTriggers;
		}

		// Both colliders still there and on: a message that turned one off or destroyed it stops the others of the frame.
		static bool Alive((Collider2D, Collider2D) pair)
		{
			return !pair.Item1.destroyed && !pair.Item2.destroyed && pair.Item1.enabled && pair.Item2.enabled
				&& !Engine.IsPendingDestroy(pair.Item1.gameObject) && !Engine.IsPendingDestroy(pair.Item2.gameObject);
		}

		static void Send(Collider2D a, Collider2D b, Dictionary<Collider2D, Rigidbody2D> owner, string message, bool collision)
		{
			Deliver(a, b, owner, message, collision);
			if (Alive((a, b))) Deliver(b, a, owner, message, collision);
		}

		// To the scripts on the collider's object and on its body's object, with the other collider.
		static void Deliver(Collider2D to, Collider2D other, Dictionary<Collider2D, Rigidbody2D> owner, string message, bool collision)
		{
			object arg = collision ? (object)new Collision2D { collider = other } : other;
			List<GameObject> targets = new List<GameObject> { to.gameObject };
			Rigidbody2D rb;
			if (owner.TryGetValue(to, out rb) && rb != null && rb.gameObject != to.gameObject) targets.Add(rb.gameObject);
			foreach (GameObject go in targets)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed && !Engine.IsPendingDestroy(go)
						&& Messages.Has(c, message))
						Engine.Call(c, message, arg);
		}
	}
}
