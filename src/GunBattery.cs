/*
 * Fires the player's guns by cycling through a ring of firing slots, one slot per tick, from a
 * coroutine paced by bulletsPerSecond. Each slot holds a main gun plus any side guns. Powerup keys
 * are matched to configured guns, instantiated on demand and placed into slots by a stepped index
 * search. When the search finds no slot, a side-along gun is drawn from a loot table instead.
 * Reverting rebuilds every slot from the starting loadout. Counts of added gun sound types decide
 * which looping fire sound plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a gun prefab with its powerup key, and lazily holds the instantiated PlayerGun; every
/// method does nothing until initGun has run.
/// </summary>
[System.Serializable]
public class WeaponPowerupGun
{
	public PlayerGun gun;
	public GameObject gunPrefab;
	public string powerupKey = "weapon_single_gun";
	public float damage = 1;				//used when powering up the current gun
	
	/// <summary>
	/// Parents the instance under the battery and keeps the prefab's local offset, but forces zero
	/// rotation and unit scale.
	/// </summary>
	public void initGun(Transform parent)
	{
		GameObject go = GameObject.Instantiate(gunPrefab, parent) as GameObject;
		gun = go.GetComponent<PlayerGun>();
		go.transform.localPosition = gunPrefab.transform.localPosition;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
	}
	
	public void reset()
	{
		if (gun == null) return;
		gun.restart();
	}
	
	public void deactivate()
	{
		if (gun == null) return;
		gun.stop();
	}
	
	public void activate()
	{
		if (gun == null) return;
		
		gun.gameObject.SetActive(true);
		// Guns flagged with customDamage keep their own bullet damage; others take this entry's
		// damage.
		if (!gun.customDamage) gun.bulletDamage = damage;
		gun.restart();
	}
	
	public void shoot(bool shouldBeShooting)
	{
		if (gun == null) return;
		gun.activateShooting(shouldBeShooting);
	}
}

/// <summary>
/// One firing slot: an optional main gun plus side guns that all fire on the same tick.
/// </summary>
[System.Serializable]
public class FiringSequenceItem
{
	PlayerGun mainGun;
	List<PlayerGun> guns = new List<PlayerGun>();	//list of guns
	
	/// <summary>
	/// Only a strictly higher gunLevel counts as better, so an equal-level gun may replace the
	/// slot's main gun.
	/// </summary>
	public bool isBetterThan(PlayerGun otherGun)
	{
		if (mainGun.gunLevel > otherGun.gunLevel)
			return true;
		return false;
	}
	
	public bool isTheSameGun(PlayerGun otherGun)
	{
		if (mainGun == otherGun)
			return true;
		return false;
	}
	
	/// <summary>
	/// Builds e.g. "Cannon [Left,Right]" for a main gun with two side guns, or just the main name
	/// when there are none.
	/// </summary>
	public string description()
	{
		string retVal = mainGun.name;
		if (guns.Count > 0)
		{
			retVal += " [";
			for (int i = 0; i < guns.Count; ++i)
			{
				retVal += guns[i].name;
				if (i < guns.Count - 1)
					retVal += ",";
			}
			retVal += "]";
		}
		return retVal;
	}
	
	public void shoot(float bulletsPerSecond)	//shooting adds up all the guns that need to fire, so that we can adjust accuracy/damage for gun brethern
	{											//but also because at lower shooting speeds, we might need to add up individual guns after a number of cycles, etc
		if (mainGun != null)
			mainGun.shootSequenceBullet(bulletsPerSecond);
		for (int i = 0; i < guns.Count; ++i)           
			guns[i].shootSequenceBullet(bulletsPerSecond);
	}
	
	public void clear()
	{
		guns.Clear();
		mainGun = null;
	}
	
	public void addGun(PlayerGun theGun)
	{
		guns.Add(theGun);
	}

	public void setMainGun(PlayerGun theGun)
	{
		mainGun = theGun;
	}
}

/// <summary>
/// gunTypeCount is a runtime tally of added main guns of gunType; once it reaches gunTypesForClip,
/// gunLoopClip becomes the active loop.
/// </summary>
[System.Serializable]
public class GunLoopItem
{
	public PlayerGun.GunSoundType gunType;
	public SoundEventType gunLoopClip;
	public int gunTypesForClip;
	[HideInInspector]
	public int gunTypeCount;
}

public class GunBattery : MonoBehaviour 
{
	private SoundEventType currentGunLoop;
	private int machineGunCounter = 0;
	private int laserGunCounter = 0;
	
	
	public List<WeaponPowerupGun> guns = new List<WeaponPowerupGun>();
	[HideInInspector]
	public List<WeaponPowerupGun> startingSequence = new List<WeaponPowerupGun>();
	public Dictionary<string, Bullet> defaultBullets = new Dictionary<string, Bullet>();
	public Dictionary<string, float> defaultInitialDelay = new Dictionary<string, float>();
	public Dictionary<string, float> defaultShotDelay = new Dictionary<string, float>();
	public Dictionary<string, float> defaultDamage = new Dictionary<string, float>();
	[HideInInspector]
	public List<FiringSequenceItem> firingSequence = new List<FiringSequenceItem>();
	public List<GunLoopItem> gunLoops = new List<GunLoopItem>();

	public string sideAlongAutoUpgradeTable = "auto_upgrade_weapon_table";
	public float bulletsPerSecond = 12;
	public AudioSourceController currentGunSource;
	public int startingSequenceLength = 10;
	PlayerGun defaultGun;
	public PlayerGun dummyGun;
	/// <summary>
	/// A daily mission modifier of either "GunNone" or "GunNoneToStart" swaps the default gun for
	/// dummyGun.
	/// </summary>
	PlayerGun defaultGunToUse
	{
		get
		{
			if (SingletonMono<DailyMissionController>.instance)
			{
				if (SingletonMono<DailyMissionController>.instance.ModifierIsActive("GunNone")
					||
					SingletonMono<DailyMissionController>.instance.ModifierIsActive("GunNoneToStart"))
					return dummyGun;
			}
			
			return defaultGun;
		}
	}

	// Use this for initialization
	void Awake () 
	{
		// Pads the ring to startingSequenceLength empty slots; entry 0 of guns is taken as the
		// default gun and is the one activateGunWithName skips.
		while (firingSequence.Count < startingSequenceLength)
			firingSequence.Add(new FiringSequenceItem());
		
		guns[0].initGun(transform);
		defaultGun = guns[0].gun;
		currentGunLoop = gunLoops[0].gunLoopClip;
		MDebug.LogPurple("Awake() : " + currentGunLoop);
	}
	
	public void setGunLevelNormal()
	{
		// Skips the revert when modifier upgrades landed in this same frame, so they are not wiped
		// at once.
		if (Time.frameCount == SingletonMono<UpgradeController>.instance.lastModifierUpgradeFrame)
		{
			MDebug.LogGreen("[GUN BATTERY] Aborting revert to base loadout - modifiers were applied this frame");
			return;
		}
		
		MDebug.LogGreen("[GUN BATTERY] revert to base loadout");
		PlayerGun dgun = defaultGunToUse;
		deactivateAllGuns();
		for (int i = 0; i < firingSequence.Count; ++i)
		{
			firingSequence[i].clear();
			// Slots past the starting loadout get just the default main gun.
			if (startingSequence.Count <= i)
			{
				firingSequence[i].setMainGun(dgun);
				continue;
			} 
			
			if (startingSequence[i].gun == null)
				startingSequence[i].initGun(transform);
			
			// A starting side gun still rides alongside the default main gun in its slot.
			if (startingSequence[i].gun.isMainGun)
				firingSequence[i].setMainGun(startingSequence[i].gun);
			else
			{
				firingSequence[i].setMainGun(dgun);
				firingSequence[i].addGun(startingSequence[i].gun);
			}
		}
		firingIndex = 0;
		gunAddIndex = 0;
		
		currentGunLoop = gunLoops[0].gunLoopClip;
		for (int sound = 0; sound < gunLoops.Count; ++sound)
			gunLoops[sound].gunTypeCount = 0;
	}
	
	int gunAddIndex = 0;
	/// <summary>
	/// Steps the index by 3 modulo 10: starting from 0 it visits 3,6,9,2,5,8,1,4,7,0, so ten tries
	/// reach each index 0–9 once. Side guns take the first step; main guns skip slots with a better
	/// or identical main gun. Returns -1 when none fit.
	/// </summary>
	public int addIndexForGun(PlayerGun theGun)
	{
		int tries = 10;
		while (tries > 0)
		{
			tries--;
			gunAddIndex+=ADD_LOOP_INCREMENT;
			if (gunAddIndex > 9)
				gunAddIndex -= 10;
			if (!theGun.isMainGun)
				return gunAddIndex;
			
			if (firingSequence[gunAddIndex].isBetterThan(theGun))
				continue;
			
			if (firingSequence[gunAddIndex].isTheSameGun(theGun))
				continue;
			
			return gunAddIndex;
		}
		return -1;
	}
	
	public void addGunIntoSequence(PlayerGun theGun)
	{
		int gunLocationIndex = addIndexForGun(theGun);
		// No free slot: an auto side-along upgrade is granted instead.
		if (gunLocationIndex == -1)
		{
			addAutoChangeUpgrade();
			return;
		}
		
		if (theGun.isMainGun)
		{
			firingSequence[gunLocationIndex].setMainGun(theGun);
			// Only main guns feed the sound-loop tally.
			manageDefaultShootLoop(theGun.GunType);
		}
		else
			firingSequence[gunLocationIndex].addGun(theGun);
	}
	
	public void addAutoChangeUpgrade()
	{
		MDebug.LogGreen("[GUN BATTERY] Serquence Full: Auto-change powerup to side-along");
        // The dropped key goes back through activateGunWithName, so it is placed like any other
        // powerup.
        string gunKey = LootDropTableController.instance.dropLoot(sideAlongAutoUpgradeTable);
        activateGunWithName(gunKey);
	}
	
	public void activateGunWithName(string gunKey)
	{
		string gk = gunKey.ToLower();
		// Matching ignores case, and every entry sharing the key is added.
		for (int i = 1; i < guns.Count; ++i)
		{
			if (guns[i].powerupKey.ToLower() == gk)
			{
				if (guns[i].gun == null)
					guns[i].initGun(transform);
				addGunIntoSequence(guns[i].gun);
			}
		}
	}

    public void activateSpecialGunWithName(string gunKey)
    {
        activateGunWithName(gunKey);
    }
	
	public void playerDeath()
	{
		deactivateAllGuns();
		canShoot(false);
	}
	
	public void restartAllGuns()
	{
		for (int i = 0; i < guns.Count; ++i)
			guns[i].reset();
	}
	
	public void deactivateAllGuns()
	{
		for (int i = 0; i < guns.Count; ++i)
			guns[i].deactivate();
	}
	
	public void startGunLoop()
	{
		if (currentGunSource != null)
			currentGunSource.stopSource();
		currentGunSource = SoundController.playSoundEvent(currentGunLoop);
	}
	
	public void endGunLoop()
	{
		if (currentGunSource != null)
			currentGunSource.stopSource();
	}
	
	public void manageDefaultShootLoop(PlayerGun.GunSoundType addedGunType)
	{
		for (int i = 0; i < gunLoops.Count; ++i)
		{
			if (gunLoops[i].gunType == addedGunType)
			{
				gunLoops[i].gunTypeCount++;
				// With >=, every further gun of this type past the threshold restarts the loop
				// sound.
				if (gunLoops[i].gunTypeCount >= gunLoops[i].gunTypesForClip)
				{
					currentGunLoop = gunLoops[i].gunLoopClip;
					if (currentGunSource != null)
						currentGunSource.stopSource();
					currentGunSource = SoundController.playSoundEvent(currentGunLoop);
				}
			}
		}			
	}
	
	public void canShoot(bool shoot)
	{
		if (shoot)
			startGunLoop();
		else
			endGunLoop();
			
		
		// Stopping all coroutines first keeps only one firingSequencer running.
		StopAllCoroutines();
		if (shoot)
			StartCoroutine(firingSequencer());
	}
	
	int firingIndex = 0;
	const int ADD_LOOP_INCREMENT = 3;
	IEnumerator firingSequencer()
	{
		while (true)
		{
			if (firingSequence.Count == 0)
			{
				MDebug.LogRed("NOTHING IN THE FIRING SEQUENCE. BAILING!");
				yield break;
			}
			
			// Wraps the index, which also covers the ring shrinking between ticks.
			if (firingIndex >= firingSequence.Count)
				firingIndex = 0;
			
			firingSequence[firingIndex].shoot(bulletsPerSecond);
			firingIndex++;
			// At 12 bullets per second each tick waits about 0.083 s, so ten slots cycle in about
			// 0.83 s.
			yield return new WaitForSeconds(1/bulletsPerSecond);
		}
	}
	
	
	
}
