/*
 * Keeps the catalog of enemy types defined by the enemyConfig and animationConfig script commands,
 * and tracks which enemy controllers are live through spawn, cull, destroy and restart
 * notifications. bootstrap must run first: it clears the catalog, registers both commands and
 * subscribes the observers that keep the live list current. Queries over the live list give total
 * health, count, range searches and mass culls or knockbacks. The scale methods map a playlist
 * difficulty value through the inspector curves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ellavex;


public class EnemyInfoController : MonoBehaviour
{
	public GameObject enemyTemplate;
	public ObjectSpacerGrid generatedRootObject;
	public bool replaceAllEnemies;
	public AnimationCurve countVsHealthScale;
	public AnimationCurve countVsBossHealthScale;
	public AnimationCurve countVsBossHalfHealth;
	public AnimationCurve countVsBossLowHealth;
	public GameObject explosionMed;

	[ReadOnlyAttribute]
	public int totalEnemyKilledCount;

	/// <summary>
	/// Cache behind instance, filled on the first successful lookup.
	/// </summary>
	private static EnemyInfoController sharedInstance = null;

	List<EnemyInfo> enemyList = new List<EnemyInfo>();

	[HideInInspector]
	internal List<string> allEnemyIDs = new List<string>();
	Dictionary<string, EnemyInfo> enemyMap = new Dictionary<string, EnemyInfo>();

	public string prafabPath = "Assets/Project/Prefabs/GeneratedEnemies";

	public DifficultyCountType healthScaleCountType = DifficultyCountType.questCount;
	public DifficultyCountType healthBossScaleCountType = DifficultyCountType.questCount;
	public DifficultyCountType bossHealthCountType = DifficultyCountType.questCount;
	public float knockbackPropigationSpeed = 15f;

	PlaylistController playlist;

	/// <summary>
	/// Finds the scene's controller on first access and caches it; when none exists it logs and
	/// returns null, and the search repeats on every later call.
	/// </summary>
	public static EnemyInfoController instance
	{
		get
		{
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(EnemyInfoController)) as EnemyInfoController;
				if (sharedInstance == null)
				{
					MDebug.LogError("Could not locate a EnemyInfoController object. You have to have exactly one EnemyInfoController in the scene.");
					return null;
				}
			}

			return sharedInstance;
		}
	}
	
	public void registerFunctions()
	{
		CommandDispatch.dispatcher.registerFunction("enemyConfig", enemyConfig);
		CommandDispatch.dispatcher.registerFunction("animationConfig", animationConfig);
	}

	public void bootstrap()
	{
		enemyList.Clear();
		enemyMap.Clear();
		registerFunctions();
		
		NotificationServer.instance.addObserver(gameObject, "EnemyWasDestroyedNotification", enemyWasKilled);		
		NotificationServer.instance.addObserver(gameObject, "EnemyWasCulledNotification", enemyWasRemoved);
		NotificationServer.instance.addObserver(gameObject, "EnemyWasSpawnedNotification", enemyWasAdded);
		NotificationServer.instance.addObserver(gameObject, "GameShouldRestartNotification", gameShouldRestart);
	}

	/// <summary>
	/// Resets only live tracking and the kill count; the loaded enemy catalog stays.
	/// </summary>
	void gameShouldRestart(System.Object note)
	{
		currentlyActiveEnemies.Clear();
		totalEnemyKilledCount = 0;
	}

	/// <summary>
	/// Counts the kill, then drops the enemy from the live list exactly as a cull does.
	/// </summary>
	void enemyWasKilled(System.Object note)
	{
		totalEnemyKilledCount++;
		enemyWasRemoved(note);
	}

    public float activeHealthOnScreen()
    {
        float totalHealth = 0;
        for (int i = 0; i < currentlyActiveEnemies.Count; i++)
		{
			totalHealth += currentlyActiveEnemies[i].health;
		}

        return totalHealth;
    }

    public int activeEnemyCount()
    {
        return currentlyActiveEnemies.Count;
    }

    /// <summary>
    /// Logs the live enemy IDs only when the developmentBuild environment key is set.
    /// </summary>
    void updateStatusConsole()
    {
		
		if (EnvironmentController.boolForKey("developmentBuild"))
		{
			List<string> enemiesList = new List<string>();
			for (int i = 0; i < currentlyActiveEnemies.Count; i++)
			{
				enemiesList.Add(currentlyActiveEnemies[i].enemyID);
			}
			MDebug.LogYellow("ENEMIES: " + SystemHelper.listToString(enemiesList));
		}
    }

    /// <summary>
    /// Remove matches by reference; an enemy not in the list leaves it unchanged.
    /// </summary>
    void enemyWasRemoved(System.Object note)
	{
		EnemyController theEnemy = note as EnemyController;
		currentlyActiveEnemies.Remove(theEnemy);
	}

	/// <summary>
	/// There is no duplicate check, so an enemy added twice without removal is counted twice in
	/// health and count queries.
	/// </summary>
	void enemyWasAdded(System.Object note)
	{
		EnemyController theEnemy = note as EnemyController;
		currentlyActiveEnemies.Add(theEnemy);		
	}

	public List<EnemyController> enemiesWithinRange(Vector3 sourcePosition, float range)
	{
		List<EnemyController> locals = new List<EnemyController>();
		for(int i = 0; i < currentlyActiveEnemies.Count; i++)
		{
			float thisRange = Vector3.Distance(sourcePosition, currentlyActiveEnemies[i].transform.position);
			if (thisRange <= range)
			{
				locals.Add(currentlyActiveEnemies[i]);
			}
		}

		return locals;
	}

	/// <summary>
	/// Culling may post the culled notification, which removes entries from this same list, so
	/// the loop walks a copy of it.
	/// </summary>
	public void killAllActiveEnemies()
	{
		List<EnemyController> enemiesToCull = new List<EnemyController>(currentlyActiveEnemies);
		for (int i = 0; i < enemiesToCull.Count; i++)
		{
			enemiesToCull[i].cull();
		}
	}

	/// <summary>
	/// Uses the inspector propagation speed, 15 by default.
	/// </summary>
	public void knockbackAllActiveEnemies(Vector3 sourcePosition, float power, float damage)
	{
		knockbackAllActiveEnemies(sourcePosition, power, knockbackPropigationSpeed, damage);
	}

	public void knockbackAllActiveEnemies(Vector3 sourcePosition, float power, float propigationSpeed, float damage)
	{
		for (int i = 0; i < currentlyActiveEnemies.Count; i++)
		{
			currentlyActiveEnemies[i].knockbackFromPosition(sourcePosition, power, propigationSpeed, damage);
		}	
	}
	#region animations
	/// <summary>
	/// Arguments are the enemy ID, fps, then frames from index 3 on. The enemy must already be
	/// defined by enemyConfig, so the order of commands in the script matters.
	/// </summary>
	public void animationConfig(Command theCommand)
	{
		string enemyName = theCommand[1];
		EnemyInfo editEnemy = infoForEnemy(enemyName);
		if (editEnemy == null)
		{
			theCommand.setError("syntax error: no emey with id: " + enemyName);
			return;
		}

		float animFps = theCommand.floatForArg(2);
		List<string> animFrames = theCommand.slicedArgList(3);

		// The animation takes the enemy's ID as its own.
		AnimationInfo anim = new AnimationInfo(enemyName, animFps, animFrames);
		editEnemy.attachAnimation(anim);
	}
	#endregion

	#region enemies
	/// <summary>
	/// Arguments 1 to 3 are ID, health and score, and every later argument is a tag; for example
	/// bat, 10, 50, air, fast gives health 10, score 50 and tags air and fast.
	/// </summary>
	public void enemyConfig(Command theCommand)
	{
		string enemyName = theCommand[1];
		string enemyHealth = theCommand[2];
		string enemyScore = theCommand[3];
		EnemyInfo newBaddy = new EnemyInfo(enemyName);
		newBaddy.health = enemyHealth.parseFloat();
		newBaddy.score = enemyScore.parseInt();

		for (int i = 4; i < theCommand.argCount; i++)
		{
			newBaddy.addTag(theCommand[i]);
		}

		addEnemy(newBaddy);
	}

	/// <summary>
	/// A duplicate ID overwrites the map entry while enemyList and allEnemyIDs keep both entries.
	/// </summary>
	public void addEnemy(EnemyInfo newBaddy)
	{
		enemyList.Add(newBaddy);
		enemyMap[newBaddy.enemyID] = newBaddy;
		allEnemyIDs.Add(newBaddy.enemyID);
	}

	public EnemyInfo infoForEnemy(string enemyID)
	{
		if (enemyMap.ContainsKey(enemyID))
		{
			return enemyMap[enemyID];
		}

		return null;
	}

	/// <summary>
	/// Each enemy is tested against the requested tags, the current terrain tag and the full
	/// terrain tag table. An empty result is logged as an error but still returned.
	/// </summary>
	public List<string> allEnemyIDsThatMatchTags(List<string> tags)
	{
		List<string> allLoot = LootDropTableController.instance.allLootInTable("all_terrain_tags_table");
		string terrainTag = GameController.instance.currentTerrainTag();
		List<string> filteredList = new List<string>();
		for(int i = 0; i < enemyList.Count; i++)
		{
			if (enemyList[i].matchesTags(tags, terrainTag, allLoot))
			{
				filteredList.Add(enemyList[i].enemyID);
			}
		}

		if (filteredList.Count == 0)
		{
			MDebug.LogError("NO ENEMIES FOUND THAT MATCH TAGS: " + SystemHelper.listToString(tags));
		}

		return filteredList;
	}
	#endregion

	/// <summary>
	/// Live enemies, changed only by the notification handlers and by restart.
	/// </summary>
	List<EnemyController> currentlyActiveEnemies = new List<EnemyController>();

	/// <summary>
	/// Finds the PlaylistController on first use, as each scale method does. The difficulty is the
	/// curve's x value, so a curve from (0,1) to (10,2) gives 1.5 at difficulty 5.
	/// </summary>
	public float globalHealthScale()
	{
		if (playlist == null)
		{
			playlist = FindObjectOfType<PlaylistController>();
		}
		float difficulty = playlist.difficultyForCountType(healthScaleCountType);
		return countVsHealthScale.Evaluate(difficulty); ;		
	}

	public float globalBossHealthScale()
	{
		if (playlist == null)
		{
			playlist = FindObjectOfType<PlaylistController>();
		}
		float difficulty = playlist.difficultyForCountType(healthBossScaleCountType);
		return countVsBossHealthScale.Evaluate(difficulty); ;		
	}

	/// <summary>
	/// The half and low thresholds both read bossHealthCountType but use separate curves.
	/// </summary>
	public float bossHalfHealth()
	{
		if (playlist == null)
		{
			playlist = FindObjectOfType<PlaylistController>();
		}
		float difficulty = playlist.difficultyForCountType(bossHealthCountType);
		return countVsBossHalfHealth.Evaluate(difficulty); ;			
	}

	public float bossLowHealth()
	{
		if (playlist == null)
		{
			playlist = FindObjectOfType<PlaylistController>();
		}
		float difficulty = playlist.difficultyForCountType(bossHealthCountType);
		return countVsBossLowHealth.Evaluate(difficulty); ;			
	}
}
