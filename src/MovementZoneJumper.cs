/*
 * Moves an enemy toward a target transform handed back by ZoneController, with optional x/z
 * jitter, and asks for a new zone after it has spent loiterTime seconds within one unit of the
 * current one. Crossing into or out of that one-unit range raises enter and exit hooks that switch
 * guns according to the shooting flags; subclasses override these hooks. restart clears the state
 * and requests a zone, while death, culling and fleeing unregister from ZoneController.
 */
using UnityEngine;

public class MovementZoneJumper : Movement
{
	private Transform zoneTarget;
	public GameZoneType zoneType;

	public float bulletSpeed;
	public bool shootsWhileInZone = true;
	public float loiterTime = 5;
	public bool hoversAroundZone;
	public bool shootsWhileMoving;

	public Vector3 hoverAmount = Vector3.zero;

	private bool isProximal;

	/// <summary>
	/// Seconds of loitering left. It only counts down while within range, and swapZones resets it
	/// to loiterTime.
	/// </summary>
	private float countDown;

	private int zoneIndex = -1;

	public Vector3 randomHoverAmount ()
	{
		Vector3 result = Vector3.zero;

		// Only x and z are jittered, each by up to hoverAmount in either direction, so y is never
		// offset.
		result.x += Random.Range (hoverAmount.x * -1.0f, hoverAmount.x);
		result.z += Random.Range (hoverAmount.z * -1.0f, hoverAmount.z);

		return result;
	}

	public override void restart ()
	{
		base.restart ();

		isProximal = false;

		countDown = loiterTime;

		zoneTarget = null;

		swapZones ();
	}

	public override void flee ()
	{
		ZoneController.instance.remove (this);
		base.flee ();
	}

	void swapZones ()
	{
		countDown = loiterTime;

		// The target arrives through the callback. Until it runs, zoneTarget stays null and
		// updateWhileAlive does nothing.
		ZoneController.instance.lookingForZone (this, zoneType, (Transform newTarget) =>
		{
			zoneTarget = newTarget;
		});

	}

	public void enemyDidDie ()
	{
		ZoneController.instance.remove (this);
	}

	public void enemyDidCull()
	{
		MDebug.Log ("enemyDidCull: " + zoneIndex + " " + GetHashCode ());
		enemyDidDie ();
		didExitZoneProximity ();
	}

	public override void startEnemyGuns (float speed)
	{
		bulletSpeed = speed;

		if (shootsWhileMoving)
			myEnemy.turnOnGuns (bulletSpeed);
	}

	public virtual void didEnterZoneProximity ()
	{
		if (!canUpdate)
			return;
		
		this.gameObject.SendMessage ("enteredMovementZone", SendMessageOptions.DontRequireReceiver);

		if (shootsWhileInZone)
			myEnemy.turnOnGuns (bulletSpeed);
	}

	public virtual void didExitZoneProximity ()
	{
		// When shootsWhileMoving is set, the guns stay on here, since startEnemyGuns had already
		// turned them on for travel.
		if (shootsWhileInZone && !shootsWhileMoving)
			myEnemy.deactivateGuns ();
	}

	public void checkForProximity ()
	{
		if (Vector3.Distance (transform.position, zoneTarget.position) < 1.0f) {
			countDown -= Time.deltaTime;

			if (isProximal == false) {
				isProximal = true;
				didEnterZoneProximity ();
			}
		} else {
			
			if (isProximal) {
				isProximal = false;
				didExitZoneProximity ();
			}
		}
	}

	public override void updateWhileAlive ()
	{
		if (zoneTarget == null)
			return;
		
		Vector3 offsetPosition = transform.position;

		if (hoversAroundZone)
			offsetPosition += randomHoverAmount ();

		Vector3 adjustedPosition = Vector3.MoveTowards (offsetPosition, zoneTarget.position, speed * Time.deltaTime * GameController.instance.GetGamePlaySpeed());

		transform.position = adjustedPosition;

		checkForProximity ();

		if (countDown < 0) {
			swapZones ();
		}
	}
}
