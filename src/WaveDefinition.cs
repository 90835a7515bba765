using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Ellavex;

public enum WaveShape
{
	spline,
	single,
	formation,
	fleet,
	boss,
	command
}

public enum WaveSpawnType
{
	random,
	lootTable,
	lootBag,
	chunkedLootTable,
	chunkedLootBag,
	randomList,
}

public enum MultiListType
{
	list,
	lootTable,
	lootBag,
	chunkedLootTable,
	chunkedLootBag,
	tags,
}

public enum WaveEnemyPickType
{
	random,
	cycle,
	shuffle,
	onlyFirst,
    pickOne
}

public enum WaveFormationType
{
	random,
	diamond,
	cloud,
	square,
	vee,
	row,
	line,
	randomHexish
}

public enum WaveEnemyOrientation
{
	towardsPlayer,
	randomlyFaceLeftOrRight,
	invertTowardsPlayer,
	randomlyFaceUpOrDown
}

public enum WaveCountType
{
	count,
	maxHealth
}

public enum WaveEndTriggerType
{
	countDownTimer,
	lessThanUnits,
	lessThanHealth
}

public enum WaveFormationMovementType
{	straight,
	towardZone,
	frustrum,
	zoneJumper,
	spinCircle,
	holdAndRotate,
	crosshairZone,
	launchZone,
    forwardLaunch,
	forward,
	curve,
	bossRamp,
	homing,
	curveShortHook,
    curveWiggle,
	curveDogfightLeft,
	curveDogfightRight,
	zoneHoming,
    curveLongLaunch,
    longForward,
    horizontalWiggle,
	ltrGroup,
	ltrGroup_100,
	ltrGroup_250,
	ltrGroup_500,
	ltrGroup_750,
	spinGroup_200,
	waitThenTurn,
	outThenBack,
	wiggle,
};

[System.Serializable]
public class WaveDefinition
{
	[SerializeField] public string name = "untitled wave";
	[SerializeField] public List<string> tags = new List<string>();
	[SerializeField] public string commandScript;
	[SerializeField] public WaveShape shape;
	[SerializeField] public bool addRandomTags;
	public const string ENEMIES_RANDOM_KEY = "EnemySpawns";
	[SerializeField] public DifficultyCountType randomTagChunkType = DifficultyCountType.missionCount;
	[SerializeField] public string randomTagChunkedTable;
	[SerializeField] public bool useTerrainTags;
	[SerializeField] public string terrainTag = string.Empty;
	[SerializeField] public WaveSpawnType waveSpawnType;
	[SerializeField] public List<string> spawns = new List<string>();
	[SerializeField] public string randomSpawnTable;
	[SerializeField] public bool newSpawnForEachEnemy;
	[SerializeField] public bool assignMovementToFleet = true;
	[SerializeField] public WaveFormationMovementType formationMovement = WaveFormationMovementType.straight;
	[SerializeField] public WaveEnemyOrientation enemyOrientation = WaveEnemyOrientation.towardsPlayer;
	[SerializeField] public DifficultyCountType spawnChunkCountType;
	[SerializeField] public Vector2 frustrumMovementViewportPosition = Vector2.zero;
	[SerializeField] public WaveFormationType formationType;
	[SerializeField] public float zoneLoiterTime = 3.0f;
	[SerializeField] public float zoneExitSpeed = 3.0f;
	[SerializeField] public float zoneHoverSpeed = 3.0f;
	[SerializeField] public bool shootsWhileInZone = true;
	[SerializeField] public DifficultyCountType shootsWhileInZoneToggleCountType = DifficultyCountType.missionCount;
	[SerializeField] public DifficultyCountType shootsWhileMovingToggleCountType = DifficultyCountType.missionCount;
	/// <summary>
	/// A negative value means shooting while moving never turns on through the difficulty count.
	/// </summary>
	[SerializeField] public int shootsWhileMovingTrueAfterCount = -1;
	/// <summary>
	/// A negative value means shooting in a zone never turns on through the difficulty count.
	/// </summary>
	[SerializeField] public int shootsWhileInZoneTrueAfterCount = -1;
	[SerializeField] public GameZoneType zoneJumperZones;
	[SerializeField] public bool hoversInZone;
	[SerializeField] public bool shootsWhileMoving;
	[SerializeField] public bool showsShootsExtras;
	[SerializeField] public float movementSpeed = 4.0f;
	[SerializeField] public float exitSpeedFactor = 1.0f;
	[SerializeField] public float speedDifficultyFactor;
	[SerializeField] public DifficultyCountType speedDifficultyCountType = DifficultyCountType.missionCount;
	[SerializeField] public bool showMovementAdjust;
	[SerializeField] public float movementSpeedMin = 1.0f;
	[SerializeField] public float movementSpeedMax = 10.0f;
	[SerializeField] public bool gunsActive;
	[SerializeField] public float bulletSpeed = 1.5f;
	[SerializeField] public DifficultyCountType bulletSpeedDifficultyCountType = DifficultyCountType.missionCount;
	[SerializeField] public float bulletSpeedDifficultyFactor;
	[SerializeField] public float bulletSpeedMin = 0.5f;
	[SerializeField] public float bulletSpeedMax = 15.0f;
	[SerializeField] public bool showBulletAdjust;
	[SerializeField] public bool adjustShotDelay;
	[SerializeField] public AnimationCurve countVsDelay = new AnimationCurve();
	[SerializeField] public DifficultyCountType shotDelayDifficultyCountType = DifficultyCountType.missionCount;
	[SerializeField] public WaveEndTriggerType waveEndTriggerType;
	[SerializeField] public float waveTime = 5.0f;
	[SerializeField] public float waveTimeDifficultyFactor;
	[SerializeField] public DifficultyCountType waveTimeDifficultyCountType = DifficultyCountType.missionCount;
	[SerializeField] public bool shortcutWaveTimeForZeroEnemies = true;
	[SerializeField] public int minimumUnits;
	[SerializeField] public float minimumUnitsDifficultyFactor;
	[SerializeField] public DifficultyCountType minimumUnitsDifficultyCountType = DifficultyCountType.missionCount;
	[SerializeField] public float minimumHealth;
	[SerializeField] public float minimumHealthDifficultyFactor;
	[SerializeField] public DifficultyCountType minimumHealthDifficultyCountType = DifficultyCountType.missionCount;
	[SerializeField] public bool forceExit = true;
	/// <summary>
	/// A negative value means the wave has no maximum time.
	/// </summary>
	[SerializeField] public float maxWaveTime = -1f;
	[SerializeField] public MultiListType enemyFilter;
	[SerializeField] public List<string> enemyTags = new List<string>();
	[SerializeField] public List<string> enemies = new List<string>();
	[SerializeField] public string enemyLootTable;
	[SerializeField] public WaveEnemyPickType pickType;
	[SerializeField] public bool onlyPickFromStartOfList;
	
