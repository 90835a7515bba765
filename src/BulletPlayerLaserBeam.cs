/*
 * A beam that stays idle, scaled to 0.1 on x and y with its collider off, until activateBullet
 * expands it, enables the collider and muzzle flash, and starts a timeEnabled countdown. Update
 * counts down and calls reset when the countdown runs out, returning the beam to idle. Hits spawn
 * effects at the hit object and knock back enemies without ending the beam, and a player death
 * resets it and schedules cleanUp.
 */
using UnityEngine;

public class BulletPlayerLaserBeam : Bullet
{
	public float timeEnabled;
	public float explosionPower;
	public float explosionDamage;
	private bool bulletIsActive;
	private float activatedTimeCounter;
	
	public ParticleSystem muzzleFlash;

	public void activateBullet()
	{
		// Repeat calls while the beam is active do nothing, so the countdown is not restarted
		// mid-fire.
		if (bulletIsActive == false)
		{
			bullet.transform.localScale = Vector3.one;
			if (myCollider == null)
			{
				myCollider = GetComponent(typeof(Collider)) as Collider;
				if (myCollider == null)
				{
					myCollider = GetComponentInChildren(typeof(Collider)) as Collider;
				}
			}
			myCollider.enabled = true;
			muzzleFlash.Play(true);
			bulletIsActive = true;
			activatedTimeCounter = timeEnabled;
		}
	}

	public override void Update()
	{
		base.Update();
		// With timeEnabled 1.5 at 60 fps, about 90 frames pass before the counter reaches zero;
		// reset then runs once, and the counter stays at or below zero.
		if (activatedTimeCounter > 0)
		{
			activatedTimeCounter -= Time.deltaTime;
			if (activatedTimeCounter <= 0)
			{
				reset();
			}
		}
	}

	public override void explode(GameObject hitObject)
	{
		if (myCollider == null)
		{	
			myCollider = GetComponent(typeof(Collider)) as Collider;
		}
		myHitObject = hitObject;
		myCollider.enabled = true;
		if ((explosionParticles != null) && (explosionParticles.Length > 0))
		{
			int num = Random.Range(0, explosionParticles.Length);
			explosionParticles[num].transform.position = hitObject.transform.position;
			explosionParticles[num].gameObject.SetActive(true);
			var pem = explosionParticles[num].emission;
			pem.enabled = true;
			explosionParticles[num].Play(true);
		}
		// No cleanUp is scheduled and isExploded stays false, so the beam keeps running after a
		// hit.
		EnemyInfoController.instance.knockbackAllActiveEnemies(transform.position, explosionPower, explosionDamage);
		SoundController.playSoundEvent(bulletHitSoundEvent);
	}

	public override void reset()
	{
		base.reset();
		bullet.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		myCollider.enabled = false;
		bulletIsActive = false;
		myHitObject = null;
		muzzleFlash.Stop(true);
	}

	public override void playerHasDied()
	{
		reset();
		Invoke("cleanUp", 0f);
	}
}
