/*
 * Runs the game's quest and mission sequence. loadLocalCaches copies waves, missions and quests
 * from the Playbook into local lists, and bootstrap must run first because it also registers the
 * notification observers and finds the SpawnController that the spawn lookups use. A quest hands
 * out missions through nextMission. Each mission reports back through missionDidEnd, which fetches
 * the next mission or calls questDidEnd when none remains, and questDidEnd picks and starts
 * another quest. The mission, wave and quest counters drive difficultyForCountType, while a
 * coroutine turns quest completion into smoothed progress notifications. Validation helpers
 * collect error strings without duplicates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Ellavex;

public partial class PlaylistController : MonoBehaviour {

	/// <summary>
	/// Cache for the instance property, filled on first access.
	/// </summary>
	private static PlaylistController sharedInstance = null;

	private SpawnController spawns;
	
	public List<QuestDefinition> quests = new List<QuestDefinition>();

	public QuestDefinitionHolder mainQuest;
	public QuestDefinitionHolder tutorialQuest;
	public QuestDefinitionHolder bonusQuestHolder;
	
	public Playbook thePlaybook;
	
	public QuestDefinition currentQuest;


	public List<WaveDefinition> waves = new List<WaveDefinition>();
	private		List<MissionDefinition> missions = new List<MissionDefinition>();
	private		List<MissionDefinition> foodMissions = new List<MissionDefinition>();
	private		List<MissionDefinition> animalMissions = new List<MissionDefinition>();
	private		List<MissionDefinition> botMissions = new List<MissionDefinition>();

	
	public float   masterDifficulty = 1f;
	

	public int missionCount;
	public int waveCount;
	public int questCount;
	
	public PowerupAutoDropper autoDropper;
	public CollectableAutoDroppper collectableDropper;

	public string defaultSpawnPoint = "SplineSpawn_rightDiag";
	public string defaultEnemyKey = "enemy_animal_cat_2";

	/// <summary>
	/// Set by gameOverNotification and cleared by continuePlaylist or a restart notification; while
	/// it is set, Update stops advancing timer.
	/// </summary>
	private bool gameOver;
	
	/// <summary>
	/// Seconds of play since resetCounters; missionDidEnd only runs mission-end analytics once this
	/// passes 10.
	/// </summary>
	public float timer;

	/// <summary>
	/// One-shot quest override consumed by pickMainQuest; it is set by name notifications or by the
	/// daily mission in questDidEnd.
	/// </summary>
	private string nextQuestName;

	private bool inBonusRound;

	/// <summary>
	/// Counts, per mission name, how many times endOfGameAnalytics ran while that mission was
	/// current.
	/// </summary>
	private Dictionary<string, int> EnemyKills = new Dictionary<string, int>();

	private GameObject spawnPointObject;
	

	void Update(){
		if(!gameOver){
			timer += Time.deltaTime;
		}

	}

	[HideInInspector]
	public string currentMissionTag = "000";

	private MissionDefinition currentMission;
	
	private Dictionary <string, WaveDefinition> waveMap = new Dictionary<string, WaveDefinition>();

	/// <summary>
	/// Looks up the scene object with FindObjectOfType only while the cache is null, and returns
	/// null (after logging) when the scene has none.
	/// </summary>
	public static PlaylistController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = FindObjectOfType(typeof(PlaylistController)) as PlaylistController;
				
				if (sharedInstance == null) {
					MDebug.LogError("Could not locate a PlaylistController object. You have to have exactly one PlaylistController in the scene.");
					return null;
				}
			}
			
			return sharedInstance;
		}
	}

	
	//SPAWNING ENEMIES
	
	
	
	public EnemyFleetTemplate spawnTemplateAtPoint(string templateKey, string pointKey){
		// Spawn map keys are matched in lower case, and an unknown key falls back to
		// defaultSpawnPoint, so "SplineSpawn_Left" with no entry resolves to
		// "splinespawn_rightdiag".
		string lowerPoint = pointKey.ToLower();
		if(!spawns.spawnMap.ContainsKey(lowerPoint)){
			lowerPoint = defaultSpawnPoint.ToLower();
		}
		EnemySpawnPoint spawnPoint = (EnemySpawnPoint)spawns.spawnMap[lowerPoint];
		GameObject templateObject = ObjectFactory.instance.pooledObject(templateKey);
		templateObject.transform.position = spawnPoint.transform.position;
		templateObject.transform.rotation = spawnPoint.transform.rotation;
		// Parenting with worldPositionStays true keeps the spawn point's position and rotation
		// that were just applied.
		templateObject.transform.SetParent(GameController.instance.enemyContainer, true); 

		EnemyFleetTemplate template = templateObject.GetComponent<EnemyFleetTemplate>();
		// The template records the point it came from.
		template.currentSpawnPoint = spawnPoint; 
		return template;
	}

	public EnemySpawnPoint enemySpawnPointWithKey(string pointKey){
		string lowerPoint = pointKey.ToLower();
		if(!spawns.spawnMap.ContainsKey(lowerPoint)){
			lowerPoint = defaultSpawnPoint.ToLower();
		}
		EnemySpawnPoint spawnPoint = (EnemySpawnPoint)spawns.spawnMap[lowerPoint];
		return spawnPoint;
	}
	
	//INITIALIZATION
	
	private List<MissionDefinition> listFromHolderList(List<MissionDefinitionHolder> holders){

		List<MissionDefinition> list = new List<MissionDefinition>();
		string lastMissionName = "none";
		for (int i = 0; i < holders.Count; i++) {
			if(holders[i]==null||holders[i].content==null) {
				MDebug.LogRed("NULL MISSION IN THE PLAYBOOK: (last mission was: "+lastMissionName+")");
				continue;
			}
			lastMissionName = holders[i].content.name;
			list.Add(holders[i].content);
		}

		return list;
	}

	public void clearLocalCaches(){
		currentQuest = null;
		waves.Clear();
		missions.Clear();
		quests.Clear();
		animalMissions.Clear();
		foodMissions.Clear();
		botMissions.Clear();
	}

	void loadWaveMap(){
		waveMap.Clear();
		for(int i=0;i<waves.Count;i++){
			// Keys are lower-cased names; a later wave with the same name overwrites an earlier
			// one in the map but both stay in the list.
			waveMap[waves[i].name.ToLower()] = waves[i];
		}
	}

	public void loadLocalCaches(){
		// Clearing first means calling this again rebuilds the lists instead of appending
		// duplicates.
		clearLocalCaches();
		
		string lastWaveName = "none";
		for (int i = 0; i < thePlaybook.waveHolders.Count; i++) {
			if(thePlaybook.waveHolders[i]==null|| thePlaybook.waveHolders[i].content == null) {
				MDebug.LogRed("NULL WAVE IN THE PLAYBOOK: (last wave was: "+lastWaveName+")");
				continue;
			}
			lastWaveName = thePlaybook.waveHolders[i].content.name;
			waves.Add(thePlaybook.waveHolders[i].content);
		}
		loadWaveMap();


 		// Shared missions go into all four lists, and the themed lists then get their own extras;
 		// for example 5 shared and 2 food missions give missions 5 entries and foodMissions 7.
 		List<MissionDefinition> defs = new List<MissionDefinition>();
		defs.AddRange(listFromHolderList(thePlaybook.missionHolders));
		missions.AddRange(defs);
		foodMissions.AddRange(defs);
		animalMissions.AddRange(defs);
		botMissions.AddRange(defs);
 

		foodMissions.AddRange(listFromHolderList(thePlaybook.foodMissions));
		animalMissions.AddRange(listFromHolderList(thePlaybook.animalMissions));
		botMissions.AddRange(listFromHolderList(thePlaybook.robotMissions));

		
		lastWaveName = "none";
		for (int i = 0; i < thePlaybook.questHolders.Count; i++) {
			if(thePlaybook.questHolders[i]==null|| thePlaybook.questHolders[i].content == null) {
				MDebug.LogRed("NULL QUEST IN THE PLAYBOOK: (last quest was: "+lastWaveName+")");
				continue;
			}
			quests.Add(thePlaybook.questHolders[i].content);
		}
	}


	public void bootstrap(){
		loadLocalCaches();

		// The four observers tie external notifications to game over, quest start, queued quest
		// name and restart.
		NotificationServer.instance.addObserver(this.gameObject, "GameOverNotification", gameOverNotification);
		NotificationServer.instance.addObserver(this.gameObject, "StartNewQuestNotification", startNewQuest);
		NotificationServer.instance.addObserver(this.gameObject, "StartNewQuestByNameNotification", startNewQuestByName);
		NotificationServer.instance.addObserver(this.gameObject, "PlaylistShouldRestartNotification", playlistShouldRestartNotification);

		registerCommands();
		
		// Spawn lookups depend on this, so spawning before bootstrap has run cannot work.
		spawns = FindObjectOfType<SpawnController>();
	}
	

	/// <summary>
	/// Shared by questDidEnd and gameOverNotification so a bonus round ends on either path.
	/// </summary>
	void bonusRoundEnd(){
		inBonusRound = false;
		currentMissionTag = "000";
	}

	
	public void bootstrapDidComplete(){
	
	}

	public void refreshPlaylist(Command theCommand){
	}

	public void rebuildPlaylist(){
	}

	public void startNewQuest(object note){
		// The note is ignored; startMainPlaylist resets the counters and picks the quest itself.
		startMainPlaylist(null);
	}

	public void startNewQuestByName(object note){
		// A note that is not a string leaves nextQuestName null, so the next pick comes from the
		// loot table.
		nextQuestName = note as string;
		MDebug.Log("Next Quest Has Been Set to "+note);
	}
	
	void stopAllDroppers(){
		autoDropper.stopDropping();
		collectableDropper.stopDropping();
	}
	
	void restartDroppers(){
		autoDropper.restart();
		collectableDropper.restart();
	}


	public void gameOverNotification(object note){
		gameOver = true;
		// This stops the quest progress coroutine; continuePlaylist starts it again through
		// continueQuestProgress.
		StopAllCoroutines();
		if(inBonusRound){
			bonusRoundEnd();
		}
		currentMission.missionFailed();
		// The droppers are separate components, so StopAllCoroutines here does not halt them.
		stopAllDroppers();
		MDebug.LogGreen("[PLAYLIST] gameover!" + GameState.ToString());
	}

	public void endOfGameAnalytics(){

		// Uses the current mission name, which is an empty string when there is no mission.
		if(!EnemyKills.ContainsKey(MissionName)){
			EnemyKills[MissionName] = 0;
		}

		EnemyKills[MissionName] ++;

		if(EnemyKills[MissionName]==3){
		}
		if(EnemyKills[MissionName]==5){
		}
		if(EnemyKills[MissionName]==10){
		}
		if(EconomyController.playerScore()<=400){
			if(EnemyKills[MissionName]==3){
			}
			if(EnemyKills[MissionName]==5){
			}
			if(EnemyKills[MissionName]==10){
			}
		}
		if(EconomyController.playerScore()>400 & EconomyController.playerScore()<=1000){
			if(EnemyKills[MissionName]==3){
			}
			if(EnemyKills[MissionName]==5){
			}
			if(EnemyKills[MissionName]==10){
			}
		}
		if(EconomyController.playerScore()>1000){
			if(EnemyKills [MissionName]==3){
			}
			if(EnemyKills [MissionName]==5){
			}
			if(EnemyKills [MissionName]==10){
			}
		}
		// Runs after the kill counter update, whatever the score band.
		endOfGameBoostBreakdown();
		endOfGameScoreBreakdown();
	}

	void endOfGameBoostBreakdown(){
	}

	void endOfGameScoreBreakdown(){

	}
	
	public void startCollectableAutoDropper(float interval, float randomExtent){
		collectableDropper.startDropping(interval, randomExtent);
	}
	
	public void startPowerupAutoDropper(float interval, float randomExtent){
		autoDropper.startDropping(interval, randomExtent);
	}
	
	public void playlistShouldRestartNotification(object note){
		gameOver = false;
	}

	/// <summary>
	/// Resumes after a game over: the droppers restart only if they were active, then the mission
	/// and the progress coroutine resume.
	/// </summary>
	public void continuePlaylist(){
		gameOver = false;

		MDebug.LogGreen("[PLAYLIST] continue! " + currentMission);

		restartDroppers();
		continueMission();
		continueQuestProgress();
		
		
	}

	/// <summary>
	/// With a current mission it resumes that mission with missionDidEnd as its callback; otherwise
	/// it asks the quest for the next mission and, if there is none, ends the quest.
	/// </summary>
	void continueMission(){
		if(currentMission == null){
			MDebug.LogGreen("[PLAYLIST] CURRENT MISSION IS NULL ON CONTUNE!");
			if(EnvironmentController.boolForKey("developmentBuild")){
				DebugStatusController.pushConsoleLine("[PLAYLIST] NULL MISSION ON CONTINUE");
			}
			currentMission = currentQuest.nextMission(this);
			if(currentMission == null){
				MDebug.LogGreen("[PLAYLIST] CURRENT MISSION IS STILL NULL ON CONTUNE! Starting next quest");
				if(EnvironmentController.boolForKey("developmentBuild")){
					DebugStatusController.pushConsoleLine("[PLAYLIST] START NEXT QUEST");
				}
				questDidEnd();
				return;
			}
			MDebug.LogGreen("[PLAYLIST] Starting next mission");
			if(EnvironmentController.boolForKey("developmentBuild")){
				DebugStatusController.pushConsoleLine("[PLAYLIST] START NEXT MISSION");
			}
			playMission(currentMission);
			return;
		}
		MDebug.LogGreen("current mission: [" + missionCount +"] "+currentMission.name);
		currentMission.continueMission(this,missionDidEnd);
	}
	
	void resetCounters(){
		// Loot configs are reloaded before the counters are cleared.
		CommandDispatch.run("loadLootConfigs");

		MDebug.Log("Resetting counters...");
		this.missionCount = 0;
		this.questCount = 0;
		this.waveCount = 0;
		// Clearing the active flags means restartDroppers does nothing until startDropping is
		// called again.
		this.autoDropper.autodropperIsActive = false;
		if(this.collectableDropper != null){
			this.collectableDropper.autodropperIsActive = false;
		}
		this.timer = 0;	
		this.questProgress = 0;
	}
	
	/// <summary>
	/// The questname argument is not read; the quest comes from pickMainQuest.
	/// </summary>
	public void startMainPlaylist(string questname = null){

		resetCounters();

		int difficultyQuestCount = DifficultyController.instance.startQuest();

		// resetCounters has just set questCount to 0, so this takes the difficulty controller's
		// count, for example 3.
		questCount = Mathf.Max(questCount,difficultyQuestCount);

		DailyMission dailyMission = SingletonMono<DailyMissionController>.instance.currentDailyMission;
		if(dailyMission!=null){
			for(int i=0;i<dailyMission.modifiers.Count;i++){
				GameModifier modifier = dailyMission.modifiers[i];
				// Each modifier's initial quest count is shifted by the difficulty count minus one
				// and the larger value is kept; with 3 from the difficulty controller and a
				// modifier value of 2, questCount becomes max(3, 4) = 4.
				int addFactor = difficultyQuestCount - 1;
				questCount = Mathf.Max(questCount,modifier.difficultyInitialQuestCount + addFactor);
				missionCount = Mathf.Max(missionCount,modifier.difficultyInitialMissionCount);
				waveCount = Mathf.Max(waveCount,modifier.difficultyInitialWaveCount);
			}
		}
		
		QuestDefinitionHolder theQuest = pickMainQuest();
		startQuest(theQuest.content);
	}
	
	/// <summary>
	/// Chooses nextQuestName once and clears it, or else a drop from the main_quest_table loot
	/// table. It matches the key against holder names case-insensitively and falls back to
	/// mainQuest when nothing matches.
	/// </summary>
	public QuestDefinitionHolder pickMainQuest(){

		string dropKey = null;
		if(nextQuestName == null){
			dropKey = LootDropTableController.instance.dropLoot("main_quest_table");
		} else {
			dropKey = nextQuestName;
			nextQuestName = null;
		}
		for (int i = 0; i < thePlaybook.questHolders.Count; i++) {
			if(thePlaybook.questHolders[i]==null|| thePlaybook.questHolders[i].content == null) {
				MDebug.LogRed("NULL QUEST IN THE PLAYBOOK");
				continue;
			}
			MDebug.Log("Checking quest: "+ thePlaybook.questHolders[i].name);
			// Compares the holder's name, not its content's name.
			if(thePlaybook.questHolders[i].name.ToLower() == dropKey.ToLower()){
				return thePlaybook.questHolders[i];
			}		
		}

		MDebug.LogRed("The Quest of name "+dropKey+" CANNOT BE FOUND");
		return mainQuest;
	}
	
	public void startTutorial(){
		resetCounters();
		startQuest(tutorialQuest.content);

		// Observer is registered after the tutorial quest has started.
		NotificationServer.instance.addObserver(this.gameObject, "TutorialDidCompleteNotification", endTutorial);

	}

	void endTutorial(){
	}
	
	public void startQuest(QuestDefinition theQuest){
		currentQuest = theQuest;
		// restart comes before nextMission so the quest hands out its first mission again.
		currentQuest.restart();
		
		MissionDefinition mission = currentQuest.nextMission(this);
		playMission(mission);
		// Progress tracking starts over for every quest started this way.
		restartQuestProgress();
	}
	
	public void startBonusRound(){	
		MDebug.Log("[PLAYLIST] bonus round started!");

		resetCounters();
		// Flag is set after resetCounters so questDidEnd or game over can clear it through
		// bonusRoundEnd.
		inBonusRound = true;
		startQuest(bonusQuestHolder.content);
	}
	
	public MissionDefinition startMission(){
		return missionWithTags("start", currentMissionTag, null);
	}

	/// <summary>
	/// Null tags are skipped, so ("start", "000", null) searches for two tags.
	/// </summary>
	public MissionDefinition missionWithTags(string tag1, string tag2, string tag3){
		List<string> tags = new List<string>();
		if(tag1!=null){
			tags.Add(tag1);
		}
		if(tag2!=null){
			tags.Add(tag2);
		}
		if(tag3!=null){
			tags.Add(tag3);
		}
		return missionWithTags(tags);
	}
	
	/// <summary>
	/// Searches only the shared missions list, not the themed lists, and picks one match through
	/// DeterministicController so the choice follows the game's seeded randomness.
	/// </summary>
	public MissionDefinition missionWithTags(List<string> tags){
		List<MissionDefinition> missionList = new List<MissionDefinition>();

		for(int i=0;i<missions.Count;i++){
			if(missions[i].matchesTags(tags)){
				missionList.Add(missions[i]);
			}
		}
		if(missionList.Count == 0){
			MDebug.Log("CANNOT FIND MISSION WITH TAGS: "+Ellavex.SystemHelper.listToString(tags));
			// With no match the first shared mission is returned, so this assumes missions has at
			// least one entry.
			return missions[0];
		}
		
		return missionList[DeterministicController.instance.range(0, missionList.Count)];
	}

	public string MissionName {
		get { 
			if(currentMission==null){
				return string.Empty;
			} 
			return currentMission.name;
		}
	}

	/// <summary>
	/// Smoothed 0-to-1 value posted by updateQuestProgress.
	/// </summary>
	public float questProgress;
	
	float lastPercent = 0;
	float thisPercent = 0;
	float check = 0;
	/// <summary>
	/// Clears the smoothing state so a new quest starts from zero before the coroutine begins.
	/// </summary>
	public void restartQuestProgress(){
		lastPercent =0;
		thisPercent=0;
		check = 0;
		questProgress = 0;
		StartCoroutine(updateQuestProgress());
	}
	
	public void continueQuestProgress(){
		StartCoroutine(updateQuestProgress());
	}
	
	/// <summary>
	/// Every 0.1 seconds it reads the quest's completion. When completion drops (a new quest), the
	/// tracked values reset. When it rises by more than 0.01, questProgress snaps to the previous
	/// level and then creeps up 0.002 per tick, capped at the new level. For example, going from
	/// 0.2 to 0.25 takes about 25 ticks, or 2.5 seconds. The value is posted before each step, and
	/// completion above 0.99 posts 1.
	/// </summary>
	public IEnumerator updateQuestProgress(){
		while(true){
			yield return new WaitForSeconds(0.1f);
			if(currentQuest==null){
				continue;
			}
			check = currentQuest.completionPercent();
			if(check<lastPercent){
				lastPercent = 0;
				thisPercent = 0;
			}
			
			if((check-thisPercent) > 0.01f){
				lastPercent = thisPercent;
				thisPercent = check;
				questProgress = lastPercent;
			}
			
			if(check > 0.99f){
				questProgress = 1f;
			}
			NotificationServer.instance.postNotification("QuestProgressDidUpdateNotification",questProgress);
			questProgress += 0.002f;
			if(questProgress > thisPercent){
				questProgress = thisPercent;
			}
		}
	}
	
	/// <summary>
	/// A null mission asks the quest for the next one and plays it, or ends the quest when the
	/// quest has none left; otherwise the mission runs with missionDidEnd as its completion
	/// callback.
	/// </summary>
	private void playMission(MissionDefinition mission){
		currentMission = mission;

		if(currentMission == null){
			MDebug.LogGreen("[PLAYLIST] CURRENT MISSION IS NULL ON CONTUNE!");
			if(EnvironmentController.boolForKey("developmentBuild")){
				DebugStatusController.pushConsoleLine("[PLAYLIST] NULL MISSION ON PLAY");
			}
			currentMission = currentQuest.nextMission(this);
			if(currentMission == null){
				MDebug.LogGreen("[PLAYLIST] CURRENT MISSION IS STILL NULL ON PLAY! Starting next quest");
				if(EnvironmentController.boolForKey("developmentBuild")){
					DebugStatusController.pushConsoleLine("[PLAYLIST] START NEXT QUEST");
				}
				questDidEnd();
				return;
			}
			MDebug.LogGreen("[PLAYLIST] Starting next mission");
			if(EnvironmentController.boolForKey("developmentBuild")){
				DebugStatusController.pushConsoleLine("[PLAYLIST] START NEXT MISSION");
			}
			playMission(currentMission);
			return;
		}

		MDebug.Log("current mission: [" + missionCount +"] "+mission.name);
		if(EnvironmentController.boolForKey("developmentBuild")){
			DebugStatusController.pushConsoleMisc("[MISSION] Start: [" + missionCount +"] "+mission.name);
		}
		// The daily mission controller is told the name of each mission that starts.
		SingletonMono<DailyMissionController>.instance.LogNewMissionName(currentMission.name);
		currentMission.playMission(this,missionDidEnd);

	}

	private void missionEndAnalytics(){

	}
	
	/// <summary>
	/// Callback handed to every mission. It counts the mission, advances the daily mission's random
	/// generators, then plays the quest's next mission or ends the quest when nextMission returns
	/// null.
	/// </summary>
	public void missionDidEnd(){
		currentMission.missionCompleted();
		missionCount++;

		SingletonMono<DailyMissionController>.instance.SetPRNGsForNextMission();

		MDebug.Log("Mission did end: "+currentMission.name);

		if(instance.timer > 10f){
			missionEndAnalytics();
		}

		MissionDefinition mission = currentQuest.nextMission(this);
		if(mission == null){
			questDidEnd();
			return;
		}
		playMission(mission);
	}
	
	/// <summary>
	/// The raw count is scaled by masterDifficulty, and wave counts are also scaled by the wave
	/// increment; for example waveCount 4, an increment of 0.5 and masterDifficulty 1 give 2.
	/// </summary>
	public float difficultyForCountType(DifficultyCountType countType){

		float countValue = valueForCountType(countType);
		if(countType == DifficultyCountType.waveCount){
			countValue *= DifficultyController.instance.waveIncrement();
		}
		return countValue  * masterDifficulty; 
	}

	public int valueForCountType(DifficultyCountType countType){
		if(countType == DifficultyCountType.missionCount){
			return missionCount;
		}
			
		if(countType == DifficultyCountType.questCount){
			return questCount;
		}
		
		if(countType == DifficultyCountType.waveCount){
			return waveCount;
		}

		if(countType == DifficultyCountType.enemyCount){
			return EnemyInfoController.instance.totalEnemyKilledCount;
		}
		// Any other count type falls back to missionCount.
		return missionCount;
	}

	public void dumpCountsToConsole(){
		MDebug.Log(GameState.ToString());
	}
	


	
	/// <summary>
	/// Increments questCount but does not call resetCounters, so the counters and difficulty keep
	/// growing across quests in one run.
	/// </summary>
	public void questDidEnd(){
		questCount++;

		MDebug.Log("Quest did end: "+currentQuest.name);
		
		NotificationServer.instance.postNotification("QuestDidEnd");
		NotificationServer.instance.postNotification("QuestCompleted");

		dumpCountsToConsole();

		if(inBonusRound){
			bonusRoundEnd();
		} 

		// An active daily mission forces its own quest name, which pickMainQuest then consumes.
		if(SingletonMono<DailyMissionController>.instance.currentDailyMission!=null){
			nextQuestName = SingletonMono<DailyMissionController>.instance.currentDailyMission.quest;
		}
		
		if(nextQuestName!=null){
			currentQuest = pickMainQuest().content;
		} else {
			currentQuest = mainQuest.content;
		}
		
		// Unlike startQuest, progress tracking is not restarted here; the running coroutine resets
		// itself when completion drops.
		currentQuest.restart();
		
		MissionDefinition mission = currentQuest.nextMission(this);
		playMission(mission);
	}
	
	/// <summary>
	/// Falls back to a linear scan so waves missing from the map are still found.
	/// </summary>
	public WaveDefinition waveWithName(string waveName){

		WaveDefinition def = null;
		string lower = waveName.ToLower();
		if(waveMap.TryGetValue(lower, out def)){
			return def;
		}
		for(int i=0;i<waves.Count;i++){
			if(waves[i].name.ToLower() == lower){
				return waves[i];
			}	
		}
		return null;
	}

	public List<MissionDefinition> missionsForCurrentQuest(){
		// Themes other than animals, bots and food use the shared list.
		if(currentQuest.currentTheme == QuestTheme.animals){
			return animalMissions;
		} else if(currentQuest.currentTheme == QuestTheme.bots){
			return botMissions;
		} else if(currentQuest.currentTheme == QuestTheme.food){
			return foodMissions;
		} 
		return missions;
	}


	public MissionDefinition missionWithName(string missionName){
		return missionWithName(missionName,true);
	}

	/// <summary>
	/// Matches names case-insensitively, looking in the theme list for the current quest by default
	/// or in the shared list, and returns null when nothing matches.
	/// </summary>
	public MissionDefinition missionWithName(string missionName, bool currentQuestOnly){

		List<MissionDefinition> missionSet = missions;
		if(currentQuestOnly){
			missionSet = missionsForCurrentQuest();
		}
		for(int i=0;i<missionSet.Count;i++){
			if(missionSet[i].name.ToLower() == missionName.ToLower()){
				return missionSet[i];
			}	
		}
		MDebug.Log("CANNOT FIND: "+missionName+" RETURNING DEFAULT START MISSION");
		return null;
	}
	
	public WaveDefinition anyWave(){
		// Picks through DeterministicController, so the choice follows the seeded randomness.
		return ((WaveDefinition)waves[DeterministicController.instance.range(0,waves.Count)]);
	}
	
	public List<WaveDefinition> allWaves(){
		return waves;
	}

	/// <summary>
	/// Replaces a wave with the same case-insensitive name, moving it to the end of the list, and
	/// always updates the map.
	/// </summary>
	public void addWave(WaveDefinition wave){
		waveMap[wave.name.ToLower()] = wave;
		for(int i=0;i<waves.Count;i++){
			if(waves[i].name.ToLower() == wave.name.ToLower()){
				waves.RemoveAt(i);
				waves.Add(wave);
				return;
			}	
		}
		waves.Add(wave);
	}

	/// <summary>
	/// Only updates the shared missions list; the themed lists keep their copies from
	/// loadLocalCaches.
	/// </summary>
	public void addMission(MissionDefinition mission){
		for(int i=0;i<missions.Count;i++){
			if(missions[i].name.ToLower() == mission.name.ToLower()){
				missions.RemoveAt(i);
				missions.Add(mission);
				return;
			}	
		}
		missions.Add(mission);
	}

	public void registerCommands(){

	}

	[HideInInspector]
	public List<string> validationErrors;

	public void addValidationError(QuestDefinition quest, string error){
		addValidationError(quest,null, null,error);
	}

	public void addValidationError(QuestDefinition quest, MissionDefinition mission, string error){
		addValidationError(quest,mission, null,error);
	}

	/// <summary>
	/// Builds "[Quest: q] (Chunk: m) (Wave: w) error", leaving out the parts that are null, and
	/// skips a message that is already stored. The quest must not be null because its name is
	/// always read.
	/// </summary>
	public void addValidationError(QuestDefinition quest, MissionDefinition mission, WaveDefinition wave, string error){

		StringBuilder builder = new StringBuilder();
		builder.AppendFormat("[Quest: {0}] ",quest.name);
		if(mission!=null){
			builder.AppendFormat("(Chunk: {0}) ", mission.name);
		}
		if(wave!=null){
			builder.AppendFormat("(Wave: {0}) ", wave.name);
		}
		builder.Append(error);
		string message = builder.ToString();

		if(validationErrors.Contains(message)){
			return;
		}
		validationErrors.Add(message);
	}

	public void dumpValidationErrorsToConsole(){
		for(int i=0;i<validationErrors.Count;i++){
			MDebug.Log(validationErrors[i]);
		}
	}


	/// <summary>
	/// Must run before prefabNameIsValid, which uses the ObjectFactory found here.
	/// </summary>
	public void prepareForValidation(){
		loadLocalCaches();
		validationErrors.Clear();
		objectsForValidation = FindObjectOfType<ObjectFactory>();
		objectsForValidation.cacheValidationList();
	}


	private ObjectFactory objectsForValidation;

	public bool prefabNameIsValid(string theName){
		return objectsForValidation.prefabNameIsValid(theName);
	}


	/// <summary>
	/// Reads the Playbook directly instead of the cached lists, so shared missions appear once, and
	/// writes one line per wave group as the mission name, a tab and the group's dump.
	/// </summary>
	public string dumpAllWaveGroups(){
		List<MissionDefinition> missions = new List<MissionDefinition>();

		missions.AddRange(listFromHolderList(thePlaybook.missionHolders));
		missions.AddRange(listFromHolderList(thePlaybook.foodMissions));
		missions.AddRange(listFromHolderList(thePlaybook.animalMissions));
		missions.AddRange(listFromHolderList(thePlaybook.robotMissions));

		StringBuilder builder = new StringBuilder();
		string newline = "\n";
		string tab = "\t";
		for(int i=0;i<missions.Count;i++){
			for(int j=0;j<missions[i].waveGroups.Count;j++){
				builder.Append(missions[i].name);
				builder.Append(tab);
				builder.Append(missions[i].waveGroups[j].dumpToString());
				builder.Append(newline);
			}
		}

		return builder.ToString();
	}


	public string dumpAllWaves(){


		StringBuilder builder = new StringBuilder();
		string newline = "\n";
		for(int i=0;i<waves.Count;i++){

				builder.Append(waves[i].dumpToString());
				builder.Append(newline);
			
		}
		
		return builder.ToString();
	}


}
