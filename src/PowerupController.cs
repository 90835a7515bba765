/*
 * Start subscribes this controller to gameplay notifications, and those handlers drive the rest of
 * the class. Enemy marks go through two FIFO queues: a mark notification queues a pending mark,
 * planeShouldDropPowerup hands the oldest one to the next enemy that asks, and a drop or a cull of
 * a flagged enemy uses up the oldest carried mark. Every spawn ends in spawnPickup, which takes a
 * loot key from ObjectFactory's pool. GameShouldClearNotification resets the pickup count and both
 * queues.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns powerups, coins and collectables from the loot tables named by the config (a key with
/// no prefab, e.g. "none", drops nothing), marks enemies that drop them and counts pickups.
/// </summary>
public class PowerupController : MonoBehaviour
{
	public string coinDoublerItemID = "goodguy_piggy";
	public int powerupsPickedUp;
	public GameZoneType spawnZone = GameZoneType.backSix;
	public string powerupDropTable = "powerup_drop_table";
	public string coinDropTable = "coin_drop_table";
	public string coinKey = "coin";
	public string collectableDropTable = "collectable_drop_table";

	// Marks waiting for the next enemy, then marks carried by enemies: true is a collectable.
	private Queue<bool> pendingMarks = new Queue<bool>();
	private Queue<bool> markedEnemies = new Queue<bool>();
	private static PowerupController sharedInstance;

	/// <summary>
	/// Found once with FindObjectOfType and then cached.
	/// </summary>
	public static PowerupController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType<PowerupController>();
			}
			return sharedInstance;
		}
	}

	void Start()
	{
		NotificationServer server = NotificationServer.instance;
		server.addObserver(gameObject, "SpawnPowerupNotification", () => spawnPowerupAtPosition(sceneSpawnPosition(), PowerupTier.normal));
		server.addObserver(gameObject, "SpawnCollectableNotification", () => spawnCollectableAtPosition(sceneSpawnPosition()));
		server.addObserver(gameObject, "MarkNextEnemyForPowerupNotification", () => pendingMarks.Enqueue(false));
		server.addObserver(gameObject, "MarkNextEnemyForCollectableNotification", () => pendingMarks.Enqueue(true));
		server.addObserver(gameObject, "TryToDropPowerupNotification", tryToDropPowerup);
		server.addObserver(gameObject, "EnemyWasCulledNotification", enemyWasCulled);
		server.addObserver(gameObject, "PowerupWasPickedUp", () => powerupsPickedUp++);
		server.addObserver(gameObject, "GameShouldClearNotification", () => {
			powerupsPickedUp = 0;
			pendingMarks.Clear();
			markedEnemies.Clear();
		});
	}

	/// <summary>
	/// Returns true only when a mark is waiting. In that case it moves the mark into markedEnemies,
	/// so the enemy that asked now carries it.
	/// </summary>
	public bool planeShouldDropPowerup()
	{
		if (pendingMarks.Count == 0) {
			return false;
		}
		markedEnemies.Enqueue(pendingMarks.Dequeue());
		return true;
	}

	/// <summary>
	/// Doubles coin pickups for the coin doubler pilot and its gold variant. For example, with the
	/// defaults the pilot "goodguy_piggy_gold" gives 2 and any other pilot gives 1.
	/// </summary>
	public int coinMultiplier()
	{
		string pilot = GameController.instance.currentCharacterKey;
		return (pilot == coinDoublerItemID || pilot == coinDoublerItemID + "_gold") ? 2 : 1;
	}

	public float spawnIntervalForCurrentTerrain()
	{
		return EnvironmentController.floatForKey(GameController.instance.currentTerrainTag() + " collectable interval");
	}

	/// <summary>
	/// A tier other than normal uses the table name with the tier appended, such as
	/// powerup_drop_table_ plus the tier name. This happens only when that table has loot;
	/// otherwise the base table is used.
	/// </summary>
	public void spawnPowerupAtPosition(Vector3 position, PowerupTier tier)
	{
		string table = tableForKey("powerup drop loot table", powerupDropTable);
		if (tier != PowerupTier.normal && LootDropTableController.instance.allLootInTable(table + "_" + tier) != null) {
			table = table + "_" + tier;
		}
		spawnPickup(LootDropTableController.instance.dropLoot(table, "PowerupChoice"), position);
	}

	public void spawnCoinAtPosition(Vector3 position)
	{
		spawnPickup(coinKey, position);
	}

	public void spawnCollectableAtPosition(Vector3 position)
	{
		spawnPickup(LootDropTableController.instance.dropLoot(tableForKey("collectable drop loot table", collectableDropTable), "CollectableSpawns"), position);
	}

	/// <summary>
	/// A config value that is null or empty falls back to the field's default table name.
	/// </summary>
	private string tableForKey(string configKey, string fallback)
	{
		string table = EnvironmentController.stringForKey(configKey);
		return string.IsNullOrEmpty(table) ? fallback : table;
	}

	/// <summary>
	/// A null or empty loot key, or a key the pool can't supply, spawns nothing. Clearing the
	/// parent makes the position a world position.
	/// </summary>
	private void spawnPickup(string key, Vector3 position)
	{
		if (string.IsNullOrEmpty(key)) {
			return;
		}
		GameObject pickup = ObjectFactory.instance.pooledObject(key);
		if (pickup == null) {
			return;
		}
		pickup.transform.parent = null;
		pickup.transform.position = position;
		MDebug.Log("[POWERUP] Spawned " + key + " at " + pickup.transform.position);
	}

	/// <summary>
	/// Picks a random zone of the spawnZone type and uses its position.
	/// </summary>
	private Vector3 sceneSpawnPosition()
	{
		ZoneController zones = ZoneController.instance;
		return zones.zones[zones.randomZoneIndex(spawnZone)].position;
	}

	/// <summary>
	/// An enemy without the drop flag rolls the coin table. A flagged enemy takes the oldest
	/// carried mark: true spawns a collectable, while false spawns a normal powerup. With no marks
	/// left it also gets a powerup.
	/// </summary>
	private void tryToDropPowerup(object note)
	{
		EnemyController enemy = note as EnemyController;
		Vector3 position = enemy.geometry.transform.position;
		if (!enemy.shouldDropPowerup) {
			spawnPickup(LootDropTableController.instance.dropLoot(tableForKey("coin drop loot table", coinDropTable), "PowerupEnemyDrop"), position);
		} else if (markedEnemies.Count > 0 && markedEnemies.Dequeue()) {
			spawnCollectableAtPosition(position);
		} else {
			spawnPowerupAtPosition(position, PowerupTier.normal);
		}
	}

	/// <summary>
	/// A flagged enemy that leaves without dropping uses up one mark, so a later drop does not
	/// receive it.
	/// </summary>
	private void enemyWasCulled(object note)
	{
		EnemyController enemy = note as EnemyController;
		if (enemy != null && enemy.shouldDropPowerup && markedEnemies.Count > 0) {
			markedEnemies.Dequeue();
		}
	}
}
