/*
 * A laser bullet whose explosion effect appears at the hit object's position and knocks back
 * active enemies. It records the hit object in myHitObject. Unlike Bullet.explode, it leaves
 * isExploded unset and the model visible, so Update keeps moving it until cleanUp runs after
 * explostionTimeToLive seconds.
 */
using UnityEngine;

public class BulletLaserWing : Bullet
{
	public float explosionPower;
	public float explosionDamage;

	public override void explode (GameObject hitObject)
	{
		if (myCollider == null) {
			myCollider = GetComponent (typeof(Collider)) as Collider;
		}
		myHitObject = hitObject;
		myCollider.enabled = true;
		if (explosionParticles != null && explosionParticles.Length > 0) {
			var b = Random.Range (0, explosionParticles.Length);			
			explosionParticles [b].transform.position = hitObject.transform.position;
			explosionParticles [b].gameObject.SetActive (true);

			var a = explosionParticles [b].emission;
			a.enabled = true;
			
			explosionParticles [b].Play (true);
		}
		Invoke ("cleanUp", explostionTimeToLive);
		EnemyInfoController.instance.knockbackAllActiveEnemies (transform.position, explosionPower, explosionDamage);
		SoundController.playSoundEvent (bulletHitSoundEvent);
	}

	public override void reset ()
	{
		base.reset ();
		myHitObject = null;
	}
}
