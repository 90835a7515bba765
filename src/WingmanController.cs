/*
 * Manages up to two wingmen on a left and a right mount. A powerup notification rolls a loot table
 * for a wingcat ID, spawns it at the spawn point, sets its lifetime from config (doubled by a
 * daily modifier), matches its guns to the player's shooting state and mounts it. When both slots
 * are full, the wingman with less time left is replaced. Update counts lifetimes down while the
 * game is unpaused and sends expired wingmen back to the spawn point; game over and clear also
 * send them out, and shooting notifications switch the guns of active wingmen.
 */
using Ellavex;
using System;
using UnityEngine;

public class WingmanController : MonoBehaviour
{
	public Transform spawnPoint;

	public Transform leftWingmanMount;

	public Transform rightWingmanMount;

	public Wingman leftWingman;

	public Wingman rightWingman;

	/// <summary>
	/// Remembers whether the player is shooting, so a new wingman starts with its guns in the
	/// matching state.
	/// </summary>
	private bool shouldBeShooting;

	private PowerupController powerups;

	private void Start()
	{
		NotificationServer.instance.addObserver(base.gameObject, "WingmanShouldUpgradeNotification", new Action<object>(this.powerupWingman));
		NotificationServer.instance.addObserver(base.gameObject, "PlayerDidBeginShootingNotification", new Action<object>(this.startShooty));
		NotificationServer.instance.addObserver(base.gameObject, "PlayerDidFinishShootingNotification", new Action<object>(this.stopShooty));
		NotificationServer.instance.addObserver(base.gameObject, "GameOverNotification", new Action<object>(this.gameOverNotification));
		NotificationServer.instance.addObserver(base.gameObject, "GameShouldClearNotification", new Action(this.gameShouldClearNotification));
	}

	public void bootstrap()
	{
	}

	private void gameShouldClearNotification()
	{
		// Clearing also zeroes the lifetime and frees both slots. Game over below keeps the
		// references, but moving out clears wingmanActive, so Update skips those wingmen until
		// they are replaced or cleared.
		if (this.leftWingman != null)
		{
			this.leftWingman.moveOutToPosition(this.spawnPoint.position, true);
			this.leftWingman.timeToLive = 0f;
			this.leftWingman = null;
		}
		if (this.rightWingman != null)
		{
			this.rightWingman.moveOutToPosition(this.spawnPoint.position, true);
			this.rightWingman.timeToLive = 0f;
			this.rightWingman = null;
		}
	}

	private void gameOverNotification(object note)
	{
		if (this.leftWingman != null)
		{
			this.leftWingman.moveOutToPosition(this.spawnPoint.position, true);
		}
		if (this.rightWingman != null)
		{
			this.rightWingman.moveOutToPosition(this.spawnPoint.position, true);
		}
	}

	private void mountNewWingman(Wingman newby)
	{
		// The newcomer is started before it takes a slot.
		newby.wingmanShouldStart();
		if (this.leftWingman == null)
		{
			newby.mover.followTransform = this.leftWingmanMount;
			this.leftWingman = newby;
		}
		else if (this.rightWingman == null)
		{
			newby.mover.followTransform = this.rightWingmanMount;
			this.rightWingman = newby;
		}
		else if (this.leftWingman.timeToLive < this.rightWingman.timeToLive)
		{
			this.leftWingman.moveOutToPosition(this.spawnPoint.position, true);
			newby.mover.followTransform = this.leftWingmanMount;
			this.leftWingman = newby;
		}
		else
		{
			this.rightWingman.moveOutToPosition(this.spawnPoint.position, true);
			newby.mover.followTransform = this.rightWingmanMount;
			this.rightWingman = newby;
		}
	}

