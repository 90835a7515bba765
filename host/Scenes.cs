using System.Collections.Generic;
using UnityEngine;

// The scene builders: what the Unity scenes held, made in code (inspector references set here).
public static class Scenes
{
	// The flags a device build writes into the BuildTimeConfig prefab (read before the controllers boot, unlike ::bootstrap).
	public const string buildFlags = "-bundleVersion 1.0.0 -targetPlatform android -marketplaceForLinking google -verboseLogging yes -sendAnalytics yes";

	public static void Register()
	{
		EngineLoop.RegisterScene(0, "Boot", BuildBoot);
		EngineLoop.RegisterScene(1, "Main", MainScene.Build);
		EngineLoop.RegisterScene(2, "CommandTester", DevTools.BuildScriptTester);
	}

	// The parentless objects and prefabs a builder made (their components get the serializer's defaults).
	public static readonly List<GameObject> roots = new List<GameObject>();

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		else roots.Add(go);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	// A prefab asset: inactive, cloned by Instantiate.
	public static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name).MakePrefab();
		roots.Add(go);
		return go;
	}

	public static BuildTimeConfig BuildTimeConfigPrefab()
	{
		BuildTimeConfig config = Prefab("BuildTimeConfig").AddComponent<BuildTimeConfig>();
		config.arguments = buildFlags;
		return config;
	}

	// Scene 0: the boot scene. LoadSceneFromBoot boots the build flags and the leaderboards, then loads scene 1.
	static void BuildBoot()
	{
		Obj("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		roots.Clear();
		Canvas canvas = UiBuilder.Canvas("Canvas");
		LoadSceneFromBoot boot = Add<LoadSceneFromBoot>("LoadSceneFromBoot");
		boot.logoMover = UiBuilder.Logo(canvas.transform);
		boot.prefabulator = boot.gameObject.AddComponent<BuildTimePrefabulator>();
		boot.prefabulator.buildTimeConfigPrefab = BuildTimeConfigPrefab();
		Inspector.DefaultsUnder(roots);
		roots.Clear();
	}
}
