/*
 * Holds one group of tiered achievements. It parses the group's definition from config commands,
 * keeps per-level progress in a string-keyed dictionary saved as JSON through EconomyController,
 * and turns game notifications into progress. The constructor builds the levels from one command,
 * and DefineLevel may then refine each level. Initialize must run after both, because it loads the
 * saved progress that every accessor reads and subscribes observers on AchievementController's
 * object. Observers call IncrementProgress (adds to the current level) or SetProgressIfHigher
 * (absolute totals); both end in SetProgress, which unlocks levels, reports to the platform, posts
 * ACHIEVEMENT_UNLOCKED_NOTIFICATION and saves.
 */
using UnityEngine;
using System.Collections.Generic;

using Ellavex;

public class AchievementGroup {

	/// <summary>
	/// Posted with an AchievementDisplayData naming this group and the level just unlocked.
	/// </summary>
	public const string ACHIEVEMENT_UNLOCKED_NOTIFICATION = "AchievementUnlockedNotification";

	/// <summary>
	/// Prefixes for the per-level keys in progressStore; the level number is appended, so level 2
	/// uses "progress2", "unlocked2" and "gotTicket2".
	/// </summary>
	const string progressKey = "progress";
	const string unlockedKey = "unlocked";
	const string gotTicketKey = "gotTicket";

	static bool debug = false;

	public string id;
	public string descriptionKey;
	public string scoreID;
	public string steamStatID;
	public Sprite icon;

	public AchievementScoringType scoringType;

	/// <summary>
	/// One entry per tier: index level-1 holds level N, and every level number passed around in
	/// this class is 1-based.
	/// </summary>
	public List<AchievementLevel> levels = new List<AchievementLevel>();
	public bool singleGameScore, resetProgressEachLevel, countUniqueOnly, countInDailyMissions, saveWithAllProgress;

	/// <summary>
	/// Holds an int under progressKey+N and bools under unlockedKey+N and gotTicketKey+N for each
	/// level N. It stays null until LoadProgress runs from Initialize, and the accessors cast
	/// without checking, so they need Initialize to have run first.
	/// </summary>
	Dictionary<string, object> progressStore;


	/// <summary>
	/// Reads a positional command: [1] id, [2] description key, [3] icon name, [4] scoring type,
	/// [5] score ID, [6] comma-separated required scores, [7]–[11] flags, [13] Steam stat ID and an
	/// optional [14] difficulty list. Index 12 is not read.
	/// </summary>
	public AchievementGroup( Command theCommand ) {

		if( debug ) MDebug.Log( "[ACHIEVEMENTS] parsing group: " + theCommand.joinedArgs(1) );

		id = theCommand[1];
		descriptionKey = theCommand[2];

		if( !string.IsNullOrEmpty( theCommand[3] ) && theCommand[3] != "--" ) {
			// Icon names are compared case-insensitively and the loop does not stop on a match, so
			// if two sprites match, the last one wins.
			for( int i=0; i<AchievementController.instance.allIcons.Count; i++ ) {
				Sprite s = AchievementController.instance.allIcons[i];
				if( s.name.ToLower() == theCommand[3].ToLower() ) {
					icon = s;
				}
			}
		}

		scoringType = theCommand[4].parseEnum<AchievementScoringType>();
		scoreID = theCommand[5].ToLower();
		// A "--" placeholder means no score ID; an empty scoreID later makes IDMatches accept any
		// item and the objective filter accept any goal.
		if( scoreID == "--" ) scoreID = string.Empty;

		// Each entry becomes one level. "5, 10, 25" gives three levels needing 5, 10 and 25, with
		// store IDs id_1, id_2 and id_3. Their platform flags are true, false, true, because even
		// indexes are marked on-platform; DefineLevel can override both.
		string[] reqScores = theCommand[6].Split(',');
		for( int i=0; i<reqScores.Length; i++ ) {
			levels.Add( new AchievementLevel() {
				requiredScore = int.Parse( reqScores[i].Trim() ),
				isOnPlatform = (i % 2 == 0),
				storeID = id + "_" + (i+1)
			});
		}

		singleGameScore = theCommand[7].parseBool();
		resetProgressEachLevel = theCommand[8].parseBool();
		countUniqueOnly = theCommand[9].parseBool();
		countInDailyMissions = theCommand[10].parseBool();
		saveWithAllProgress = theCommand[11].parseBool();

		steamStatID = theCommand[13];

		// Without a difficulty column the list stays empty, and OnCorrectDifficultySetting lets
		// every increment through.
		if( theCommand[14] == null ) return;

		string[] reqDifficulties = theCommand[14].Split(',');
		for( int i=0; i<reqDifficulties.Length; i++ ) {
			DifficultyLevel difficulty = DifficultyController.instance.getDifficultyFromString( reqDifficulties[i].Trim() );
			MDebug.LogCarnation( "Dana: Difficulty level is " + difficulty.ToString() );
			// difficultyLevelsRequired is declared near the end of the class, but its initializer
			// runs before this constructor body, so the list already exists here.
			difficultyLevelsRequired.Add( difficulty );
		}
	}


