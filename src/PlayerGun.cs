/*
 * Player gun built on AutoGun. A coroutine fires one bullet from every firing transform per cycle,
 * with a delay scaled for pro mode. Its muzzle particle systems switch on and off whenever the
 * shooting state changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerGun : AutoGun {

	public ParticleSystem[] muzzleSystems;

	public bool wingCatMuzzleFlash = false;

	public int gunLevel = 1;
	public bool isMainGun = true;

	/// <summary>
	/// restart adds the gun's own transform when this is empty, so every shot has at least one
	/// origin.
	/// </summary>
	public List<Transform> firingTransforms = new List<Transform>();



	public PlayerGun.GunSoundType GunType;
	public enum GunSoundType{basicGun,machineGun,laserGun}

	public virtual void Awake(){

		for (int x = 0; x < muzzleSystems.Length; x++) {
			muzzleSystems[x].gameObject.SetActive (false);
		}
	}


	public override void restart(){

		base.restart ();

		if (firingTransforms.Count == 0) {
			firingTransforms.Add(this.transform);
		}

		activateMuzzleFlash (false);
	}


	public override void stop(){
		base.stop ();

		activateMuzzleFlash (false);
	}

	public override void activateShooting(bool shoot){

		// The flash is only toggled on an actual change, so repeated calls with the same value do
		// not restart the particles.
		if (shoot != canShoot) {
			activateMuzzleFlash (shoot);
		}
		canShoot = shoot;
	}
	/// <summary>
	/// One flag for all muzzle systems. While a deactivation is pending, further stop calls only
	/// stop systems without scheduling another deactivation.
	/// </summary>
	bool waitingToStop = false;

	public void activateMuzzleFlash(bool isActive){

		muzzleIsFlashing = isActive;

		for (int x = 0; x < muzzleSystems.Length; x++) {
			if (isActive) {
				muzzleSystems [x].gameObject.SetActive (true);
				muzzleSystems[x].Play (true);
			} else {
				muzzleSystems [x].Stop (true);
				if (!waitingToStop) {
					StartCoroutine (DeactivateOnEnd(muzzleSystems [x]));
				}
			}
		}
	}

	public void activateWingCatMuzzleFlash() {

		for (int x = 0; x < muzzleSystems.Length; x++) {
			muzzleSystems [x].gameObject.SetActive (true);
			muzzleSystems [x].Play (true);
		}
	}

	IEnumerator DeactivateOnEnd(ParticleSystem p) {
		waitingToStop = true;
		// Waits one particle cycle so the stopped system can finish before its object is hidden.
		yield return new WaitForSeconds (p.main.duration);
		p.gameObject.SetActive (false);
		waitingToStop = false;
	}


	public override IEnumerator shooty(){
		// Random tweak is added after scaling and is sized from the unscaled delays; for example,
		// shotDelay 0.2 with 10% tweak adds between -0.02 and +0.02.
		float activeDelay = shotDelay * GameController.instance.ProModeTimeBulletScale ();
		float activeInitialDelay = initialShotDelay * GameController.instance.ProModeTimeBulletScale ();
		if (randomShotTweakage)
		{
			activeDelay += Random.Range (-randomTweakagePercent * shotDelay, randomTweakagePercent * shotDelay);
			activeInitialDelay += Random.Range (-randomTweakagePercent * initialShotDelay, randomTweakagePercent * initialShotDelay);
		}

		yield return new WaitForSeconds (activeInitialDelay);
		isShooting = true;
		while (true)
		{
			// While paused, the loop polls every 0.1 seconds instead of firing. When canShoot is
			// false, it keeps cycling without shooting.
			while (GameController.instance.gameIsPaused)
			{
				yield return new WaitForSeconds (0.1f);
			}

			if (canShoot)
			{
				shootBullet();
			}
			yield return new WaitForSeconds (activeDelay);
		}

	}

	private float muzzleCountdown;
	private bool muzzleIsFlashing = false;

	public void shootSequenceBullet(float bulletsPerSecond){
		shootBullet ();
		// The flash is kept on for one shot interval, and each call tops it up: at 10 bullets per
		// second, 0.1 seconds, about one countdown step.
		muzzleCountdown = 1 / bulletsPerSecond;

		if (!muzzleIsFlashing) {StartCoroutine (flashTheMuzzle ());}

	}

	IEnumerator flashTheMuzzle(){
		float countDownInterval = 0.1f;

		activateMuzzleFlash (true);

		while (muzzleCountdown > 0){
			muzzleCountdown -= countDownInterval;
			yield return new WaitForSeconds (countDownInterval);
		}

		activateMuzzleFlash (false);

	}


	public override void shootBullet(){

		if (wingCatMuzzleFlash) {activateWingCatMuzzleFlash ();}

		for (int x = 0; x < firingTransforms.Count; x++) {
			// Each firing transform gets its own bullet, so guns with three transforms fire three
			// bullets per shot.
			BulletController.shootBullet (bulletPrefab, firingTransforms [x], bulletDamage, bulletSpeed, "player");
		}

		SoundController.playSoundEvent (shootSound);

		SendMessage ("autogunDidShoot",SendMessageOptions.DontRequireReceiver);
	}
}
