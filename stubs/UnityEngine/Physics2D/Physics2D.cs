// Stands in for UnityEngine's 2D physics: Rigidbody2D, Collider2D (box, circle), PhysicsMaterial2D, Collision2D and Physics2D.
// Each frame after the 3D triggers, bodies that aren't kinematic move by gravity and velocity; a circle collider of such a
// body that comes to overlap another enabled collider sends OnTriggerEnter2D (either is a trigger), or is pushed out and
// bounces by the larger bounciness of the two materials and sends OnCollisionEnter2D, to both objects. Boxes are
// axis-aligned in world space; a body's box colliders don't collide.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		[field: SerializeField] public Vector2 velocity { get; set; }
		[field: SerializeField] public float angularVelocity { get; set; }
		[field: SerializeField] public float gravityScale { get; set; } = 1f;
		[field: SerializeField] public bool isKinematic { get; set; }

		// The body is where its transform is.
		public Vector2 position
		{
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}

		public float rotation
		{
			get => transform.eulerAngles.z;
			set => transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, value);
		}
	}

	public sealed class PhysicsMaterial2D : Object
	{
		public float bounciness { get; set; }
		public float friction { get; set; } = 0.4f;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

		internal Vector2 Center => transform.TransformPoint(offset);
		// Nearest point of this shape to p, and whether p lies inside it.
		internal virtual Vector2 Closest(Vector2 p, out bool inside) { inside = false; return Center; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) * 0.5f; } }

		internal override Vector2 Closest(Vector2 p, out bool inside)
		{
			Vector2 c = Center, h = Half, d = p - c;
			inside = Mathf.Abs(d.x) < h.x && Mathf.Abs(d.y) < h.y;
			if (!inside) return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
			// Inside: the nearest face.
			if (h.x - Mathf.Abs(d.x) < h.y - Mathf.Abs(d.y)) return new Vector2(c.x + Mathf.Sign(d.x) * h.x, p.y);
			return new Vector2(p.x, c.y + Mathf.Sign(d.y) * h.y);
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

		internal override Vector2 Closest(Vector2 p, out bool inside)
		{
			Vector2 c = Center, d = p - c;
			float r = WorldRadius;
			inside = d.sqrMagnitude < r * r;
			return d.sqrMagnitude > 0f ? c + d.normalized * r : c + Vector2.up * r;
		}
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider != null ? collider.gameObject : null;
	}

	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static bool Live(Collider2D c) => !c.destroyed && c.live;

		// Called by the frame loop.
		internal static void Step()
		{
			float dt = Time.deltaTime;
			if (dt <= 0f) return;
			List<Collider2D> colliders = EngineLoop.OfType(typeof(Collider2D)).ConvertAll(c => (Collider2D)c).FindAll(Live);
			var now = new HashSet<(Collider2D, Collider2D)>();
			foreach (Rigidbody2D body in EngineLoop.OfType(typeof(Rigidbody2D)).ToArray())
			{
				if (body.destroyed || body.isKinematic || !body.gameObject.activeInHierarchy) continue;
				body.velocity += gravity * body.gravityScale * dt;
				body.position += body.velocity * dt;
				foreach (Collider2D c in colliders)
				{
					if (!(c is CircleCollider2D mine) || mine.attachedRigidbody != body) continue;
					foreach (Collider2D other in colliders)
						if (other.attachedRigidbody != body && Live(mine) && Live(other) && Contact(body, mine, other)) now.Add((mine, other));
				}
			}
			var previous = touching;
			touching = now;
			foreach (var pair in now)
				if (!previous.Contains(pair)) Enter(pair.Item1, pair.Item2);
		}

		// Whether the body's circle overlaps the other collider; a solid pair is pushed apart and the body's velocity bounces
		// off the contact normal.
		static bool Contact(Rigidbody2D body, CircleCollider2D mine, Collider2D other)
		{
			Vector2 c = mine.Center, p = other.Closest(c, out bool inside);
			float r = mine.WorldRadius, d = (c - p).magnitude;
			if (!inside && d >= r) return false;
			if (mine.isTrigger || other.isTrigger) return true;
			Vector2 n = d > 0f ? (inside ? p - c : c - p) / d : Vector2.up;
			body.position += n * (inside ? r + d : r - d);
			float vn = Vector2.Dot(body.velocity, n);
			if (vn < 0f)
			{
				float bounce = Mathf.Max(mine.sharedMaterial != null ? mine.sharedMaterial.bounciness : 0f, other.sharedMaterial != null ? other.sharedMaterial.bounciness : 0f);
				body.velocity -= n * (vn * (1f + bounce));
			}
			return true;
		}

		static void Enter(Collider2D a, Collider2D b)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			if (Live(a) && Live(b)) Messages.Send(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D { collider = b });
			if (Live(a) && Live(b)) Messages.Send(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D { collider = a });
		}
		internal static void Reset() { touching = new HashSet<(Collider2D, Collider2D)>(); }
	}
}
