using UnityEngine;
using UnityEngine.Purchasing;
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

	// The coin doubler bought in the carousel (its info panel's buy; this test pays the store) is unlocked, and flown,
	// a coin pickup pays twice its value.
	[Fact]
	public void ACoinDoublerPaidForInTheCarouselDoublesACoinPickup()
	{
		GameController game = CarouselTests.pastTheTutorial();
		foreach (string line in new[] { "press PilotButton", "wait 1", "touch 0.09 0.5", "release", "wait 2", "press InfoButton", "wait 1" }) HostInput.Run(line);
		StoreStandIn.nextPurchaseSucceeds = true;
		foreach (string line in new[] { "press BuyCoinDoubler", "wait 2", "press PlayButton", "wait 2", "touch 0.5 0.3", "wait 1" }) HostInput.Run(line);
		Assert.True(EconomyController.itemIsUnlocked("goodguy_piggy"));
		int picked = 0, wallet = EconomyController.playerWallet();
		NotificationServer.instance.addObserver(game.gameObject, "CoinWasPickedUpNotification", note => picked += (int)note);
		PowerupController.instance.spawnCoinAtPosition(game.player.transform.position);
		EngineLoop.RunSeconds(0.5f);
		Assert.True(picked > 0);
		Assert.Equal(wallet + 2 * picked, EconomyController.playerWallet());
	}
}