	/// <summary>
	/// Cached lazily. Unity's overloaded bool test treats a destroyed PlayerController as false, so
	/// the scene is searched again once the old one is gone.
	/// </summary>
	static PlayerController _player = null;
	static PlayerController player { get {
		if( !_player ) _player = GameObject.FindObjectOfType<PlayerController>();
		return _player;
	} }


	public int currentLevel { get {
		// Returns the first level not yet unlocked, capped at levels.Count. With three levels and
		// levels 1 and 2 unlocked it returns 3. It still returns 3 once all are unlocked, which is
		// why SetProgress checks allLevelsComplete first.
		int level = 1;
		while( levels.Count > level && LevelUnlocked(level) ) level ++;
		return level;
	} }


	public bool allLevelsComplete { get {

		// With no levels the loop never runs and the group counts as complete.
		for( int level = 1; level <= levels.Count; level ++ ) {

			if( !LevelUnlocked(level) ) return false;
		}

		return true;
	} }


	/// <summary>
	/// Refines a level the constructor created; the level must already exist in levels or the index
	/// throws.
	/// </summary>
	public void DefineLevel( Command theCommand ) {

		if( debug ) MDebug.Log( "[ACHIEVEMENTS] parsing level: " + theCommand.joinedArgs(1) );

		int level = 1;
		// Only the last character of the name is parsed, so "group_3" maps to level 3, and a name
		// ending in a non-digit falls back to level 1.
		string lvlStr = theCommand[1].Substring( theCommand[1].Length-1, 1 );
		if( !int.TryParse( lvlStr, out level ) ) level = 1;

		levels[level-1].isOnPlatform = theCommand[2].parseBool();
		// The level name becomes the store ID unless [4] gives one. [3] holds an optional Google
		// Play ID, which Initialize registers as a mapping.
		levels[level-1].storeID = theCommand[1];

		if( !string.IsNullOrEmpty(theCommand[4]) && theCommand[4] != "--" ) {
			levels[level-1].storeID = theCommand[4];
		}

		if( !string.IsNullOrEmpty(theCommand[3]) && theCommand[3] != "--" ) {
			levels[level-1].googlePlayAchievementID = theCommand[3];
		}
	}


	public string LocalizedName( int level = 1 ) {
		string fmt = LocalizationController.stringForKey(id);
		if( fmt == null ) return id + "[" + level + "]";
		int val = levels[level-1].requiredScore;
		// Escort scores are counted in seconds but shown in minutes, so a required 300 displays as
		// 5.
		if( scoreID.ToLower() == "escortseconds" ) {
			val = val / 60;
		}
		return fmt.Replace("<1>", val.ToString());
	}


