using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WaveTests
{
	static T make<T>(string name, Vector3 position) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	// The play field as scene 1 has it: a camera looking down on the plane y = 1 (about 13 x 23 units),
	// culling bounds just outside the screen, and the controllers the wave and the enemies call.
	// GameController stays disabled (its Start boots the whole game) but answers GameController.instance.
	internal static GameController buildPlayField()
	{
		EngineLoop.Reset();
		ConfigurationController config = make<ConfigurationController>("ConfigurationController", Vector3.zero);
		make<LODController>("LODController", Vector3.zero);
		config.getLatestConfigFromCloud(() => { });
		CommandDispatch.dispatcher.clearCommandRegistry();
		List<GameObject> booted = new List<GameObject>();
		foreach (System.Type t in new[] { typeof(EconomyController), typeof(LootDropTableController), typeof(EnemyInfoController), typeof(AchievementController),
			typeof(DifficultyController), typeof(DailyMissionController), typeof(DeterministicController) })
			booted.Add(new GameObject(t.Name, t));
		DailyMissionController.instance.allObjectives = new List<Objective> { ScriptableObject.CreateInstance<Objective>() };
		DailyMissionController.instance.allObjectives[0].name = "ObjectiveKills";
		foreach (GameObject go in booted) go.SendMessage("bootstrap", SendMessageOptions.DontRequireReceiver);
		SharedCommands.registerSharedCommands();
		CommandDispatch.run("bootstrap");
		EnemyInfoController.instance.countVsHealthScale = AnimationCurve.Linear(0f, 1f, 100f, 1f);

		Camera camera = make<Camera>("Main Camera", new Vector3(0f, 21f, 0f));
		camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		camera.tag = "MainCamera";
		SoundController sound = make<SoundController>("SoundController", Vector3.zero);
		AudioSource source = make<AudioSource>("source", Vector3.zero);
		sound.effectSources = new List<AudioSourceController> { source.gameObject.AddComponent<AudioSourceController>() };
		sound.autoPlaceSources = false;
		sound.soundLibraryPrefab = new GameObject("SoundLibrary");
		unitySerialized(sound.soundLibraryPrefab.AddComponent<SoundLibrary>());
		sound.SendMessage("bootstrap");
		make<BulletController>("BulletController", Vector3.zero);
		ZoneController zones = make<ZoneController>("ZoneController", Vector3.zero);
		zones.fleeZones = new[] { new GameObject("flee").transform };
		zones.fleeZones[0].position = new Vector3(0f, 1f, 20f);

		GameController game = make<GameController>("GameController", Vector3.zero);
		game.enabled = false;
		game.mainCamera = camera;
		game.countVsTimeScale = AnimationCurve.Linear(0f, 1f, 100f, 1f);
		game.powerups = make<PowerupController>("PowerupController", Vector3.zero);
		game.enemyContainer = new GameObject("EnemyContainer").transform;
		game.enemyContainer.gameObject.tag = "enemyContainer";
		game.enemyColliderWaypointAnchor = new GameObject("anchor").transform;
		game.enemyColliderWaypointAnchor.position = new Vector3(6.5f, 1f, 11.5f);
		game.upperCullingTransform = new GameObject("upper").transform;
		game.upperCullingTransform.position = new Vector3(0f, 1f, 15f);
		game.lowerCullingTransform = new GameObject("lower").transform;
		game.lowerCullingTransform.position = new Vector3(0f, 1f, -14f);
		game.leftCullingTransform = new GameObject("left").transform;
		game.leftCullingTransform.position = new Vector3(-9f, 1f, 0f);
		game.rightCullingTransform = new GameObject("right").transform;
		game.rightCullingTransform.position = new Vector3(9f, 1f, 0f);
		game.playerTarget = new GameObject("playerTarget").transform;
		game.playerTarget.position = new Vector3(0f, 1f, -9f);
		return game;
	}

	[Fact]
	public void PlaylistWaveSpawnsMovingEnemiesFromTheFactoryAndPlayerBulletsKillOne()
	{
		GameController game = buildPlayField();
		Bullet enemyBullet = Prefabs.bullet("enemy_bullet", 6f);
		GameObject cat = Prefabs.enemy("enemy_animal_cat_2", enemyBullet);
		Prefabs.objectFactory(cat, Prefabs.explosion("explosion"), cat);

		SpawnController spawns = make<SpawnController>("SpawnController", Vector3.zero);
		spawns.spawnParent = new GameObject("spawns").transform;
		EnemyPrefabSpawnPoint top = make<EnemyPrefabSpawnPoint>("spawn_top", new Vector3(0f, 1f, 13f));
		top.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		top.transform.SetParent(spawns.spawnParent, true);
		foreach (string name in new[] { "leftRef", "rightRef", "leftLowerRef" })
			new GameObject(name).transform.SetParent(new GameObject("GameCameras").transform);
		spawns.SendMessage("bootstrap");

		WaveDefinition wave = new WaveDefinition { name = "cats", shape = WaveShape.single, waveSpawnType = WaveSpawnType.randomList,
			spawns = { "spawn_top" }, enemyFilter = MultiListType.list, enemies = { "enemy_animal_cat_2" }, pickType = WaveEnemyPickType.cycle,
			formationMovement = WaveFormationMovementType.forward, enemyOrientation = WaveEnemyOrientation.randomlyFaceUpOrDown,
			gunsActive = true, spawnCount = 3, movementSpeed = 3f };
		MissionDefinition mission = new MissionDefinition { name = "cat_mission", waveCount = 1 };
		mission.waveGroups.Add(new WaveList { listType = MissionWaveType.list, waves = { "cats" }, waveTime = 30f });
		QuestDefinition quest = new QuestDefinition { name = "cat_quest", missionCount = 1, repeatCount = 1 };
		quest.missionLists.Add(new MissionList { listType = MultiListType.list, missions = { "cat_mission" } });

		PlaylistController playlist = make<PlaylistController>("PlaylistController", Vector3.zero);
		playlist.thePlaybook = playlist.gameObject.AddComponent<Playbook>();
		playlist.thePlaybook.waveHolders.Add(new WaveDefinitionHolder(wave));
		playlist.thePlaybook.missionHolders.Add(new MissionDefinitionHolder(mission));
		playlist.thePlaybook.questHolders.Add(new QuestDefinitionHolder(quest));
		playlist.autoDropper = playlist.gameObject.AddComponent<PowerupAutoDropper>();
		playlist.bootstrap();
		EngineLoop.Step();

		playlist.startQuest(quest);
		EngineLoop.Step();
		List<EnemyController> enemies = new List<EnemyController>(game.enemyContainer.GetComponentsInChildren<EnemyController>());
		Assert.Equal(3, enemies.Count);
		Assert.All(enemies, e => Assert.Equal("enemy_animal_cat_2", e.name));
		Vector3 start = enemies[0].transform.position;
		EngineLoop.RunSeconds(1f);
		Assert.True(enemies[0].transform.position.z < start.z - 2f);

		// The player's gun sits below the enemies' path and fires up the screen.
		PlayerGun gun = Object.Instantiate(Prefabs.playerGun("single_gun", Prefabs.bullet("player_bullet", 15f), 0.1f)).GetComponent<PlayerGun>();
		gun.gameObject.SetActive(true);
		gun.transform.position = new Vector3(0f, 1f, -9f);
		gun.restart();
		gun.activateShooting(true);
		EngineLoop.RunSeconds(3f);
		Assert.Contains(enemies, e => e.killed && e.health <= 0f);
		Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.firedBy == "enemy_animal_cat_2");
		EngineLoop.Reset();
	}

	// What Unity's serializer does for a component: every public array, list or [Serializable] class field gets an (empty) instance.
	static void unitySerialized(object target)
	{
		foreach (System.Reflection.FieldInfo f in target.GetType().GetFields())
		{
			System.Type t = f.FieldType;
			if (f.GetValue(target) != null || t.IsSubclassOf(typeof(Object))) continue;
			if (t.IsArray) f.SetValue(target, System.Array.CreateInstance(t.GetElementType(), 0));
			else if ((t.IsDefined(typeof(System.SerializableAttribute), false) || t.IsGenericType) && t.GetConstructor(System.Type.EmptyTypes) != null)
				f.SetValue(target, System.Activator.CreateInstance(t));
		}
	}
}
