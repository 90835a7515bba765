/*
 * Accepts the resetPrefab broadcast sent at spawn and does nothing with it.
 */
using UnityEngine;
using Ellavex;

public class EnemyTagPrefabTemplate : MonoBehaviour
{
	public void resetPrefab(EnemySpawnPoint spawnPoint)
	{
	}
}
