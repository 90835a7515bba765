using UnityEngine;
using Xunit;

public class InfrastructureTests
{
	[Fact]
	public void ConfigurationScriptDefinesAchievementThroughItsHandler()
	{
		EngineLoop.Reset();
		ConfigurationController config = new GameObject("ConfigurationController").AddComponent<ConfigurationController>();
		new GameObject("EconomyController").AddComponent<EconomyController>().SendMessage("bootstrap");
		GameObject achievements = new GameObject("AchievementController");
		achievements.AddComponent<AchievementController>();
		CommandDispatch.dispatcher.clearCommandRegistry();
		achievements.SendMessage("bootstrap");

		// Only the achievement and shared commands are registered: the script's other lines are
		// reported and skipped.
		config.runEditorScript("bootstrap");

		AchievementGroup group = AchievementController.instance.achievementGroups.Find(g => g.id == "achievement_enemies");
		Assert.Equal(new[] { 10, 50, 100 }, group.levels.ConvertAll(l => l.requiredScore).ToArray());
		Assert.Equal(new[] { true, false, true }, group.levels.ConvertAll(l => l.isOnPlatform).ToArray());
		Assert.Equal(2f, EnvironmentController.floatForKey("player post death time"));
	}

	[Fact]
	public void RemovedObserverIsNoLongerCalled()
	{
		EngineLoop.Reset();
		GameObject pauseMenu = new GameObject("PauseMenu");
		GameObject shown = new GameObject("Shown");
		pauseMenu.SetActive(false);
		pauseMenu.AddComponent<ActivateOnPause>().objectsToActivate = new[] { shown };
		pauseMenu.SetActive(true);
		Assert.False(shown.activeSelf);

		NotificationServer.instance.postNotification("PauseGameNotification");
		Assert.True(shown.activeSelf);

		// OnDisable removes both observers, so the unpause no longer reaches it.
		pauseMenu.SetActive(false);
		NotificationServer.instance.postNotification("UnpauseGameNotification");
		Assert.True(shown.activeSelf);
	}

	[Fact]
	public void WaitHoldsTheRestOfTheCommandsForItsDelay()
	{
		EngineLoop.Reset();
		// GameController keeps its first instance for the process: a play field of an earlier test leaves a destroyed one.
		typeof(GameController).GetField("isAlive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		GameObject observer = new GameObject("Observer");
		Object.DontDestroyOnLoad(observer);
		bool booted = false;
		NotificationServer.instance.addObserver(observer, "BootstrapDidCompleteNotification", () => booted = true);
		Program.Boot();
		// The game's own commands (wait among them) are registered once the boot reaches postBoot.
		for (int i = 0; i < 3000 && !booted; i++) EngineLoop.Step();
		Assert.True(booted);

		CommandDispatch.splitAndExecute("wait 0.5;setconfig infraWaitTest done");
		Assert.Null(EnvironmentController.stringForKey("infraWaitTest"));
		EngineLoop.RunSeconds(0.25f);
		Assert.Null(EnvironmentController.stringForKey("infraWaitTest"));
		EngineLoop.RunSeconds(1f);
		Assert.Equal("done", EnvironmentController.stringForKey("infraWaitTest"));
	}
}
