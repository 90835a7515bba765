// Stands in for UnityEngine.AnimationCurve, Keyframe, WrapMode and Gradient (real Hermite and gradient evaluation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Keyframe, this one has no weights and no weightedMode, so every curve is
	/// evaluated as if none of its keys were weighted.
	/// </summary>
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();
		[field: SerializeField] public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		[field: SerializeField] public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get => m_Curve.ToArray();
			set { m_Curve = new List<Keyframe>(value ?? new Keyframe[0]); m_Curve.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public int length => m_Curve.Count;

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		int Insert(Keyframe key)
		{
			int i = 0;
			while (i < m_Curve.Count && m_Curve[i].time < key.time) i++;
			if (i < m_Curve.Count && m_Curve[i].time == key.time) return -1;
			m_Curve.Insert(i, key);
			return i;
		}

		// The new key gets smooth tangents.
		public int AddKey(float time, float value)
		{
			int i = Insert(new Keyframe(time, value));
			if (i >= 0) SmoothTangents(i, 0f);
			return i;
		}

		public int MoveKey(int index, Keyframe key)
		{
			Keyframe old = m_Curve[index];
			m_Curve.RemoveAt(index);
			int i = Insert(key);
			if (i >= 0) return i;
			// When another key already holds key.time, the old key goes back unchanged and the new
			// key is dropped; Unity instead places the new key at the old key's time.
			m_Curve.Insert(index, old);
			return index;
		}

		// Unity's spline slope: a weighted mean of the slopes to the neighbours (weight -1..1), or the slope to the one neighbour at an end.
		public void SmoothTangents(int index, float weight)
		{
			int n = m_Curve.Count;
			if (n < 2) return;
			Keyframe k = m_Curve[index];
			float m;
			if (index == 0) m = Slope(m_Curve[0], m_Curve[1]);
			else if (index == n - 1) m = Slope(m_Curve[n - 2], m_Curve[n - 1]);
			else m = (1f + weight) * 0.5f * Slope(m_Curve[index - 1], k) + (1f - weight) * 0.5f * Slope(k, m_Curve[index + 1]);
			k.inTangent = k.outTangent = m;
			m_Curve[index] = k;
		}

		static float Slope(Keyframe a, Keyframe b)
		{
			float dx = b.time - a.time;
			return Mathf.Abs(dx) < 1e-10f ? 0f : (b.value - a.value) / dx;
		}

		public float Evaluate(float time)
		{
			int n = m_Curve.Count;
			if (n == 0) return 0f;
			if (n == 1) return m_Curve[0].value;
			float start = m_Curve[0].time, end = m_Curve[n - 1].time;
			if (time < start) time = Wrap(time, start, end, preWrapMode);
			else if (time > end) time = Wrap(time, start, end, postWrapMode);
			if (time <= start) return m_Curve[0].value;
			if (time >= end) return m_Curve[n - 1].value;
			int i = 1;
			while (m_Curve[i].time < time) i++;
			return Hermite(m_Curve[i - 1], m_Curve[i], time);
		}

		static float Wrap(float time, float start, float end, WrapMode mode)
		{
			float span = end - start;
			if (span <= 0f) return start;
			float t = time - start, r = t - (float)Math.Floor(t / span) * span;
			if (mode == WrapMode.Loop) return start + r;
			if (mode == WrapMode.PingPong) { r = t - (float)Math.Floor(t / (2f * span)) * 2f * span; return start + span - Math.Abs(r - span); }
			return Mathf.Clamp(time, start, end);
		}

		static float Hermite(Keyframe a, Keyframe b, float time)
		{
			float dx = b.time - a.time;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float t = (time - a.time) / dx, t2 = t * t, t3 = t2 * t;
			float m0 = a.outTangent * dx, m1 = b.inTangent * dx;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * m0 + (t3 - t2) * m1 + (-2f * t3 + 3f * t2) * b.value;
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	// Blend mode: colour and alpha are interpolated linearly between their keys, held flat outside them.
	[Serializable]
	public class Gradient
	{
		[SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		[SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		/// <summary>
		/// No cap on the number of keys is checked here, whereas Unity allows at most eight colour
		/// keys and eight alpha keys.
		/// </summary>
		public GradientColorKey[] colorKeys { get => m_ColorKeys; set => m_ColorKeys = Sorted(value, k => k.time); }
		public GradientAlphaKey[] alphaKeys { get => m_AlphaKeys; set => m_AlphaKeys = Sorted(value, k => k.time); }

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		static T[] Sorted<T>(T[] keys, Func<T, float> time)
		{
			T[] r = (T[])keys.Clone();
			Array.Sort(r, (a, b) => time(a).CompareTo(time(b)));
			return r;
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			int n = m_ColorKeys.Length;
			if (n > 0)
			{
				int i = 0;
				while (i < n && m_ColorKeys[i].time < time) i++;
				if (i == 0) c = m_ColorKeys[0].color;
				else if (i == n) c = m_ColorKeys[n - 1].color;
				else
				{
					GradientColorKey a = m_ColorKeys[i - 1], b = m_ColorKeys[i];
					c = Color.Lerp(a.color, b.color, (time - a.time) / (b.time - a.time));
				}
			}
			float alpha = 1f;
			n = m_AlphaKeys.Length;
			if (n > 0)
			{
				int i = 0;
				while (i < n && m_AlphaKeys[i].time < time) i++;
				if (i == 0) alpha = m_AlphaKeys[0].alpha;
				else if (i == n) alpha = m_AlphaKeys[n - 1].alpha;
				else
				{
					GradientAlphaKey a = m_AlphaKeys[i - 1], b = m_AlphaKeys[i];
					alpha = Mathf.Lerp(a.alpha, b.alpha, (time - a.time) / (b.time - a.time));
				}
			}
			c.a = alpha;
			return c;
		}
	}
}
