/*
 * Spawns a boss from the object pool at this point's position and rotation, under the enemy
 * container. A pooled object with an EnemyController is given its ID and spawn-point name, then
 * woken and reset; any other object gets a reset message instead.
 */
using UnityEngine;

public class EnemyBossSpawnPoint : EnemySpawnPoint
{
	public override GameObject spawnEnemy(string objectKey, float delay)
	{
		GameObject myObject = ObjectFactory.instance.pooledObject(objectKey);
		myObject.transform.position = transform.position;
		myObject.transform.rotation = transform.rotation;
		// Passing true keeps the world position and rotation that were just set.
		myObject.transform.SetParent(enemyContainer, true);
		EnemyController controller = myObject.GetComponent(typeof(EnemyController)) as EnemyController;
		
		if(controller == null)
		{
			myObject.SendMessage("reset", SendMessageOptions.DontRequireReceiver);
			return myObject;
		}
		controller.enemyID = objectKey;
		controller.spawnPoint = this.name;
		controller.dormant(false);
		controller.reset();
		return myObject;
	}
}
