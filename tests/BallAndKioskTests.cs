using System.IO;
using UnityEngine;
using Xunit;

public class BallAndKioskTests
{
	// Ball mode turned on in the options: in a run the paddle under the ship returns the ball, the ball game scores a point
	// a second, and goes on scoring after a pause; the ship's death keeps the best ball score and posts it to the ball board.
	[Fact]
	public void ABallModeRunRecordsABallScore()
	{
		string data = GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.save();
		GameScene.Boot(keepData: true);
		Random.InitState(22);
		int bounces = 0;
		NotificationServer.instance.addObserver(new GameObject("BounceCounter"), "BallDidBounce", () => bounces++);
		EngineLoop.RunSeconds(3f);
		foreach (string line in new[] { "press OptionsButton", "wait 1", "press TurnBallModeOn", "wait 1", "press OptionsBack", "wait 2", "touch 0.5 0.3", "wait 3", "press PauseButton", "wait 1", "press ResumeButton", "wait 9" })
			HostInput.Run(line);
		GameController.instance.player.GetComponent<Health>().takeHit(100f);
		EngineLoop.RunSeconds(15f);

		Assert.True(bounces > 0);
		Assert.True(EconomyController.maxBallScore() >= 4);
		Assert.Contains("BALL_LEADERBOARD_ID\t0\t" + EconomyController.maxBallScore(), File.ReadAllText(Path.Combine(data, "social-scores.txt")));
	}

	// At the expo kiosk a death shows the polaroid, and the first Restart shows the merch screens instead of the menu.
	[Fact]
	public void AKioskDeathThenRestartShowsTheMerchScreen()
	{
		Program.settings["ispaxdemo"] = "YES";
		try { GameScene.Boot(); }
		finally { Program.settings.Remove("ispaxdemo"); }
		Random.InitState(22);
		EngineLoop.RunSeconds(3f);
		HostInput.Run("touch 0.5 0.3");
		EngineLoop.RunSeconds(2f);
		GameController.instance.player.GetComponent<Health>().takeHit(100f);
		EngineLoop.RunSeconds(4f);
		PanelHelper panels = GameController.instance.interfacePanels;
		Assert.True(panels.panelIsShowing("DeathPolaroidBanner"));

		Assert.True(HostInput.press("Restart"));
		EngineLoop.RunSeconds(1f);
		Assert.True(panels.panelIsShowing("MerchAdPanelShirts"));
		Assert.False(panels.panelIsShowing("DeathPolaroidBanner"));
	}
}
