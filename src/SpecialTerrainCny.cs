/*
 * Lays festival tiles into a TerrainMachine from loot tables, drawing keys from two shuffle bags
 * that both methods share. replaceTerrainFromTable refills the bags and rebuilds every existing
 * block; addNewTerrain then appends rows from the same bags, so it does nothing until a replace
 * call has filled them.
 */
using System;
using System.Collections.Generic;
using Ellavex;
using UnityEngine;

/// <summary>
/// New Year festival terrain: the centre lane is the parade street from the table's "_center"
/// table (the main table when there is none), the side lanes come from the main table.
/// </summary>
public class SpecialTerrainCny : MonoBehaviour
{
	public string cnyTable = "cny_terrain_table";

	private ShuffleBag<string> sideKeys = new ShuffleBag<string>();
	private ShuffleBag<string> centerKeys = new ShuffleBag<string>();

	public bool shouldHandleTable(string tableKey)
	{
		return string.Equals(tableKey, cnyTable, StringComparison.OrdinalIgnoreCase);
	}

	public void replaceTerrainFromTable(string tableKey, TerrainMachine m)
	{
		List<string> sides = LootDropTableController.instance.allLootInTable(tableKey);
		if (sides == null) {
			MDebug.Log("No tiles found: " + tableKey);
			return;
		}
		List<string> centers = LootDropTableController.instance.allLootInTable(tableKey + "_center") ?? sides;
		sideKeys.Clear();
		sideKeys.AddRange(sides);
		centerKeys.Clear();
		centerKeys.AddRange(centers);
		for (int i = 0; i < m.terrainBlocks.Count; i++) {
			m.terrainKeys.Clear();
			// One key per block: index 1 of each group of three takes a centre key, so blocks 0,
			// 1, 2, 3, 4 draw side, centre, side, side, centre.
			m.terrainKeys.AddRange(new string[] { i % 3 == 1 ? centerKeys.Next() : sideKeys.Next() });
			m.replaceTerrainBlock(i);
		}
		// After the loop, terrainKeys holds the full side list instead of the last block's single
		// key.
		m.terrainKeys.Clear();
		m.terrainKeys.AddRange(sides);
		NotificationServer.instance.postNotification("TerrainDidChangeNotification", tableKey);
	}

	public void addNewTerrain(TerrainMachine m)
	{
		if (sideKeys.Count == 0) {
			return;
		}
		Vector3 position = m.addPosition();
		m.addLeftTile(ObjectFactory.instance.pooledObject(sideKeys.Next()), position);
		m.addCenterTile(ObjectFactory.instance.pooledObject(centerKeys.Next()), position);
		m.addRightTile(ObjectFactory.instance.pooledObject(sideKeys.Next()), position);
	}
}
