using UnityEngine;
using Xunit;

public class PickupTests
{
	// The first start's touch starts the tutorial quest through PlaylistController, whose waves bring moving enemies from
	// the factory; the ship stays under the enemy it kills: the coin the enemy drops drifts into it and is paid into the wallet.
	[Fact]
	public void EnemyKilledByThePlayerDropsACoinThePlayerCollectsIntoTheWallet()
	{
		GameScene.Boot();
		int picked = 0;
		NotificationServer.instance.addObserver(GameController.instance.gameObject, "CoinWasPickedUpNotification", () => picked++);
		HostInput.Run("touch 0.5 0.2");
		EngineLoop.RunSeconds(1f);
		EnemyController[] enemies = GameScene.Enemies();
		Assert.NotEmpty(enemies);
		Assert.All(enemies, e => Assert.Contains(e.name, MainScene.enemies));
		Assert.Equal("tutorial_quest", PlaylistController.instance.currentQuest.name);
		EnemyController target = enemies[0];
		Vector3 start = target.transform.position;
		GameScene.Touch("drag", start);
		EngineLoop.RunSeconds(3f);
		Assert.True(target.killed);
		Assert.True(target.transform.position.z < start.z - 1f);
		Assert.Equal(0, EconomyController.playerWallet());

		EngineLoop.RunSeconds(8f);
		Assert.True(picked > 0);
		Assert.Equal(picked, EconomyController.playerWallet());
	}
}