	[SerializeField] public WaveCountType countType;
	[SerializeField] public int spawnCountMaxHealth = 50;
	[SerializeField] public float spawnCountMaxHealthDifficultyFactor;
	[SerializeField] public DifficultyCountType spawnCountMaxHealthDifficultyCountType = DifficultyCountType.missionCount;
	[SerializeField] public int spawnCount = 10;
	[SerializeField] public float spawnCountDifficultyFactor;
	[SerializeField] public DifficultyCountType spawnCountDifficultyCountType = DifficultyCountType.missionCount;
	/// <summary>
	/// This caps only the count-mode limit, after difficulty scaling.
	/// </summary>
	[SerializeField] public int spawnCountMax = 20;
	[SerializeField] public float spawnInterval = 0.5f;
	[SerializeField] public float initialSpawnDelay;
	[SerializeField] public float redirectDuration = 0.25f;
	[SerializeField] public float turnSpeed = 1.0f;

	private List<string> activeEnemyList = new List<string>();
	private ShuffleBag<string> activeEnemyBag = new ShuffleBag<string>();
	private int currentCount;
	private float totalHealth;
	private string activeSpawnPointKey;
	private WaveFormationMovementType activeMovement;
	private WaveEnemyOrientation activeOrientation;
	private Action waveCompleteAction;
	private int enemyIndex = 0;
	private PlaylistController myController;
	/// <summary>
	/// This is both the polling period and the amount of time each end check counts.
	/// </summary>
	public float waveEndCheckInterval = 0.25f;
	private float waveEndTimeCountdown;
	private float totalWaveTime;
	private float spawnDelay;
	private string pickOneEnemy;
	private int numSpawned;
	/// <summary>
	/// This is the maximum number of enemies spawned per frame by both the spline chain and the
	/// fleet batches.
	/// </summary>
	private int rateLimit = 5;
	private int splineSpawnLimit = 1;
	private AudioSourceController loopController; 
	
	
	/// <summary>
	/// This produces one tab-separated row. The enemy column only appears for the list and tags
	/// filters.
	/// </summary>
	public string dumpToString()
	{	// used to dump all the wave relevant details in a single line for easy copy paste to google docs / mac numbers / excel 
		string tabing = "\t";
		string dumprLine = name + tabing;
		dumprLine += shape +tabing;
		dumprLine += waveSpawnType + tabing;
		dumprLine += waveEndTriggerType + tabing;
		dumprLine += enemyFilter + tabing;
		if(enemyFilter == MultiListType.list) dumprLine += SystemHelper.listToString(enemies)+tabing;
		if(enemyFilter == MultiListType.tags) dumprLine += SystemHelper.listToString(enemyTags)+tabing;
		dumprLine += flags()+tabing;
		return dumprLine;
	}
	
	public string boolFlag(bool theBool , string theFlag)
	{	// used to dump all the wave relevant details in a single line for easy copy paste to google docs / mac numbers / excel 
		if(theBool) return theFlag; else return "-";
	}
	
	public string flags()
	{	// used to dump all the wave relevant details in a single line for easy copy paste to google docs / mac numbers / excel 
		// There is one character per flag in a fixed order, with "-" for false, so rows line up
		// across waves.
		string theFlags = string.Empty;
		theFlags += boolFlag(addRandomTags , "R");
		theFlags += boolFlag(useTerrainTags , "T");
		theFlags += boolFlag(newSpawnForEachEnemy,"S");
		theFlags += boolFlag(assignMovementToFleet,"A");
		theFlags += boolFlag(hoversInZone,"H");
		theFlags += boolFlag(shootsWhileMoving,"M");
		theFlags += boolFlag(shootsWhileInZone,"Z");
		theFlags += boolFlag(gunsActive,"G");
		theFlags += boolFlag(adjustShotDelay,"D");
		theFlags += boolFlag(shortcutWaveTimeForZeroEnemies , "0");
		theFlags += boolFlag(forceExit,"X");
		return theFlags;
	}

	
	public void play(PlaylistController controller , Action completion)
	{
		startLoopSounds();
		if(EnvironmentController.boolForKey("developmentBuild")) DebugStatusController.pushConsoleLine("[WAVE] Start: "+name);
		// Resetting the index makes the first picked enemy the first list entry again.
		if(onlyPickFromStartOfList) enemyIndex = 0; // this fixes some issue where the first enemy that is picked does not match the enemy that is in the ghost placeholder so we ensure that the first enemy has this index aligned
		totalWaveTime = 0;
		myController = controller;
		waveCompleteAction = completion;
		// preload has to run before the spawns below, because it chooses the spawn point,
		// orientation, movement and enemy list and resets the counters.
		preload(controller);
		
		if(waveEndTriggerType == WaveEndTriggerType.countDownTimer)
		{
			// The countdown is waveTime shortened by difficulty. For example, 5 - 0.25 * 8 gives 3
			// seconds. At high difficulty it can reach zero or go negative.
			float counterTime = (waveTime - (waveTimeDifficultyFactor * myController.difficultyForCountType(waveTimeDifficultyCountType)));
			waveEndTimeCountdown = counterTime;
			// A countdown shorter than one check interval cannot be polled, so the end is
			// scheduled directly instead. Below 0.01 seconds it runs on the next frame rather than
			// after a near-zero delay.
			if(counterTime < waveEndCheckInterval) // this waits to the end of the wave time and then calls the wave end check action
			{
				if(counterTime < 0.01f)
					AnimationHelper.playOnNextFrame(myController , waveDidEnd);
				else
					AnimationHelper.playAfterDelay(myController , counterTime , waveDidEnd);
			}
			else
			{
				AnimationHelper.playAfterDelay(myController,waveEndCheckInterval,checkForWaveEnd);
			}
		}

		if(shape == WaveShape.command)
		{
			// A command wave runs one command per line of the script, in order. It spawns nothing
			// here.
			string[] commands = commandScript.Split(new char[]{'\n'});
			for(int i = 0; i < commands.Length; i++)
			{
				CommandDispatch.execute(commands[i]);
			}
		}

		if(shape == WaveShape.boss)
		{
			// A delay of 0.001 seconds or less counts as none, and the spawn happens immediately.
			if(initialSpawnDelay > 0.001)
				AnimationHelper.playAfterDelay(myController,initialSpawnDelay,spawnBoss);
			else
				spawnBoss();
		}

		if(shape == WaveShape.fleet)
		{
			if(initialSpawnDelay > 0.001)
				AnimationHelper.playAfterDelay(myController,initialSpawnDelay,spawnFleet);
			else
				spawnFleet();
		}

		if(shape == WaveShape.spline || shape == WaveShape.single)
		{
			// spawnDelay is reset here so that delays from an earlier run of this wave do not
			// carry over.
			spawnDelay = initialSpawnDelay;
			splineSpawnLimit = rateLimit;
			spawnNext();
		}
	}
	