	public string LocalizedDescription( int level = 1 ) {
		string fmt = LocalizationController.stringForKey(descriptionKey);
		if( fmt == null ) return id + "desc [" + level + "]";

		int val = levels[level-1].requiredScore;
		if( scoreID.ToLower() == "escortseconds" ) {
			val = val / 60;
		}
		string result = fmt.Replace("<1>", val.ToString());

		// Uses the displayed value, so an escort level of 60 seconds shows as 1 and is also made
		// singular.
		if( val == 1 ) {
			result = result.Replace( "bosses", "boss" );
		}

		return result;
	}


	public string StoreIDForLevel( int level = 1 ) {
		// Falls back only when the store ID is empty: a single-level group uses its bare id,
		// otherwise the result is id_N, e.g. "kills_2".
		if( string.IsNullOrEmpty(levels[level-1].storeID) ) {
			// See if there's only one level
			if( levels.Count == 1 ) {
				return id;
			} else {
				return id + "_" + level;
			}
		} else {
			return levels[level-1].storeID;
		}
	}


	public int ProgressForLevel( int level = 1 ) {
		return (int)( progressStore[progressKey+level] );
	}


	public void ResetCurrentLevelProgress() {
		// Called on each new game for single-game groups. Only the current level's count is
		// cleared and unlocked levels stay unlocked; the save skips the cloud.
		progressStore[progressKey+currentLevel] = 0;
		SaveProgress( false, true );
	}


	/// <summary>
	/// Clears progress, unlock flags and ticket flags for every level, then saves without a cloud
	/// save.
	/// </summary>
	public void ResetToZero() {
		for( int level = 1; level <= levels.Count; level ++ ) {
			progressStore[progressKey+level] = 0;
			progressStore[unlockedKey+level] = false;
			progressStore[gotTicketKey+level] = false;
		}
		SaveProgress( false, false );
	}


	public bool LevelUnlocked( int level ) {
		return (bool)(progressStore[unlockedKey+level]);
	}


	public bool GotTicketForLevel( int level = 1 ) {
		return (bool)(progressStore[gotTicketKey+level]);
	}


	public void GrantTicketForLevel( int level = 1 ) {

		// Prevents giving the same level's reward twice. The flag is saved, so this also holds
		// across sessions.
		if( GotTicketForLevel(level) ) {
			MDebug.LogError( "[ACHIEVEMENTS] Tried to grant achievement reward for '" + this.id + "' level " + level + " but it has already been granted!" );
			return;
		}

		EconomyController.incrementGoldenTickets( 1, "achievementReward", false );
		// Groups scored on GoldenTicketsCollected observe this notification, so granting a reward
		// can advance another achievement.
		NotificationServer.instance.postNotification( "IncrementGoldenTicketAchievemnt", 1 );
		progressStore[gotTicketKey+level] = true;
		// Uses a cloud save, unlike partial progress updates, which save without one.
		SaveProgress( true );
	}


	/// <summary>
	/// Changes only the in-memory flags; they are written out at the next SaveProgress.
	/// </summary>
	public void ResetGotTicketRewards() {
		for( int level = 1; level <= levels.Count; level ++ ) {
			progressStore[gotTicketKey+level] = false;
		}
	}


	/// <summary>
	/// Adds to the current level's stored count. The difficulty requirement is checked only here,
	/// not in SetProgressIfHigher.
	/// </summary>
	public void IncrementProgress( int amount = 1 ) {

		// No progress unless a required difficulty setting is active
		if( !OnCorrectDifficultySetting() ) {
			if( debug ) MDebug.Log( "[ACHIEVEMENT] " + id + " is not being incremented due to not being required difficulty level " );
			return;
		}

		if( debug ) MDebug.Log( "[ACHIEVEMENT] " + id + " incrementing level " + currentLevel + " by " + amount );

		SetProgress( ProgressForLevel( currentLevel ) + amount );
	}


	/// <summary>
	/// For absolute totals such as a days-in-a-row streak or unlocked pilots. The value replaces
	/// the current level's progress only when it is larger, so reporting the same total again
	/// changes nothing.
	/// </summary>
	public void SetProgressIfHigher( int progress ) {

		if( debug ) MDebug.Log( "[ACHIEVEMENT] " + id + " setting level " + currentLevel + " with min " + progress );

		if( progress > ProgressForLevel( currentLevel ) ) {
			SetProgress( progress );
		}
	}


