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
}
