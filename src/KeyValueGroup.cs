/*
 * Captures a named group of player values as serializable key/value pairs, reading each value from
 * EconomyController when its key is stored.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class KeyValueGroup
{
	[System.Serializable]
	public class KeyValue
	{
		public string key;
		public string value;
	}
	
	public string				groupKey;
	public List<KeyValue> 		groupedKeyValues = new List<KeyValue>();
	
	/// <summary>
	/// Keys whose lookup returns null are skipped, so the list can hold fewer entries than calls. A
	/// repeated key is added again.
	/// </summary>
	public void storeKeyAndValue(string key)
	{
		KeyValue kv = new KeyValue();
		kv.key = key;
		
		string val = EconomyController.playerStringForKey(key, null);
		if (val == null)
		{
			return;
		}
		
		kv.value = val;
		
		groupedKeyValues.Add(kv);
	}
}
