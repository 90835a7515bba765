/*
 * Base for enemy spawn points: holds the container that spawned enemies are parented to and offers
 * helpers that replace an enemy's movement component. The base spawnEnemy returns null and
 * spawnWaitingEnemies does nothing. The gizmo draws a wedge from the point down to the play field.
 */
using UnityEngine;

public class EnemySpawnPoint : MonoBehaviour
{
	public Transform enemyContainer;
	public Color gizmoColor = Color.black;

	/// <summary>
	/// If no object carries the enemyContainer tag, the lookup returns null and reading its
	/// transform throws.
	/// </summary>
	void Start()
	{
		enemyContainer = GameObject.FindGameObjectWithTag("enemyContainer").transform;
	}

    public virtual void spawnWaitingEnemies()
    {

    }

    public virtual GameObject spawnEnemy(string objectKey, float delay)
    {
        return null;
    }

	/// <summary>
	/// Draws in local space an apex at the point and three corners one play-field height below;
	/// with height 9 the corners sit at (-3,-9,-3), (3,-9,-3) and (0,-9,9).
	/// </summary>
	public void OnDrawGizmos()
	{
		Gizmos.color = gizmoColor;
		Gizmos.matrix = transform.localToWorldMatrix;

		Vector3 v0 = Vector3.zero;
		Vector3 v1 = v0;
		Vector3 v2 = v0;
		Vector3 v3 = v0;

		v1.y = -GameController.playFieldHeight;
		v1.x = -GameController.playFieldHeight / 3;
		v1.z = -GameController.playFieldHeight / 3;
		Gizmos.DrawLine(v0, v1);

		v2.y = -GameController.playFieldHeight;
		v2.x = GameController.playFieldHeight / 3;
		v2.z = -GameController.playFieldHeight / 3;
		Gizmos.DrawLine(v0, v2);

		v3.y = -GameController.playFieldHeight;
		v3.x = 0;
		v3.z = GameController.playFieldHeight;
		Gizmos.DrawLine(v0, v3);

		Gizmos.DrawLine(v2, v3);
		Gizmos.DrawLine(v1, v3);
		Gizmos.DrawLine(v2, v1);
	}


	/// <summary>
	/// The first existing Movement is destroyed immediately rather than at frame end, so the new
	/// mover replaces it at once; it is then linked to the enemy and restarted.
	/// </summary>
	public Movement attachMover(EnemyController theEnemy, WaveFormationMovementType movementType)
	{
		
		Movement movement = (Movement)theEnemy.gameObject.GetComponent(typeof(Movement));
		if (movement != null)
		{			
			DestroyImmediate(movement);
		}

		Movement theMover = addMoverWithType(theEnemy, movementType);
		theEnemy.mover = theMover;
		theMover.restart();
		return theMover;
	}

	/// <summary>
	/// Same replacement as attachMover, but the spline follower is not restarted; the caller
	/// attaches it to a spline.
	/// </summary>
	public Movement attachSplineMover(EnemyController theEnemy)
	{
		
		Movement movement = (Movement)theEnemy.gameObject.GetComponent(typeof(Movement));
		if (movement != null)
		{			
			DestroyImmediate(movement);
		}

		MovementSplineFollower theMover = theEnemy.gameObject.AddComponent<MovementSplineFollower>();
		theEnemy.mover = theMover;
		return theMover;
	}



	/// <summary>
	/// Each listed movement type gets its own component, and any other value gets simple forward
	/// movement.
	/// </summary>
	public Movement addMoverWithType(EnemyController theEnemy, WaveFormationMovementType movementType)
	{
		
		if (movementType == WaveFormationMovementType.waitThenTurn)
		{
			MovementWaitThenTurn mover = theEnemy.gameObject.AddComponent<MovementWaitThenTurn>();
			return mover;
		}

		if (movementType == WaveFormationMovementType.outThenBack)
		{
			MovementOutThenBack mover = theEnemy.gameObject.AddComponent<MovementOutThenBack>();
			return mover;
		}
		if (movementType == WaveFormationMovementType.wiggle)
		{
			MovementWiggle mover = theEnemy.gameObject.AddComponent<MovementWiggle>();
			return mover;
		}
		
		if (movementType == WaveFormationMovementType.zoneJumper)
		{
			MovementZoneJumper mover = theEnemy.gameObject.AddComponent<MovementZoneJumper>();
			return mover;
		}
		
		if (movementType == WaveFormationMovementType.zoneHoming)
		{
			MovementZoneHoming mover = theEnemy.gameObject.AddComponent<MovementZoneHoming>();
			return mover;
		}
		
		if (movementType == WaveFormationMovementType.frustrum)
		{
			MovementFrustrum mover = theEnemy.gameObject.AddComponent<MovementFrustrum>();
			return mover;
		}
		
		MovementSimpleForward movement = theEnemy.gameObject.AddComponent<MovementSimpleForward>();
		return movement;
	}
}
