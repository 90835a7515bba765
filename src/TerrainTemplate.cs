/*
 * Template whose prefab key is chosen at random from randomKeys on Awake. In the editor it renames
 * its object after that key and outlines a square of side terrainSize.
 */
using System;
using UnityEngine;


public class TerrainTemplate : PrefabTemplate
{
	public string[] randomKeys;
	public Color gizmoColor = Color.green;
	public float terrainSize = 10f;

	private void Awake()
	{
		// Random.Range with ints excludes the upper bound, so any entry can be picked; randomKeys
		// needs at least one entry.
		base.prefabKey = this.randomKeys[UnityEngine.Random.Range(0, this.randomKeys.Length)];
	}

	public void OnDrawGizmos()
	{
		if (base.gameObject.name != this.prefabKey + "_template")
		{
			base.gameObject.name = this.prefabKey + "_template";
		}
		Gizmos.color = this.gizmoColor;
		Gizmos.matrix = base.transform.localToWorldMatrix;
		// Example: size 10 puts the corners at plus or minus 5 in local space. Both diagonals are
		// drawn as well.
		float halfSize = this.terrainSize / 2f;
		Vector3 nearLeft = new Vector3(-halfSize, 0f, -halfSize);
		Vector3 farLeft = new Vector3(-halfSize, 0f, halfSize);
		Vector3 nearRight = new Vector3(halfSize, 0f, -halfSize);
		Vector3 farRight = new Vector3(halfSize, 0f, halfSize);
		Gizmos.DrawLine(nearLeft, farLeft);
		Gizmos.DrawLine(nearLeft, nearRight);
		Gizmos.DrawLine(nearLeft, farRight);
		Gizmos.DrawLine(farRight, farLeft);
		Gizmos.DrawLine(farRight, nearRight);
		Gizmos.DrawLine(farLeft, nearRight);
	}
}
