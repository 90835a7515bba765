using UnityEngine;

/// <summary>
/// A collectable pickup (animal bonus, item): adds score and coins and plays the player's
/// collectable particles.
/// </summary>
public class PowerupCollectable : Powerup
{
	public int scoreValue = 10;
	public int coinValue;

	public override void applyPowerup(PlayerController player)
	{
		player.playCollectibleUpgradeParticles();
		EconomyController.incrementCurrentScore(scoreValue);
		if (coinValue > 0)
		{
			player.gainCoins(coinValue * PowerupController.instance.coinMultiplier());
		}
	}
}
