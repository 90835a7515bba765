/*
 * Hands out the template's child transforms in order as spawn slots and places a pooled enemy at
 * each slot; with three children, a fourth spawn returns null until resetTemplate sets the index
 * back to 0.
 */
using UnityEngine;
public class EnemyFleetTemplate : MonoBehaviour
{
	public int positionIndex;
	public EnemySpawnPoint currentSpawnPoint;

	public void resetTemplate ()
	{
		positionIndex = 0;
	}
	
	public Transform nextPositionInTemplate ()
	{
		// Unlike spawnEnemy, this wraps around to the first child instead of stopping.
		if (positionIndex >= transform.childCount) {
			positionIndex = 0;
		}
		
		return transform.GetChild (positionIndex++);
	}
	
	public GameObject spawnEnemy (string enemyKey, WaveFormationMovementType movementType, bool assignMovement)
	{
		if (positionIndex >= transform.childCount) {
			return null;
        }

        GameObject result = ObjectFactory.instance.pooledObjectWithDefault(enemyKey, ObjectFactory.instance.defaultNullEnemy);
		// Parented to the slot to take its world pose, then moved under the template's parent with
		// world position kept, so the enemy ends up beside the template rather than inside it.
		result.transform.SetParent (nextPositionInTemplate (), true);
		result.transform.localPosition = Vector3.zero;
		result.transform.localEulerAngles = Vector3.zero;
		result.transform.SetParent (transform.parent, true);

		EnemyController c = result.GetComponent(typeof(EnemyController)) as EnemyController;
		c.enemyID = enemyKey;


		if (assignMovement) {
			currentSpawnPoint.attachMover (c, movementType);
		}

		// Movement is attached before the enemy wakes and resets, so reset restarts the new mover.
		c.dormant (false);
		c.reset ();
		c.spawnPoint = name;
		return result;
	}
}
