using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Ellavex;
using System;

/// <summary>
/// Singleton that owns the active objective, turns gameplay notifications into objective score and
/// decides completion or failure. bootstrap must run before any scoring notification is handled.
/// </summary>
public class ObjectiveController : SingletonMono<ObjectiveController>
{
	public const string GOAL_SPAWN_RANDOM_KEY = "ObjectiveGoalSpawns";
	
	internal Objective currentObjective{get;private set;}
	public Vector3 inactiveGoalObjectPosition{get{return Vector3.Lerp(goalObjectSpawnRangeStart.position, goalObjectSpawnRangeEnd.position, 0.5f);}}
	public Transform goalObjectSpawnRangeStart;
	public Transform goalObjectSpawnRangeEnd;
	public float elapsedGameTime{get;private set;}
	static public bool showDebugUI = false;

	static List<Objective.ScoringType> externalScoreTypes = new List<Objective.ScoringType>{
		Objective.ScoringType.Points,
		Objective.ScoringType.Coins,
	};
	
	public Transform escortFollowerMount;
	public Transform escortFollowerSpawnPoint;

	public GUIStyle scoreStyle;
	public float scoreSize;
	public Text scoreDisplay;
	public RawImage coinExplodeOverlay;

	internal int objectiveCurrentScore = 0; // The current objective score. Reset on game restart or new goal start. The UI reads only this.
	Dictionary<Objective.ScoringType, Func<int>> scoreUpdateActions = new Dictionary<Objective.ScoringType, Func<int>>();
	int lastRecordedExternalScore = 0; // The previously recorded externally-kept score
	internal int numObjectiveTypesCompleted;// Set this to the number of objective types in our list that we've completed
	internal int numObjectiveVariantsCompleted;

	int goalObjectCount = 0;		// Objective Goals are just points to collect, so we only want to keep a running total of how many have been created
	float nextGoalObjectScoreTime;  // At this time in elapsed game time, the next Objective Goal will be created
	
	internal ObjectivePlayState playState;
	
	public string objectiveGoalString;

	public void bootstrap()
	{
		MDebug.Log("ObjectiveController starting up...");
		
		RegisterScoreUpdateFunction(Objective.ScoringType.Points,       "PlayerScoreDidChange",     () => EconomyController.instance._playerCurrentScore);
		RegisterScoreUpdateFunction(Objective.ScoringType.Kills,        "EnemyWasDestroyedNotification");
		RegisterScoreUpdateFunction(Objective.ScoringType.Coins,        "PlayerWalletDidChange",    () => EconomyController.instance.playerWalletAmount);
		RegisterScoreUpdateFunction(Objective.ScoringType.Bounces,      "BallDidBounce");
		RegisterScoreUpdateFunction(Objective.ScoringType.Collectables, "GotObjectiveCollectable");
		RegisterScoreUpdateFunction(Objective.ScoringType.EscortSeconds,"EscortScoreDidIncrement");
		RegisterScoreUpdateFunction(Objective.ScoringType.DefeatWave,   "QuestCompleted");

		NotificationServer.instance.addObserver(gameObject, "BallWasDropped",		()					=> {if(currentObjective && playState == ObjectivePlayState.Playing && currentObjective.scoringType == Objective.ScoringType.Bounces) FailObjective();});
		UpdateCompletedObjectives();
	}

	void RegisterScoreUpdateFunction(Objective.ScoringType scoringType, string notification, Func<int> function = null)
	{
		// Stored even when null; only the Points and Coins entries are ever invoked, through the
		// external-score path.
		scoreUpdateActions[scoringType] = function;
		// Collectable notifications carry the goal number, so they use the observer overload with
		// an argument to pass it on for the in-order check.
		if(scoringType == Objective.ScoringType.Collectables)
			NotificationServer.instance.addObserver(gameObject, notification,	(object obj)	=> ReportScore(scoringType, objectiveCurrentScore + 1, obj));
		else
			NotificationServer.instance.addObserver(gameObject, notification,	()	=> 	{
				// A score kept outside the objective
				if(ScoreIsKeptExternally(scoringType))
					ReportScore(scoringType, function());
				// An increment of score inside an objective variant
				else
					ReportScore(scoringType, objectiveCurrentScore + 1);
			});
	}

	static bool ScoreIsKeptExternally(Objective.ScoringType scoringType)
	{
		return externalScoreTypes.Contains(scoringType);
	}
	
	void UpdateCompletedObjectives()
	{
		numObjectiveTypesCompleted = 0;
		numObjectiveVariantsCompleted = 0;
		List<Objective.ScoringType> completedTypes = new List<Objective.ScoringType>();
		List<Objective> allObjectives = SingletonMono<DailyMissionController>.instance.allObjectives;
		for(int i = 0; i < allObjectives.Count; i++)
		{
			Objective o = allObjectives[i];
			// A variant counts as completed when its stored player string parses as true;
			// CompleteObjective writes "YES" for that key.
			if( EconomyController.playerStringForKey(o.completedStateKey).parseBool() )
			{
				// This counter is reset at the start of each call, so each variant counts once.
				numObjectiveVariantsCompleted++;
				if(completedTypes.Contains(o.scoringType) == false)
					completedTypes.Add(o.scoringType);
			}
		}
		// Several completed variants of one scoring type count as a single type.
		numObjectiveTypesCompleted = completedTypes.Count;
	}