	/// <summary>
	/// Resuming only restarts the sound and the end checks. It neither preloads nor spawns, so the
	/// enemy list, counts and spawn point stay as they were.
	/// </summary>
	public void continueWave(PlaylistController controller , Action completion)
	{
		MDebug.Log("Wave continued: " + this.name);
		startLoopSounds();
		if(onlyPickFromStartOfList) enemyIndex = 0; // this fixes some issue where the first enemy that is picked does not match the enemy that is in the ghost placeholder so we ensure that the first enemy has this index aligned
		totalWaveTime = 0;
		myController = controller;
		string character = EconomyController.playerStringForKey("character selected");
		if(character == null) character =  "NONE";


		MDebug.Log("Current wave: " + this.description() + " chunk count:" + myController.difficultyForCountType(DifficultyCountType.missionCount));


		waveCompleteAction = completion;
		if(waveEndTriggerType == WaveEndTriggerType.countDownTimer)
		{
			// This is the same countdown calculation as in play: waveTime minus factor times
			// difficulty.
			float counterTime = (waveTime - (waveTimeDifficultyFactor * myController.difficultyForCountType(waveTimeDifficultyCountType)));
			waveEndTimeCountdown = counterTime;
			if(counterTime < waveEndCheckInterval) // this waits to the end of the wave time and then calls the wave end check action
			{
				if(counterTime < 0.01f)
					AnimationHelper.playOnNextFrame(myController , waveDidEnd);
				else
					AnimationHelper.playAfterDelay(myController , counterTime , waveDidEnd);
			}
			else
				AnimationHelper.playAfterDelay(myController,waveEndCheckInterval,checkForWaveEnd); // this just calls the wave end check action after the check delay has expired
		}
		
		// The lessThan triggers have to be polled again here, because their earlier schedule was
		// tied to a finished spawn pass.
		if(waveEndTriggerType == WaveEndTriggerType.lessThanUnits || waveEndTriggerType == WaveEndTriggerType.lessThanHealth)
		{
				AnimationHelper.playAfterDelay(myController,waveEndCheckInterval,checkForWaveEnd); //These end trigger types need to constantly check
		}
	}
	
	public void validationPass(PlaylistController playlist , QuestDefinition quest , MissionDefinition mission)
	{
		List<string> enemyList = chooseEnemyList(playlist); // calls the enemy list selector
		if(enemyList == null || enemyList.Count == 0)
		{
			playlist.addValidationError(quest , mission , this, "No Enemies Found: "+ description());  // if the var is null or has nothing in 
		}
		else
		{
			for(int i = 0; i < enemyList.Count ; i ++)
			{
				if(i == 0)
				{
					// If the first resolved enemy is the default key, the list fell back to it,
					// which the tags path does when nothing matches.
					if(enemyList[i].ToLower() == playlist.defaultEnemyKey.ToLower())
					{
						playlist.addValidationError(quest , mission , this, "No Enemies! falling back to default" + enemyList[i]);
					}
				}
				EnemyInfo enemyInfo = EnemyInfoController.instance.infoForEnemy(enemyList[i]);
				if(enemyInfo == null) playlist.addValidationError(quest , mission , this, "No Meta For Enemy: "+ enemyList[i]);
				if(!playlist.prefabNameIsValid(enemyList[i])) playlist.addValidationError(quest , mission , this, "No Prefab For Enemy: "+ enemyList[i]);
			}
		}
		
		string spawnPointKey = chooseSpawnPoint(playlist);
		// A missing spawn point returns early, so the spawn-count checks below are not reported
		// for this wave.
		if(spawnPointKey == "none")
		{
			playlist.addValidationError(quest , mission , this, "Cannot find a spawn point (bad spawn table?): " + description());
			return;
		}

		SpawnController spawnController = GameObject.FindObjectOfType(typeof(SpawnController)) as SpawnController;
		GameObject spawn = spawnController.spawnPointWithName(spawnPointKey);
        if (spawn != null)
        {
            if (shape != WaveShape.spline && spawnController.spawnPointIsSpline(spawn))
				playlist.addValidationError(quest, mission, this, "Using a spline spawn for a non spline shape: " + spawnPointKey);

            if (shape == WaveShape.spline && !spawnController.spawnPointIsSpline(spawn))
				playlist.addValidationError(quest, mission, this, "Using non spline spawn for spline shape: " + spawnPointKey);
        }
		else
			playlist.addValidationError(quest , mission , this, "Spawn point does not exist: "+ spawnPointKey);
		
		// Zero is checked against the base values only. Difficulty factors can still bring the
		// live count to zero.
		if(countType == WaveCountType.count && spawnCount < 1)
		{
			playlist.addValidationError(quest , mission, this, "Wave has zero spawn count: " + description());
		}
		
		if(countType == WaveCountType.maxHealth && spawnCountMaxHealth < 1)
		{
			playlist.addValidationError(quest , mission, this, "Wave has zero spawn count: " + description());
		}
	}
	
