/*
 * On a hit, looks for enemies within 15 units. With none, it explodes at once; otherwise hook A
 * pulls the first enemy and hook B the second, and the explosion (model hidden, particles,
 * boomSound, knockback, delayed cleanUp) runs as the callback given to hook A. The hit sound plays
 * immediately in every case, while boomSound plays only when asplode runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BulletTowTruck : Bullet
{
	public float explosionPower;
	public float explosionDamage;
	public TowHook towHookA;
	public TowHook towHookB;
	public float towRange = 15f;
	public SoundEventType boomSound;

	public override void reset()
	{
		base.reset();
		towHookA.reset();
		towHookB.reset();
	}

	private void asplode()
	{
		if (bullet != null)
		{
			bullet.SetActive(false);
		}
		if ((explosionParticles != null) && (explosionParticles.Length > 0))
		{
			int num = UnityEngine.Random.Range(0, explosionParticles.Length);
			explosionParticles[num].gameObject.SetActive(true);
			var pem = explosionParticles[num].emission;
			pem.enabled = true;
			explosionParticles[num].Play(true);
		}
		SoundController.playSoundEvent(boomSound);
		Invoke("cleanUp", explostionTimeToLive);
		EnemyInfoController.instance.knockbackAllActiveEnemies(transform.position, explosionPower, explosionDamage);
	}

	public override void explode(GameObject hitObject)
	{
		SendMessage("bulletDidExplode", SendMessageOptions.DontRequireReceiver);
		isExploded = true;
		if (myCollider == null)
		{
			myCollider = GetComponent(typeof(Collider)) as Collider;
		}
		myCollider.enabled = true;

		List<EnemyController> enies = EnemyInfoController.instance.enemiesWithinRange(this.transform.position, 15f);
		if (enies.Count == 0)
		{	
			asplode();
		}
		else
		{
			if (enies.Count > 0)
			{
				// asplode is handed to hook A only, so with two enemies the explosion waits on the
				// first grab; hook B gets no callback.
				towHookA.grabAndPull(enies[0], asplode);
			}
			if (enies.Count > 1)
			{
				towHookB.grabAndPull(enies[1], null);
			}
		}
		SoundController.playSoundEvent(bulletHitSoundEvent);
	}
}
