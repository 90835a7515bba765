/*
 * Runs the same explosion steps as Bullet.explode plus a knockback of active enemies around the
 * bullet. reset also resets the headScalar pulsation, which is called without a null check and so
 * must be assigned.
 */
using System;
using UnityEngine;

public class BulletTomCruze : Bullet
{
	public float explosionPower;
	public float explosionDamage;
	public BBPulsate headScalar;
	
	public override void explode(GameObject hitObject)
	{
		SendMessage("bulletDidExplode", SendMessageOptions.DontRequireReceiver);
		isExploded = true;
		if (myCollider == null)
		{
			myCollider = GetComponent(typeof(Collider)) as Collider;
		}
		myCollider.enabled = true;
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
		Invoke("cleanUp", explostionTimeToLive);
		EnemyInfoController.instance.knockbackAllActiveEnemies(transform.position, explosionPower, explosionDamage);
		SoundController.playSoundEvent(bulletHitSoundEvent);
	}

	public override void reset()
	{
		base.reset();
		headScalar.reset();
	}
}
