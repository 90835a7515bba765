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

	// The golden-ticket shop (on the tickets panel, here over the daily missions once the tickets were introduced) sells its pack
	// through the store: unpaid it shows the ticket purchase error and adds nothing; paid (this test pays the store) it adds the pack's 10 tickets.
	[Fact]
	public void TheTicketShopsPackAddsItsTicketsOnlyWhenPaid()
	{
		GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.setPlayerStringForKey("goldenTicketMachineIsAvailable", "true");
		EconomyController.save();
		GameScene.Boot(keepData: true);
		foreach (string line in new[] { "wait 3", "press DailyMissionsButton", "wait 1", "press GoldenTicketShopButton", "wait 1" }) HostInput.Run(line);
		int tickets = EconomyController.playerGoldenTickets();
		foreach (string line in new[] { "press BuyTickets", "wait 1" }) HostInput.Run(line);
		Assert.True(GameController.instance.interfacePanels.panelIsShowing("PurchaseTicketsErrorPanel"));
		Assert.Equal(tickets, EconomyController.playerGoldenTickets());

		HostInput.Run("press PurchaseTicketsErrorBack");
		StoreStandIn.nextPurchaseSucceeds = true;
		try { HostInput.Run("press BuyTickets"); }
		finally { StoreStandIn.nextPurchaseSucceeds = false; }
		EngineLoop.RunSeconds(2f);
		Assert.Equal(tickets + 10, EconomyController.playerGoldenTickets());
	}

	// The first game-over Restart shows an interstitial (the ad backdrop until it closes, then the main menu); the main menu's
	// EarnCoinsButton plays the ad network's rewarded video and pays its reward, 25 coins.
	[Fact]
	public void TheFirstRestartShowsAnInterstitialAndEarnCoinsPaysTheVideosReward()
	{
		GameController game = CarouselTests.pastTheTutorial();
		HostInput.Run("touch 0.5 0.3");
		EngineLoop.RunSeconds(1f);
		game.player.GetComponent<Health>().takeHit(100f);
		foreach (string line in new[] { "wait 2", "press NoThanks", "wait 10", "press Restart" }) HostInput.Run(line);
		Assert.True(game.interfacePanels.panelIsShowing("darkDropAds"));
		Assert.True(AdNetworkController.instance.adIsShowing());
		EngineLoop.RunSeconds(2f);
		Assert.False(game.interfacePanels.panelIsShowing("darkDropAds"));
		Assert.True(game.interfacePanels.panelIsShowing("FitoutPlay"));

		int wallet = EconomyController.playerWallet();
		foreach (string line in new[] { "press AdRemovalBack", "wait 1", "press EarnCoinsButton", "wait 4" }) HostInput.Run(line);
		Assert.Equal(wallet + 25, EconomyController.playerWallet());
	}

	// The daily reward pays the day's step of the streak (50 coins); the same day, even after a new start, its panel offers no second
	// claim; the next day by the game's clock (CloudTime's debug time, as the QA panel moves it) pays the next step (100).
	[Fact]
	public void TheDailyRewardPaysOnceADayAndTheNextDayPaysTheNextStep()
	{
		CloudTime.incrementDebugTime((int)(System.DateTime.Today.AddHours(12) - System.DateTime.Now).TotalSeconds);
		try
		{
			CarouselTests.pastTheTutorial();
			int wallet = EconomyController.playerWallet();
			foreach (string line in new[] { "press DailyRewardButton", "wait 1", "press ClaimDailyReward", "wait 3" }) HostInput.Run(line);
			Assert.Equal(wallet + 50, EconomyController.playerWallet());

			GameScene.Boot(keepData: true);
			wallet = EconomyController.playerWallet();
			foreach (string line in new[] { "wait 3", "press DailyRewardButton", "wait 1" }) HostInput.Run(line);
			Assert.True(GameController.instance.interfacePanels.panelIsShowing("DailyRewardPanel"));
			Assert.False(HostInput.press("ClaimDailyReward"));

			CloudTime.incrementDebugTime(24 * 60 * 60);
			foreach (string line in new[] { "press DailyRewardBack", "wait 1", "press DailyRewardButton", "wait 1", "press ClaimDailyReward", "wait 3" }) HostInput.Run(line);
			Assert.Equal(wallet + 100, EconomyController.playerWallet());
		}
		finally { CloudTime.resetDebugTime(); }
	}
}
