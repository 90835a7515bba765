/*
 * Asks ZoneController for a zone of zoneType and moves toward it. Within 1 unit it fires its guns;
 * after loiterTime it turns toward the player and flies straight out at exitSpeed. Every exit path
 * (timeout, death, cull, flee) unregisters from ZoneController.
 */
using UnityEngine;

public class MovementZoneHoming : Movement
{

	public float loiterTime = 5f;
	public float exitSpeed = 4;
	public Vector3 hoverAmount = Vector3.zero;
	public float redirectDuration = .25f;
	public float turnSpeed = 1;
	public bool shootsWhileInZone = true;

	private Transform zoneTarget;
	public GameZoneType zoneType;
	public float bulletSpeed;
	public bool hoversAroundZone;
	public bool shootsWhileMoving;
	private bool isProximal;
	private float countDown;
	private float proximityChangeCountdown = 0.1f;

	private bool homingMode;

	/// <summary>
	/// Random offset of up to ±hoverAmount on x and z; y is left at zero. It is added every frame,
	/// so the ship jitters while it homes.
	/// </summary>
	public Vector3 randomHoverAmount()
	{
		Vector3 newHover = Vector3.zero;
		newHover.x += Random.Range(hoverAmount.x * -1f, hoverAmount.x);
		newHover.z += Random.Range(hoverAmount.z * -1f, hoverAmount.z);
		return newHover;
	}

	public override void restart()
	{
		base.restart();
		homingMode = true;
		isProximal = false;
		countDown = loiterTime;

		// The target may arrive later through the callback; homing waits for it.
		ZoneController.instance.lookingForZone(this, zoneType, newTarget => {
			zoneTarget = newTarget;
		});
	}

	public void enemyDidDie()
	{
		ZoneController.instance.remove(this);
	}

	public override void flee()
	{
		ZoneController.instance.remove(this);
		base.flee();
	}

	public void enemyDidCull()
	{
		enemyDidDie();
	}

	/// <summary>
	/// Stores the bullet speed for zone firing later, and turns guns on immediately only for movers
	/// that shoot while moving.
	/// </summary>
	public override void startEnemyGuns(float speed)
	{
		bulletSpeed = speed;
		if (shootsWhileMoving)
		{
			myEnemy.turnOnGuns(bulletSpeed);
		}
	}

	public void didEnterZoneProximity()
	{
		gameObject.SendMessage("enteredMovementZone", SendMessageOptions.DontRequireReceiver);
		if (shootsWhileInZone)
		{
			myEnemy.turnOnGuns(bulletSpeed);
		}
	}

	public void didExitZoneProximity()
	{
		if (shootsWhileInZone)
		{
			// Movers that shoot while moving keep their guns on after leaving.
			if (!shootsWhileMoving) myEnemy.deactivateGuns();
		}
	}

	/// <summary>
	/// Entering or leaving the zone is debounced. After each change, no new change is accepted for
	/// 0.6 s, and the first check waits 0.1 s, so jitter at the 1-unit edge cannot toggle the guns
	/// every frame.
	/// </summary>
	public void checkForProximity()
	{
		proximityChangeCountdown -= Time.deltaTime;
		if (proximityChangeCountdown > 0) return;
		if (Vector3.Distance(transform.position, zoneTarget.position) < 1f)
		{
			if (!isProximal)
			{
				isProximal = true;
				proximityChangeCountdown = .6f;
				didEnterZoneProximity();
			}
		}
		else
		{
			if (isProximal)
			{
				isProximal = false;
				proximityChangeCountdown = .6f;
				didExitZoneProximity();
			}
		}
	}

	public override void updateWhileAlive()
	{
		if (homingMode)
		{
			if (zoneTarget == null)
			{
				// The zone has not come through the callback yet; wait for it.
				return;
			}
			// The loiter countdown starts only after the zone arrives, because the early return
			// skips it.
			Vector3 intendedPosition = transform.position;
			if (hoversAroundZone) intendedPosition += randomHoverAmount();

			intendedPosition = Vector3.MoveTowards(intendedPosition, zoneTarget.position, speed * Time.deltaTime * GameController.instance.GetGamePlaySpeed());
			transform.position = intendedPosition;

			checkForProximity();

			// On timeout, zone firing stops, the mover unregisters and turns once to face the
			// player's position; it then flies straight along that heading.
			countDown -= Time.deltaTime;
			if (countDown < 0f)
			{
				didExitZoneProximity();
				ZoneController.instance.remove(this);
				homingMode = false;
				if (GameController.instance.playerTarget == null)
				{
					MDebug.LogError("[MovementZoneHoming] GameController.instance.playerTarget is null while homingMode is true. This should never happen so something super bad has happened.", null);
				}
				else
				{
					transform.LookAt(GameController.instance.playerTarget.position);
				}
			}
		}
		else
		{
			myTransform.Translate(Vector3.forward * exitSpeed * GameController.instance.GetGamePlaySpeed() * Time.deltaTime);
		}
	}

}
