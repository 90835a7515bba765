using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Daily missions: the objective assets the configuration's AddDailyMission rows name, the month's list on
// DailyMissionsPanel with its banner prefab (rows MissionDay1..MissionDay31), and the buttons of the mission's end screens.
public static class DailyMissionsUi
{
	// DailyMissionController.allObjectives: a kills objective and a coins objective.
	public static void Objectives(DailyMissionController controller)
	{
		controller.allObjectives = new List<Objective> {
			objective("ObjectiveKills", Objective.ScoringType.Kills, 5),
			objective("ObjectiveCoins", Objective.ScoringType.Coins, 3),
		};
	}

	static Objective objective(string name, Objective.ScoringType scoring, int goal)
	{
		Objective o = ScriptableObject.CreateInstance<Objective>();
		o.name = name;
		o.scoringType = scoring;
		o.goalScore = goal;
		return o;
	}

	static Button button(string panel, string name, UnityEngine.Events.UnityAction onClick) => UiBuilder.Button(name, Ui.panels[panel].transform, onClick);

	public static void Build(MenuController menu)
	{
		DailyMissionsPanel list = Ui.panels["DailyMissionsPanel"].gameObject.AddComponent<DailyMissionsPanel>();
		list.scrollRect = UiBuilder.Node("Scroll", list.transform, 800, 1400).AddComponent<ScrollRect>();
		list.scrollRect.viewport = UiBuilder.Node("Viewport", list.scrollRect.transform, 800, 1400).GetComponent<RectTransform>();
		list.scrollRect.content = UiBuilder.Node("Content", list.scrollRect.viewport, 800, 1400).GetComponent<RectTransform>();
		list.listParent = list.scrollRect.content;
		list.bannerHeight = 100;
		list.focusedHeight = 150;
		list.dateGrey = Color.grey;
		list.bannerGrey = new Color(0.8f, 0.8f, 0.8f, 1f);
		list.bannerCompletedTint = Color.green;
		list.focusDateColor = Color.white;
		list.focusColor = Color.yellow;

		GameObject banner = Scenes.Prefab("MissionDay");
		UiBuilder.Rect(banner, 800, 100);
		banner.AddComponent<LayoutElement>();
		banner.AddComponent<Image>();
		banner.AddComponent<Button>();
		list.bannerPrefab = Inspector.Leaves(banner.AddComponent<DailyMissionsBanner>());

		// The golden-ticket machine from the list, and the end screens: back to the list, replay, the machine.
		button("DailyMissionsPanel", "DailyMissionsWinAPrize", () => {
			menu.hideDailyMissions();
			menu.winAPrizeButtonWasPressedFromDailyMissions();
		});
		button("DailyMissionCompleteButtons", "DailyMissionCompleteContinue", menu.fromDailyMissionCompleteScreen);
		button("DailyMissionsWinPrizeBanner", "DailyMissionWinAPrize", () => {
			menu.moveOutAllPanels();
			menu.winAPrizeButtonWasPressedFromDailyMissions();
		});
		button("DailyMissionFailedButtons", "DailyMissionReplay", menu.replayCurrentMission);
		button("DailyMissionFailedButtons", "DailyMissionFailContinue", menu.fromDailyMissionFailScreen);
	}
}
