/*
 * On an enemy's death, this explodes it, posts the destroyed and camera-shake notifications and
 * informs the economy. It then either plays the death animation or hides the geometry, spawns a
 * powerup of the set tier at this position, and invokes the callback three seconds later.
 */
using UnityEngine;


public class PowerupDeathHandler : EnemyDeathHandler 
{
	public PowerupTier tier;
	public Animation animationNode;

	public bool playAnimationOnDeath = true;

	public override void handleDeath (EnemyController enemy, System.Action callback)
	{
		enemy.explodeMe ();
		NotificationServer.instance.postNotification ("EnemyWasDestroyedNotification", enemy);
		NotificationServer.instance.postNotification ("cameraSmallShakeNotification");
		EconomyController.instance.enemyDidDie (enemy);
		
		if (animationNode != null && playAnimationOnDeath) {
			animationNode.Play ();
		} else {
			enemy.geometry.SetActive (false);
		}


		PowerupController.instance.spawnPowerupAtPosition (this.transform.position, tier);

		AnimationHelper.playAfterDelay (this, 3.0f, () =>
			{
				if(callback != null)
					callback();
			});
	}

	public void enemyDidReset ()
	{
		// Rewinds only in the case where handleDeath would have played the animation.
		if (animationNode != null && playAnimationOnDeath) {
			animationNode.Rewind ();
		}
	}
}
