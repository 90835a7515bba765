using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Ellavex;

/// <summary>
/// Settings of the run (build flags, config scripts, the host's --set and runtime flags), kept in a static
/// store that survives scene loads. Keys are lower-cased. Each add appends to the key's list; the single-value
/// getters read the latest value.
/// </summary>
public class EnvironmentController
{
	static Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();

	public static void addEnvironmentValueForKey(string value, string key)
	{
		if (key == null)
		{
			return;
		}
		key = key.ToLower();
		List<string> list;
		if (!values.TryGetValue(key, out list))
		{
			list = new List<string>();
			values[key] = list;
		}
		list.Add(value);
	}

	public static string stringForKey(string key)
	{
		List<string> list;
		if (key == null || !values.TryGetValue(key.ToLower(), out list) || list.Count == 0)
		{
			return null;
		}
		return list[list.Count - 1];
	}

	public static List<string> stringListForKey(string key)
	{
		List<string> list;
		if (key == null || !values.TryGetValue(key.ToLower(), out list))
		{
			return new List<string>();
		}
		return new List<string>(list);
	}

	public static object objectForLowercaseKey(string key)
	{
		return stringForKey(key);
	}

	public static bool boolForKey(string key)
	{
		return MathfExtensions.parseBool(stringForKey(key));
	}

	public static float floatForKey(string key)
	{
		float f;
		string s = stringForKey(key);
		return s != null && float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
	}

	public static int intForKey(string key)
	{
		int i;
		string s = stringForKey(key);
		if (s != null && int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
		{
			return i;
		}
		return (int)floatForKey(key);
	}

	/// <summary>
	/// As LODController.setupPlatform: the platform is the "targetPlatform" setting (else Application.platform),
	/// and an Android build's store is the "marketplaceForLinking" setting (google or amazon).
	/// </summary>
	public static EnvironmentMarketplace marketplace()
	{
		string platform = (stringForKey("targetPlatform") ?? Application.platform.ToString()).ToLower();
		string market = (stringForKey("marketplaceForLinking") ?? string.Empty).ToLower();
		if (platform.Contains("ios") || platform.Contains("iphone"))
		{
			return EnvironmentMarketplace.ios;
		}
		if (platform.Contains("android"))
		{
			if (market == "google")
			{
				return EnvironmentMarketplace.googlePlay;
			}
			return market == "amazon" ? EnvironmentMarketplace.amazon : EnvironmentMarketplace.unknown;
		}
		if (platform.Contains("steam") || platform.Contains("standalone") || platform.Contains("player") || platform.Contains("editor"))
		{
			return EnvironmentMarketplace.steam;
		}
		return EnvironmentMarketplace.unknown;
	}
}