	/// <summary>
	/// Every progress change ends here. Progress is ignored until golden tickets are unlocked,
	/// during a daily mission unless countInDailyMissions is set, and once all levels are complete.
	/// </summary>
	void SetProgress( int progress ) {

		if( !EconomyController.goldenTicketsUnlocked ) return;

		// if there's an active daily mission, don't count this for an achievement unless it's specified
		if( DailyMissionController.instance.currentDailyMission != null && !countInDailyMissions ) {
			return;
		}

		if( allLevelsComplete ) {
			return;
		}

		int level = currentLevel;
		int requiredScore = levels[level-1].requiredScore;
		string levStoreID = StoreIDForLevel(level);

		// Stored progress is capped at the required score, and the level is marked unlocked first,
		// so currentLevel has already advanced when the recursive call below runs.
		if( progress >= requiredScore ) {

			// Achievement has been earned!
			progressStore[progressKey+level] = requiredScore;
			progressStore[unlockedKey+level] = true;

			// Only on-platform levels are reported to the platform, but the unlock notification is
			// posted for every level.
			if( levels[level-1].isOnPlatform ) {
				// Achievement complete! Report to platform server
				AchievementController.instance.unlockAchievement( levStoreID, false );
			}

			NotificationServer.instance.postNotification(ACHIEVEMENT_UNLOCKED_NOTIFICATION,
				new AchievementDisplayData() { group = this, level = level }
			);

			// Carries the surplus into the next level. Take levels of 5 and 10 and progress 12.
			// With resetProgressEachLevel, level 1 unlocks and 7 is stored as level 2's progress;
			// without it, 12 is passed on and level 2 unlocks too. Nested calls save before this
			// call's cloud save.
			if( level < levels.Count ) {
				// There's another level, so reset progress and carry over any overflow progress
				if( resetProgressEachLevel ) progress -= requiredScore;
				if( progress > 0 ) SetProgress( progress );
			}

			// save progress externally
			SaveProgress( true );

		} else {

			// Still not complete - save progress and report it to the platform
			progressStore[progressKey+level] = progress;
			// Partial progress is reported against the required score; this save skips the cloud.
			if( levels[level-1].isOnPlatform ) {
				AchievementController.instance.ReportProgress( levStoreID, progress, requiredScore, false );
			}
			SaveProgress( false );
		}
	}


	/// <summary>
	/// Reads the group's JSON from the player store under its id, then makes sure every level has
	/// all three keys with the right type, so the casts in the accessors hold.
	/// </summary>
	void LoadProgress() {

		string progressJson = EconomyController.playerStringForKey(id, null);
		// A missing entry, or one that does not decode to a dictionary, gives an empty store.
		if( progressJson != null ) {
			progressStore = GenericsJSONParser.JsonDecode( progressJson as string ) as Dictionary<string,object>;
		}

		// Provide defaults for any unmatched keys
		if( progressStore == null ) progressStore = new Dictionary<string, object>();

		for( int level = 1; level <= levels.Count; level ++ ) {
			// Set default in case value was not saved
			ParseOrInitializeSavedInt( progressKey+level, 0 );
			ParseOrInitializeSavedBool( unlockedKey+level, false );
			ParseOrInitializeSavedBool( gotTicketKey+level, false );
		}
	}


	/// <summary>
	/// Keeps a stored bool, parses a stored string such as "true", and otherwise writes initValue.
	/// </summary>
	void ParseOrInitializeSavedBool( string key, bool initValue = false ) {

		if( progressStore.ContainsKey(key) ) {
			// If not a boolean, try to parse it from a string
			if( progressStore[key] is bool ) return;
			// TryParse overwrites initValue through out, so a value that cannot be parsed becomes
			// false, not the default passed in.
			bool.TryParse( progressStore[key] as string, out initValue );
		}

		// Initialize key
		progressStore[key] = initValue;
	}


