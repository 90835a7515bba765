/*
 * Laser gun variant that spawns one pooled beam bullet on its first shot and re-activates that
 * same beam on later shots. It fires only on alternate cycles when fireEveryOtherCycle is set. A
 * player death clears the spawned flag so the next shot spawns a fresh beam.
 */
using UnityEngine;


public class PlayerGunLaserBeam : PlayerGun {

	bool firedBulletOnce = false;
	GameObject bulletObject;
	BulletPlayerLaserBeam theBullet;

    public bool fireEveryOtherCycle = true;
    bool flipFlop = true;

	public override void Awake(){
		base.Awake ();
		firedBulletOnce = false;
		NotificationServer.instance.addObserver(gameObject,"PlayerDidDieNotification", resetBulletFire);	
	}


	public override void shootBullet(){
        // flipFlop starts true and is flipped first, so the first call fires and the next one is
        // skipped.
        flipFlop = !flipFlop;
        if (fireEveryOtherCycle && flipFlop) { return; } 

        if (!firedBulletOnce) {
			bulletObject = BulletController.pooledBullet (bulletPrefab.gameObject);
			theBullet = bulletObject.GetComponent (typeof(Bullet)) as BulletPlayerLaserBeam;
			// The final -1 argument is passed through as given.
			BulletController.instance.spawnBullet (theBullet, this.transform, bulletDamage, -1);
            firedBulletOnce = true;
		}

		theBullet.activateBullet ();
		handleSoundEvent ();
    }

	public override void restart(){
		
		base.restart ();

		if (firingTransforms.Count == 0) {
			firingTransforms.Add(this.transform);
		}

		activateMuzzleFlash (false);

		firedBulletOnce = false;
    }

	void resetBulletFire(){	
		firedBulletOnce = false;
	}

}
