using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class DevToolsTests
{
	// With showQAPanel the options screen opens the QA panel; its coins panel's button adds to the wallet.
	[Fact]
	public void TheQAPanelsAddCoinsButtonAddsToTheWallet()
	{
		Program.settings["showQAPanel"] = "YES";
		try { GameScene.Boot(); }
		finally { Program.settings.Remove("showQAPanel"); }
		int wallet = EconomyController.playerWallet();
		GameController.instance.menuController.showOptions();
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("DevOptions"));
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("showDevCoinOptions"));
		EngineLoop.RunSeconds(1f);
		Assert.True(HostInput.press("addCoins 1000"));
		Assert.Equal(wallet + 1000, EconomyController.playerWallet());
	}

	// In a development build an exception (the QA panel's justTerrain while loopThroughPilots runs) shows DevErrorPanel once: "Type: message", then one trace.
	[Fact]
	public void AnExceptionShowsItsMessageAndOneTrace()
	{
		Program.settings["showQAPanel"] = Program.settings["developmentBuild"] = "YES";
		try { GameScene.Boot(); }
		finally { Program.settings.Remove("showQAPanel"); Program.settings.Remove("developmentBuild"); }
		GameController.instance.menuController.showOptions();
		EngineLoop.RunSeconds(1f);
		HostInput.press("DevOptions");
		EngineLoop.RunSeconds(1f);
		HostInput.press("loopThroughPilots");
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { HostInput.press("justTerrain"); }
		finally { Console.SetOut(console); }
		string text = GameController.instance.menuController.errorText.text;
		Assert.StartsWith("NullReferenceException: ", text);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(text, "at DebugSettings.justTerrain"));
		// The exception is handled once, so the panel is shown once.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "show DevErrorPanel"));
	}

	// Scene 2's CommandTester runs the shipped configuration's bootstrap script with the shared commands only.
	[Fact]
	public void SceneTwoRunsTheBootstrapScript()
	{
		GameScene.Reset();
		Program.scene = 2;
		try { Program.Boot(); }
		finally { Program.scene = 0; }
		EngineLoop.Step();
		Assert.Null(Object.FindObjectOfType<GameController>());
		// The script's loadDifficultySettings and AddDailyMission lines reached this scene's own controllers.
		Assert.Equal(4, Object.FindObjectOfType<DifficultyController>().difficultySettings.Count);
		Assert.Equal("main_quest", Object.FindObjectOfType<DailyMissionController>().dailyMissionsByDate[new System.DateTime(2026, 12, 1)].quest);
	}

	// A PNG's width and height, from its header's IHDR chunk.
	static (int width, int height) pngSize(string file)
	{
		byte[] png = File.ReadAllBytes(file);
		return (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
	}

	// In a development build the credits show DebugButton, which opens the debug status; otherwise the credits have no such button.
	[Fact]
	public void TheCreditsDebugButtonOpensTheDebugStatusOnlyInADevelopmentBuild()
	{
		foreach (bool development in new[] { true, false })
		{
			if (development) Program.settings["developmentBuild"] = "YES";
			try { CarouselTests.pastTheTutorial(); }
			finally { Program.settings.Remove("developmentBuild"); }
			Assert.True(HostInput.press("OptionsButton"));
			EngineLoop.RunSeconds(1f);
			Assert.True(HostInput.press("CreditsButton"));
			EngineLoop.RunSeconds(1f);
			Assert.Equal(development, HostInput.press("DebugButton"));
			EngineLoop.RunSeconds(1f);
			Assert.Equal(development, GameController.instance.interfacePanels.panelIsShowing("DebugStatusPanel"));
		}
	}

	// Started with the game (startAutoPlayerAutomatically), the autoplayer plays a run to its game over and restarts; the backquote key stops it.
	[Fact]
	public void TheAutoplayerPlaysARunToItsGameOverAndRestartsUntilTheBackquoteKey()
	{
		Random.InitState(3);
		Program.settings["startAutoPlayerAutomatically"] = "YES";
		try { CarouselTests.pastTheTutorial(); }
		finally { Program.settings.Remove("startAutoPlayerAutomatically"); }
		// The restart goes straight to the menu: no interstitial and no rate-us popup (the autoplayer has no handler for it, README).
		EconomyController.setPlayerStringForKey("playerHasPurchasedItem", "YES");
		EconomyController.setPlayerStringForKey("HasShownVoteYesPopup", "YES");
		PanelHelper panels = GameController.instance.interfacePanels;
		bool gameOver = false;
		for (int i = 0; i < 20000 && !(gameOver && panels.panelIsShowing("FitoutPlay")); i++)
		{
			EngineLoop.Step();
			gameOver |= panels.panelIsShowing("GameOverMenu");
		}
		Assert.True(gameOver && panels.panelIsShowing("FitoutPlay"), "no game over and restart");
		HostInput.Run("key BackQuote");
		for (float t = 0f; t < 20f; t += Time.unscaledDeltaTime)
		{
			EngineLoop.Step();
			Assert.False(panels.panelIsShowing("PauseButtonPanel"), "a run started after the backquote key");
		}
		Assert.True(panels.panelIsShowing("FitoutPlay"));
	}

	// The `validate` line logs the playbook's validation errors, then the wave and wave-group dumps.
	[Fact]
	public void ValidateLogsThePlaylistsErrorsAndTheWaveDumps()
	{
		GameScene.Boot();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { HostInput.Run("validate"); }
		finally { Console.SetOut(console); }
		string text = log.ToString();
		Assert.Contains("[Quest: main_quest] (Chunk: animals_heavy) (Wave: wave_animals_heavy) No Enemies! falling back to defaultenemy_animal_cat_2\n", text);
		Assert.Contains("[VALIDATE] waves\nwave_tutorial_easy\tsingle\t", text);
		Assert.Contains("\nwave_animals_boss\tboss\t", text);
		Assert.Contains("[VALIDATE] wave groups\ntutorial_mission\tlist\twave_tutorial_easy\t", text);
		Assert.Contains("\nanimals_boss\tlist\twave_animals_boss\tlessThanUnits\t", text);
	}

	// Scene 2's MakePNGSequence writes its target's frames 0 to 30, numbered, at the capture's width and the camera's aspect.
	[Fact]
	public void SceneTwoWritesTheNumberedFramesOfThePNGSequence()
	{
		GameScene.Reset();
		Program.scene = 2;
		try { Program.Boot(); }
		finally { Program.scene = 0; }
		EngineLoop.RunSeconds(2f);
		string folder = Assert.Single(Directory.GetDirectories(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_PATH"), "captures"), "*_CaptureTarget"));
		string[] frames = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
		Assert.Equal(Enumerable.Range(0, 31).Select(n => $"CaptureTarget{n:D8}.png"), frames);
		Assert.All(frames, f => Assert.Equal((540, 960), pngSize(Path.Combine(folder, f))));
	}

	// The ] key writes the big screenshot at the screen's 1080x1920 into the data folder (the desktop's stand-in).
	[Fact]
	public void TheRightBracketKeyWritesTheBigScreenshot()
	{
		string data = GameScene.Boot();
		HostInput.Run("key RightBracket");
		EngineLoop.RunSeconds(1f);
		string shot = Assert.Single(Directory.GetFiles(data, "CCScreenshot_1x_*.png"));
		Assert.Equal((1080, 1920), pngSize(shot));
	}

	// The `storeshots` line writes a store screenshot of each carousel item, in a folder named after the screen size.
	[Fact]
	public void StoreshotsWritesOnePNGPerCarouselItem()
	{
		string data = GameScene.Boot();
		HostInput.Run("storeshots");
		string[] shots = Directory.GetFiles(Path.Combine(data, "screenshots", "1080x1920")).Select(Path.GetFileName).OrderBy(f => f).ToArray();
		string[] items = "piggy cat dog bear owl fox bat frog cowboy penguin".Split(' ').SelectMany(p => new[] { "goodguy_" + p, "goodguy_" + p + "_gold" })
			.Append("itempack_pilots_01").Select(id => id + ".png").OrderBy(f => f).ToArray();
		Assert.Equal(items, shots);
	}
}
