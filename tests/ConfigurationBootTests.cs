using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ConfigurationBootTests : IDisposable
{
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "config-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

	public ConfigurationBootTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		EngineLoop.Reset();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", oldDataPath);
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	static GameObject booted<T>() where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.AddComponent<T>();
		return go;
	}

	[Fact]
	public void ShippedBootstrapDefinesPilotsEnemiesAndAchievement()
	{
		ConfigurationController config = new GameObject("ConfigurationController").AddComponent<ConfigurationController>();
		new GameObject("LODController").AddComponent<LODController>();
		bool loaded = false;
		config.getLatestConfigFromCloud(() => loaded = true);
		Assert.True(loaded);

		// As GameController.bootstrap and postBoot do it.
		CommandDispatch.dispatcher.clearCommandRegistry();
		GameObject[] bootstrapObjects = {
			booted<EconomyController>(), booted<LootDropTableController>(), booted<EnemyInfoController>(),
			booted<SpecialCharacterController>(), booted<ProgressionController>(), booted<AchievementController>(),
			booted<DifficultyController>(), booted<DailyMissionController>(), booted<DeterministicController>(),
		};
		Objective kills = ScriptableObject.CreateInstance<Objective>();
		kills.name = "ObjectiveKills";
		DailyMissionController.instance.allObjectives = new System.Collections.Generic.List<Objective> { kills };
		foreach (GameObject go in bootstrapObjects) go.SendMessage("bootstrap", SendMessageOptions.DontRequireReceiver);
		SharedCommands.registerSharedCommands();
		CommandDispatch.run("bootstrap");

		SpecialCharacterController pilots = SpecialCharacterController.instance;
		Assert.Equal(new[] { "goodguy_cat", "goodguy_dog" }, pilots.orderedCharacters.ConvertAll(c => c.characterID).ToArray());
		Assert.Equal("forest_terrain_table", pilots.characterSettings["goodguy_cat"].terrainKey);
		Assert.True(pilots.characterSettings["goodguy_dog"].availableInPrizeMachine);
		Assert.Equal("goodguy_dog", pilots.chooseNewPrizeCharacter(1000));

		Assert.Equal(3f, EnemyInfoController.instance.infoForEnemy("enemy_animal_cat_2").health);
		Assert.Equal(25, EnemyInfoController.instance.infoForEnemy("enemy_animal_dog_1").score);

		AchievementGroup group = AchievementController.instance.achievementGroups.Find(g => g.id == "achievement_enemies");
		Assert.Equal(AchievementScoringType.EnemiesDefeated, group.scoringType);
		Assert.Equal(new[] { 10, 50, 100 }, group.levels.ConvertAll(l => l.requiredScore).ToArray());

		DailyMission mission = DailyMissionController.instance.dailyMissionsByDate[new DateTime(2026, 12, 1)];
		Assert.Equal("main_quest", mission.quest);
		Assert.Same(kills, mission.objective);

		Assert.Equal(2f, EnvironmentController.floatForKey("player post death time"));
		Assert.Equal(4, DifficultyController.instance.difficultySettings.Count);
		Assert.Equal(new[] { "terrain_forest_01", "terrain_forest_02" }, LootDropTableController.instance.allLootInTable("forest_terrain_table").ToArray());

		// loadLootConfigs runs before every round; its tables are filled again, not added to.
		CommandDispatch.run("loadLootConfigs");
		CommandDispatch.run("loadLootConfigs");
		Assert.Single(LootDropTableController.instance.allLootInTable("main_quest_table"));
		Assert.Equal("main_quest", LootDropTableController.instance.dropLoot("main_quest_table"));
	}
}
