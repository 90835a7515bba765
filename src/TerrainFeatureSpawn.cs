/*
 * Holds at most one pooled terrain object. randomizeTerrain returns any current object to the
 * pool, draws a key from spawnLootTable, and attaches the new object at this spawn point's origin
 * with this spawn point's scale.
 */
using UnityEngine;


public class TerrainFeatureSpawn : MonoBehaviour
{
	private GameObject terrainObject;
	public string spawnLootTable = "pink_city_building_table";

	/// <summary>
	/// Draws a green marker in the scene view only while no object is attached.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (this.terrainObject == null)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawCube(base.transform.position + Vector3.up * 0.5f, new Vector3(0.5f, 1f, 0.5f));
		}
	}

	public void randomizeTerrain()
	{
		this.clearTerrain();
		string a = LootDropTableController.instance.dropLoot(this.spawnLootTable, null);
		this.terrainObject = ObjectFactory.instance.pooledObject(a);
		this.terrainObject.transform.parent = base.transform;
		this.terrainObject.transform.localScale = base.transform.localScale;
		this.terrainObject.transform.localPosition = Vector3.zero;
	}

	public void clearTerrain()
	{
		if (this.terrainObject == null)
		{
			return;
		}
		ObjectFactory.instance.returnPooledObject(this.terrainObject);
		this.terrainObject = null;
	}
}
