using UnityEngine;
using Xunit;

public class EconomyTests
{
	// The coins a run picked up are saved by the end-of-run reset (ClearGame), not by the app closing.
	[Fact]
	public void CoinsBankedAtTheEndOfARunSurviveANewLoad()
	{
		GameScene.Boot();
		GameController.instance.player.gainCoins(30);
		EconomyController.incrementCurrentScore(120);
		GameController.instance.ClearGame();
		Assert.Equal(0, EconomyController.playerScore());

		GameScene.Boot(keepData: true);
		Assert.Equal(30, EconomyController.playerWallet());
		Assert.Equal(120, EconomyController.playerHighScore());
	}

	[Fact]
	public void APurchaseThroughTheStoreFailsAndGrantsNothing()
	{
		GameScene.Boot();
		EconomyController economy = EconomyController.instance;
		// The store knows the pilot's product: the failure is the store's unpaid answer.
		Assert.True(economy.billerIsReady);
		Assert.Equal("$0.99", EconomyController.priceStringForItem("goodguy_dog"));
		string failed = null;
		economy.inAppPurchase("goodguy_dog", id => EconomyController.unlockItem(id), id => failed = id);
		EngineLoop.RunSeconds(1f);
		Assert.Equal("goodguy_dog", failed);
		Assert.False(EconomyController.itemIsUnlocked("goodguy_dog"));
		Assert.False(EconomyController.playerHasPurchasedSomething());
	}
}