	public void powerupWithID(string wingcatID)
	{
		AchievementController.instance.CountUniqueItem(wingcatID);
		NotificationServer.instance.postNotification("WingCatWithIDWasSpawned", wingcatID);
		GameObject wingcat = ObjectFactory.instance.createObject(wingcatID, this.spawnPoint.position, Quaternion.identity, base.transform);
		Wingman wingman = wingcat.GetComponent<Wingman>();
		float timeToLive = EnvironmentController.floatForKey("wingman time to live");
		// A per-wingcat key "wingman time to live " plus the object's name overrides the shared
		// value; a non-null string lookup serves as the test that the key exists.
		if (EnvironmentController.stringForKey("wingman time to live " + wingcat.name) != null)
		{
			timeToLive = EnvironmentController.floatForKey("wingman time to live " + wingcat.name);
		}
		wingman.wingmanActive = true;
		wingman.timeToLive = timeToLive;
		if (DailyMissionController.instance && DailyMissionController.instance.ModifierIsActive("BoostBosomBuddies"))
		{
			// The modifier doubles the lifetime, so a 10 s wingman lasts 20 s.
			wingman.timeToLive *= 2f;
		}
		if (this.shouldBeShooting)
		{
			wingman.activateGuns(true);
		}
		else
		{
			wingman.activateGuns(false);
		}
		this.mountNewWingman(wingman);
	}

	private void startShooty(object note)
	{
		// Repeated begin notifications change nothing until a finish notification arrives.
		if (this.shouldBeShooting)
		{
			return;
		}
		this.shouldBeShooting = true;
		if (this.leftWingman != null && this.leftWingman.wingmanActive)
		{
			this.leftWingman.activateGuns(true);
		}
		if (this.rightWingman != null && this.rightWingman.wingmanActive)
		{
			this.rightWingman.activateGuns(true);
		}
	}

	private void stopShooty(object note)
	{
		this.shouldBeShooting = false;
		if (this.leftWingman != null)
		{
			this.leftWingman.activateGuns(false);
		}
		if (this.rightWingman != null)
		{
			this.rightWingman.activateGuns(false);
		}
	}

	private void powerupWingman(object note)
	{
		if (this.powerups == null)
		{
			this.powerups = UnityEngine.Object.FindObjectOfType<PowerupController>();
		}
		string key = EnvironmentController.stringForKey("powerup wingcats loot table");
		// The loot drop depends on how many powerups have been picked up so far.
		string wingcatID = LootDropTableController.instance.dropChunkedLoot(key, this.powerups.powerupsPickedUp, null);
		MDebug.LogBlue("[WINGCATS] Powerup collected. Total: " + this.powerups.powerupsPickedUp, null);
		this.powerupWithID(wingcatID);
		// These two wingcats are never doubled; every other ID gets a second roll.
		if (wingcatID == "wingcat_point_doubler")
		{
			return;
		}
		if (wingcatID == "wingcat_timecat")
		{
			return;
		}
		string doubleRoll = LootDropTableController.instance.dropChunkedLoot("powerup_double_wingcat", this.powerups.powerupsPickedUp, null);
		// When the second roll parses as true, the same wingcat spawns again and takes the other
		// slot or replaces the one with less time left.
		if (MathfExtensions.parseBool(doubleRoll))
		{
			this.powerupWithID(wingcatID);
		}
	}

	private void Update()
	{
		// Each frame takes at most 2 seconds of life, so one long frame cannot remove more than
		// that.
		float lifeLost = Mathf.Min(Time.deltaTime, 2f);
		if (this.leftWingman != null && this.leftWingman.wingmanActive)
		{
			this.leftWingman.mover.updateWhileAlive();
			if (!GameController.instance.gameIsPaused)
			{
				this.leftWingman.timeToLive -= lifeLost;
			}
			// The test is strictly below zero, so a lifetime that reaches exactly 0 lasts one more
			// frame.
			if (this.leftWingman.timeToLive < 0f)
			{
				this.leftWingman.moveOutToPosition(this.spawnPoint.position, true);
				this.leftWingman = null;
			}
		}
		if (this.rightWingman != null && this.rightWingman.wingmanActive)
		{
			this.rightWingman.mover.updateWhileAlive();
			if (!GameController.instance.gameIsPaused)
			{
				this.rightWingman.timeToLive -= lifeLost;
			}
			if (this.rightWingman.timeToLive < 0f)
			{
				this.rightWingman.moveOutToPosition(this.spawnPoint.position, true);
				this.rightWingman = null;
			}
		}
	}
}
