/*
 * On the resetPrefab broadcast, places a pooled object for prefabKey at this template's pose under
 * the spawn point's container. An object with an EnemyController gets the key as its enemy ID and
 * is woken and reset; any other object only receives a reset message.
 */
using UnityEngine;
using Ellavex;

public class PrefabTemplate : MonoBehaviour
{
	public string prefabKey = "simplePlane";

	public void resetPrefab(EnemySpawnPoint spawnPoint)
	{
		GameObject enemy = ObjectFactory.instance.pooledObjectWithDefault(prefabKey, ObjectFactory.instance.defaultNullEnemy);
		enemy.transform.position = transform.position;
		enemy.transform.rotation = transform.rotation;
		enemy.transform.SetParent(spawnPoint.enemyContainer, true);
		EnemyController theBaddy = enemy.GetComponent(typeof(EnemyController)) as EnemyController;
		if (theBaddy == null)
		{
			enemy.SendMessage("reset", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			theBaddy.enemyID = prefabKey;
			theBaddy.dormant(false);
			theBaddy.reset();

		}
	}
}
