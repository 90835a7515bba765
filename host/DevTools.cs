using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The developer tools as the scenes held them: the QA panel (DebugOptions on the menu, DebugSettings and the buttons of
// the debug panels), the credits' debug button, the on-screen exception text and the big screenshot in scene 1; scene 2,
// the configuration-script tester with its PNG sequence; and the editor's part for the `validate` and `storeshots` lines.
public static class DevTools
{
	static Button button(string panel, string name, UnityAction onClick) => UiBuilder.Button(name, Ui.panels[panel].transform, onClick);

	// One button per method name (the button is named after it), each calling that method of target.
	static void buttons(string panel, object target, string methods)
	{
		foreach (string m in methods.Split(' '))
			button(panel, m, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, m));
	}

	// Scene 1's part.
	public static void Build(MenuController menu, GameController game, Canvas canvas)
	{
		// The QA panel: the options screen's DevOptions button is active only under showQAPanel (MenuController.setDebugOptions).
		DebugOptions options = menu.gameObject.AddComponent<DebugOptions>();
		options.debugOptions = new[] { button("OptionsPanel", "DevOptions", menu.showDevOptions).gameObject };
		options.godModeIndicator = UiBuilder.Text("GodModeIndicator", canvas.transform, "GOD MODE").gameObject;
		DebugSettings debug = Scenes.Add<DebugSettings>("DebugSettings");
		debug.uiToggles = new[] { game.walletAnchor.gameObject, game.objectiveCounterAnchor.gameObject, game.earnedCoinsText.gameObject };
		debug.fitoutUI = new[] { Ui.panels["FitoutPlay"].gameObject, Ui.panels["FitoutUpgradeSlot"].gameObject, Ui.panels["FitoutDailyMissions"].gameObject };
		debug.newCamPos = new Vector3(0, GameController.playFieldHeight + 8, -3);
		buttons("DebugOptionsPanel", menu, "showDevCoinOptions showDevTicketOptions showDevTimeOptions");
		buttons("DebugOptionsPanel", debug, "godMode addLifeToPlayer unlockAll unlockStandard resetPilots ResetDailyMissions ResetAchievements " +
			"ResetAll clearCloud showDebugAd showDebugInterstitial toggleMusic toggleUI justTerrain loopThroughPilots hideDebugPanel autoplay");
		buttons("DebugOptionsPanel", game, "unlockAllButtonWasPressed showDebugStatus");
		buttons("DebugOptionsPanel", game.autoPlayer, "autoplayButton");
		button("DebugOptionsPanel", "hookScript loadLootConfigs", () => game.hookScript("loadLootConfigs"));
		foreach (int n in new[] { 100, 1000, 10000, -100 }) button("DebugCoinsPanel", "addCoins " + n, () => debug.addCoins(n));
		foreach (int n in new[] { 1, 10, 100 }) button("DebugTicketsPanel", "addTickets " + n, () => debug.addTickets(n));
		buttons("DebugTimePanel", debug, "TimeForwardFiveMinutes TimeBackwardFiveMinutes TimeForwardTwentyMinutes TimeBackwardTwentyMinutes " +
			"TimeForwardOneHour TimeBackwardOneHour TimeForwardOneDay TimeBackwardOneDay TimeForwardOneWeek TimeBackwardOneWeek " +
			"TimeForwardFourWeeks TimeBackwardFourWeeks resetDebugCloudTime");
		buttons("DailyMissionDebugButtons", debug, "completeDailyMission failDailyMission");
		buttons("DebugOptionsBackButton", menu, "backFromDevOptions");
		buttons("DebugFurtherOptionsBackButton", menu, "backFromFurtherDevOptions");

		// Debug status: the credits' debug button (shown in a development build).
		CreditsController credits = Ui.panels["CreditsPanel"].GetComponent<CreditsController>();
		UnityEngine.Object.DestroyImmediate(credits.debugButton);
		credits.debugButton = button("CreditsPanel", "DebugButton", credits.showDebugStatus).gameObject;

		// On-screen exceptions (DevExceptionHandler, in a development build) write into the error panel's text.
		UnityEngine.Object.DestroyImmediate(menu.errorText.gameObject);
		menu.errorText = UiBuilder.Text("ErrorText", Ui.panels["DevErrorPanel"].transform);

		// The big screenshot (the ] key) hides the UI through the canvas's group and writes to the desktop: here the data
		// folder stands in for the PC's desktop (it must exist, or the desktop's path reads as empty).
		Ellavex.BigScreenshot big = Scenes.Add<Ellavex.BigScreenshot>("BigScreenshot");
		big.uiCanvas = canvas.gameObject.AddComponent<CanvasGroup>();
		big.hideUI = true;
		Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Application.persistentDataPath);
	}

	// Scene 2: the configuration-script tester (CommandTester runs `bootstrap`), with a PNG sequence of a target in slow motion.
	public static void BuildScriptTester()
	{
		Scenes.roots.Clear();
		Scenes.Obj("Main Camera", null, 0, 21, 0).AddComponent<Camera>().tag = "MainCamera";
		Scenes.Add<ConfigurationController>("ConfigurationController");
		Scenes.Add<CommandTester>("CommandTester");
		// The controllers the shared commands fill (loadDifficultySettings, AddDailyMission).
		Scenes.Add<DifficultyController>("DifficultyController");
		Scenes.Add<LODController>("LODController");
		DailyMissionsUi.Objectives(Scenes.Add<DailyMissionController>("DailyMissionController"));
		MakePNGSequence png = Scenes.Add<MakePNGSequence>("MakePNGSequence");
		png.target = Scenes.Obj("CaptureTarget");
		png.frameCaptureCount = 30;
		png.captureWidth = 540;
		png.gameObject.AddComponent<SetTimeScale>();
		Inspector.DefaultsUnder(Scenes.roots);
		Scenes.roots.Clear();
	}

	// `validate`: the playbook validation and the wave dumps, as the editor runs them. The caches' reload clears the
	// playlist's currentQuest, and a quest's validation pass draws its own theme for the missions that
	// missionsForCurrentQuest looks up: so each quest is the current one while it is validated.
	public static void Validate()
	{
		PlaylistController playlist = UnityEngine.Object.FindObjectOfType<PlaylistController>();
		playlist.prepareForValidation();
		foreach (QuestDefinition quest in playlist.quests)
		{
			playlist.currentQuest = quest;
			quest.validate(playlist);
		}
		playlist.dumpValidationErrorsToConsole();
		Console.WriteLine("[VALIDATE] waves\n" + playlist.dumpAllWaves());
		Console.WriteLine("[VALIDATE] wave groups\n" + playlist.dumpAllWaveGroups());
	}

	// `storeshots`: a store screenshot of each pilot in the carousel; runs the loop until the last one is written.
	public static void StoreShots()
	{
		bool done = false;
		UnityEngine.Object.FindObjectOfType<CharacterSelectionController>().takeAutoScreenshots(dir => { Console.WriteLine("[STORESHOTS] " + dir); done = true; });
		for (int i = 0; i < 6000 && !done; i++) EngineLoop.Step();
	}
}
