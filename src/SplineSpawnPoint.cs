/*
 * Spawns enemies onto a spline and releases them in order with a minimum gap. spawnEnemy parks
 * each enemy's spline follower in a waiting list. Update counts down each follower's move delay,
 * moves expired followers into a first-in-first-out queue, and wakes at most one per frame once
 * the spacing countdown passes. Paused frames change nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplineSpawnPoint : EnemySpawnPoint
{
	public SplinePath splinePath;
	public GameObject moverPrefab;

	public bool drawGizmos = false;

	private float countdown;
	public float minimumSpawnInterval = 0.1f;

	public Queue<MovementSplineFollower> spawnQueue = new Queue<MovementSplineFollower>();

	public List<MovementSplineFollower> itemsWaitingForSpawn = new List<MovementSplineFollower>();
	private List<MovementSplineFollower> itemsToMove = new List<MovementSplineFollower>();
	private void OnDrawGizmos()
	{
		if (!drawGizmos)
		{
			return;
		}
		if (splinePath == null)
		{
			return;
		}
		Gizmos.color = gizmoColor;
		splinePath.drawGizmo();
		// The gizmo pass also snaps this object to play field height in the editor.
		Vector3 startingPosition = transform.position;
		startingPosition.y = GameController.playFieldHeight;
		transform.position = startingPosition;
	}

    public override GameObject spawnEnemy(string objectKey, float moveDelay)
    {
		GameObject enemy = ObjectFactory.instance.pooledObjectWithDefault(objectKey, ObjectFactory.instance.defaultNullEnemy);
		enemy.transform.position = splinePath.startOfCurve();
		enemy.transform.parent = enemyContainer;
		
		EnemyController theBaddy = enemy.GetComponent(typeof(EnemyController)) as EnemyController;
		theBaddy.enemyID = objectKey;

		Movement movement = attachSplineMover(theBaddy);
		MovementSplineFollower splineMotion = movement as MovementSplineFollower;
		splineMotion.attachToSpline(splinePath, moveDelay);
		
		itemsWaitingForSpawn.Add(splineMotion);

		theBaddy.reset();
		theBaddy.spawnPoint = name;
		
		return enemy;
    }

	/// <summary>
	/// Resets the spacing, so the next follower waits at least minimumSpawnInterval, 0.1 s by
	/// default.
	/// </summary>
	private void releaseEnemyFromQueue()
	{
		MovementSplineFollower follower = spawnQueue.Dequeue();
		follower.wakeUp();
		countdown = minimumSpawnInterval;
	}

	private void Update()
	{
		if (GameController.instance.gameIsPaused)
		{
			return;
		}
		if (itemsWaitingForSpawn.Count > 0)
		{
			itemsToMove.Clear();
			for (int i = 0; i < itemsWaitingForSpawn.Count; i++)
			{
				itemsWaitingForSpawn[i].moveCountdown -= Time.deltaTime;
				// Followers that expire in the same frame enter the queue in list order.
				if (itemsWaitingForSpawn[i].moveCountdown < 0)
				{
					itemsToMove.Add(itemsWaitingForSpawn[i]);
				}
			}

			for (int i = 0; i < itemsToMove.Count; i++)
			{
				spawnQueue.Enqueue(itemsToMove[i]);
				itemsWaitingForSpawn.Remove(itemsToMove[i]);
			}
		}

		// The spacing countdown pauses while the queue is empty, so a follower queued after a gap
		// still waits out whatever was left of it.
		if (spawnQueue.Count == 0) 
		{ 
			return;
		}
		countdown -= Time.deltaTime;
		if (countdown < 0)
		{
			releaseEnemyFromQueue();
		}
	}
}
