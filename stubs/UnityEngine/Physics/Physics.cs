// Stands in for UnityEngine's 3D physics: Collider, BoxCollider, SphereCollider, triggers and Physics.Raycast.
// Every overlap of two enabled colliders counts as a trigger contact (no Rigidbody or isTrigger needed);
// boxes are taken as axis-aligned boxes in world space. A Rigidbody (inert) joins the colliders below it
// into one body and also receives their trigger messages, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Vector3 center { get; set; }
		public Bounds bounds { get { Cache(); Bounds b = new Bounds(); b.center = (wmin + wmax) * 0.5f; b.extents = (wmax - wmin) * 0.5f; return b; } }
		// World-space shape, computed once per physics step: the box, and for spheres the centre and radius.
		[NoClone] internal Vector3 wmin, wmax, wc;
		[NoClone] internal float wr;
		internal virtual void Cache() { wmin = wmax = wc = transform.TransformPoint(center); }
		internal bool live => !destroyed && enabled && gameObjectValue.activeInHierarchy;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		internal bool Intersects(Collider o)
		{
			if (wmin.x > o.wmax.x || wmax.x < o.wmin.x || wmin.y > o.wmax.y || wmax.y < o.wmin.y || wmin.z > o.wmax.z || wmax.z < o.wmin.z) return false;
			SphereCollider s = this as SphereCollider ?? o as SphereCollider;
			if (s == null) return true;
			Collider other = s == this ? o : this;
			if (other is SphereCollider s2) { float rr = s.wr + s2.wr; return (s2.wc - s.wc).sqrMagnitude <= rr * rr; }
			Vector3 p = Vector3.Max(other.wmin, Vector3.Min(other.wmax, s.wc));
			return (p - s.wc).sqrMagnitude <= s.wr * s.wr;
		}

		internal virtual bool Raycast(Ray ray, out float dist, out Vector3 normal)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			normal = Vector3.zero;
			dist = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f) { if (o < wmin[i] || o > wmax[i]) return false; continue; }
				float t1 = (wmin[i] - o) / d, t2 = (wmax[i] - o) / d;
				float sign = -1f;
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; sign = 1f; }
				if (t1 > tmin) { tmin = t1; normal = Vector3.zero; normal[i] = sign; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			// A ray that starts inside the box is reported as a hit at distance 0. Unity's
			// raycasts don't detect a collider that contains the ray's origin.
			dist = Math.Max(tmin, 0f);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		internal override void Cache()
		{
			wmin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			wmax = -wmin;
			Vector3 h = size * 0.5f;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				wmin = Vector3.Min(wmin, p);
				wmax = Vector3.Max(wmax, p);
			}
			wc = (wmin + wmax) * 0.5f;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		internal override void Cache()
		{
			Vector3 s = transform.lossyScale;
			wc = transform.TransformPoint(center);
			wr = radius * Mathf.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			wmin = wc - Vector3.one * wr;
			wmax = wc + Vector3.one * wr;
		}

		internal override bool Raycast(Ray ray, out float dist, out Vector3 normal)
		{
			Vector3 oc = ray.origin - wc;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - wr * wr, disc = b * b - q;
			dist = 0f;
			normal = Vector3.zero;
			if (disc < 0f) return false;
			float sq = (float)Math.Sqrt(disc), t = -b - sq;
			if (t < 0f) t = -b + sq;
			if (t < 0f) return false;
			// An origin inside the sphere (q <= 0) is reported as a hit at distance 0, with the
			// normal pointing from the centre towards the origin. Unity's raycasts don't detect a
			// collider that contains the ray's origin.
			dist = q <= 0f ? 0f : t;
			normal = (ray.GetPoint(dist) - wc).normalized;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();
		static readonly bool[,] ignoredLayers = new bool[32, 32];

		// The layer collision matrix of the project's physics settings: ignored pairs never touch.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore; }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers[layer1, layer2];

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (Collider c in EngineLoop.colliders)
			{
				if (!c.live || (layerMask & (1 << c.gameObjectValue.layer)) == 0) continue;
				c.Cache();
				if (c.Raycast(ray, out float d, out Vector3 n) && d <= maxDistance && (!hit || d < hitInfo.distance))
				{
					hit = true;
					hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
				}
			}
			return hit;
		}

		static bool Related(Collider a, Collider b)
		{
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			return ra != null && ra == rb || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform);
		}

		// Called by the frame loop: OnTriggerEnter / OnTriggerStay / OnTriggerExit on both objects.
		internal static void StepTriggers()
		{
			// This is stepped by the frame loop, not on a fixed timestep, so OnTriggerStay arrives
			// once per rendered frame. Unity sends it once per physics step.
			List<Collider> live = EngineLoop.colliders.FindAll(c => c.live);
			foreach (Collider c in live) c.Cache();
			live.Sort((a, b) => a.wmin.x != b.wmin.x ? a.wmin.x.CompareTo(b.wmin.x) : a.GetInstanceID().CompareTo(b.GetInstanceID()));
			var now = new Dictionary<(int, int), (Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count && live[j].wmin.x <= live[i].wmax.x; j++)
				{
					Collider a = live[i], b = live[j];
					if (ignoredLayers[a.gameObjectValue.layer, b.gameObjectValue.layer] || !a.Intersects(b) || Related(a, b)) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					now[ia < ib ? (ia, ib) : (ib, ia)] = (a, b);
				}
			var previous = touching;
			touching = now;
			foreach (var kv in previous)
				if (!now.ContainsKey(kv.Key)) Send("OnTriggerExit", kv.Value.Item1, kv.Value.Item2);
			foreach (var kv in now)
				Send(previous.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter", kv.Value.Item1, kv.Value.Item2);
		}

		static void Send(string message, Collider a, Collider b)
		{
			SendTo(message, a, b);
			SendTo(message, b, a);
		}

		static void SendTo(string message, Collider self, Collider other)
		{
			if (!self.live || !other.live) return;
			Messages.Send(self.gameObjectValue, message, other);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObjectValue && self.live && other.live) Messages.Send(body.gameObject, message, other);
		}

		internal static void ResetTriggers() { touching = new Dictionary<(int, int), (Collider, Collider)>(); }
	}
}
