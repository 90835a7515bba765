using UnityEngine;
using System;
using System.Globalization;

namespace Ellavex
{
	public static class MathfExtensions
	{
		/// <summary>
		/// Linear map, not clamped: 5 from 1..10 onto 1..5 gives about 2.8.
		/// </summary>
		public static float Map(this float value, float inMin, float inMax, float outMin, float outMax)
		{
			return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
		}

		public static float MapClamped(float value, float inMin, float inMax, float outMin, float outMax)
		{
			return Map(Mathf.Clamp(value, Mathf.Min(inMin, inMax), Mathf.Max(inMin, inMax)), inMin, inMax, outMin, outMax);
		}

		public static int MapInt(int value, int inMin, int inMax, int outMin, int outMax)
		{
			return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
		}

		public static float Dist(float a, float b)
		{
			return Mathf.Abs(a - b);
		}

		public static float Min(this float a, float b)
		{
			return Mathf.Min(a, b);
		}

		public static bool Approximately(this float a, float b)
		{
			return Mathf.Approximately(a, b);
		}

		/// <summary>
		/// Within 0.00001 of each other, as Unity's Vector3 equality.
		/// </summary>
		public static bool Approximately(this Vector3 a, Vector3 b)
		{
			return (a - b).sqrMagnitude < 1e-10f;
		}

		public static bool IsNAN(this Vector3 v)
		{
			return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z);
		}

		/// <summary>
		/// "true", "yes", "y" or a non-zero number (any case) is true; null and anything else is false.
		/// </summary>
		public static bool parseBool(this string s)
		{
			if (s == null) return false;
			s = s.Trim().ToLower();
			if (s == "true" || s == "yes" || s == "y") return true;
			return s.parseFloat() != 0f;
		}

		public static bool parseBool(this int i)
		{
			return i != 0;
		}

		/// <summary>
		/// 0 for null or bad input.
		/// </summary>
		public static int parseInt(this string s)
		{
			int value;
			if (s != null && int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return value;
			return (int)s.parseFloat();
		}

		public static float parseFloat(this string s)
		{
			float value;
			if (s != null && float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
			return 0f;
		}

		/// <summary>
		/// Names match in any case; an unknown name gives the default member.
		/// </summary>
		public static T parseEnum<T>(this string s) where T : struct
		{
			T value;
			if (s != null && Enum.TryParse<T>(s.Trim(), true, out value)) return value;
			return default(T);
		}
	}
}
