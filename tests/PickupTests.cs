using UnityEngine;
using Xunit;

public class PickupTests
{
	// The ship stays under the enemy it kills: the coin the enemy drops drifts into it and is paid into the wallet.
	[Fact]
	public void EnemyKilledByThePlayerDropsACoinThePlayerCollectsIntoTheWallet()
	{
		GameScene.Boot();
		int picked = 0;
		NotificationServer.instance.addObserver(GameController.instance.gameObject, "CoinWasPickedUpNotification", () => picked++);
		HostInput.Run("touch 0.5 0.2");
		EngineLoop.RunSeconds(1f);
		EnemyController target = GameScene.Enemies()[0];
		GameScene.Touch("drag", target.transform.position);
		EngineLoop.RunSeconds(3f);
		Assert.True(target.killed);
		Assert.Equal(0, EconomyController.playerWallet());

		EngineLoop.RunSeconds(8f);
		Assert.True(picked > 0);
		Assert.Equal(picked, EconomyController.playerWallet());
	}
}
