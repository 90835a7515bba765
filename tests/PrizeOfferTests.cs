using UnityEngine;
using Xunit;

public class PrizeOfferTests
{
	// A save past the tutorial and its panels, booted on the main menu.
	static void bootPastTheTutorial()
	{
		GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.setPlayerIntForKey("numberOfTutorialPanelsSeen", EnvironmentController.stringListForKey("uiTutorialFlow").Count);
		EconomyController.save();
		GameScene.Boot(keepData: true);
		EngineLoop.RunSeconds(5f);
	}

	// A first coin-machine win unlocks its pilot once: not a duplicate, no duplicate banner, no XP.
	[Fact]
	public void OneCoinPlayPicksAndUnlocksOnePilotOnce()
	{
		bootPastTheTutorial();
		Random.InitState(1);
		int picks = 0;
		NotificationServer.instance.addObserver(GameController.instance.gameObject, "ItemWasUnlockedNotification", () => picks++);
		EconomyController.incrementWallet(EnvironmentController.intForKey("mystery box cost"));
		HostInput.Run("press WinAPrizeButton");
		EngineLoop.RunSeconds(1f);
		HostInput.Run("press PurchaseMysteryBox");
		EngineLoop.RunSeconds(15f);

		UnlockDisplayController display = Object.FindObjectOfType<UnlockDisplayController>();
		Assert.Equal(0, EconomyController.playerWallet());
		Assert.Equal(1, picks);
		Assert.True(EconomyController.itemIsUnlocked(display.currentItemID));
		Assert.False(display.currentIsDuplicate);
		Assert.False(GameController.instance.interfacePanels.panelWithName("DuplicateCharacterBanner").isShowing);
		Assert.Equal(0, EconomyController.playerIntForKey("xp" + display.currentItemID, 0));
	}

	// The tutorial's continue is offered free and takes nothing from the coins picked up before the death.
	[Fact]
	public void TheTutorialsFreeContinueLeavesTheWalletAsItWas()
	{
		GameScene.Boot();
		HostInput.Run("touch 0.5 0.2");
		EngineLoop.RunSeconds(1f);
		GameController.instance.player.gainCoins(2);
		EconomyController.incrementCurrentScore(130);
		GameController.instance.player.GetComponent<Health>().takeHit(100f);
		EngineLoop.RunSeconds(2f);
		Assert.False(GameController.instance.isInGameMode());
		HostInput.press("ContinueWithCoins");
		Assert.True(GameController.instance.isInGameMode());
		Assert.Equal(2, EconomyController.playerWallet());
	}

	// Dying with the target score records the secret pilot; the game over's secret offer unlocks it.
	[Fact]
	public void MeetingTheTargetScoreUnlocksTheSecretPilotThroughTheGameOverOffer()
	{
		bootPastTheTutorial();
		TargetScoreUnlocker challenge = Object.FindObjectOfType<TargetScoreUnlocker>();
		Assert.False(EconomyController.itemIsUnlocked(challenge.unlockCharacterID));
		HostInput.Run("touch 0.5 0.3");
		EngineLoop.RunSeconds(1f);
		EconomyController.incrementCurrentScore(challenge.targetScore - EconomyController.playerScore());
		GameController.instance.player.GetComponent<Health>().takeHit(100f);
		EngineLoop.RunSeconds(2f);
		HostInput.press("NoThanks");
		EngineLoop.RunSeconds(5f);
		HostInput.press("SecretUnlockOfferButton");
		EngineLoop.RunSeconds(2f);
		Assert.True(EconomyController.itemIsUnlocked(challenge.unlockCharacterID));
		Assert.True(GameController.instance.interfacePanels.panelWithName("SecretUnlockBanner").isShowing);
	}

	// A double tap on the continue button charges the offered cost once and continues once.
	[Fact]
	public void ADoubleTapOnContinueWithCoinsChargesOnceAndContinuesOnce()
	{
		bootPastTheTutorial();
		EconomyController.incrementWallet(100);
		int continues = 0;
		NotificationServer.instance.addObserver(GameController.instance.gameObject, "PlayerShouldContinueNotification", () => continues++);
		HostInput.Run("touch 0.5 0.3");
		EngineLoop.RunSeconds(1f);
		EconomyController.incrementCurrentScore(70);
		GameController.instance.player.GetComponent<Health>().takeHit(100f);
		EngineLoop.RunSeconds(2f);
		int wallet = EconomyController.playerWallet();
		int cost = int.Parse(GameController.instance.menuController.coinsToContinueValue.text);
		// Both taps in one frame: no pickup of the resumed run comes between them and the wallet's check.
		HostInput.press("ContinueWithCoins");
		HostInput.press("ContinueWithCoins");
		Assert.Equal(wallet - cost, EconomyController.playerWallet());
		Assert.Equal(1, continues);
	}

	// A taken secret-pilot offer stays hidden when the unlock display's back button brings the game over's offers back.
	[Fact]
	public void ATakenSecretPilotOfferDoesNotComeBackAfterTheBackButton()
	{
		bootPastTheTutorial();
		EconomyController.setPlayerStringForKey("SecretUnlockCharacterID", "goodguy_owl");
		HostInput.Run("touch 0.5 0.3");
		EngineLoop.RunSeconds(1f);
		GameController.instance.player.GetComponent<Health>().takeHit(100f);
		EngineLoop.RunSeconds(2f);
		HostInput.Run("press NoThanks");
		EngineLoop.RunSeconds(5f);
		HostInput.Run("press SecretUnlockOfferButton");
		EngineLoop.RunSeconds(15f);
		HostInput.Run("press UnlockDisplayBack");
		EngineLoop.RunSeconds(3f);
		Assert.True(EconomyController.itemIsUnlocked("goodguy_owl"));
		Assert.False(GameController.instance.interfacePanels.panelIsShowing("GameOverSecretUnlock"));
		HostInput.Run("press SecretUnlockOfferButton");
		EngineLoop.RunSeconds(15f);
		Assert.Equal(0, EconomyController.playerIntForKey("xpgoodguy_owl", 0));
	}

	// A coin-machine win of a pilot already owned (every pilot the machine can pick is owned) is a duplicate: it pays the configured
	// `xp value for duplicate` (50) to that pilot's XP in the save.
	[Fact]
	public void ADuplicateCoinMachineWinPaysTheConfiguredXPToItsPilot()
	{
		bootPastTheTutorial();
		foreach (string id in LootDropTableController.instance.allLootEntriesInChunkedTables(SpecialCharacterController.instance.prizeMachineChunkedTable)) EconomyController.unlockItem(id);
		Random.InitState(1);
		EconomyController.incrementWallet(EnvironmentController.intForKey("mystery box cost"));
		foreach (string line in new[] { "press WinAPrizeButton", "wait 1", "press PurchaseMysteryBox", "wait 15" }) HostInput.Run(line);

		UnlockDisplayController display = Object.FindObjectOfType<UnlockDisplayController>();
		Assert.True(display.currentIsDuplicate);
		Assert.Equal(50, EconomyController.playerIntForKey("xp" + display.currentItemID, 0));
	}
}
