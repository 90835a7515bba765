/*
 * Lays lane keys from a loot table across rows of three terrain blocks. replaceTerrainFromTable
 * fills the shuffle bag and rewrites the existing rows. addNewTerrain appends rows of pooled
 * tiles, but only once a table has filled the bag. Both draw through nextLane, so a run carries
 * across calls.
 */
using System;
using System.Collections.Generic;
using Ellavex;
using UnityEngine;

/// <summary>
/// Lane terrain: every row is one tile key across all three lanes, and a lane repeats for a run
/// of 1 to maxLaneRun rows before the next is drawn from the table.
/// </summary>
public class SpecialTerrainCrossy : MonoBehaviour
{
	public string crossyTable = "crossy_terrain_table";
	public int maxLaneRun = 3;

	private List<string> laneKeys;
	private ShuffleBag<string> lanes = new ShuffleBag<string>();
	private string currentLane;
	private int runLeft;

	public bool shouldHandleTable(string tableKey)
	{
		return string.Equals(tableKey, crossyTable, StringComparison.OrdinalIgnoreCase);
	}

	public void replaceTerrainFromTable(string tableKey, TerrainMachine m)
	{
		laneKeys = LootDropTableController.instance.allLootInTable(tableKey);
		if (laneKeys == null) {
			MDebug.Log("No tiles found: " + tableKey);
			return;
		}
		lanes.Clear();
		lanes.AddRange(laneKeys);
		// Zero forces a fresh draw, so the new table doesn't continue the old table's run.
		runLeft = 0;
		// Only whole rows are rewritten: with 8 blocks, rows start at 0 and 3, and blocks 6 and 7
		// keep their old terrain.
		for (int i = 0; i + 2 < m.terrainBlocks.Count; i += 3) {
			string lane = nextLane();
			for (int j = i; j < i + 3; j++) {
				m.terrainKeys.Clear();
				m.terrainKeys.AddRange(new string[] { lane });
				m.replaceTerrainBlock(j);
			}
		}
		m.terrainKeys.Clear();
		m.terrainKeys.AddRange(laneKeys);
		NotificationServer.instance.postNotification("TerrainDidChangeNotification", tableKey);
	}

	public void addNewTerrain(TerrainMachine m)
	{
		if (lanes.Count == 0) {
			return;
		}
		string lane = nextLane();
		Vector3 position = m.addPosition();
		m.addLeftTile(ObjectFactory.instance.pooledObject(lane), position);
		m.addCenterTile(ObjectFactory.instance.pooledObject(lane), position);
		m.addRightTile(ObjectFactory.instance.pooledObject(lane), position);
	}

	private string nextLane()
	{
		if (runLeft <= 0) {
			currentLane = lanes.Next();
			// The int maximum of Range is exclusive, so maxLaneRun 3 gives runs of 1 to 3 rows.
			runLeft = UnityEngine.Random.Range(1, maxLaneRun + 1);
		}
		runLeft--;
		return currentLane;
	}
}
