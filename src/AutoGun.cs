using UnityEngine;
using System.Collections;

/// <summary>
/// Base gun: restart starts the fire loop, which shoots every shotDelay while canShoot is on.
/// Enemy guns fire only inside the firing range and follow the difficulty's shot delay.
/// </summary>
public class AutoGun : MonoBehaviour
{
	public Bullet bulletPrefab;
	public float bulletDamage = 1f;
	public float bulletSpeed = 5f;
	public string enemyID = string.Empty;
	public SoundEventType shootSound;
	public float shotDelay = 1f;
	public float initialShotDelay;
	public bool randomShotTweakage;
	public float randomTweakagePercent = 0.1f;
	public bool customDamage;
	public bool isShooting;
	public bool canShoot;

	private bool isEnemyGun;

	/// <summary>
	/// Leaves canShoot as it is, so a gun that is fired by hand does not start firing by itself.
	/// </summary>
	public virtual void restart ()
	{
		StopAllCoroutines ();
		isShooting = false;
		isEnemyGun = GetComponentInParent<EnemyController> () != null;
		if (gameObject.activeInHierarchy) {
			StartCoroutine (shooty ());
		}
	}

	public virtual void stop ()
	{
		StopAllCoroutines ();
		canShoot = false;
		isShooting = false;
	}

	public virtual void activateShooting (bool shoot)
	{
		canShoot = shoot;
	}

	public virtual IEnumerator shooty ()
	{
		float scale = GameController.instance.ProModeTimeBulletScale ();
		if (isEnemyGun) {
			scale *= DifficultyController.instance.shotDelayMultiplier ();
		}
		float activeDelay = shotDelay * scale;
		float activeInitialDelay = initialShotDelay * scale;
		if (randomShotTweakage) {
			activeDelay += Random.Range (-randomTweakagePercent * shotDelay, randomTweakagePercent * shotDelay);
			activeInitialDelay += Random.Range (-randomTweakagePercent * initialShotDelay, randomTweakagePercent * initialShotDelay);
		}

		yield return new WaitForSeconds (activeInitialDelay);
		isShooting = true;
		while (true) {
			while (GameController.instance.gameIsPaused) {
				yield return new WaitForSeconds (0.1f);
			}

			if (canShoot && (!isEnemyGun || GameController.positionIsInFiringRange (transform.position))) {
				shootBullet ();
			}
			yield return new WaitForSeconds (activeDelay);
		}
	}

	public virtual void shootOnce ()
	{
		shootBullet ();
	}

	/// <summary>
	/// A bullet speed near zero means the wave has its guns off: nothing is fired.
	/// </summary>
	public virtual void shootBullet ()
	{
		if (bulletSpeed < 0.01f) {
			return;
		}
		BulletController.shootBullet (bulletPrefab, transform, bulletDamage, bulletSpeed, enemyID);
		handleSoundEvent ();
	}

	public virtual void handleSoundEvent ()
	{
		if (shootSound == SoundEventType.noSound) {
			return;
		}
		if (shootSound == SoundEventType.enemyCustomShootSound) {
			SoundController.instance.playEnemyShootEvent (enemyID);
			return;
		}
		SoundController.playSoundEvent (shootSound);
	}
}
