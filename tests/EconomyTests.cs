using System;
using System.IO;
using UnityEngine;
using Xunit;

public class EconomyTests : IDisposable
{
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "economy-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

	public EconomyTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		EngineLoop.Reset();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", oldDataPath);
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	// The economy as GameController boots it: a bootstrap object, then the wait for booting.
	static EconomyController bootEconomy()
	{
		GameObject go = new GameObject("EconomyController");
		EconomyController economy = go.AddComponent<EconomyController>();
		go.SendMessage("bootstrap", SendMessageOptions.DontRequireReceiver);
		EngineLoop.Step();
		Assert.True(economy.economyControllerHasFinishedBooting());
		return economy;
	}

	[Fact]
	public void CoinsBankedAtTheEndOfARunSurviveAReload()
	{
		bootEconomy();
		int walletBefore = EconomyController.playerWallet();

		// A run: coins picked up as PlayerController.gainCoins takes them, then ClearGame's reset and save.
		EconomyController.incrementRoundWallet(30);
		EconomyController.incrementWallet(30);
		EconomyController.incrementCurrentScore(120);
		EconomyController.resetRoundWallet();
		EconomyController.save();
		Assert.Equal(0, EconomyController.playerScore());

		EngineLoop.Reset();
		bootEconomy();
		Assert.Equal(walletBefore + 30, EconomyController.playerWallet());
		Assert.Equal(120, EconomyController.playerHighScore());
	}

	[Fact]
	public void APurchaseThroughTheStoreFailsAndGrantsNothing()
	{
		EconomyController economy = bootEconomy();
		economy.addIAP("non-consumable", "goodguy_store_test");
		economy.startBiller(() => { });
		Assert.True(economy.billerIsReady);

		string failedID = null;
		bool succeeded = false;
		economy.inAppPurchase("goodguy_store_test", (string id) => {
			succeeded = true;
			EconomyController.unlockItem(id);
		}, (string id) => failedID = id);

		Assert.False(succeeded);
		Assert.Equal("goodguy_store_test", failedID);
		Assert.False(EconomyController.itemIsUnlocked("goodguy_store_test"));
		Assert.False(EconomyController.playerHasPurchasedSomething());

		bool restored = false;
		economy.restorePurchases(() => restored = true, () => { });
		Assert.True(restored);
		Assert.False(EconomyController.itemIsUnlocked("goodguy_store_test"));
	}
}
