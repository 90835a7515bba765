using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class InfrastructureTests
{
	[Fact]
	public void ConfigurationScriptDefinesAchievementThroughItsHandler()
	{
		GameScene.Boot();
		AchievementGroup group = AchievementController.instance.achievementGroups.Find(g => g.id == "achievement_enemies");
		Assert.Equal(new[] { 10, 50, 100 }, group.levels.ConvertAll(l => l.requiredScore).ToArray());
		Assert.Equal(new[] { true, false, true }, group.levels.ConvertAll(l => l.isOnPlatform).ToArray());
	}

	[Fact]
	public void RemovedObserverIsNoLongerCalledAndWaitHoldsTheRestOfTheCommands()
	{
		GameScene.Boot();
		int calls = 0;
		GameObject owner = GameController.instance.gameObject;
		NotificationServer.instance.addObserver(owner, "InfraTestNotification", () => calls++);
		NotificationServer.instance.postNotification("InfraTestNotification");
		NotificationServer.instance.removeObserver(owner, "InfraTestNotification");
		NotificationServer.instance.postNotification("InfraTestNotification");
		Assert.Equal(1, calls);

		CommandDispatch.splitAndExecute("wait 0.5;setconfig infraWaitTest done");
		EngineLoop.RunSeconds(0.25f);
		Assert.Null(EnvironmentController.stringForKey("infraWaitTest"));
		EngineLoop.RunSeconds(1f);
		Assert.Equal("done", EnvironmentController.stringForKey("infraWaitTest"));
	}

	// Ten kills unlock the first level of the enemies achievement and report it to the platform; the achievements screen pays its ticket,
	// and neither more kills nor the screen shown again with the same unlocks pay a second one.
	[Fact]
	public void TenKillsPayTheEnemiesAchievementsTicketOnce()
	{
		string data = GameScene.Boot();
		foreach (string key in new[] { "hasSeenTutorial", "goldenTicketMachineIsAvailable", "hasViewedAchievements" }) EconomyController.setPlayerStringForKey(key, "true");
		EconomyController.save();
		int tickets = EconomyController.playerGoldenTickets();
		void killThenOpenTheAchievements(int count)
		{
			GameScene.Boot(keepData: true);
			int kills = 0;
			NotificationServer.instance.addObserver(GameController.instance.gameObject, "EnemyWithIDDiedNotification", () => kills++);
			EngineLoop.RunSeconds(3f);
			HostInput.Run("touch 0.5 0.3");
			HostInput.Run("release");
			GameController.instance.player.godMode = true;
			for (int i = 0; i < 3000 && kills < count; i++, EngineLoop.Step())
				foreach (EnemyController enemy in GameScene.Enemies()) if (!enemy.killed) { enemy.takeDamage(1000f); break; }
			EngineLoop.RunSeconds(0.5f);
			GameScene.Boot(keepData: true);
			EngineLoop.RunSeconds(3f);
			Assert.True(HostInput.press("AchievementsButton"));
			EngineLoop.RunSeconds(5f);
		}
		killThenOpenTheAchievements(10);
		Assert.Equal(tickets + 1, EconomyController.playerGoldenTickets());
		Assert.Contains("achievement_enemies_1\t100", File.ReadAllLines(Path.Combine(data, "social-achievements.txt")));
		killThenOpenTheAchievements(5);
		Assert.Equal(tickets + 1, EconomyController.playerGoldenTickets());
	}

	// A game over below the saved high score posts nothing to the board; one above it posts the new high score.
	[Fact]
	public void AGameOverPostsANewHighScoreToTheBoardButNotALowerOne()
	{
		string data = GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.setPlayerIntForKey("playerHighScore", 1000);
		EconomyController.save();
		string board = Path.Combine(data, "social-scores.txt");
		foreach (int score in new[] { 500, 1500 })
		{
			GameScene.Boot(keepData: true);
			EngineLoop.RunSeconds(3f);
			HostInput.Run("touch 0.5 0.3");
			EngineLoop.RunSeconds(1f);
			EconomyController.incrementCurrentScore(score - EconomyController.playerScore());
			GameController.instance.player.GetComponent<Health>().takeHit(100f);
			EngineLoop.RunSeconds(2f);
			HostInput.press("NoThanks");
			EngineLoop.RunSeconds(5f);
			string[] posted = File.Exists(board) ? File.ReadAllLines(board).Where(l => l.StartsWith("YOUR_GOOGLE_PLAY_LEADERBOARD_ID\t")).ToArray() : new string[0];
			Assert.Equal(score > 1000 ? new[] { "YOUR_GOOGLE_PLAY_LEADERBOARD_ID\t0\t" + EconomyController.playerScore() } : new string[0], posted);
		}
	}

	// A save restored on a new device: with the local save gone but the Play Games saved games kept, the boot brings back
	// the wallet, the high score and the tickets from the cloud.
	[Fact]
	public void ANewDeviceRestoresTheWalletHighScoreAndTicketsFromTheCloud()
	{
		string data = GameScene.Boot();
		EconomyController.incrementWallet(250);
		EconomyController.incrementGoldenTickets(3, "test");
		EconomyController.setPlayerIntForKey("playerHighScore", 4321);
		EconomyController.save();
		File.Delete(Path.Combine(data, "economy.json"));
		File.Delete(Path.Combine(data, "PlayerPrefs.json"));
		GameScene.Boot(keepData: true);
		Assert.Equal(250, EconomyController.playerWallet());
		Assert.Equal(4321, EconomyController.playerHighScore());
		Assert.Equal(3, EconomyController.playerGoldenTickets());
	}

	// A run's start posts EVENT_GAME_STARTED with the games played of the save counted on by this one.
	[Fact]
	public void ARunsStartPostsGameStartedWithTheSavesGamesPlayedCountedOn()
	{
		GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.save();
		PlayerPrefs.SetInt("ALYT_GP", 6);
		GameScene.Boot(keepData: true);
		List<string> started = new List<string>();
		Application.LogCallback log = (line, trace, type) => { if (line.Contains("CustomEvent EVENT_GAME_STARTED")) started.Add(line); };
		Application.logMessageReceived += log;
		try
		{
			EngineLoop.RunSeconds(3f);
			HostInput.Run("touch 0.5 0.3");
			EngineLoop.RunSeconds(1f);
		}
		finally { Application.logMessageReceived -= log; }
		Assert.Contains("gamesPlayed=7,", Assert.Single(started));
	}
}
