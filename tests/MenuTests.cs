using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// The back key in a screen submits the screen's back button: from the options screen back to the main menu.
	[Fact]
	public void EscapeInTheOptionsScreenGoesBackToTheMainMenu()
	{
		// A save past the tutorial: the next start boots to the main menu.
		GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.save();
		GameScene.Boot(keepData: true);
		PanelHelper panels = GameController.instance.interfacePanels;
		EngineLoop.RunSeconds(4f);
		Assert.True(HostInput.press("OptionsButton"));
		EngineLoop.RunSeconds(1f);
		Assert.True(panels.panelIsShowing("OptionsPanel"));

		HostInput.Run("key Escape");
		EngineLoop.RunSeconds(1f);
		Assert.False(panels.panelIsShowing("OptionsPanel"));
		Assert.True(panels.panelIsShowing("FitoutPlay"));
	}

	// On an iPhone, claiming the daily reward asks to send reminders; returns the save's folder after the answer.
	static string claimDailyRewardAndAnswer(string answer)
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		try
		{
			string data = GameScene.Boot();
			GameController.instance.menuController.showDailyRewards();
			EngineLoop.RunSeconds(1f);
			Assert.True(HostInput.press("ClaimDailyReward"));
			EngineLoop.RunSeconds(3f);
			Assert.True(GameController.instance.interfacePanels.panelIsShowing("LocalNotificationsPanel"));
			Assert.True(HostInput.press(answer));
			EngineLoop.RunSeconds(1f);
			Assert.False(GameController.instance.interfacePanels.panelIsShowing("LocalNotificationsPanel"));
			Assert.Equal("True", EconomyController.playerStringForKey("MIGHTY_LOCAL_NOTIFICATIONS_DISPLAYED", null));
			return data;
		}
		finally { Application.platform = RuntimePlatform.Android; }
	}

	[Fact]
	public void YesToTheNotificationOptInSchedulesTheDailyRewardReminderAndNoSchedulesNone()
	{
		string yes = claimDailyRewardAndAnswer("NotificationsYes");
		Assert.Equal("True", EconomyController.playerStringForKey("MIGHTY_LOCAL_NOTIFICATIONS_AGREED", null));
		string[] scheduled = File.ReadAllLines(Path.Combine(yes, "local-notifications.txt"));
		Assert.Single(scheduled);
		Assert.Contains("\tShootyAlarm.caf\t", scheduled[0]);

		string no = claimDailyRewardAndAnswer("NotificationsNo");
		Assert.Equal("False", EconomyController.playerStringForKey("MIGHTY_LOCAL_NOTIFICATIONS_AGREED", null));
		Assert.False(File.Exists(Path.Combine(no, "local-notifications.txt")));
	}
}
