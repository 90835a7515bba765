/*
 * Boots the game on the shipped configuration and checks what its bootstrap defines: pilot order,
 * terrain, prize pilots, enemy stats, a daily mission and difficulties, then that reloading the
 * loot tables replaces them.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class ConfigurationBootTests
{
	[Fact]
	public void ShippedBootstrapDefinesPilotsEnemiesAndDailyMissions()
	{
		GameScene.Boot();
		SpecialCharacterController pilots = SpecialCharacterController.instance;
		// Expected order: MainScene.pilots with goodguy_penguin appended, then both piggy entries
		// inserted after its first two pilots.
		List<string> ordered = new List<string>(MainScene.pilots) { "goodguy_penguin" };
		ordered.InsertRange(2, new[] { "goodguy_piggy", "goodguy_piggy_gold" });
		Assert.Equal(ordered, pilots.orderedCharacters.ConvertAll(c => c.characterID));
		Assert.Equal("forest_terrain_table", pilots.characterSettings["goodguy_cat"].terrainKey);
		Assert.Contains(pilots.chooseNewPrizeCharacter(1000), new[] { "goodguy_dog", "goodguy_bear" });
		Assert.Equal(3f, EnemyInfoController.instance.infoForEnemy("enemy_animal_cat_2").health);
		Assert.Equal(25, EnemyInfoController.instance.infoForEnemy("enemy_animal_dog_1").score);
		Assert.Equal("main_quest", DailyMissionController.instance.dailyMissionsByDate[new DateTime(2026, 12, 1)].quest);
		Assert.Equal(4, DifficultyController.instance.difficultySettings.Count);

		// loadLootConfigs runs before every round; its tables are filled again, not added to.
		CommandDispatch.run("loadLootConfigs");
		CommandDispatch.run("loadLootConfigs");
		// Had the second run appended, this table would hold at least two entries.
		Assert.Single(LootDropTableController.instance.allLootInTable("main_quest_table"));
	}
}
