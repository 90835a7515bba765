using System;
using UnityEngine;
using Xunit;

public class DailyMissionTests
{
	// On a save past the tutorial (the ticket machine introduced), today's row on the month's list starts its mission; the ship flies under the enemies
	// until the objective is met, and the mission pays the configured tickets of a new save's difficulty (Hard: 3) and is marked done. Whatever the run date, the game's debug
	// clock shows the first shipped day (1 December 2026, a kills objective).
	[Fact]
	public void TodaysMissionStartedFromItsRowCompletesAndPaysItsTickets()
	{
		GameScene.Boot();
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");
		EconomyController.setPlayerStringForKey("goldenTicketMachineIsAvailable", "true");
		EconomyController.save();
		GameScene.Boot(keepData: true);
		DateTime today = new DateTime(2026, 12, 1);
		CloudTime.incrementDebugTime((int)(today.AddHours(12) - DateTime.Now).TotalSeconds);
		try
		{
			EngineLoop.RunSeconds(5f);
			HostInput.Run("press DailyMissionsButton");
			EngineLoop.RunSeconds(2f);
			DailyMission mission = DailyMissionController.instance.dailyMissionsByDate[today];
			int tickets = EconomyController.playerGoldenTickets();

			Assert.True(HostInput.press("MissionDay" + today.Day));
			EngineLoop.RunSeconds(1f);
			Assert.Same(mission, DailyMissionController.instance.currentDailyMission);
			Assert.Equal(mission.pilot, GameController.instance.currentCharacterKey);
			for (int i = 0; i < 30 && !mission.isCompleted; i++)
			{
				EnemyController[] enemies = GameScene.Enemies();
				if (enemies.Length > 0) GameScene.Touch(i == 0 ? "touch" : "drag", enemies[0].transform.position);
				EngineLoop.RunSeconds(1f);
			}

			Assert.True(mission.isCompleted);
			Assert.Equal(tickets + 3, EconomyController.playerGoldenTickets());
			EngineLoop.RunSeconds(3f);
			Assert.True(GameController.instance.interfacePanels.panelIsShowing("DailyMissionsCompleteBanner"));
		}
		finally { CloudTime.resetDebugTime(); }
	}
}
