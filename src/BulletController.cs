/*
 * Scene-wide owner of a pool of bullets. shootBullet takes a pooled copy of a template, stamps who
 * fired it and hands it to spawnBullet, which activates, aims, resets and parents it under this
 * controller. A coroutine started in Start returns inactive pooled objects every 0.2 seconds, and
 * a GameShouldClearNotification returns all of them at once.
 */
using UnityEngine;
using System.Collections;

public class BulletController : MonoBehaviour
{
	private static BulletController sharedInstance;
	private MonoBehaviourObjectPool objectPool = new MonoBehaviourObjectPool ();

	/// <summary>
	/// The property lazily finds the BulletController in the scene and caches it; when none exists
	/// it logs an error and returns null.
	/// </summary>
	public static BulletController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType<BulletController> ();
				if (sharedInstance == null) {
					MDebug.LogError ("Could not locate a BulletController object. You have to have exactly one BulletController in the scene.");
					return null;
				}
			}
			return sharedInstance;
		}
	}

	private void Start ()
	{
		NotificationServer.instance.addObserver (this.gameObject, "GameShouldClearNotification", gameClearNotification);
		StartCoroutine (cleanPool ());
	}

	private void gameClearNotification (object note)
	{
		objectPool.returnAllObjects ();
	}

	public static GameObject pooledBullet (GameObject template)
	{
		return instance.objectPool.nextObjectThatMatches (template);
	}

	public static void shootBullet (Bullet template, Transform gunTransform, float bulletDamage, float bulletSpeed, string firedByID)
	{
		// Nothing is fired while the game is paused or when no template is given.
		if (GameController.instance.gameIsPaused) {
			return;
		}
		if (!template) {
			return;
		}
		GameObject theBullet = pooledBullet (template.gameObject);
		Bullet b = (Bullet)theBullet.GetComponent(typeof(Bullet));
		b.firedBy = firedByID;
		instance.spawnBullet(b, gunTransform, bulletDamage, bulletSpeed);
	}

	public void spawnBullet (Bullet theBullet, Transform gunTransform, float bulletDamage, float bulletSpeed)
	{
		// The bullet is activated before setDirection and reset run on it. A speed of 0 or less
		// leaves the Movement's speed untouched.
		theBullet.gameObject.SetActive (true);
		theBullet.setDirection (gunTransform);
		theBullet.reset ();
		theBullet.damage = bulletDamage;
		if (bulletSpeed > 0f) {
			theBullet.setBulletSpeed (bulletSpeed);
		}
		theBullet.gameObject.transform.parent = transform;
		// bulletDidShoot runs last, once the bullet is placed, reset and configured, so subclasses
		// start their timers from that final state.
		theBullet.bulletDidShoot();
	}

	private IEnumerator cleanPool ()
	{
		while (true) {
			// This repeats every 0.2 seconds for as long as the coroutine runs.
			objectPool.returnInactiveObjects ();
			yield return new WaitForSeconds (0.2f);
		}
	}
}
