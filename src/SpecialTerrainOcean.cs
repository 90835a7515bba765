using System;
using UnityEngine;

/// <summary>
/// Holds the ocean's water overlay: TerrainMachine shows it for the ocean table, and it hides
/// again when the terrain changes to another table.
/// </summary>
public class SpecialTerrainOcean : MonoBehaviour
{
	public GameObject waterOverlay;

	void Start()
	{
		NotificationServer.instance.addObserver(gameObject, "TerrainDidChangeNotification", new Action<object>(terrainDidChange));
	}

	private void terrainDidChange(object note)
	{
		if (waterOverlay != null && (note as string) != GetComponent<TerrainMachine>().oceanTerrainTable) {
			waterOverlay.SetActive(false);
		}
	}
}
