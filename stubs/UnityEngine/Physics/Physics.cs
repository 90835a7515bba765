// Stands in for UnityEngine's 3D physics: Collider, BoxCollider, SphereCollider, triggers and Physics.Raycast.
// Every overlap of two enabled colliders counts as a trigger contact (no Rigidbody or isTrigger needed);
// boxes are taken as axis-aligned boxes in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Vector3 center { get; set; }
		public Bounds bounds { get { Bounds b = new Bounds(); Vector3 min, max; WorldBox(out min, out max); b.center = (min + max) * 0.5f; b.extents = (max - min) * 0.5f; return b; } }
		internal virtual void WorldBox(out Vector3 min, out Vector3 max) { min = max = transform.TransformPoint(center); }
		internal virtual bool Intersects(Collider o) => false;
		internal virtual bool Raycast(Ray ray, out float dist, out Vector3 normal) { dist = 0f; normal = Vector3.zero; return false; }
		internal bool live => !destroyed && enabled && gameObjectValue.activeInHierarchy;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		internal override void WorldBox(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			Vector3 h = size * 0.5f;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}

		internal override bool Intersects(Collider o)
		{
			if (o is SphereCollider s) return s.Intersects(this);
			WorldBox(out Vector3 a0, out Vector3 a1);
			o.WorldBox(out Vector3 b0, out Vector3 b1);
			return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
		}

		internal override bool Raycast(Ray ray, out float dist, out Vector3 normal)
		{
			WorldBox(out Vector3 min, out Vector3 max);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			normal = Vector3.zero;
			dist = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f) { if (o < min[i] || o > max[i]) return false; continue; }
				float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
				float sign = -1f;
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; sign = 1f; }
				if (t1 > tmin) { tmin = t1; normal = Vector3.zero; normal[i] = sign; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			dist = Math.Max(tmin, 0f);
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		internal Vector3 WorldCenter => transform.TransformPoint(center);
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

		internal override void WorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = WorldCenter, r = Vector3.one * WorldRadius;
			min = c - r;
			max = c + r;
		}

		internal override bool Intersects(Collider o)
		{
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			if (o is SphereCollider s) { float rr = r + s.WorldRadius; return (s.WorldCenter - c).sqrMagnitude <= rr * rr; }
			o.WorldBox(out Vector3 min, out Vector3 max);
			Vector3 p = Vector3.Max(min, Vector3.Min(max, c));
			return (p - c).sqrMagnitude <= r * r;
		}

		internal override bool Raycast(Ray ray, out float dist, out Vector3 normal)
		{
			Vector3 c = WorldCenter, oc = ray.origin - c;
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			dist = 0f;
			normal = Vector3.zero;
			if (disc < 0f) return false;
			float sq = (float)Math.Sqrt(disc), t = -b - sq;
			if (t < 0f) t = -b + sq;
			if (t < 0f) return false;
			dist = q <= 0f ? 0f : t;
			normal = (ray.GetPoint(dist) - c).normalized;
			return true;
		}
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

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (Collider c in EngineLoop.colliders)
			{
				if (!c.live || (layerMask & (1 << c.gameObjectValue.layer)) == 0) continue;
				if (c.Raycast(ray, out float d, out Vector3 n) && d <= maxDistance && (!hit || d < hitInfo.distance))
				{
					hit = true;
					hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
				}
			}
			return hit;
		}

		static bool Related(Transform a, Transform b) => a.IsChildOf(b) || b.IsChildOf(a);

		// Called by the frame loop: OnTriggerEnter / OnTriggerStay / OnTriggerExit on both objects.
		internal static void StepTriggers()
		{
			List<Collider> live = EngineLoop.colliders.FindAll(c => c.live);
			var now = new Dictionary<(int, int), (Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (Related(a.transform, b.transform) || !a.Intersects(b)) continue;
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
			if (!a.live || !b.live) return;
			Messages.Send(a.gameObjectValue, message, b);
			if (a.live && b.live) Messages.Send(b.gameObjectValue, message, a);
		}

		internal static void ResetTriggers() { touching = new Dictionary<(int, int), (Collider, Collider)>(); }
	}
}
