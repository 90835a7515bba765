/*
 * Holds one block of a quest: either a command to run or a rule for picking the next mission.
 * chooseMission advances this block's missionCounter and, outside validation, the quest's
 * RepeatMIndex, then hands off by listType to one chooser. Choosers draw from a fixed name list, a
 * loot table or bag, a tag filter, or a chunked loot draw whose comma-separated result becomes a
 * tag filter over playlist.missionsForCurrentQuest. Their random picks go through the keyed stream
 * named by MISSION_SELECTION_RANDOM_KEY. executeCommand turns commandType into a notification, a
 * console command, or a playlist or game controller call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

[System.Serializable]
public class MissionList
{
	/// <summary>
	/// Names the deterministic random stream for mission picks here: the list, tag and chunked
	/// choosers draw from it directly, and the loot choosers pass it to LootDropTableController.
	/// </summary>
	public const string MISSION_SELECTION_RANDOM_KEY = "MissionSelection";
	
	/// <summary>
	/// When true the block is a command, so chooseMission returns null for it and
	/// QuestDefinition.nextMission calls executeCommand instead before moving on.
	/// </summary>
	public bool isCommand = false;
	public float commandWaitTime = 0f;
	public QuestCommandBlockType commandType = QuestCommandBlockType.lootChange;
	/// <summary>
	/// These two table names are used only by the lootChange command, which writes them into
	/// config.
	/// </summary>
	public string coinDropTable = "coin_drop_table";
	public string powerupDropTable = "powerup_drop_table";
	/// <summary>
	/// Read by three commands: as a localization key for showStatusBanner, and as the panel name
	/// for showPanel and hidePanel.
	/// </summary>
	public string statusBanner = "BONUS_ROUND_START";
	public string notification = "BonusRoundDidEnd";
	public string questName = "THIS IS A TEMP QUEST NAME";
	/// <summary>
	/// Interval and randomness are passed together to both the powerup and the collectable auto
	/// dropper.
	/// </summary>
	public float powerupDropInterval = 30f;
	public float powerupDropIntervalRandomness = 5f;
	/// <summary>
	/// How many missions this block yields before QuestDefinition.nextMission moves past it,
	/// checked against missionCounter.
	/// </summary>
	public int repeatCount = 1;
	
	/// <summary>
	/// Runtime progress through repeatCount, kept out of serialization; QuestDefinition resets it
	/// to 1 on restart and on each quest repeat.
	/// </summary>
	[System.NonSerialized]
	public int missionCounter = 1;
	
	/// <summary>
	/// Selects the chooser; lootTable is shared by all four loot modes, tags serves the tags mode
	/// and missions the list mode.
	/// </summary>
	public MultiListType listType = MultiListType.tags;
	public List<string> missions = new List<string>();
	public string lootTable = string.Empty;
	public List<string> tags = new List<string>();
	public string command = string.Empty;
	/// <summary>
	/// Which playlist count, read through playlist.valueForCountType, feeds the chunked loot draws.
	/// </summary>
	public DifficultyCountType chunkedCounter = DifficultyCountType.enemyCount;
	
	public MissionList ()
	{
	}
	
	public string dumpToString()
	{
		string tab = "\t";
		// Only the block kind and the command flag are written; the mission source is left out.
		string result = "subQuest" + tab + "command:" + isCommand + tab;
		return result;
	}
	
	public MissionDefinition chooseMission(PlaylistController playlist, QuestDefinition quest, bool validationCheck)
	{
		// The counter advances on every call, including validation calls and command blocks,
		// because it comes before any check.
		missionCounter++;
		
		if(!validationCheck)
		{
			// RepeatMIndex drives QuestDefinition.completionPercent, so validation passes must not
			// move it.
			quest.RepeatMIndex++;
		}
		
		if(isCommand)
		{
			return null;
		}
		else if(listType == MultiListType.list)
		{
			return chooseFromList(playlist);
		}
		else if(listType == MultiListType.lootTable)
		{
			return chooseFromLootTable(playlist);		
		}
		else if(listType == MultiListType.tags)
		{
			return chooseFromTags(playlist);
		}
		else if(listType == MultiListType.chunkedLootTable)
		{		
			return chooseFromChunkedLootTable(playlist);
		}
		else if(listType == MultiListType.chunkedLootBag)
		{
			return chooseFromChunkedLootBag(playlist);
		}
		else if(listType == MultiListType.lootBag)
		{
			return chooseFromLootBag(playlist);
		}
		// Reached only for a listType that has no branch above.
		return playlist.startMission();
	}
	
	/// <summary>
	/// Runs the single action chosen by commandType; a type with no branch here does nothing, and a
	/// raw command with an empty string is skipped.
	/// </summary>
	public void executeCommand(PlaylistController playlist)
	{
		if(commandType == QuestCommandBlockType.raw)
		{
			if(command.Length > 0)
			{
				CommandDispatch.splitAndExecute(command);
			}
		}
		else if(commandType == QuestCommandBlockType.startNewQuest)
		{
			NotificationServer.instance.postNotification("StartNewQuestNotification");
			MDebug.Log("[QUEST] Start New Quest");
		}
		else if(commandType == QuestCommandBlockType.startNewQuestByName)
		{
			NotificationServer.instance.postNotification("StartNewQuestByNameNotification", questName);
			MDebug.Log("[QUEST] Start New Quest By Name : " + questName);
		}
		else if(commandType == QuestCommandBlockType.dropPowerupOnEnemy)
		{
			NotificationServer.instance.postNotification("MarkNextEnemyForPowerupNotification");		
			MDebug.Log("[QUEST] Mark Next Enemy for Powerup");
		}
		else if(commandType == QuestCommandBlockType.dropPowerupInScene)
		{
			NotificationServer.instance.postNotification("SpawnPowerupNotification");	
			MDebug.Log("[QUEST] Spawn Powerup In Scene");	
		}

		else if(commandType == QuestCommandBlockType.dropCollectableOnEnemy)
		{
			NotificationServer.instance.postNotification("MarkNextEnemyForCollectableNotification");		
			MDebug.Log("[QUEST] Mark Next Enemy for Collectable");
		}
		else if(commandType == QuestCommandBlockType.dropCollectableInScene)
		{
			NotificationServer.instance.postNotification("SpawnCollectableNotification");	
			MDebug.Log("[QUEST] Spawn Collectable In Scene");	
		}


		else if(commandType == QuestCommandBlockType.lootChange)
		{
			// Each config command is one tab-separated string: command, setting name, value.
			CommandDispatch.execute("setconfig\tpowerup drop loot table\t" + powerupDropTable);
			CommandDispatch.execute("setconfig\tcoin drop loot table\t" + coinDropTable);
			MDebug.Log("[QUEST] Change loot table");				
		}
		else if(commandType == QuestCommandBlockType.showStatusBanner)
		{
			MDebug.Log("[QUEST] Show Banner: " + statusBanner);
			// The banner shows the localized text for the statusBanner key, while the log shows
			// the key itself.
			NotificationServer.instance.postNotification("ShowStatusBannerNotification", LocalizationController.stringForKey(statusBanner));			
		}
		else if(commandType == QuestCommandBlockType.forceGameOver)
		{
			MDebug.Log("[QUEST] Force game over");
			CommandDispatch.execute("endplayer");
		}
		else if(commandType == QuestCommandBlockType.postNotification)
		{
			MDebug.Log("[QUEST] Post notification: " + notification);
			NotificationServer.instance.postNotification(notification);
		}
		else if(commandType == QuestCommandBlockType.autoDropPowerups)
		{
			MDebug.Log("[QUEST] Starting the auto drop powerups");
			playlist.startPowerupAutoDropper(powerupDropInterval, powerupDropIntervalRandomness);
		}
		else if(commandType == QuestCommandBlockType.autoDropCollectables)
		{
			MDebug.Log("[QUEST] Starting the auto drop collectables");
			playlist.startCollectableAutoDropper(powerupDropInterval, powerupDropIntervalRandomness);
		}
		else if(commandType == QuestCommandBlockType.showPanel)
		{
			MDebug.Log("[QUEST] Showing Panel " + statusBanner);
			GameController.instance.showPanelWithName(statusBanner, 0.1f);
		}
		else if(commandType == QuestCommandBlockType.hidePanel)
		{
			MDebug.Log("[QUEST] Hiding Panel " + statusBanner);
			GameController.instance.hidePanelWithName(statusBanner);
		}
	}

	/// <summary>
	/// Builds the one-line summary used in validation errors. The source follows the type with no
	/// separator, so a lootTable block with table bonus reads " type:lootTablebonus".
	/// </summary>
	public string description()
	{
		StringBuilder result = new StringBuilder();
		
		result.Append(" type:");
		result.Append(listType.ToString());
		
		if(listType == MultiListType.chunkedLootTable || listType == MultiListType.chunkedLootBag)
		{
			result.Append(lootTable);
		}
		
		if(listType == MultiListType.lootTable || listType == MultiListType.lootBag)
		{
			result.Append(lootTable);
		}
		
		if(listType == MultiListType.tags)
		{
			result.Append(Ellavex.SystemHelper.listToString<string>(tags));
		}
		
		if(listType == MultiListType.list)
		{
			result.Append(Ellavex.SystemHelper.listToString<string>(missions));
		}
		
		
		return result.ToString ();
	}
	
	/// <summary>
	/// Picks one name from missions with the keyed stream and resolves it through
	/// playlist.missionWithName; an empty list returns null, which validationPass reports as an
	/// error.
	/// </summary>
	private MissionDefinition chooseFromList(PlaylistController playlist)
	{
		DailyMissionController.instance.LogNewMissionName("<list>");
		
		if(missions.Count == 0)
		{
			return null;
		}
		
		string choice = missions[DeterministicController.instance.RandomForKey(MISSION_SELECTION_RANDOM_KEY).Range(0, missions.Count)];
		
		return playlist.missionWithName(choice);
	}

	/// <summary>
	/// The loot table picks a mission name and the playlist resolves it. The bag variant below
	/// differs only in calling dropLootFromBag.
	/// </summary>
	private MissionDefinition chooseFromLootTable(PlaylistController playlist)
	{
		DailyMissionController.instance.LogNewMissionName("<table>");
		string selection = LootDropTableController.instance.dropLoot(lootTable, MISSION_SELECTION_RANDOM_KEY);
		return playlist.missionWithName(selection);		
	}

	private MissionDefinition chooseFromLootBag(PlaylistController playlist)
	{	
		DailyMissionController.instance.LogNewMissionName("<bag>");
		string selection = LootDropTableController.instance.dropLootFromBag(lootTable, MISSION_SELECTION_RANDOM_KEY);
		return playlist.missionWithName(selection);		
	}
	
	/// <summary>
	/// Keeps each mission of the current quest whose matchesTags accepts this block's tags, then
	/// picks one with the keyed stream; no match returns null.
	/// </summary>
	private MissionDefinition chooseFromTags(PlaylistController playlist)
	{
		DailyMissionController.instance.LogNewMissionName("<tags>");
		
		List<MissionDefinition> validTagMissions = new List<MissionDefinition>();
		
		// This local list hides the missions field for the rest of the method.
		List<MissionDefinition> missions = playlist.missionsForCurrentQuest();
		for(int i = 0; i < missions.Count; i++)
		{
			if(missions[i].matchesTags(tags))
			{
				validTagMissions.Add(missions[i]);
			}
		}
		
		if(validTagMissions.Count == 0)
		{
			return null;
		}
		
		return validTagMissions[DeterministicController.instance.RandomForKey(MISSION_SELECTION_RANDOM_KEY).Range(0, validTagMissions.Count)];
	}
	
	/// <summary>
	/// The chunked draw takes the current count value and returns a comma-separated tag string. For
	/// example "fast,air" becomes the tags fast and air; spaces are kept, so "fast, air" gives "
	/// air". Matching and picking then work as in chooseFromTags.
	/// </summary>
	private MissionDefinition chooseFromChunkedLootTable(PlaylistController playlist)
	{
		DailyMissionController.instance.LogNewMissionName("<chunked table>; loot table: " + lootTable + "; count type: " + chunkedCounter + "; count value: " + playlist.valueForCountType(chunkedCounter));
		string selectionString = LootDropTableController.instance.dropChunkedLoot(lootTable, playlist.valueForCountType(chunkedCounter), MISSION_SELECTION_RANDOM_KEY);
	
		List<string> selectionTags = new List<string>();
		selectionTags.AddRange(selectionString.Split(','));

		List<MissionDefinition> validTagMissions = new List<MissionDefinition>();
		
		
		List<MissionDefinition> missions = playlist.missionsForCurrentQuest();
		for(int i = 0; i < missions.Count; i++)
		{
			if(missions[i].matchesTags(selectionTags))
			{
				validTagMissions.Add(missions[i]);
			}
		}
		
		if(validTagMissions.Count == 0)
		{
			return null;
		}
		
		DailyMissionController.instance.LogNewMissionName("selecting random element from filtered list");
		MissionDefinition selection = validTagMissions[DeterministicController.instance.RandomForKey(MISSION_SELECTION_RANDOM_KEY).Range(0, validTagMissions.Count)];
		return selection;
	}
	
	/// <summary>
	/// Same split, filter and pick as chooseFromChunkedLootTable, but the chunk comes from the bag
	/// through dropChunkedLootFromBag.
	/// </summary>
	private MissionDefinition chooseFromChunkedLootBag(PlaylistController playlist)
	{
		DailyMissionController.instance.LogNewMissionName("<chunked bag>");
		string selectionString = LootDropTableController.instance.dropChunkedLootFromBag(lootTable, playlist.valueForCountType(chunkedCounter), MISSION_SELECTION_RANDOM_KEY);
	
		List<string> selectionTags = new List<string>();
		selectionTags.AddRange(selectionString.Split(','));

		List<MissionDefinition> validTagMissions = new List<MissionDefinition>();
		
		
		List<MissionDefinition> missions = playlist.missionsForCurrentQuest();
		for(int i = 0; i < missions.Count; i++)
		{
			if(missions[i].matchesTags(selectionTags))
			{
				validTagMissions.Add(missions[i]);
			}
		}
		
		if(validTagMissions.Count == 0)
		{
			return null;
		}
		
		return validTagMissions[DeterministicController.instance.RandomForKey(MISSION_SELECTION_RANDOM_KEY).Range(0, validTagMissions.Count)];
	}
}
