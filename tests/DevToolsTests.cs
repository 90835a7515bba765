using UnityEngine;
using Xunit;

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

	// In a development build an exception (the QA panel's justTerrain while loopThroughPilots runs) shows DevErrorPanel: "Type: message", then one trace.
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
		HostInput.press("justTerrain");
		string text = GameController.instance.menuController.errorText.text;
		Assert.StartsWith("NullReferenceException: ", text);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(text, "at DebugSettings.justTerrain"));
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
}
