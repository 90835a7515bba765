/*
 * Holds a pack ID and the item IDs added to it, kept in order and with duplicates allowed.
 */
using System.Collections.Generic;

using UnityEngine;

public class iapItemPack
{
	public string itemPackID;
	public List<string> itemsInPack = new List<string>();

	public iapItemPack(string packID)
	{
		this.itemPackID = packID;
	}

	public void addItem (string itemID)
	{
		this.itemsInPack.Add(itemID);
	}
}
