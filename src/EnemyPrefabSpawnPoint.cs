/*
 * Spawns a pooled enemy, or the factory's default null enemy, at this point's horizontal position
 * but at play field height, facing the point's rotation. It broadcasts resetPrefab so template
 * children can place their own enemies, then wakes and resets the controller and records this
 * point's name.
 */
using UnityEngine;
using Ellavex;

public class EnemyPrefabSpawnPoint : EnemySpawnPoint
{
	public override GameObject spawnEnemy(string objectKey, float delay)
	{
		GameObject enemy = ObjectFactory.instance.pooledObjectWithDefault(objectKey, ObjectFactory.instance.defaultNullEnemy);
		Vector3 spawnPosition = transform.position;
		spawnPosition.y = GameController.playFieldHeight;
		enemy.transform.position = spawnPosition;
		enemy.transform.rotation = transform.rotation;
		enemy.transform.SetParent(enemyContainer, true); 
		enemy.BroadcastMessage("resetPrefab", this, SendMessageOptions.DontRequireReceiver);

		EnemyController theBaddy = enemy.GetComponent(typeof(EnemyController)) as EnemyController;
		theBaddy.enemyID = objectKey;

		theBaddy.dormant(false);
		theBaddy.reset();
		theBaddy.spawnPoint = name;
		return enemy;
	}
}
