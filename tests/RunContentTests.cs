using System.Linq;
using UnityEngine;
using Xunit;

public class RunContentTests
{
	// The main quest's boss mission plays its boss wave, which spawns the boss at its spawn point; the ship (in the debug god mode, so that only its
	// fire counts) flies under it and shoots it down for its score.
	[Fact]
	public void BossWaveBossSpawnsAndDiesToThePlayersFire()
	{
		GameScene.Boot();
		HostInput.Run("touch 0.5 0.2");
		EngineLoop.RunSeconds(1f);
		GameController.instance.player.godMode = true;
		int score = EconomyController.playerScore();
		PlaylistController.instance.missionWithName("animals_boss").playMission(PlaylistController.instance, () => { });
		EngineLoop.RunSeconds(1f);
		EnemyController boss = GameScene.Enemies().Single(e => e.GetComponent<EnemyBossController>() != null);
		Assert.Equal(RunContent.boss, boss.enemyID);
		Assert.Contains(RunContent.boss, EconomyController.playerStringForKey("bossesSeen"));
		GameScene.Touch("drag", boss.transform.position);
		EngineLoop.RunSeconds(8f);
		Assert.True(boss.killed);
		Assert.True(EconomyController.playerScore() >= score + 500);
	}

	// A pilot's terrain table replaces every tile, even when a row comes due for culling as the swap starts (the cull check comes
	// within a quarter second, while the swap still runs).
	[Fact]
	public void ATerrainSwapReplacesEveryTileWhileARowIsDueForCulling()
	{
		GameScene.Boot();
		HostInput.Run("touch 0.5 0.2");
		GameController.instance.player.godMode = true;
		TerrainMachine terrain = TerrainMachine.instance;
		float cull = GameObject.Find("lowerTilePosition").transform.position.z - terrain.gridSize;
		for (int i = 0; i < 3000 && !terrain.terrainBlocks.Any(b => b.transform.position.z < cull); i++) EngineLoop.Step();
		Assert.Contains(terrain.terrainBlocks, b => b.transform.position.z < cull);
		SpecialCharacterController.instance.setTerrain("snow_terrain_table");
		EngineLoop.RunSeconds(1f);
		Assert.All(terrain.terrainBlocks, b => Assert.StartsWith("terrain_snow", b.name));
	}

	// In a run a game pad's left stick steers the ship: the game switches to pad control, and the stick held right moves the ship right.
	[Fact]
	public void APadsStickMovesTheShipInARun()
	{
		GameScene.Boot();
		foreach (string line in new[] { "touch 0.5 0.2", "wait 1", "release", "wait 0.5" }) HostInput.Run(line);
		Transform ship = GameController.instance.player.transform;
		float x = ship.position.x;
		foreach (string line in new[] { "pad 1 0", "wait 1", "pad 0 0" }) HostInput.Run(line);
		Assert.True(ship.position.x > x + 1f, $"{x} -> {ship.position.x}");
	}

	// A weapon powerup dropped in front of the ship is picked up and puts the spread gun into the firing sequence.
	[Fact]
	public void WeaponPickupPutsTheSpreadGunIntoTheFiringSequence()
	{
		GameScene.Boot();
		HostInput.Run("touch 0.5 0.2");
		EngineLoop.RunSeconds(1f);
		GunBattery battery = GameController.instance.player.guns;
		PlayerGun spread() => battery.guns.Single(g => g.powerupKey == "gun_spread").gun;
		Assert.Null(spread());
		GameObject pickup = ObjectFactory.instance.pooledObject("powerup_weapon");
		pickup.transform.position = GameController.instance.player.transform.position + Vector3.forward;
		EngineLoop.RunSeconds(1f);
		Assert.NotNull(spread());
		Assert.Contains(battery.firingSequence, slot => slot.isTheSameGun(spread()));
	}

	// Ten weapon powerups fill the firing sequence with the spread gun; the next one takes the side-along gun of the
	// auto-upgrade table into a slot, and the run goes on.
	[Fact]
	public void AWeaponPickupOnAFullSequenceAddsTheSideAlongGun()
	{
		GameScene.Boot();
		HostInput.Run("touch 0.5 0.2");
		EngineLoop.RunSeconds(1f);
		GameController.instance.player.godMode = true;
		GunBattery battery = GameController.instance.player.guns;
		PlayerGun gun(string key) => battery.guns.Single(g => g.powerupKey == key).gun;
		for (int i = 0; i < 11; i++)
		{
			ObjectFactory.instance.pooledObject("powerup_weapon").transform.position = GameController.instance.player.transform.position + Vector3.forward;
			EngineLoop.RunSeconds(1f);
			Assert.Equal(i < 10, gun("item_tom_cruze_missile") == null);
		}
		Assert.All(battery.firingSequence, slot => Assert.True(slot.isTheSameGun(gun("gun_spread"))));
		Assert.Contains(battery.firingSequence, slot => slot.description().Contains(gun("item_tom_cruze_missile").name));
		EngineLoop.RunSeconds(3f);
		Assert.True(GameController.instance.isInGameMode());
	}
}
