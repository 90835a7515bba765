using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A store product of the golden ticket shop; the asset name is the product id.
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Objects/Shop SKU", fileName = "New Shop SKU", order = 1)]
public class ShopSKU : ScriptableObject
{
	[Serializable]
	public class Item
	{
		public string itemID;
		public int count;
	}

	public List<Item> items = new List<Item>();
}
