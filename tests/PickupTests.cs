using UnityEngine;
using Xunit;

public class PickupTests
{
	// An enemy the player's gun kills drops a coin (coin drop loot table) that drifts into the player's trigger;
	// the coin is paid into the wallet and announced once.
	[Fact]
	public void EnemyKilledByThePlayerDropsACoinThePlayerCollectsIntoTheWallet()
	{
		GameController game = WaveTests.buildPlayField();
		CommandDispatch.run("loadLootConfigs");
		// Unity serializes every sound's pitch curve (an empty one plays at pitch 1).
		foreach (SoundLibrary sounds in Object.FindObjectsOfType<SoundLibrary>())
			foreach (System.Reflection.FieldInfo f in typeof(SoundLibrary).GetFields())
				if (f.GetValue(sounds) is PitchedAudioList list) list.pitchCurve = new AnimationCurve();
		GameObject cat = Prefabs.enemy("enemy_animal_cat_2", Prefabs.bullet("enemy_bullet", 6f));
		Prefabs.objectFactory(cat, Prefabs.explosion("explosion"), cat, PickupPrefabs.coin());
		PickupPrefabs.bonusCoinExploder();
		new GameObject("PlaylistController").AddComponent<PlaylistController>();
		PlayerController player = new GameObject("Player").AddComponent<PlayerController>();
		player.enabled = false;
		player.godMode = true;
		player.transform.position = new Vector3(0f, 1f, -4f);
		player.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);
		game.player = player;
		int coinsAnnounced = 0;
		NotificationServer.instance.addObserver(player.gameObject, "CoinWasPickedUpNotification", () => coinsAnnounced++);
		EngineLoop.Step();

		EnemyController enemy = ObjectFactory.instance.pooledObject("enemy_animal_cat_2").GetComponent<EnemyController>();
		enemy.transform.position = new Vector3(0f, 1f, 4f);
		enemy.mover.speed = 0f;
		enemy.reset();
		PlayerGun gun = Object.Instantiate(Prefabs.playerGun("single_gun", Prefabs.bullet("player_bullet", 15f), 0.1f)).GetComponent<PlayerGun>();
		gun.gameObject.SetActive(true);
		gun.transform.position = new Vector3(0f, 1f, -2f);
		gun.restart();
		gun.activateShooting(true);
		int wallet = EconomyController.playerWallet();
		EngineLoop.RunSeconds(2f);
		gun.activateShooting(false);
		Assert.True(enemy.killed);
		Assert.Equal(wallet, EconomyController.playerWallet());

		EngineLoop.RunSeconds(12f);
		Assert.Equal(wallet + 1, EconomyController.playerWallet());
		Assert.Equal(1, coinsAnnounced);
		Assert.Empty(Object.FindObjectsOfType<PowerupCoin>());
		EngineLoop.Reset();
	}
}
