/*
 * Component whose Start and Update hooks take no action.
 */
using UnityEngine;


public class TerrainTileFactory : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
