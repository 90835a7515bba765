using UnityEngine;

/// <summary>
/// Base mover. Its owner calls updatePosition every frame; subclasses move in updateWhileAlive.
/// After flee the base takes over and flies toward a flee zone until culled.
/// </summary>
public class Movement : MonoBehaviour
{
	public float speed = 4f;
	public Vector3 position;
	public Vector3 direction;
	public bool canUpdate = true;
	public bool hasBeenVisible;
	public float exitSpeedFactor = 1f;

	protected Transform myTransform;
	protected EnemyController myEnemy;
	protected bool fleeing;

	void Awake ()
	{
		setUpMover ();
	}

	/// <summary>
	/// Runs once, on Awake or on the first call that needs it, whichever comes first.
	/// </summary>
	protected void setUpMover ()
	{
		if (myTransform != null) {
			return;
		}
		myTransform = transform;
		myEnemy = GetComponent<EnemyController> ();
		direction = myTransform.forward;
		position = myTransform.position;
		initializeMover ();
	}

	public virtual void initializeMover ()
	{
	}

	public virtual void restart ()
	{
		setUpMover ();
		canUpdate = true;
		hasBeenVisible = false;
		fleeing = false;
		position = myTransform.position;
		direction = myTransform.forward;
	}

	public virtual void updateWhileAlive ()
	{
	}

	public void updatePosition ()
	{
		setUpMover ();
		if (GameController.instance.gameIsPaused) {
			return;
		}
		if (fleeing) {
			myTransform.Translate (Vector3.forward * speed * exitSpeedFactor * Time.deltaTime * GameController.instance.GetGamePlaySpeed ());
			position = myTransform.position;
		} else if (canUpdate) {
			Vector3 before = position;
			Vector3 transformBefore = myTransform.position;
			updateWhileAlive ();
			// Movers that only move the transform get position kept in step with it.
			if (position == before && myTransform.position != transformBefore) {
				position = myTransform.position;
			}
		}
		if (myEnemy != null && myEnemy.killed) {
			return;
		}
		if (!hasBeenVisible && GameController.isOnScreen (position)) {
			hasBeenVisible = true;
		}
		checkForCull ();
	}

	/// <summary>
	/// An enemy is culled once it has been on screen (or is fleeing) and leaves the culling bounds.
	/// </summary>
	public virtual void checkForCull ()
	{
		if (myEnemy != null && (hasBeenVisible || fleeing) && GameController.positionIsOutsideCullingBounds (position, true, true)) {
			myEnemy.cull ();
		}
	}

	public virtual void flee ()
	{
		setUpMover ();
		fleeing = true;
		Vector3 target = ZoneController.instance.fleeTarget ().position;
		target.y = myTransform.position.y;
		if (target != myTransform.position) {
			myTransform.LookAt (target);
		}
	}

	public virtual void startEnemyGuns (float bulletSpeed)
	{
		setUpMover ();
		if (myEnemy != null) {
			myEnemy.turnOnGuns (bulletSpeed);
		}
	}

	public void setSpeed (float newSpeed)
	{
		speed = newSpeed;
	}

	public void setExitSpeed (float factor)
	{
		exitSpeedFactor = factor;
	}
}
