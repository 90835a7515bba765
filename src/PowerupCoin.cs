using UnityEngine;

/// <summary>
/// A coin pickup: pays coinValue into the wallet (twice that for the coin doubler pilot).
/// </summary>
public class PowerupCoin : Powerup
{
	public int coinValue = 1;

	public override void applyPowerup(PlayerController player)
	{
		player.gainCoins(coinValue * PowerupController.instance.coinMultiplier());
		NotificationServer.instance.postNotification("CoinWasPickedUpNotification", coinValue);
	}
}