	void ParseOrInitializeSavedInt( string key, int initValue = 0 ) {

		if( progressStore.ContainsKey(key) ) {

			// If not an integer, try to parse it from a string
			if( progressStore[key] is int ) return;

			// Numbers held as double are rounded to int; Math.Round rounds halves to even, so 2.5
			// becomes 2.
			if( progressStore[key] is double ) {
				progressStore[key] = (int)System.Math.Round( (double)(progressStore[key]) );
				return;
			}

			// As above, a failed parse sets initValue to 0, whatever default was passed.
			int.TryParse( progressStore[key] as string, out initValue );
		}

		// Initialize key
		progressStore[key] = initValue;
	}


	void SaveProgress( bool cloudSave, bool localSave = true ) {

		// Newlines are replaced by spaces so the JSON is stored as a single line.
		string progressJson = GenericsJSONParser.JsonEncode( progressStore ).Replace('\n', ' ');
		EconomyController.setPlayerStringForKey(id, progressJson);

		// A cloud save goes through EconomyController.save. Otherwise the local economic state is
		// written only for groups flagged saveWithAllProgress.
		if( cloudSave ) {
			EconomyController.save();
		} else if( saveWithAllProgress ) {
			EconomyController.instance.saveLocalEconomicState();
		}
	}


	/// <summary>
	/// Must run after the constructor and any DefineLevel calls, because it loads progress and
	/// reads each level's store and Google Play IDs.
	/// </summary>
	public void Initialize() {

		MDebug.LogCarnation( "[ACHIEVEMENTS] '" + this.id + "' initializing..." );
		// Lowercased so the name checks below and IDMatches compare against lowercased IDs.
		if( !string.IsNullOrEmpty(scoreID) ) scoreID = scoreID.ToLower();

		LoadProgress();
		GameObject noteObject = AchievementController.instance.gameObject;

		// Single-game groups clear the current level's count when a new game's first input
		// arrives, so that level must be reached within one game.
		if( singleGameScore ) {
			// Reset progress after each game
			NotificationServer.instance.addObserver( noteObject, "FirstPlayerInputNotification", ResetCurrentLevelProgress );
		}

		for( int level = 1; level <= levels.Count; level ++ ) {

			string googlePlayAchievementID = levels[level-1].googlePlayAchievementID;
			if( !string.IsNullOrEmpty(googlePlayAchievementID) ) {
				// Add achievement id mapping for Google Play (since it's not a simple long-form string)
				string storeID = StoreIDForLevel(level);
				// Registered per level so that a report under the store ID reaches the matching
				// Google Play achievement.
				GooglePlayGames.PlayGamesPlatform.Instance.AddIdMapping( storeID, googlePlayAchievementID );
			}
		}

		switch( scoringType ) {

		case AchievementScoringType.BallBounces:

			NotificationServer.instance.addObserver( noteObject, "BallDidBounce", () => {
				IncrementProgress(1);
			});
			break;

		case AchievementScoringType.CoinsCollected:

			// Simple incrementer
			NotificationServer.instance.addObserver( noteObject, "CoinWasPickedUpNotification", () => {
				IncrementProgress(1);
			});
			break;

		// The payload is the amount spent, and it is added as progress.
		case AchievementScoringType.CoinsSpentOnBoosts:
			// Notification sends unique value for cost, e.g. 100
			NotificationServer.instance.addObserver( noteObject, "CoinsSpentOnBoostNotification", (System.Object obj) => {
				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: CoinsSpentOnBoosts");
				IncrementProgress( (int)obj );
			});
			break;

		// The streak is re-read when the fitout screen completes; it is absolute, so only a longer
		// streak raises progress.
		case AchievementScoringType.ConsecutiveDaysPlayed:

			NotificationServer.instance.addObserver( noteObject, "ShowFitoutDidCompleteNotification", () => {
				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: ConsecutiveDaysPlayed");
				SetProgressIfHigher( EconomyController.instance.daysInARowCalendar.daysInARow );
			});
			break;

		// Each simple achievement re-reads an absolute total on its own event and also when fitout
		// and bootstrap complete, so totals reached earlier are picked up at startup.
		case AchievementScoringType.DailyMissionMonthsCleared:
			InitializeSimpleAchievement( () => {
				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: DailyMissionMonthsCleared");
				DailyMissionController.instance.CheckMonthsCleared();
				SetProgressIfHigher( DailyMissionController.clearedMonthCount );
			}, "DailyMissionWasCompleted", "ShowFitoutDidCompleteNotification", "BootstrapDidCompleteNotification" );
			break;

		case AchievementScoringType.DailyMissionsCompleted:

			InitializeSimpleAchievement( () => {
				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: DailyMissionsCompleted");
				SetProgressIfHigher( DailyMissionController.instance.completedDailyMissionCount );
			}, "DailyMissionWasCompleted", "ShowFitoutDidCompleteNotification", "BootstrapDidCompleteNotification" );

			break;

		case AchievementScoringType.EnemiesDefeated:

			// Collection types pass the full list of candidate IDs;
			// InitializeCollectionAchievement uses it only to seed unique items already counted.
			List<string> enemies = EnemyInfoController.instance.allEnemyIDs;

			InitializeCollectionAchievement( noteObject, enemies, "EnemyWithIDDiedNotification" );

			break;

		case AchievementScoringType.GoldenTicketsCollected:
			NotificationServer.instance.addObserver( noteObject, "IncrementGoldenTicketAchievemnt", (System.Object obj) => {

				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: GoldenTicketsCollected");

				// Notification sends an int as object
				if( obj == null ) return;
				// Only positive int payloads count; a null payload is ignored as well.
				if( !(obj is int) ) {
					MDebug.LogError("Notification object for PlayerGoldenTicketsDidChange is not an int!");
					return;
				} 

				int change = (int)obj;
				if( change <= 0 ) return;		// Assuming decrementing tickets should never trigger achievement
				IncrementProgress( change );
			});
			break;

		// For the "escortseconds" score ID each escort tick adds 1, so required scores are in
		// seconds, matching the division by 60 in LocalizedName.
		case AchievementScoringType.ObjectiveGoalCollected:

			// Special case for Escort objectives
			if( scoreID == "escortseconds" ) {

				NotificationServer.instance.addObserver( noteObject, "EscortScoreDidIncrement", () => {
					if(debug) MDebug.Log("[ACHIEVEMENT] Updating: EscortScoreDidIncrement");
					IncrementProgress( 1 );
				});

			} else {

				NotificationServer.instance.addObserver( noteObject, "GotObjectiveCollectable", () => {
					// With a score ID, only objectives whose score object name contains it count;
					// scoreID "crystal" matches "BlueCrystal" after lowercasing.
					if(debug) MDebug.Log("[ACHIEVEMENT] Updating: ObjectiveGoalCollected");

					// Check if this achievement is restricted to a certain goal
					if( string.IsNullOrEmpty(scoreID) || (ObjectiveController.instance.currentObjective && ObjectiveController.instance.currentObjective.scoreObject.name.ToLower().Contains(scoreID)) ) {
						IncrementProgress( 1 );
					}
				});
			}
			break;

		case AchievementScoringType.ObjectiveTypesCompleted:

			InitializeSimpleAchievement( () => {
				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: ObjectivesCompleted");
				SetProgressIfHigher( ObjectiveController.instance.numObjectiveTypesCompleted );
			}, "ObjectiveWasCompleted", "ShowFitoutDidCompleteNotification", "BootstrapDidCompleteNotification" );

			break;

		case AchievementScoringType.ObjectiveVariantsCompleted:

			InitializeSimpleAchievement( () => {
				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: ObjectivesCompleted");
				SetProgressIfHigher( ObjectiveController.instance.numObjectiveVariantsCompleted );
			}, "ObjectiveWasCompleted", "ShowFitoutDidCompleteNotification", "BootstrapDidCompleteNotification" );

			break;

		case AchievementScoringType.PilotsUnlocked:

			InitializeSimpleAchievement( CheckPilots, "ItemWasUnlockedNotification", "ShowFitoutDidCompleteNotification", "BootstrapDidCompleteNotification" );
			break;

		// Each score change adds its payload, so with singleGameScore set, progress reflects one
		// game's points.
		case AchievementScoringType.Points:

			NotificationServer.instance.addObserver( noteObject, "PlayerScoreDidChange", (System.Object obj) => {
				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: Points - single-game score");
				if( obj != null ) {
					IncrementProgress( (int)obj );
				}
			});
			break;

		case AchievementScoringType.QuestsCompleted:

			NotificationServer.instance.addObserver( noteObject, "QuestCompleted", () => {
				IncrementProgress( 1 );
			});
			break;

		case AchievementScoringType.SidekicksUsed:

			// The sidekick IDs come from the loot table named under this environment key.
			string lootTableID = EnvironmentController.stringForKey("powerup wingcats loot table");
			List<string> wingCats = LootDropTableController.instance.allLootEntriesInChunkedTables(lootTableID);

			InitializeCollectionAchievement( noteObject, wingCats, "WingCatWithIDWasSpawned" );
			break;

		case AchievementScoringType.UpgradeScreenBoostsBought:

			List<string> boosts = GameObject.FindObjectOfType<SlotItemController>().allItemIDs;
			if(debug) MDebug.Log("All slot items:\n" + string.Join("\n", boosts.ToArray()));
			InitializeCollectionAchievement( noteObject, boosts, "UsedBoostWithIDFromUpgradeScreen" );
			break;
		}
	}


