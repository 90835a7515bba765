using UnityEngine;
using Xunit;

public class WaveTests
{
	// The first start's touch starts the tutorial quest through PlaylistController; the ship flies under an enemy and fires.
	[Fact]
	public void PlaylistWaveSpawnsMovingEnemiesFromTheFactoryAndPlayerBulletsKillOne()
	{
		GameScene.Boot();
		HostInput.Run("touch 0.5 0.2");
		EngineLoop.RunSeconds(1f);
		EnemyController[] enemies = GameScene.Enemies();
		Assert.NotEmpty(enemies);
		Assert.All(enemies, e => Assert.Contains(e.name, MainScene.enemies));
		Assert.Equal("tutorial_quest", PlaylistController.instance.currentQuest.name);
		EnemyController target = enemies[0];
		Vector3 start = target.transform.position;
		GameScene.Touch("drag", start);
		EngineLoop.RunSeconds(3f);
		Assert.True(target.killed);
		Assert.True(target.transform.position.z < start.z - 1f);
	}
}
