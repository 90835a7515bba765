using UnityEngine;
using Xunit;

public class CarouselTests
{
	// A save past the tutorial, booted again: the main menu waits for the player.
	internal static GameController pastTheTutorial()
	{
		GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.save();
		GameScene.Boot(keepData: true);
		EngineLoop.RunSeconds(3f);
		return GameController.instance;
	}

	static CharacterSelectionController carousel()
	{
		pastTheTutorial();
		CharacterSelectionController characters = Object.FindObjectOfType<CharacterSelectionController>();
		characters.showButtonWasPressed();
		EngineLoop.RunSeconds(1f);
		return characters;
	}

	// A finger dragged leftwards across the carousel brings the next pilot to the centre, where it is selected.
	[Fact]
	public void ADragMovesTheSelectionToTheNextPilot()
	{
		CharacterSelectionController characters = carousel();
		Assert.Equal("goodguy_cat", characters.currentSelectedID());
		foreach (string line in new[] { "touch 0.65 0.45", "drag 0.6 0.45", "drag 0.55 0.45", "drag 0.5 0.45", "drag 0.45 0.45", "drag 0.4 0.45", "drag 0.35 0.45", "release" }) HostInput.Run(line);
		EngineLoop.RunSeconds(2f);
		Assert.Equal("goodguy_dog", characters.currentSelectedID());
	}

	// A tap on the side pilot left of Captain Cat selects the coin doubler (a slot outside any pilot group); a tap back selects Cat again.
	[Fact]
	public void ATapOntoTheCoinDoublerAndBackSelectsCaptainCatAgain()
	{
		CharacterSelectionController characters = carousel();
		foreach (string line in new[] { "touch 0.09 0.5", "release", "wait 2" }) HostInput.Run(line);
		Assert.Equal("goodguy_piggy", characters.currentSelectedID());
		foreach (string line in new[] { "touch 0.91 0.5", "release", "wait 2" }) HostInput.Run(line);
		Assert.Equal("goodguy_cat", characters.currentSelectedID());
	}

	// The boost carousel opened after the pilot carousel: a drag to the next owned boost and PlayButton keep it, and no handler throws.
	[Fact]
	public void ABoostChosenAfterThePilotCarouselIsKept()
	{
		pastTheTutorial();
		foreach (string boost in MainScene.boosts) EconomyController.unlockItem(boost);
		int exceptions = 0;
		Application.LogCallback count = (message, trace, type) => { if (type == LogType.Exception) exceptions++; };
		Application.logMessageReceived += count;
		try
		{
			foreach (string line in new[] { "press PilotButton", "wait 2", "press backbutton", "wait 2", "press BoostButton", "wait 2",
				"touch 0.65 0.45", "drag 0.6 0.45", "drag 0.55 0.45", "drag 0.5 0.45", "drag 0.45 0.45", "drag 0.4 0.45", "drag 0.35 0.45", "release", "wait 2", "press PlayButton", "wait 1" })
				HostInput.Run(line);
		}
		finally { Application.logMessageReceived -= count; }
		Assert.Equal(0, exceptions);
		Assert.Equal("item_tom_cruze_missile", EconomyController.playerStringForKey("slot item selected"));
	}

	// A locked pilot tried from the try-out banner flies the next runs, then the pilot chosen before comes back.
	[Fact]
	public void ATriedPilotRevertsAfterItsCount()
	{
		GameController game = pastTheTutorial();
		game.internetIsAvailable = true;
		game.showPanelWithName("TryCharacterPanel");
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("TryCharacter"));
		EngineLoop.RunSeconds(3f);
		string tried = game.currentCharacterKey;
		Assert.NotEqual("goodguy_cat", tried);
		int runsWithTheTriedPilot = 0;
		while (game.currentCharacterKey == tried && runsWithTheTriedPilot < 6)
		{
			Assert.False(EconomyController.itemIsUnlocked(tried));
			HostInput.Run("touch 0.5 0.2");
			EngineLoop.RunSeconds(1f);
			game.player.GetComponent<Health>().takeHit(100f);
			EngineLoop.RunSeconds(20f);
			// A good score shows the death photo first; its skip leads to the game over menu.
			if (!HostInput.press("Restart"))
			{
				Assert.True(HostInput.press("skip"));
				EngineLoop.RunSeconds(15f);
				Assert.True(HostInput.press("Restart"));
			}
			EngineLoop.RunSeconds(5f);
			// The popups a restart may bring up over the menu are closed first.
			foreach (string back in new[] { "AdRemovalBack", "VoteYesBack", "LatestThingBack" })
				if (GameObject.Find(back) != null) HostInput.press(back);
			runsWithTheTriedPilot++;
		}
		Assert.Equal(3, runsWithTheTriedPilot);
		Assert.Equal("goodguy_cat", EconomyController.playerStringForKey("character selected"));
	}
}
