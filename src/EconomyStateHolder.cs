/*
 * loadFromDisk builds an empty holder and merges the file into it through importSave, so a missing
 * or unreadable file yields an empty state instead of an exception. Values stay in memory until
 * save writes them all back as one JSON object. Setting a key to null removes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Ellavex;

/// <summary>
/// The player's saved state: one string per key, written as a JSON object to economy.json under
/// Application.persistentDataPath.
/// </summary>
public class EconomyStateHolder
{
	Dictionary<string, string> values = new Dictionary<string, string>();

	static string savePath()
	{
		return Path.Combine(Application.persistentDataPath, "economy.json");
	}

	public static EconomyStateHolder loadFromDisk()
	{
		EconomyStateHolder holder = new EconomyStateHolder();
		try
		{
			if (File.Exists(savePath()))
			{
				// A file whose top level is not a JSON object comes back null from the cast and is
				// skipped.
				Dictionary<string, object> saved = GenericsJSONParser.JsonDecode(File.ReadAllText(savePath())) as Dictionary<string, object>;
				if (saved != null)
				{
					holder.importSave(saved);
				}
			}
		}
		catch (Exception e)
		{
			MDebug.LogError("[ECONOMY] cannot read the save: " + e.Message);
		}
		return holder;
	}

	public string stringForKey(string key)
	{
		string v;
		return key != null && values.TryGetValue(key, out v) ? v : null;
	}

	public void setStringForKey(string key, string value)
	{
		if (key == null)
		{
			return;
		}
		if (value == null)
		{
			values.Remove(key);
			return;
		}
		values[key] = value;
	}

	public List<string> allKeys()
	{
		return new List<string>(values.Keys);
	}

	public void removeKey(string key)
	{
		values.Remove(key);
	}

	public void save()
	{
		try
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			// The whole file is written in one call; a failure is only logged, and the values stay
			// in memory.
			File.WriteAllText(savePath(), exportSaveToDiskVersion2());
		}
		catch (Exception e)
		{
			MDebug.LogError("[ECONOMY] cannot write the save: " + e.Message);
		}
	}

	public string exportSaveToDiskVersion2()
	{
		Dictionary<string, object> export = new Dictionary<string, object>();
		foreach (KeyValuePair<string, string> kv in values)
		{
			export[kv.Key] = kv.Value;
		}
		return GenericsJSONParser.JsonEncode(export);
	}

	/// <summary>
	/// Merges a save (from disk or the cloud): missing keys are taken, numbers keep the larger value and an
	/// unlock ("YES"/"true") wins over a false value; any other local value stays.
	/// </summary>
	public void importSave(Dictionary<string, object> save)
	{
		foreach (KeyValuePair<string, object> kv in save)
		{
			if (kv.Key == null || kv.Value == null)
			{
				continue;
			}
			// Values that are not strings, such as numbers, become text in invariant culture, so
			// 3.5 becomes "3.5".
			string incoming = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
			string local = stringForKey(kv.Key);
			double a, b;
			if (local == null)
			{
				values[kv.Key] = incoming;
			}
			else if (double.TryParse(local, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && double.TryParse(incoming, NumberStyles.Float, CultureInfo.InvariantCulture, out b))
			{
				// Both values are numbers: with local "10", incoming "7" keeps 10, while incoming
				// "12" replaces it.
				if (b > a)
				{
					values[kv.Key] = incoming;
				}
			}
			else if (MathfExtensions.parseBool(incoming) && !MathfExtensions.parseBool(local))
			{
				// Reached only when the two values are not both numbers: incoming "YES" over local
				// "no" is taken, but one plain text never replaces another.
				values[kv.Key] = incoming;
			}
		}
	}
}
