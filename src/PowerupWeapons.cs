/*
 * A pickup that upgrades the player's weapon. reset shows the model again and restarts any
 * ModelSwapAnimation. applyPowerupToPlayer runs only once until oneShot is cleared: later calls
 * return early. That first call hides the model and plays the sound and flash. It then calls
 * applyPowerup to upgrade the weapon and post the pickup notification, raises missile damage, and
 * calls returnSelfToPool 0.3 seconds later.
 */
using UnityEngine;
using Ellavex;

public class PowerupWeapons : Powerup
{
	public Transform geo;
	public ParticleSystem powerUpFlash;

	public override void reset()
	{
		base.reset();

		if (geo != null)
		{
			geo.gameObject.SetActive(true);
		}

		var modelSwapAnimation = GetComponent<ModelSwapAnimation>();
		if (modelSwapAnimation != null)
		{
			modelSwapAnimation.startAnimation();
		}
	}

	public override void applyPowerup(PlayerController player)
	{
		SingletonMono<UpgradeController>.instance.powerupPlayerWeapon();

		NotificationServer.instance.postNotification("PowerupWasPickedUp");
	}
	
	public override void applyPowerupToPlayer(PlayerController player)
	{
		if (oneShot)
		{
			return;
		}

		oneShot = true;

        playPowerupSound();

		if (powerUpFlash != null)
		{
			powerUpFlash.Play();
		}

		if (geo != null)
		{
			geo.gameObject.SetActive(false);
		}

		applyPowerup(player);

		player.playWeaponUpgradeParticles();

		player.saturnMissiles.increaseMissileDamage();

		AnimationHelper.playAfterDelay(this, 0.3f, () =>
			{
				returnSelfToPool();
			}
		);

	}

}