	void SetNextGoalObjectTime()
	{
		// Spawn timing and placement draw from the same keyed generator, so goal sequences follow
		// its sequence rather than UnityEngine.Random.
		PRNG MissionNeutralRandom = DeterministicController.instance.RandomForKey(GOAL_SPAWN_RANDOM_KEY);

		// The next spawn lands between minSpawnTime and maxSpawnTime seconds after the current
		// elapsed time.
		nextGoalObjectScoreTime = elapsedGameTime + MissionNeutralRandom.Range(currentObjective.minSpawnTime, currentObjective.maxSpawnTime);
	}

	public void SpawnGoalObject()
	{
		MDebug.LogChatreuse("Spawning goal object " + goalObjectCount + "; elapsed time: " + elapsedGameTime);

		GameObject newGoal = ObjectFactory.instance.pooledObject(currentObjective.scoreObject);

		// Place the goal object at a random point within the spawn range
		float normalizedRandom =  DeterministicController.instance.RandomForKey(GOAL_SPAWN_RANDOM_KEY).value;

		newGoal.transform.position = Vector3.Lerp(goalObjectSpawnRangeStart.position, goalObjectSpawnRangeEnd.position, normalizedRandom);

		// After the goal object is assigned a position, store its number in the object
		ObjectiveGoal objectiveGoal = newGoal.GetComponent<ObjectiveGoal>();
		// Numbers start at 1 and run in spawn order, which matches the score after each in-order
		// collection.
		objectiveGoal.number = ++goalObjectCount;
		objectiveGoal.numbersIveBeen.Add(objectiveGoal.number);
		TextMesh goalTextMesh = objectiveGoal.GetComponentInChildren<TextMesh>();
		if(goalTextMesh)
			goalTextMesh.text = objectiveGoal.number.ToString();

		// Pooled goals keep their old movement state, so the mover is restarted on every spawn.
		objectiveGoal.mover.restart();
		
		SetNextGoalObjectTime();
	}
	
	void UpdateScoreDisplay()
	{
		if(!currentObjective)
			return;
		scoreDisplay.text = objectiveCurrentScore + "/" + currentObjective.goalScore;
		NotificationServer.instance.postNotification("ObjectiveScoreUpdated");
	}

	public void StartNewObjective(Objective objective)
	{
		currentObjective = objective;
		// Elapsed time restarts at zero, so the first collectable spawn time is set relative to
		// it.
		elapsedGameTime = 0f;
		playState = ObjectivePlayState.Playing;
		goalObjectCount = 0;
		showDebugUI = EnvironmentController.boolForKey("showQAPanel");

		// Cumulative objectives resume from the total saved on the daily mission instead of
		// starting at zero.
		if(objective.cumulativeScore)
			objectiveCurrentScore = SingletonMono<DailyMissionController>.instance.currentDailyMission.cumulativeScore;
		else
			objectiveCurrentScore = 0;

		// We need to fetch the initial score for externally-kept objectives to determine when their score has changed
		if(ScoreIsKeptExternally(objective.scoringType))
			lastRecordedExternalScore = scoreUpdateActions[objective.scoringType]();

		if(objective.scoringType == Objective.ScoringType.Collectables)
			SetNextGoalObjectTime();

		if(objective.scoringType == Objective.ScoringType.EscortSeconds)
		{
			// The escorted object is a child of this controller and follows the mount;
			// CleanUpGoalObjects destroys it.
			ObjectiveEscorted escort = Instantiate(objective.scoreObject, escortFollowerSpawnPoint.position, Quaternion.identity, transform).GetComponent<ObjectiveEscorted>();
			escort.mover.followTransform = escortFollowerMount;
		}
				
		UpdateScoreDisplay();

		NotificationServer.instance.postNotification("ObjectiveWasStarted");
	}
	
	void ReportScore(Objective.ScoringType scoringType, int currentScore, object goalObjectNumber = null)
	{
		// Notifications for every scoring type are always observed, so reports for any type other
		// than the active objective's are dropped here.
		if(currentObjective == null || scoringType != currentObjective.scoringType)
			return;

		// Don't record scores when not in a gameplay scene
		if(!GameController.instance.isInGameMode())
			return;

		// Externally-kept scores count only the change since the last report
		if( ScoreIsKeptExternally(currentObjective.scoringType) )
		{
			// Only the change since the last report is added, so points or coins held before the
			// objective started never count toward it. Example: wallet at 40 on start, report of
			// 55 adds 15.
			objectiveCurrentScore += (currentScore - lastRecordedExternalScore);
			lastRecordedExternalScore = currentScore;
		}
		else
			objectiveCurrentScore = currentScore;
		
		// If this mission lasts longer than a single play session, record the cumulative score so it will persist across sessions
		if(currentObjective.cumulativeScore)
			SingletonMono<DailyMissionController>.instance.currentDailyMission.cumulativeScore = objectiveCurrentScore;
		
		// Immediately fail the objective if we're describing a "collect in order" mission and the player collected the wrong goal object
		if(goalObjectNumber != null && currentObjective.collectInOrder && (int)goalObjectNumber != objectiveCurrentScore)
		{		
			FailObjective();
		}
		UpdateScoreDisplay();

		// A failed objective can never complete, even if a later report reaches the goal score.
		if(objectiveCurrentScore >= currentObjective.goalScore && playState == ObjectivePlayState.Playing)
			CompleteObjective();
	}

