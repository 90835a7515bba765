using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ellavex
{
	public static class SystemHelper
	{
		/// <summary>
		/// The app's data folder, ending with '/'.
		/// </summary>
		public static string documentsDirectory()
		{
			return Application.persistentDataPath + "/";
		}

		public static string documentFilePath(string relativePath)
		{
			return documentsDirectory() + relativePath;
		}

		/// <summary>
		/// Example: [a, b, c]. No tabs, so it can sit in a tab-separated dump.
		/// </summary>
		public static string listToString<T>(IEnumerable<T> list)
		{
			if (list == null) return "null";
			return "[" + string.Join(", ", list) + "]";
		}

		/// <summary>
		/// A random element, or the default value for an empty list.
		/// </summary>
		public static T randomElement<T>(this List<T> list)
		{
			if (list == null || list.Count == 0) return default(T);
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		/// <summary>
		/// Case-insensitive equality; two nulls match.
		/// </summary>
		public static bool stringsMatch(this string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
