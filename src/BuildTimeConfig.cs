using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flags the build writes, e.g. "-bundleVersion 1.0.0 -targetPlatform ios"; a flag's value is
/// every word up to the next flag.
/// </summary>
public class BuildTimeConfig : MonoBehaviour {

	public string arguments = string.Empty;

	private string[] words() {
		return arguments.Split(new char[] { ' ', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	public List<string> allFlags() {
		List<string> flags = new List<string>();
		foreach (string word in words()) {
			if (word.StartsWith("-")) flags.Add(word);
		}
		return flags;
	}

	public string argStringForFlag(string flag) {
		return argStringForFlag(flag, string.Empty);
	}

	/// <summary>
	/// Case is ignored and the leading '-' is optional.
	/// </summary>
	public string argStringForFlag(string flag, string defaultValue) {
		string[] all = words();
		for (int i = 0; i < all.Length; i++) {
			if (!all[i].StartsWith("-") || all[i].Substring(1).ToLower() != flag.TrimStart('-').ToLower()) continue;
			List<string> value = new List<string>();
			for (int j = i + 1; j < all.Length && !all[j].StartsWith("-"); j++) value.Add(all[j]);
			return string.Join(" ", value.ToArray());
		}
		return defaultValue;
	}
}