	public void MissedGoalObject()
	{
		if(currentObjective && currentObjective.failOnMiss)
			FailObjective();
	}
	
	public void CompleteObjective()
	{
		playState = ObjectivePlayState.Completed;

		// Goals are cleaned up before the completion notification, so listeners never see leftover
		// goals.
		CleanUpGoalObjects();

		EconomyController.setPlayerStringForKey(currentObjective.completedStateKey, "YES");
		
		UpdateCompletedObjectives();
		NotificationServer.instance.postNotification("ObjectiveWasCompleted");

		SingletonMono<DailyMissionController>.instance.currentDailyMission.Complete();
	}
	
	public void TicketExplosion(int ticketIncrement, float delay = 0f)
	{
		AnimationHelper.playAfterDelay(this, delay, ()=>
		{
			BonusCoinExploder explode = FindObjectOfType<BonusCoinExploder>();
			if(explode != null)
			{
				coinExplodeOverlay.gameObject.SetActive(true);
				explode.explodeTickets(ticketIncrement, ()=>
				{
					coinExplodeOverlay.gameObject.SetActive(false);
				});

				coinExplodeOverlay.texture = explode.displayTexture;
			}
		});
	}
	
	public void EndObjective()
	{
		CleanUpGoalObjects();
		currentObjective = null;
		playState = ObjectivePlayState.None;
		// Both scores are cleared so a later objective cannot carry an old external baseline.
		objectiveCurrentScore = lastRecordedExternalScore = 0;
	}
	
	public void FailObjective()
	{
		playState = ObjectivePlayState.Failed;
		
		CleanUpGoalObjects();

		NotificationServer.instance.postNotification("ObjectiveWasFailed");
	}

	void CleanUpGoalObjects()
	{
		// Every ObjectiveGoal in the scene is returned to the pool, whether or not this controller
		// spawned it.
		ObjectiveGoal[] goals = FindObjectsOfType<ObjectiveGoal>();
		for(int i = 0; i < goals.Length; i++)
			goals[i].ReturnSelf();

		ObjectiveEscorted escorted = FindObjectOfType<ObjectiveEscorted>();
		if(escorted)
			Destroy(escorted.gameObject);
	}
	
	void Update() 
	{  
		if(!currentObjective || !GameController.instance.isInGameMode())
			return;

		// Time only advances while unpaused, so paused time never brings a spawn closer.
		if( !GameController.instance.gameIsPaused)
			elapsedGameTime += Time.deltaTime;

		// Collectables need a time-based update to spawn goal objects. Everything else is notification based.
		switch(currentObjective.scoringType)
		{
			case Objective.ScoringType.Collectables:
				// Only one goal spawns per frame; a long frame still sets one new spawn time.
				if(elapsedGameTime > nextGoalObjectScoreTime)
					SpawnGoalObject();
				break;
		}
	}
	
	void OnGUI()
	{
		if(!showDebugUI)
			return;
		
		// Sizes scale against a 768-pixel-wide reference; on a 1536-wide screen a label is 50
		// pixels tall.
		int labelHeight = (int)(25f * (Screen.width / 768f));
		
		Rect labelRect = new Rect(0,Screen.height-labelHeight*3,Screen.width,labelHeight*2);

		scoreStyle.fontSize = (int)(scoreSize * (Screen.width / 768f));

		switch(playState)
		{
			case ObjectivePlayState.Completed:
				GUI.Box(labelRect, "Objective completed!", scoreStyle);
			break;
			
			case ObjectivePlayState.Failed:
				GUI.Box(labelRect, "Objective failed!", scoreStyle);
			break;
			
			case ObjectivePlayState.Playing:
				GUI.Box(labelRect, "Modifiers: " + SingletonMono<DailyMissionController>.instance.activeModifiersString, scoreStyle);
				labelRect.y -= labelHeight;
				GUI.Box(labelRect, "Objective: " + currentObjective.name, scoreStyle);
				labelRect.y -= labelHeight;
				GUI.Box(labelRect, "Score: " + objectiveCurrentScore, scoreStyle);
				labelRect.y -= labelHeight;
				GUI.Box(labelRect, objectiveGoalString, scoreStyle);
			break;
		}

		//clear ready for next update
		objectiveGoalString = null;
	}
}