	public string description()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(name);
		sb.Append(" shape:");
		sb.Append(shape.ToString());
		sb.Append(" type:");
		sb.Append(enemyFilter.ToString());
		if(enemyFilter == MultiListType.chunkedLootTable) sb.Append( enemyLootTable);
		if(enemyFilter == MultiListType.lootTable) sb.Append( enemyLootTable);
		if(enemyFilter == MultiListType.chunkedLootBag) sb.Append( enemyLootTable);
		if(enemyFilter == MultiListType.lootBag) sb.Append( enemyLootTable);
		if(enemyFilter == MultiListType.tags) 
		{
			sb.Append(SystemHelper.listToString(enemyTags));
			if(addRandomTags) sb.Append("-and random tags from table: " + this.randomTagChunkedTable);
			if(useTerrainTags) sb.Append("-and terrain tag : " + terrainTag);
		}
		if(enemyFilter == MultiListType.list) sb.Append(SystemHelper.listToString(enemies));
		sb.Append(" end trigger:");
		sb.Append(waveEndTriggerType.ToString());
		return sb.ToString();
	}
	
	public void waveDidEnd()
	{
		// The loop sound stops as soon as the wave ends, by whatever trigger.
		stopLoopSounds();
		if(onlyPickFromStartOfList) enemyIndex = 0; // this fixes some issue where the first enemy that is picked does not match the enemy that is in the ghost placeholder so we ensure that the first enemy has this index aligned
		if(forceExit) // we trigger a force exit for enemies that are active also, this is done so we dont have enemies hanging around after the wave has supposedly complete
		{
			NotificationServer.instance.postNotification("ForceAllEnemiesToExitNotification");
			// Waiting one frame gives the exit notification time to reach the enemies before the
			// next wave starts.
			AnimationHelper.playOnNextFrame(myController , ()=> { waveCompleteAction(); });
			// this gives the spawn controller one frame to trigger the exit messages to the enemies before we finish the wave
		}
		else 
		{ // previously this is what used to happen, all waves would end without any forced exit
			waveCompleteAction();
		}
		// numSpawned is reset after the completion call. Without forceExit, that call has already
		// run by this point.
		numSpawned = 0;
	}
	
	public void checkForWaveEnd()
	{
		// this is called at an interval while the wave is checking to see if it this its end condition evaluator, this wave has three types Count down timer, less than units, less than health
		if(!GameController.instance.isInGameMode())
		{       // this check is important so we can pause waves we dont allow them to end while you are dead or while you are paused.
			AnimationHelper.playAfterDelay( myController , waveEndCheckInterval , checkForWaveEnd );
			return;
		}
		
		if(GameController.instance.gameIsPaused)
		{
			AnimationHelper.playAfterDelay( myController , waveEndCheckInterval , checkForWaveEnd );
			return;
		}

		// Time only builds up on checks that get past the game-mode and pause guards, so dead or
		// paused time does not count towards maxWaveTime.
		totalWaveTime += waveEndCheckInterval;
		// A negative maxWaveTime, which is the default -1, turns the cap off. The cap is checked
		// before every trigger type, so it can end a wave whose own trigger has not fired yet.
		if( maxWaveTime >= 0f && totalWaveTime > maxWaveTime )
		{  // this is just an insurance policy that no wave will go over a given maximum time (set in inspector) this was done to fix a bug a logging issue with a wave that looped timers.
			MDebug.Log("[WAVE]: WAVE END! PAST MAX TIME! "+maxWaveTime+ " "+ totalWaveTime);
			waveDidEnd();
			return;
		}
		
		if(waveEndTriggerType == WaveEndTriggerType.lessThanUnits)
		{	// if we are waiting for the lessThanUnits we get the threshold count and do the check
			// The unit threshold falls as difficulty rises. For example, 5 - 0.5 * 4 gives 3, so
			// the wave ends once 3 or fewer enemies are active. A threshold of 0 or less waits
			// until the screen is empty, or never ends if it is negative.
			float minimumUnitsResult = (minimumUnits  - (minimumUnitsDifficultyFactor * myController.difficultyForCountType(minimumUnitsDifficultyCountType)));
			if(minimumUnitsResult >= EnemyInfoController.instance.activeEnemyCount())
			{
				MDebug.Log("[WAVE]: WAVE END! LESS THAN UNITS! "+minimumUnitsResult);
				waveDidEnd();
				return;
			}
		}
		
		if(waveEndTriggerType == WaveEndTriggerType.lessThanHealth)
		{	// if we are waiting for the lessThanHealth we get the threshold count and do the check
			// The health threshold falls the same way, and the wave ends when the on-screen health
			// is at or below it.
			float minimumHealthResult = (minimumHealth  - (minimumHealthDifficultyFactor * myController.difficultyForCountType(minimumHealthDifficultyCountType)));

			if( minimumHealthResult >= EnemyInfoController.instance.activeHealthOnScreen() )
			{
				MDebug.Log("[WAVE]: WAVE END! LESS THAN HEALTH! "+minimumHealthResult);
				waveDidEnd();
				return;
			}
		}
		
		if(waveEndTriggerType == WaveEndTriggerType.countDownTimer)
		{	// if this is set to the default confition the counter is checked, you may notice that this is done at the end of the method, this is because we needed to shortcut out previous counts
			// for the lessThanX scenarios.
			waveEndTimeCountdown -= waveEndCheckInterval;
			// Each check removes one interval from the countdown. With a 0.25 s interval and a 3 s
			// countdown, the wave ends on the thirteenth check, once the value drops below 0.
			if(waveEndTimeCountdown < 0)
			{	// if we have finished the countown we can end, this method has one edge case  that is protected for if you have a long timer and the last ships on screen die the empty screen may have a purgatory state of doing nothing until the timee is up
				MDebug.Log("[WAVE]: WAVE END! TIMER COUNTDOWN!");
				waveDidEnd();
				return;
			}
			else
			{	// the edge case in question  - at the end of each wave end check we check the number of the enemies on screen and decide to end the wave early and maneuver on to the next
				// This shortcut only applies to countDownTimer waves. It ends the wave as soon as
				// no enemies are active, even if spawning is still waiting on a delay.
				if(shortcutWaveTimeForZeroEnemies == true) if(EnemyInfoController.instance.activeEnemyCount() < 1)
				{
					MDebug.Log("[WAVE]: WAVE END! ZERO ENEMY SHORTCUT!");
					waveDidEnd();
					return;
				}
			}
		}
		
		// this recurss the end check logic if we got no count threshold until the condition is correct
		AnimationHelper.playAfterDelay( myController , waveEndCheckInterval , checkForWaveEnd );
	}
	
	public void updateName(string newName)
	{	// used by the inspector, creates list of tags based on underscores
		tags.Clear();
		// Tags are the lowercased underscore-separated parts of the name. For example, "Boss_Red"
		// gives "boss" and "red".
		string[] seperateTags = newName.Split(new char[]{'_'});
		for(int i = 0; i < seperateTags.Length; i++)
		{
			tags.Add(seperateTags[i].ToLower());
		}
		name = newName;
	}
	
	public bool matchesTags(List<string> checkTags)
	{   // this method tests to see if the wave contains an list of tags that are passed in, it supports the testing in the enemy info controller when we filter enemies.
		// The comparison is case-sensitive against the lowercased tags. An empty check list always
		// matches.
		for(int i = 0; i < checkTags.Count; i++)
		{
			if(!tags.Contains(checkTags[i])) // if any of the tags arent in our contains list then the test fails
				return false;
		}
		return true; // otherwise if we havent failed already the list passes the test
	}
	
	public string formationToKey (WaveFormationType theType)
	{   // formation to key is used to convert fleet type to prefab, should live elsewhere really but its a convenience method
		if(theType == WaveFormationType.cloud){
			return EnvironmentController.stringForKey("fleet cloud key");
		}
		if(theType == WaveFormationType.diamond){
			return EnvironmentController.stringForKey("fleet diamond key");
		}
		if(theType == WaveFormationType.square){
			return EnvironmentController.stringForKey("fleet square key");
		}
		if(theType == WaveFormationType.vee){
			return EnvironmentController.stringForKey("fleet vee key");
		}
		if(theType == WaveFormationType.row){
			return EnvironmentController.stringForKey("fleet row key");
		}
		// Any formation without its own key, including line and randomHexish, falls back to the
		// cloud fleet key.
		return EnvironmentController.stringForKey("fleet cloud key");
	}
	
	public void chooseOrientation()
	{	// orientations if we chose a ramdom sets the orientation 
		if(enemyOrientation != WaveEnemyOrientation.towardsPlayer){ // if we are not set explicitly to towards player
			activeOrientation = enemyOrientation;
			return;
		}
		Array orientationTypes =Enum.GetValues(typeof(WaveEnemyOrientation));
		// Only towardsPlayer triggers a random pick. The pick is over all orientations, so
		// towardsPlayer can come up again.
		activeOrientation = (WaveEnemyOrientation)orientationTypes.GetValue(DeterministicController.instance.RandomForKey(ENEMIES_RANDOM_KEY).Range(0, orientationTypes.Length));
	}
	
	public void chooseMovement()
	{	// the wave chooses its movement 
		activeMovement = movementType();
	}
	
	public WaveFormationMovementType movementType()
	{	
		if(formationMovement == WaveFormationMovementType.straight){  // if its set to straight its random
			Array movementTypes =Enum.GetValues(typeof(WaveFormationMovementType)); // chose from all possible movement types
			WaveFormationMovementType aType = (WaveFormationMovementType) movementTypes.GetValue(DeterministicController.instance.RandomForKey(ENEMIES_RANDOM_KEY).Range(0,movementTypes.Length));
			// Here straight means "pick at random". The draw covers every movement, including
			// straight itself, but zoneJumper is always redrawn so it is never picked at random.
			while(aType == WaveFormationMovementType.zoneJumper)
			{
				aType = (WaveFormationMovementType) movementTypes.GetValue(DeterministicController.instance.RandomForKey(ENEMIES_RANDOM_KEY).Range(0,movementTypes.Length));
			}
			return aType;
		}
		return formationMovement;
	}
	
	public string fleetKey()
	{
		// A random draw can land on random, line or randomHexish, and formationToKey maps those to
		// the cloud key.
		if(formationType == WaveFormationType.random){ // get a random formation key
			Array formationTypes =Enum.GetValues(typeof(WaveFormationType));
			WaveFormationType aType = (WaveFormationType) formationTypes.GetValue(DeterministicController.instance.RandomForKey(ENEMIES_RANDOM_KEY).Range(0,formationTypes.Length));
			return formationToKey(aType);
		}
		return formationToKey(formationType);
	}

    public void spawnFleet()
	{
		string fleetKeyLocal = fleetKey(); // this picks the type of the fleet
		EnemyFleetTemplate fleet = myController.spawnTemplateAtPoint(fleetKeyLocal, activeSpawnPointKey); // this spawns the fleet
		fleet.resetTemplate();
		spawnFleetCountWithRateLimit(fleet); // performs the spawn count
    }

	
	public float compoundDifficultyFactor(float initialValue , float factor , DifficultyCountType countType , float min, float max)
	{  // for calculating compound difficulty factors in all the fancy wave settings
		// The result is the base value plus factor times difficulty, clamped to [min, max]. For
		// example, movementSpeed 4 with factor 0.5 at difficulty 4 gives 6, which is inside 1..10.
		// A negative factor makes the value fall as difficulty rises, down to min.
		float result = initialValue + (factor * myController.difficultyForCountType(countType));
		if(result < min)
			return min;
		if(result > max)
			return max;
		return result;
	}

    private void spawnFleetCountWithRateLimit(EnemyFleetTemplate fleet)
	{
		// A fleet also spawns at most rateLimit enemies per frame, and each new batch is scheduled
		// on the fleet object.
		int spawnCountLoopLimit = rateLimit;
		while( canSpawnAnotherEnemy( ) && spawnCountLoopLimit > 0 )
		{
			spawnCountLoopLimit--;
			string enemyKey = nextEnemy();
			GameObject spawnedEnemy = fleet.spawnEnemy(enemyKey ,activeMovement, assignMovementToFleet); // spawn the actual enemy within the fleet
			// currentCount goes up even when the template returns no enemy, so a failed spawn
			// still uses up one slot of the count.
			currentCount++;
			if(spawnedEnemy != null)
			{
				if(assignMovementToFleet && activeMovement == WaveFormationMovementType.frustrum) // apply the frustrum component if there is one
				{
					MovementFrustrum theFrustrumMover = spawnedEnemy.GetComponent<MovementFrustrum>();
					theFrustrumMover.viewportPosition = frustrumMovementViewportPosition;
					adjustShootsWhile(theFrustrumMover); 
					theFrustrumMover.hoversAroundZone = hoversInZone;
					theFrustrumMover.hoverSpeed = zoneHoverSpeed;
				}
				if(assignMovementToFleet && activeMovement == WaveFormationMovementType.zoneJumper) /// apply the zonejumper if there is one
				{
					MovementZoneJumper zoneJumper = spawnedEnemy.GetComponent<MovementZoneJumper>();
					zoneJumper.zoneType = zoneJumperZones;
					zoneJumper.loiterTime = zoneLoiterTime;
					adjustShootsWhile(zoneJumper); 
					zoneJumper.restart();
				}
				if(assignMovementToFleet && activeMovement == WaveFormationMovementType.zoneHoming) // apply the zone homing if there is one
				{
					MovementZoneHoming zoneHomingObj = spawnedEnemy.GetComponent<MovementZoneHoming>();
					zoneHomingObj.zoneType = zoneJumperZones;
					zoneHomingObj.loiterTime = zoneLoiterTime;
					zoneHomingObj.exitSpeed = zoneExitSpeed;
					zoneHomingObj.redirectDuration = redirectDuration;
					zoneHomingObj.turnSpeed = turnSpeed;
					adjustShootsWhile(zoneHomingObj); 
					zoneHomingObj.restart();
				}
				// sets the spees according to the settings 
				float finalSpeed = compoundDifficultyFactor(this.movementSpeed , this.speedDifficultyFactor , this.speedDifficultyCountType , movementSpeedMin , movementSpeedMax);
				// sets the bullet speed acording to the settings
				float bulletSpeedResult = finalSpeed + this.compoundDifficultyFactor(this.bulletSpeed , this.bulletSpeedDifficultyFactor , this.bulletSpeedDifficultyCountType , bulletSpeedMin , bulletSpeedMax);
				// The bullet speed is the enemy's final movement speed plus its own clamped bullet
				// speed, so 6 + 1.5 gives 7.5. When guns are inactive it is forced to 0, and
				// startEnemyGuns still receives that 0.
				if(!gunsActive) bulletSpeedResult = 0;
				// sends the orientation and movement messages if the ship doesnt support this it wont do any harm
				spawnedEnemy.BroadcastMessage("alignEnemy" , this.activeOrientation,SendMessageOptions.DontRequireReceiver);
				spawnedEnemy.SendMessage("setSpeed", finalSpeed);
				spawnedEnemy.SendMessage("setExitSpeed", exitSpeedFactor);
				if(adjustShotDelay) // adjust the shot delay according to the settings
				{
					float shotCount = myController.difficultyForCountType(shotDelayDifficultyCountType);
					float shotDelayResult = countVsDelay.Evaluate(shotCount);
					spawnedEnemy.SendMessage("setInitialShotDelayOnGuns" , shotDelayResult);
				}
				
				spawnedEnemy.SendMessage("startEnemyGuns", bulletSpeedResult);  // start the guns on the enemy
				
				EnemyInfo theEnemyInfo = EnemyInfoController.instance.infoForEnemy(enemyKey); // get the total health of the spawned ships for the wave
				if(theEnemyInfo != null) // log out errors for missing enemy keys 
				{
					this.totalHealth += theEnemyInfo.health;
				}
				else
				{
					MDebug.Log("CANNOT FIND DEFINITION FOR ENEMY: " + enemyKey);
					continue;
				}
			}
		}
		
		if( canSpawnAnotherEnemy( ) ) // if its not time to stop spawning 
		{
			AnimationHelper.playOnNextFrame(fleet , delegate { spawnFleetCountWithRateLimit(fleet);} ); // recall the spawn count with rate limit selector
		}
		else // otherwise we are done spawning!
		{
			// The lessThan trigger types only start polling after the whole fleet has spawned, so
			// the wave cannot end on a half-built fleet.
			if(this.waveEndTriggerType == WaveEndTriggerType.lessThanUnits || this.waveEndTriggerType == WaveEndTriggerType.lessThanHealth) // we may need to re-schedule our end count check if triggertype is not the count time 
			{
				AnimationHelper.playAfterDelay(myController , this.waveEndCheckInterval , checkForWaveEnd);
			}
			// The fleet template is sent back to the pool only after the last batch. Until then
			// the delegate above still needs it.
			fleet.gameObject.SendMessage("returnSelfToPool",SendMessageOptions.DontRequireReceiver); // return the fleet prefab to the pool so we keep a tidy object hierarchy
		}
	}
	
	public void spawnNext()
	{		
		// When spawning is finished, the lessThan triggers need their polling started here. The
		// countdown trigger was already scheduled in play.
		if(!canSpawnAnotherEnemy())
		{
			if(this.waveEndTriggerType == WaveEndTriggerType.lessThanUnits || this.waveEndTriggerType == WaveEndTriggerType.lessThanHealth)
			{
				AnimationHelper.playAfterDelay(myController , this.waveEndCheckInterval , checkForWaveEnd);
			}
			return;
		}
		string enemyKey = nextEnemy();
		spawnEnemy(enemyKey,spawnDelay);
		// The movement delays add up along the chain. For example, initial delay 1 with interval
		// 0.5 gives the enemies delays of 1, 1.5, 2 and so on, even though they are all spawned
		// within a few frames.
		spawnDelay += spawnInterval;
		
		splineSpawnLimit--;
		// At most rateLimit (5) enemies are spawned directly in one frame. After that the chain
		// resumes on the next frame, so large counts do not recurse deeply or stall a single
		// frame.
		if(splineSpawnLimit <= 0)
		{
			splineSpawnLimit = rateLimit;
			AnimationHelper.playOnNextFrame(this.myController, ()=> {spawnNext();});
		}
		else
		{
			spawnNext();
		}
		
	}
	
	public bool canSpawnAnotherEnemy()
	{
		// The count limit grows with difficulty and is then capped by spawnCountMax before it is
		// floored. For example, spawnCount 10 with factor 0.5 at difficulty 6 gives 13, so the
		// thirteenth spawn is the last one. At difficulty 30 it would be 25, but it is capped to
		// 20. The health limit is never capped.
		float spawnCountResult = spawnCount + (spawnCountDifficultyFactor * this.myController.difficultyForCountType(spawnCountDifficultyCountType));
		float spawnCountMaxHealthResult = spawnCountMaxHealth + (spawnCountMaxHealthDifficultyFactor * this.myController.difficultyForCountType(this.spawnCountMaxHealthDifficultyCountType));
		
		if(spawnCountResult > spawnCountMax)
		{
			spawnCountResult = spawnCountMax;
		}

		// In count mode currentCount must stay below the floored limit. A limit of 12.9 allows
		// only 12 spawns, and a limit below 1 allows none.
		if(countType == WaveCountType.count && currentCount < Mathf.FloorToInt(spawnCountResult)) return true;
		// In maxHealth mode spawning continues while the summed health stays below the limit, so
		// the last enemy can push the total past it. Enemies with no info add no health.
		if(countType == WaveCountType.maxHealth && totalHealth < spawnCountMaxHealthResult) return true;
		return false;
	}
	
	public void preload(PlaylistController playlist)
	{
		// "none" means no spawn table produced a point, so the playlist default is used.
		activeSpawnPointKey = chooseSpawnPoint(playlist);
		if(activeSpawnPointKey == "none")
		{
			activeSpawnPointKey = playlist.defaultSpawnPoint;
		}
		activeEnemyList.Clear();
		activeEnemyBag.Clear();
		chooseOrientation();
		chooseMovement();
		List<string> resolvedEnemyList = chooseEnemyList(playlist);
		// The bag and the list hold the same resolved enemies. Which one is read depends on
		// pickType.
		activeEnemyBag.AddRange(resolvedEnemyList);
		activeEnemyList.AddRange(resolvedEnemyList);
		currentCount = 0;
		totalHealth = 0;
		// Clearing this lets pickOne choose again on every play.
		pickOneEnemy = null;
	}
	
	public string nextEnemy()
	{
		if(this.pickType == WaveEnemyPickType.random) // random types we just draw from the active enemy list
		{
			// The random pick draws from the deterministic stream for ENEMIES_RANDOM_KEY, so it
			// needs a non-empty list.
			return activeEnemyList[DeterministicController.instance.RandomForKey(ENEMIES_RANDOM_KEY).Range(0,activeEnemyList.Count)];
		}
		
		if( this.pickType == WaveEnemyPickType.shuffle) // shuffles are a special collection from ellavex that shuffle the object if its rand to its end
		{
			return activeEnemyBag.Next();
		}
		
		if(this.pickType == WaveEnemyPickType.pickOne)
		{
			// pickOne draws once per preload and then returns that same enemy for every spawn.
			if(this.pickOneEnemy == null) // lazy pick 1 loading
			{	// because pick one has only 1 enemy this is randomly loaded the first time the wave picks its first enemy.
				pickOneEnemy = activeEnemyList[DeterministicController.instance.RandomForKey(ENEMIES_RANDOM_KEY).Range(0,activeEnemyList.Count)];
			}
			return pickOneEnemy;
		}

		// cycle and onlyFirst both reach this point and walk the list in order, wrapping back to 0
		// at the end.
		if(enemyIndex >= activeEnemyList.Count)
		{
			enemyIndex = 0; // after one loop is done we start from zero, totally cycle
		}
		int theIndex = enemyIndex;
		enemyIndex ++;
		return activeEnemyList[theIndex];
	}
	
	public List<string> chooseEnemyList(PlaylistController playlist)
	{   // returns a fully resolved list of enemies from the loot tables / or simple list peice
		if(enemyFilter == MultiListType.list)
		{	// if you supplied a simple list we just return it that list
			// This returns the serialized list itself, not a copy, so callers that change it also
			// change the wave's data.
			return enemies;
		}
		
		if(enemyFilter == MultiListType.lootTable)
		{	// for a single drop roll loot table we return the loot , this does a complete loop of the loot table including nested weight parents
			return LootDropTableController.instance.allLootInTable(enemyLootTable);
		}
		
		if(enemyFilter == MultiListType.chunkedLootBag)
		{
			return LootDropTableController.instance.allLootInTable(enemyLootTable);
		}
		
		if(enemyFilter == MultiListType.lootBag)
		{
			return LootDropTableController.instance.allLootInTable(enemyLootTable);
		}
		
		if(enemyFilter == MultiListType.tags)
		{	// if you choose tags then it will work out the enemies that match the combined tags of the wave, the playlist theme, and any random tags
			List<string> combinedTags = combinedEnemyTags(playlist);
			List<string> ids = EnemyInfoController.instance.allEnemyIDsThatMatchTags(combinedTags);
			// If no enemy matches the combined tags, the playlist default enemy is used, and
			// validation reports that as a fallback.
			if(ids.Count == 0)
			{
				ids.Add(playlist.defaultEnemyKey);
			}
			return ids;
		}
		
		MDebug.Log("Enemy Filter exited to default");
		// Any filter not handled above, such as chunkedLootTable, resolves to just the default
		// enemy.
		return new List<string> { playlist.defaultEnemyKey};
	}

	public List<string> combinedEnemyTags(PlaylistController playlist)
	{	// creates a set of unique tags for a unique wave, combining all of its local tags, the playlist tags and a deterministically drawn random tag
		List<string> combinedTags = new List<string>();
		combinedTags.AddRange(enemyTags);
		string playlistTheme = themeToTag(playlist.currentQuest.currentTheme);
		// Only the animals, bots and food themes add a tag. Other themes add nothing.
		if(playlistTheme != null) combinedTags.Add(playlistTheme.Trim());
		if(addRandomTags == true)
		{
			float playlistChunkCount = playlist.difficultyForCountType(randomTagChunkType);
			// The chunk count is truncated to an int before the table is dropped. The result is
			// read as comma-separated tags.
			string randomTags = LootDropTableController.instance.dropChunkedLoot(randomTagChunkedTable,(int)playlistChunkCount, ENEMIES_RANDOM_KEY);
			
			string[] splitTags = randomTags.Split(new char[]{','});
			for(int i =0; i < splitTags.Length; i++)
			{
				// Entries equal to "none", in any case, are skipped and the rest are trimmed, so
				// "None, red" only adds "red".
				if(splitTags[i].Trim().ToLower() == "none") continue;
				combinedTags.Add(splitTags[i].Trim());
			}
		}
		
		if(useTerrainTags == true)
		{
			combinedTags.Add(terrainTag);
		}
		return combinedTags;
	}
	
	public string themeToTag(QuestTheme theme)
	{	// transforms a quest theme to a wave tag, should probably be moved to its own controller 
		if(theme == QuestTheme.animals) return "animal";
		if(theme == QuestTheme.bots) return "bot";
		if(theme == QuestTheme.food) return "food";
		return null;
	}
	
	public string chooseSpawnPoint(PlaylistController playlist)
	{
		if(waveSpawnType == WaveSpawnType.random)
		{
			string resolved = LootDropTableController.instance.dropLoot(randomSpawnTable, ENEMIES_RANDOM_KEY);
			if(resolved != "none") return resolved;
		}
		
		if(waveSpawnType == WaveSpawnType.lootBag)
		{
			string resolved = LootDropTableController.instance.dropLootFromBag(randomSpawnTable, ENEMIES_RANDOM_KEY);
			if(resolved != "none") return resolved;
		}

		if(waveSpawnType == WaveSpawnType.chunkedLootBag)
		{
			string resolved = LootDropTableController.instance.dropChunkedLootFromBag(randomSpawnTable, playlist.valueForCountType(spawnChunkCountType) ,ENEMIES_RANDOM_KEY);
			if(resolved != "none") return resolved;
		}

		if(waveSpawnType == WaveSpawnType.chunkedLootTable)
		{
			string resolved = LootDropTableController.instance.dropChunkedLoot(randomSpawnTable, playlist.valueForCountType(spawnChunkCountType) ,ENEMIES_RANDOM_KEY);
			if(resolved != "none") return resolved;
		}
		
		if(waveSpawnType == WaveSpawnType.randomList)
		{
			// An empty spawns list gives "none" instead of throwing.
			if(spawns.Count > 0) return spawns[DeterministicController.instance.RandomForKey(ENEMIES_RANDOM_KEY).Range(0,spawns.Count)];
		}
		// if no tags match then we return none...
		return "none";
	}
	
	public void spawnEnemy(string enemyKey , float movementDelay)
	{
		EnemySpawnPoint spawnPoint = myController.enemySpawnPointWithKey(activeSpawnPointKey);
		// With this flag set, every spawn draws a new point from the table.
		if(this.newSpawnForEachEnemy) // this makes each unit is spawned get its own loaded spawn rather than a common one
		{
			activeSpawnPointKey = chooseSpawnPoint(myController);
		}
		if(activeSpawnPointKey == "none") // falls back on default spawn if we didnt have one chosen 
		{
			activeSpawnPointKey = myController.defaultSpawnPoint;
		}
		GameObject spawnedEnemy = spawnPoint.spawnEnemy(enemyKey , movementDelay); // do the spawn 
		numSpawned++;
		
		// Spline enemies are marked so that their guns wait for activation instead of firing right
		// away.
		if(shape == WaveShape.spline)
		{
			EnemyController theController = spawnedEnemy.GetComponent<EnemyController>();
			theController.gunsNeedActivation = true;
		}
		
		// Bosses get no speed, orientation or gun messages here.
		if( shape != WaveShape.boss) // boss has its own spawn mechanism
		{
			
			// calc speed with instant factor and difficulty factor
			float finalSpeed = compoundDifficultyFactor(this.movementSpeed , this.speedDifficultyFactor , this.speedDifficultyCountType , movementSpeedMin , movementSpeedMax);
			float bulletSpeedResult = finalSpeed + this.compoundDifficultyFactor(this.bulletSpeed , this.bulletSpeedDifficultyFactor , this.bulletSpeedDifficultyCountType , bulletSpeedMin , bulletSpeedMax);
			// The bullet speed is the final movement speed plus the clamped bullet speed, and it
			// becomes 0 when gunsActive is false.
			if(!gunsActive) bulletSpeedResult = 0;



            // Movers are only attached here for single waves. Spline enemies keep whatever
            // movement their spawn gives them.
            if (shape == WaveShape.single && assignMovementToFleet)
            {
	            EnemyController theEnemyController = spawnedEnemy.GetComponent<EnemyController>();
	            spawnPoint.attachMover(theEnemyController , activeMovement);

	            // apply frustrum
	            if (assignMovementToFleet && activeMovement == WaveFormationMovementType.frustrum) // apply the frustrum component if there is one
	            {
	                MovementFrustrum theFrustrumMover = spawnedEnemy.GetComponent<MovementFrustrum>();
	                theFrustrumMover.viewportPosition = frustrumMovementViewportPosition;
	                adjustShootsWhile(theFrustrumMover);
	                theFrustrumMover.hoversAroundZone = hoversInZone;
	                theFrustrumMover.hoverSpeed = zoneHoverSpeed;
	            }
	            // apply zone jumper
	            if (assignMovementToFleet && activeMovement == WaveFormationMovementType.zoneJumper) /// apply the zonejumper if there is one
	            {
	                MovementZoneJumper zoneJumper = spawnedEnemy.GetComponent<MovementZoneJumper>();
	                zoneJumper.zoneType = zoneJumperZones;
	                zoneJumper.loiterTime = zoneLoiterTime;
	                adjustShootsWhile(zoneJumper);
	                zoneJumper.restart();
	            }

	            // apply zone homing
	            if (assignMovementToFleet && activeMovement == WaveFormationMovementType.zoneHoming) // apply the zone homing if there is one
	            {
	                MovementZoneHoming zoneHomingObj = spawnedEnemy.GetComponent<MovementZoneHoming>();
	                zoneHomingObj.zoneType = zoneJumperZones;
	                zoneHomingObj.loiterTime = zoneLoiterTime;
	                zoneHomingObj.exitSpeed = zoneExitSpeed;
	                zoneHomingObj.redirectDuration = redirectDuration;
	                zoneHomingObj.turnSpeed = turnSpeed;
	                adjustShootsWhile(zoneHomingObj);
	                zoneHomingObj.restart();
	            }
            }

			// BroadcastMessage uses DontRequireReceiver so that enemies without alignEnemy are
			// fine. The SendMessage calls below have no such option.
			spawnedEnemy.BroadcastMessage("alignEnemy" , this.activeOrientation,SendMessageOptions.DontRequireReceiver);
			
			// send messages to acquire new movement / type / orientation - not that most of these messages will   not resolve at all on enemies that dont support the methods, hence the static send message 
			// if you have a boss that has its own custom  behaviour, use the boss spawn type as this doesnt get a movement assigned
			spawnedEnemy.SendMessage("setSpeed", finalSpeed);
			spawnedEnemy.SendMessage("setExitSpeed", exitSpeedFactor);
			if(adjustShotDelay)
			{
				float shotCount = myController.difficultyForCountType(shotDelayDifficultyCountType);
				float shotDelayResult = countVsDelay.Evaluate(shotCount);
				spawnedEnemy.SendMessage("setInitialShotDelayOnGuns" , shotDelayResult);
			}
			
			spawnedEnemy.SendMessage("startEnemyGuns", bulletSpeedResult);
		}
		
		currentCount++;
		EnemyInfo theEnemyInfo = EnemyInfoController.instance.infoForEnemy(enemyKey);
		if(theEnemyInfo != null)
		{
			totalHealth += theEnemyInfo.health;
		}
		else
		{
			MDebug.Log("CANNOT FIND DEFINITION FOR ENEMY: " + enemyKey);
			return;
		}

		// The daily mission log only records enemies that have info, because the return above
		// skips it otherwise.
		SingletonMono<DailyMissionController>.instance.LogNewEnemyName(enemyKey);
        
	}
	
	public bool doesShootWhileInZone()
	{
		// When showsShootsExtras is on, the plain shootsWhileInZone flag is ignored. Shooting
		// turns on once the difficulty count reaches the threshold, and a negative threshold means
		// never.
		if(showsShootsExtras == true)
		{
			if(shootsWhileInZoneTrueAfterCount >= 0)
			{
				// The difficulty is truncated, so 2.9 counts as 2 when compared with the
				// threshold.
				int inZoneCount = (int)myController.difficultyForCountType(shootsWhileInZoneToggleCountType);  // lifetime dependent active shooting
				if(inZoneCount >= shootsWhileInZoneTrueAfterCount)
				{
					return true;
				}
			}
			return false;
		}
		return shootsWhileInZone; 
	}
	
	public bool doesShootWhileMoving()
	{
		// This follows the same rule as doesShootWhileInZone, but for shooting while moving.
		if(showsShootsExtras == true)
		{
			if(shootsWhileMovingTrueAfterCount >= 0)
			{
				int moveCount = (int)myController.difficultyForCountType(shootsWhileMovingToggleCountType); // lifetime dependent active shooting
				if(moveCount >= shootsWhileMovingTrueAfterCount)
				{
					return true;
				}
			}
			return false;
		}
		return shootsWhileMoving;
	}
	
	private void adjustShootsWhile(MovementZoneJumper mover)
	{   // do the assignments of the shoot while movings and shoot while in zones 
		mover.shootsWhileInZone = doesShootWhileInZone();
		mover.shootsWhileMoving = doesShootWhileMoving();
	}
	
	private void adjustShootsWhile(MovementFrustrum mover)
	{   // do the assignments of the shoot while movings and shoot while in zones 
		mover.shootsWhileInZone = doesShootWhileInZone();
		mover.shootsWhileMoving = doesShootWhileMoving();
	}
	
	private void adjustShootsWhile(MovementZoneHoming mover)
	{   // do the assignments of the shoot while movings and shoot while in zones 
		mover.shootsWhileInZone = doesShootWhileInZone();
		mover.shootsWhileMoving = doesShootWhileMoving();
	}
	
	public void spawnBoss()
	{
		// Boss waves have no spawn pass to finish, so lessThan polling starts before the boss is
		// spawned.
		if(this.waveEndTriggerType == WaveEndTriggerType.lessThanUnits || this.waveEndTriggerType == WaveEndTriggerType.lessThanHealth)
		{
			AnimationHelper.playAfterDelay(myController , this.waveEndCheckInterval , checkForWaveEnd);
		}
		
		string enemyKey = nextEnemy();
		spawnEnemy(enemyKey,0);
	}

	public void startLoopSounds()
	{
		// Stopping first removes the old observers and any old loop, so replaying the wave does
		// not stack sounds or handlers.
		stopLoopSounds();
		// Both when the player continues and when the player dies, the wave loop sound stops.
		NotificationServer.instance.addObserver(SoundController.instance.gameObject, "PlayerShouldContinueNotification", stopLoopSounds);
		NotificationServer.instance.addObserver(SoundController.instance.gameObject, "PlayerDidDieNotification", stopLoopSounds);
		loopController = SoundController.instance.playEnemyWaveLoopEvent(this.name);
	}

	public void stopLoopSounds()
	{
		NotificationServer.instance.removeObserver(SoundController.instance.gameObject , "PlayerShouldContinueNotification");
		NotificationServer.instance.removeObserver(SoundController.instance.gameObject, "PlayerDidDieNotification");
		if(loopController != null)
		{
			loopController.stopSource();
		}
		loopController = null;
	}
}
