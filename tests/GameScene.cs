using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// The game as the program joins it: scene 0 boots scene 1 through the host's builders, in a data folder of its own.
public static class GameScene
{
	static string data;

	// Forgets the last run: its objects, its data folder (unless kept) and the static state the game keeps for the process.
	public static void Reset(bool keepData = false)
	{
		EngineLoop.Reset();
		if (!keepData)
		{
			if (data != null && Directory.Exists(data)) Directory.Delete(data, true);
			data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		}
		BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(GameController).GetField("isAlive", statics).SetValue(null, false);
		foreach (Type t in new[] { typeof(GameController), typeof(CommandDispatch), typeof(NotificationServer), typeof(AdNetworkController) })
			t.GetField(t == typeof(CommandDispatch) ? "sharedDispatcher" : "sharedInstance", statics).SetValue(null, null);
		typeof(EnvironmentController).GetField("values", statics).SetValue(null, new Dictionary<string, List<string>>());
	}

	// Boots the program and steps frames until the game's boot completes; returns the save's folder.
	public static string Boot(bool keepData = false)
	{
		Reset(keepData);
		bool booted = false;
		NotificationServer.instance.addObserver(new GameObject("BootObserver").DontDestroy(), "BootstrapDidCompleteNotification", () => booted = true);
		Program.Boot();
		for (int i = 0; i < 3000 && !booted; i++) EngineLoop.Step();
		if (!booted) throw new Exception("the game did not boot");
		return data;
	}

	static GameObject DontDestroy(this GameObject go) { UnityEngine.Object.DontDestroyOnLoad(go); return go; }

	// A finger on the play field at the screen column of a world position (the first start's touch starts the tutorial).
	public static void Touch(string line, Vector3 under)
	{
		float x = GameController.instance.mainCamera.WorldToViewportPoint(under).x;
		HostInput.Run(FormattableString.Invariant($"{line} {x} 0.2"));
	}

	public static EnemyController[] Enemies() => GameController.instance.enemyContainer.GetComponentsInChildren<EnemyController>();
}