	/// <summary>
	/// Binds the same action to each notification name on AchievementController's object.
	/// </summary>
	void InitializeSimpleAchievement( System.Action reportAction, params string[] notifications ) {

		for( int i=0; i<notifications.Length; i++ ) {
			NotificationServer.instance.addObserver( AchievementController.instance.gameObject, notifications[i], reportAction );
		}
	}


	/// <summary>
	/// scoreID picks the count. "gold" and "secret" use those character totals, and any other
	/// non-empty ID is one pilot's item ID, giving progress 1 once that pilot is unlocked. An empty
	/// ID counts normal plus gold characters.
	/// </summary>
	void CheckPilots() {

		if(debug) MDebug.Log("[ACHIEVEMENT] Updating: PilotsUnlocked, group: " + this.id + "; scoreID: " + this.scoreID);

		if( scoreID == "gold" ) {

			SetProgressIfHigher( SpecialCharacterController.instance.totalGoldCharactersUnlocked() );

		} else if( scoreID == "secret" ) {

			SetProgressIfHigher( SpecialCharacterController.instance.totalSecretCharactersUnlocked() );

		} else if( !string.IsNullOrEmpty( scoreID ) ) {

			// This is a "unlock {pilot}" achievement
			if( EconomyController.itemIsUnlocked( this.scoreID ) ) SetProgressIfHigher( 1 );

		} else {

			int totalCollection = SpecialCharacterController.instance.totalNormalCharactersUnlocked() + SpecialCharacterController.instance.totalGoldCharactersUnlocked();
			SetProgressIfHigher( totalCollection );
		}
	}


