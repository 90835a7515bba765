/*
 * A bomb bullet whose explode plays a random particle system and knocks back active enemies.
 * Unlike Bullet.explode, it sends no bulletDidExplode message and leaves isExploded and the bullet
 * model as they were.
 */
using System;
using UnityEngine;

public class BulletBombPirate : Bullet
{
	public float explosionPower;
	public float explosionDamage;

	public override void explode (GameObject hitObject)
	{
		if (myCollider == null) {
			myCollider = GetComponent (typeof(Collider)) as Collider;
		}
		myCollider.enabled = true;
		if (explosionParticles != null && explosionParticles.Length > 0) {
			var b = UnityEngine.Random.Range (0, explosionParticles.Length);
			explosionParticles [b].gameObject.SetActive (true);
			
			var a = explosionParticles [b].emission;
			a.enabled = true;
			
			explosionParticles [b].Play (true);
		}
		// cleanUp still runs after explostionTimeToLive seconds, which ends the bullet's use.
		Invoke ("cleanUp", explostionTimeToLive);
		EnemyInfoController.instance.knockbackAllActiveEnemies (transform.position, explosionPower, explosionDamage);
		SoundController.playSoundEvent (bulletHitSoundEvent);
	}
}
