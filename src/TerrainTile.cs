/*
 * Pooled tile stored by integer grid cell. moveToIndex places it at cell times gridSize, and
 * isAtPosition tests whether a point falls in that cell.
 */
using UnityEngine;


public class TerrainTile : MonoBehaviourThatPools
{
	public int xPosition;
	public int zPosition;
	public float gridSize;

	public bool isAtPosition(Vector3 position)
	{
		// Example: gridSize 5 maps x 12 to cell 2 and x -1 to cell -1, since flooring rounds down.
		int xCell = Mathf.FloorToInt(position.x / this.gridSize);
		int zCell = Mathf.FloorToInt(position.z / this.gridSize);
		return xCell == this.xPosition && zCell == this.zPosition;
	}

	public void moveToIndex(int x, int z)
	{
		this.xPosition = x;
		this.zPosition = z;
		base.transform.localPosition = new Vector3(x * this.gridSize, 0f, z * this.gridSize);
	}
}
