using UnityEngine;

// The scene builders: what the Unity scenes held, made in code (inspector references set here).
public static class Scenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene(0, "Boot", BuildBoot);
		EngineLoop.RegisterScene(1, "Main", BuildMain);
	}

	// Scene 0: the boot scene (LoadSceneFromBoot, LogoMover, BuildTimePrefabulator, LeaderboardController join as they build).
	static void BuildBoot()
	{
		new GameObject("Boot");
	}

	// Scene 1: the main scene (GameController and the rest join as they build).
	static void BuildMain()
	{
		new GameObject("Main");
	}
}
