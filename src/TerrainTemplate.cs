using System;
using UnityEngine;


public class TerrainTemplate : PrefabTemplate
{
	public string[] randomKeys;
	public Color gizmoColor = Color.green;
	public float terrainSize = 10f;

	private void Awake()
	{
		// Picks the prefab key at random on each Awake; randomKeys must be non-empty.
		base.prefabKey = this.randomKeys[UnityEngine.Random.Range(0, this.randomKeys.Length)];
	}

	public void OnDrawGizmos()
	{
		// Renames the object after its key in the editor so templates are easy to identify.
		if (base.gameObject.name != this.prefabKey + "_template")
		{
			base.gameObject.name = this.prefabKey + "_template";
		}
		Gizmos.color = this.gizmoColor;
		Gizmos.matrix = base.transform.localToWorldMatrix;
		// Draws a terrainSize square outline with both diagonals in local space; e.g. size 10
		// gives corners at ±5.
		float num = this.terrainSize / 2f;
		Vector3 vector = new Vector3(-num, 0f, -num);
		Vector3 vector2 = new Vector3(-num, 0f, num);
		Vector3 vector3 = new Vector3(num, 0f, -num);
		Vector3 vector4 = new Vector3(num, 0f, num);
		Gizmos.DrawLine(vector, vector2);
		Gizmos.DrawLine(vector, vector3);
		Gizmos.DrawLine(vector, vector4);
		Gizmos.DrawLine(vector4, vector2);
		Gizmos.DrawLine(vector4, vector3);
		Gizmos.DrawLine(vector2, vector3);
	}
}
