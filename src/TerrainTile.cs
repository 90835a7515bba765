using UnityEngine;


public class TerrainTile : MonoBehaviourThatPools
{
	public int xPosition;
	public int zPosition;
	public float gridSize;

	/// <summary>
	/// Tests whether a local position falls in this tile's grid cell; e.g. gridSize 5 and x 12 give
	/// cell 2.
	/// </summary>
	public bool isAtPosition(Vector3 position)
	{
		int num = Mathf.FloorToInt(position.x / this.gridSize);
		int num2 = Mathf.FloorToInt(position.z / this.gridSize);
		return num == this.xPosition && num2 == this.zPosition;
	}

	public void moveToIndex(int x, int z)
	{
		this.xPosition = x;
		this.zPosition = z;
		// Grid indices map to local position by multiplying by gridSize.
		base.transform.localPosition = new Vector3((float)x * this.gridSize, 0f, (float)z * this.gridSize);
	}
}
