/*
 * Runs a kill-count unlock while one terrain table is active. A terrain change to spaceTableName
 * loads the saved counter and starts listening for enemy deaths, and a change to any other table
 * stops listening. Each death saves the counter; on reaching enemiesToKill it stores
 * unlockCharacterID as the secret unlock, unless that character is already unlocked.
 */
using System;
using UnityEngine;


public class SpecialTerrainWestern : MonoBehaviour
{
	public string unlockCharacterID;
	private int deathCounter;
	private bool didStart;
	public string spaceTableName = "western_terrain_table";
	public int enemiesToKill = 100;

	private void Start()
	{
		NotificationServer.instance.addObserver(this.gameObject, "TerrainDidChangeNotification", new Action<object>(this.terrainDidChange));
	}

	private void terrainDidChange(object note)
	{
		string a = note as string;
		// Table names are compared case-insensitively.
		if (a.ToLower() != this.spaceTableName.ToLower())
		{
			this.cleanUp();
			return;
		}
		if (this.didStart)
		{
			return;
		}
		this.specialShouldStart();
	}

	private void cleanUp()
	{
		if (!Application.isPlaying)
		{
			return;
		}
		this.specialShouldEnd();
	}

	private void specialShouldStart()
	{
		if (EconomyController.itemIsUnlocked(this.unlockCharacterID))
		{
			return;
		}
		this.deathCounter = EconomyController.playerIntForKey("GunGunUnlockDeathCounter", 0);
		// didStart keeps the death observer from being registered twice.
		if (!this.didStart)
		{
			NotificationServer.instance.addObserver(this.gameObject, "EnemyDidDieNotification", new Action<object>(this.enemyWasKilled));
		}
		this.didStart = true;
	}

	private void enemyWasKilled(object note)
	{
		this.deathCounter++;
		// Example: with 100 to kill and 99 saved, the next death reaches 100 and sets the unlock.
		// Later deaths keep counting.
		if (this.deathCounter >= this.enemiesToKill)
		{
			if (EconomyController.itemIsUnlocked(this.unlockCharacterID))
			{
				return;
			}
			EconomyController.setPlayerStringForKey("SecretUnlockCharacterID", this.unlockCharacterID);
		}
		EconomyController.setPlayerIntForKey("GunGunUnlockDeathCounter", this.deathCounter);
	}

	private void specialShouldEnd()
	{
		this.didStart = false;
		NotificationServer.instance.removeObserver(this.gameObject, "EnemyDidDieNotification");
	}
}
