using UnityEngine;
using System.Collections;

/// <summary>
/// The finger-up charge weapon: activateShooting(true) fires one volley of missileCount missiles,
/// each at a random targetable enemy (or spread ahead when there is none), then stops.
/// </summary>
public class SaturnMissiles : AutoGun
{
	public int missileCount;
	public int minMissilesForMaxVaccuum = 5;
	public float missileDamageStep = 1f;
	public float spreadDegrees = 30f;
	public Bullet defaultMissile;

	private float baseMissileDamage = -1f;

	void Awake ()
	{
		captureDefaults ();
	}

	/// <summary>
	/// The prefab and damage the launcher starts with, kept the first time they are needed.
	/// </summary>
	void captureDefaults ()
	{
		if (baseMissileDamage >= 0f) {
			return;
		}
		if (defaultMissile == null) {
			defaultMissile = bulletPrefab;
		}
		baseMissileDamage = bulletDamage;
	}

	public override IEnumerator shooty ()
	{
		yield break;
	}

	public override void activateShooting (bool shoot)
	{
		canShoot = shoot;
		if (shoot && missileCount > 0) {
			StartCoroutine (volley (missileCount));
		}
	}

	IEnumerator volley (int count)
	{
		isShooting = true;
		for (int i = 0; i < count; i++) {
			Transform target = GameController.instance.randomEnemyTarget ();
			if (target != null) {
				Vector3 aim = target.position;
				aim.y = transform.position.y;
				transform.LookAt (aim);
			} else {
				transform.localEulerAngles = new Vector3 (0f, Random.Range (-spreadDegrees, spreadDegrees), 0f);
			}
			BulletController.shootBullet (bulletPrefab, transform, bulletDamage, bulletSpeed, "player");
			handleSoundEvent ();
			yield return new WaitForSeconds (shotDelay);
		}
		transform.localRotation = Quaternion.identity;
		canShoot = false;
		isShooting = false;
	}

	public void increaseMissileDamage ()
	{
		captureDefaults ();
		bulletDamage += missileDamageStep;
	}

	/// <summary>
	/// Back to the base damage, doubled while the "MissilesDoubleDamage" modifier is on.
	/// </summary>
	public void resetMissileDamage ()
	{
		captureDefaults ();
		bulletDamage = baseMissileDamage;
		if (SingletonMono<DailyMissionController>.instance.ModifierIsActive ("MissilesDoubleDamage")) {
			bulletDamage *= 2f;
		}
	}
}