	// Helper for enemies, sidekicks, boosts
	void InitializeCollectionAchievement( GameObject noteObject, List<string> itemIDs, string countIdNotification ) {

		// countedIDs belongs to this group and is captured by the closures below, so the reset
		// observer and the counting observer share one list.
		if( countUniqueOnly ) {

			// List of item IDs already counted for this achievement
			List<string> countedIDs = new List<string>();

			// Single-game groups start each game from an empty list. Other groups are seeded from
			// AchievementController's uniqueItemsCounted, limited to IDs this group matches. The
			// seeded count only reaches progress when the next new ID arrives.
			if( singleGameScore ) {

				// List of items reset at the start of a new game
				NotificationServer.instance.addObserver( noteObject, "FirstPlayerInputNotification", countedIDs.Clear );

			} else {
				// Count any achievements already earned
				for( int i=0; i<itemIDs.Count; i++ ) {
					if( IDMatches(itemIDs[i]) && AchievementController.instance.uniqueItemsCounted.Contains( itemIDs[i] ) ) {
						countedIDs.Add( itemIDs[i] );
					}
				}
			}

			// Count progress only when unique IDs are encountered
			NotificationServer.instance.addObserver( noteObject, countIdNotification, (System.Object obj) => {
				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: " + scoringType.ToString() + " - unique only");
				string itemID = obj as string;
				// Progress is the number of distinct IDs seen, reported as an absolute total, so a
				// repeated ID changes nothing.
				if( !string.IsNullOrEmpty(itemID) && IDMatches(itemID) && !countedIDs.Contains(itemID) ) {

					// Due to the way FindObjectsOfType works in the Enemy script, kamikaze kills need to be specially filtered in one specific case
					if( scoringType == AchievementScoringType.EnemiesDefeated ) {
						// Enemy deaths are checked one frame later and skipped if the player has
						// died by then.
						AnimationHelper.playOnNextFrame( AchievementController.instance, () => {
							if( !player.isDead ) {
								// Not a kamikaze - count the enemy death
								if( countedIDs.Contains( itemID ) ) return;
								// The Contains test repeats the outer one, because two deaths with
								// the same ID in one frame both pass the outer check before either
								// is added.
								countedIDs.Add( itemID );
								SetProgressIfHigher( countedIDs.Count );
							} else if( debug ) {
								MDebug.Log("[ACHIEVEMENT] No kamikaze allowed!");
							}
						});
					} else {
						countedIDs.Add( itemID );
						SetProgressIfHigher( countedIDs.Count );
					}
				}
			});

		} else {
			// Count progress each time a matching ID is encountered
			NotificationServer.instance.addObserver( noteObject, countIdNotification, (System.Object obj) => {
				if(debug) MDebug.Log("[ACHIEVEMENT] Updating: " + scoringType.ToString() + " - non-unique");
				// IDMatches accepts a null payload, so a notification without an ID still counts
				// here.
				if( IDMatches( obj as string ) ) {
					// Due to the way FindObjectsOfType works in the Enemy script, kamikaze kills need to be specially filtered in one specific case
					if( scoringType == AchievementScoringType.EnemiesDefeated ) {
						AnimationHelper.playOnNextFrame( AchievementController.instance, () => {
							if( !player.isDead ) {
								// Not a kamikaze - count the enemy death
								IncrementProgress( 1 );
							} else if( debug ) {
								MDebug.Log("[ACHIEVEMENT] No kamikaze allowed!");
							}
						});
					} else {
						IncrementProgress( 1 );
					}
				}
			});
		}
	}


