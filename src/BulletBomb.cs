/*
 * A bullet whose explosion also knocks back every active enemy around its position, using
 * explosionPower and explosionDamage.
 */
using System;
using UnityEngine;

public class BulletBomb : Bullet
{
	public float explosionPower;
	public float explosionDamage;

	public override void explode (GameObject hitObject)
	{
		SendMessage("bulletDidExplode", SendMessageOptions.DontRequireReceiver);
		isExploded = true;
		if (myCollider == null) {
			myCollider = GetComponent (typeof(Collider)) as Collider;
		}
		myCollider.enabled = true;
		if (bullet != null) {
			bullet.SetActive (false);
		}
		if (explosionParticles != null && explosionParticles.Length > 0) {
			var b = UnityEngine.Random.Range (0, explosionParticles.Length);
			explosionParticles [b].gameObject.SetActive (true);
			
			var a = explosionParticles [b].emission;
			a.enabled = true;

			explosionParticles [b].Play (true);
		}
		Invoke ("cleanUp", explostionTimeToLive);
		// It runs the same steps as Bullet.explode and then, before the hit sound, asks
		// EnemyInfoController to knock back active enemies from the bomb's current position.
		EnemyInfoController.instance.knockbackAllActiveEnemies (transform.position, explosionPower, explosionDamage);
		SoundController.playSoundEvent (bulletHitSoundEvent);
	}
}
