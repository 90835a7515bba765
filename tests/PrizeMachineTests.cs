using UnityEngine;
using Xunit;

public class PrizeMachineTests
{
	// One tap on the machine as a player makes it, then the claw's whole run; returns the wallet after it.
	internal static int play(int coinsOverCost)
	{
		GameScene.Boot();
		Assert.False(EconomyController.itemIsUnlocked("goodguy_dog") || EconomyController.itemIsUnlocked("goodguy_bear"));
		EconomyController.incrementWallet(EnvironmentController.intForKey("mystery box cost") + coinsOverCost);
		PrizeController machine = GameController.instance.prizes;
		machine.showForPurchaseFromVendingList();
		machine.tapControl.OnPointerClick(null);
		EngineLoop.RunSeconds(15f);
		return EconomyController.playerWallet();
	}

	[Fact]
	public void APlayWithoutEnoughCoinsChargesNothingAndUnlocksNothing()
	{
		int wallet = play(-1);
		Assert.Equal(EnvironmentController.intForKey("mystery box cost") - 1, wallet);
		Assert.False(EconomyController.itemIsUnlocked("goodguy_dog") || EconomyController.itemIsUnlocked("goodguy_bear"));
	}
}