	/// <summary>
	/// Matching is by lowercase substring, so scoreID "drone" matches "bigdrone". Failing that, an
	/// enemy whose info matches scoreID as a tag is accepted. An empty item ID or an empty scoreID
	/// matches anything.
	/// </summary>
	bool IDMatches( string itemID ) {

		if( itemID != null ) itemID = itemID.ToLower();

		// If no score ID is specified, just accept anything
		if( string.IsNullOrEmpty(itemID) || string.IsNullOrEmpty(scoreID) ) return true;

		if( itemID.ToLower().Contains( scoreID ) ) return true;

		// It's possible the ID will match a tag
		EnemyInfo info = EnemyInfoController.instance.infoForEnemy(itemID);
		return info != null && info.matchesTag( scoreID );
	}

	/// <summary>
	/// Filled by the constructor from column [14]; an empty list means any difficulty.
	/// </summary>
	public List<DifficultyLevel> difficultyLevelsRequired = new List<DifficultyLevel>();

	/// <summary>
	/// True when no difficulty is required, or when the current difficulty is one of those listed.
	/// </summary>
	bool OnCorrectDifficultySetting() {
		if (difficultyLevelsRequired.Count <= 0) {
			return true;
		}

		for (int i = 0; i < difficultyLevelsRequired.Count; i++) {
			if (DifficultyController.instance.currentDifficulty == difficultyLevelsRequired[i]) {
				return true;
			}
		}

		return false;
	}
}
