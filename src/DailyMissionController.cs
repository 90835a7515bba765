/*
 * Central registry and state keeper for daily missions. It holds the objective, modifier and pack
 * catalogues that DailyMission's constructor searches, and stores parsed missions by date. It
 * counts cleared months in player storage and seeds the deterministic random streams. bootstrap
 * registers the notification observers and puts the streams on unknown seeds. When a mission
 * starts, InitialisePRNGsForDate seeds the streams from its date; then SetPRNGsForNextMission and
 * SetPRNGsForNextWave reseed the per-mission and per-wave streams from counters, so a replay on
 * the same date draws the same values.
 */
using UnityEngine;
using System;
using Ellavex;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class DailyMissionController : SingletonMono<DailyMissionController>
{
	public const string MONTH_CLEARED_NOTIFICATION = "DailyMissionMonthClearedNotification";
	public List<Objective> allObjectives;
	public List<GameModifier> allModifiers;
	public List<GameModifierPack> allModifierPacks;
	public List<string> exclusiveModifierTags;
	[NonSerialized]
	public DailyMission currentDailyMission;
	[NonSerialized]
	public DailyMission lastDailyMission;
	/// <summary>
	/// Keyed by the parsed mission date, so each date holds at most one mission.
	/// </summary>
	public Dictionary<DateTime, DailyMission> dailyMissionsByDate = new Dictionary<DateTime, DailyMission>();

	public string outputFile;
	public string startDate;
	public string endDate;
	[Tooltip("Note: the actual proportion of modifier packs generated will be less than this, due to modifier tag restrictions on the objectives limiting the valid modifiers")]
	public float modifierPackChance;
	public List<QuestDefinitionHolder> allQuests;
	public List<string> allTerrainIDs;
	public List<SpecialCharacter> allPilots;

	public DailyMission testMission;
	public bool logPRNGdata;
	public string missionGenerationRandomSeed;

	/// <summary>
	/// First day of every month that has at least one added mission; filled by AddDailyMission and
	/// scanned by CheckMonthsCleared.
	/// </summary>
	private List<DateTime> allMonths = new List<DateTime>();

	public static int clearedMonthCount
	{
		get
		{
			return EconomyController.playerIntForKey("dailymissionmonthscleared", 0);
		}
		// Posts MONTH_CLEARED_NOTIFICATION only when the new count is higher than the stored one,
		// so rewriting the same count is silent.
		private set
		{
			if (value > clearedMonthCount) {
				NotificationServer.instance.postNotification(MONTH_CLEARED_NOTIFICATION);
			}
			EconomyController.setPlayerIntForKey("dailymissionmonthscleared", value);
		}
	}
	internal int completedDailyMissionCount;

	public void bootstrap()
	{
		MDebug.Log("DailyMissionController starting up...");

		NotificationServer.instance.addObserver(gameObject, "ObjectiveWasCompleted", CompleteObjective);
		NotificationServer.instance.addObserver(gameObject, "ShowFitoutDidCompleteNotification", OnFitoutScreen);
		NotificationServer.instance.addObserver(gameObject, "GameShouldLoadNotification", OnFitoutScreen);

		ResetPRNGsToUnknownKeys();
	}

	public void OnFitoutScreen() {

		// don't re-introduce the tickets machine if the player has it unlocked
		if (EconomyController.goldenTicketsUnlocked) {
			return;
		}

		// One is taken off the unlocked normal-character count. For example, 4 unlocked against a
		// target of 3 gives 3 >= 3, and the ticket machine becomes available.
		int pilotCount = SpecialCharacterController.instance.totalNormalCharactersUnlocked() - 1;
		int target = EnvironmentController.intForKey("unlockDailyMissionsAfterCharacterCount");
		if (pilotCount >= target) {
			AnimationHelper.playAfterDelay(this, 0.5f, () =>
			{
				EconomyController.setPlayerStringForKey("goldenTicketMachineIsAvailable", "true");
				NotificationServer.instance.postNotification("UpdateTicketsVisibilityNotification");
				EconomyController.save();
			});
		}
	}

	public void CheckMonthsCleared()
	{
		float startTime = Time.realtimeSinceStartup;

		int months = 0;
		for (int i = 0; i < allMonths.Count; i++) {
			int year = allMonths[i].Year;
			int month = allMonths[i].Month;
			string key = "dailymissionmonthcleared"+year+"-"+month;

			// A month already marked cleared is counted without rescanning its days. The mark is
			// set below and is never removed here.
			if (EconomyController.itemIsUnlocked(key)) {
				months++;
				continue;
			}

			// count days completed
			bool allDone = true;
			for (int day = 1; day <= DateTime.DaysInMonth(year, month); day++) {
				DateTime d = new DateTime(year, month, day);
				// Days with no mission don't block clearing; one uncompleted mission does.
				if (!dailyMissionsByDate.ContainsKey(d)) {
					// this particular day doesn't have a daily mission
					continue;
				}
				if (!dailyMissionsByDate[d].isCompleted) {
					allDone = false;
					break;
				}
			}

			if (!allDone) {
				continue;
			}

			months++;
			EconomyController.unlockItem(key);
		}

		// Assigned even when unchanged; the setter decides whether to post the notification.
		clearedMonthCount = months;

		MDebug.Log("Time taken to check daily mission months cleared: "+(Time.realtimeSinceStartup - startTime));
	}

	public bool hasPlayedDailyMission()
	{
		List<string> keys = EconomyController.instance.stateHolder.allKeys();
		for (int i = 0; i < keys.Count; i++) {
			// These prefixes match DailyMission's completedStateKey and unlockedStateKey, so any
			// stored completed or unlocked flag counts as having played.
			if (keys[i].StartsWith("dailymissioncompleted") || keys[i].StartsWith("dailymissionunlocked")) {
				return true;
			}
		}
		return false;
	}

	public void CompleteObjective()
	{
		MDebug.Log("Completed objective!");
		SegmentController.completedDailyMission();
	}

	public void EndCurrentDailyMission()
	{
		if (currentDailyMission != null) {
			currentDailyMission.End();
		}
	}

	public bool ModifierIsActive(string modifier)
	{
		if (currentDailyMission == null) {
			return false;
		}
		for (int i = 0; i < currentDailyMission.modifiers.Count; i++) {
			// Exact, case-sensitive name match, unlike the lowercased matching DailyMission uses
			// when parsing.
			if ((currentDailyMission.modifiers[i]).name == modifier) {
				return true;
			}
		}
		return false;
	}


	public void AddDailyMission(Command command)
	{
		DailyMission d = new DailyMission(command, this);
		try {
			// Dictionary.Add throws on a second mission with the same date. The catch logs it, and
			// that mission is neither counted nor has its month recorded.
			dailyMissionsByDate.Add(d.date, d);
			if (d.isCompleted) {
				completedDailyMissionCount++;
			}

			var month = new DateTime(d.date.Year, d.date.Month, 1);
			if (!allMonths.Contains(month)) {
				allMonths.Add(month);
			}
		} catch (Exception e) {
			MDebug.LogError("Could not add daily mission; exception: "+e.GetType().Name+": "+e.Message+"\n"+d.tsvString);
		}
	}

    public int ticketBonusForDifficultyLevel()
    {
		int bonusTicketCount = 0;
		string diffLvl = DifficultyController.instance.currentDifficulty.ToString();
		string t = "goldenTicketsToAward_";
		// The setting is read per difficulty name. The bonus is one less than that value and never
		// below zero: a value of 3 gives 2, and 0 gives 0.
		bonusTicketCount = EnvironmentController.intForKey(t+diffLvl);
		bonusTicketCount --;
		if (bonusTicketCount < 0) {
			bonusTicketCount = 0;
		}

		return bonusTicketCount;
    }

	public void ExitPreview()
	{
	}

	public void SaveLogLines()
	{
		if (!logPRNGdata) {
			return;
		}
			
		string path = Application.dataPath+"/../mission-logs/";
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
		// The file name uses the time of the mission start, so two missions started
		// within the same second overwrite each other.
		File.WriteAllLines(path+missionStartTime.ToString("HH-mm-ss")+".dmlog", logLines.ToArray());
	}
		
	#region PRNG management
	/// <summary>
	/// These streams are seeded together, from the date by InitialisePRNGsForDate and randomly by
	/// ResetPRNGsToUnknownKeys.
	/// </summary>
	private static readonly string[] randomKeysToInitialize = new string[]{"ObjectiveGoalSpawns","PowerupSpawns","PowerupChoice","PowerupEnemyDrop",
		"CollectableSpawns","PowerupAutoDrops","MissionSelection","WaveSelection","EnemySpawns"};
	void Update()
	{
	}

	public void InitialisePRNGsForDate(DateTime date)
	{
		// Stored so SaveLogLines can name its file.
		missionStartTime = DateTime.Now;
		DeterministicController.instance.InitializeDefaultRandomWithDate(date);
		for (int i = 0; i < randomKeysToInitialize.Length; i++) {
			DeterministicController.instance.InitializeRandomForKeyWithDate(randomKeysToInitialize[i], date, true);
		}

		// Starts at -1 so the next call moves it to mission 0. That call returns early unless
		// currentDailyMission is already set, as DailyMission.Start does before calling this.
		mission = -1;
		SetPRNGsForNextMission();
	}
		
	public void ResetPRNGsToUnknownKeys()
	{
		MDebug.LogRed("Resetting to unknown.....");
		DeterministicController.instance.InitializeDefaultRandomWithUnknownSeed();
		for (int i = 0; i < randomKeysToInitialize.Length; i++) {
			DeterministicController.instance.InitializeRandomForKeyWithUnknownSeed(randomKeysToInitialize[i]);
		}
	}

	public void LogNewMissionName(string name)
	{
		// stub to make things not break
	}

	public void SetPRNGsForNextMission()
	{
		if (currentDailyMission == null) {
			return;
		}

		// WaveSelection and PowerupChoice get the mission index as an extra seed part, so each
		// mission within the day has its own repeatable sequence. Waves restart at -1 so the first
		// wave is 0.
		mission++;
		wave = -1;
		DeterministicController.instance.InitializeRandomForKeyWithDate("WaveSelection", currentDailyMission.date, true, mission.ToString());
		DeterministicController.instance.InitializeRandomForKeyWithDate("PowerupChoice", currentDailyMission.date, true, mission.ToString());
	}

	public void LogNewWaveName(string name)
	{
		// stub to make things not break
	}

	public void SetPRNGsForNextWave()
	{
		if (currentDailyMission == null) {
			return;
		}
		wave++;
		// Enemy spawns are seeded from the date, mission index and wave index, so a given wave of
		// a given mission always draws the same values.
		DeterministicController.instance.InitializeRandomForKeyWithDate("EnemySpawns", currentDailyMission.date, true, mission.ToString(), wave.ToString());
	}
	#endregion

	#region Logging
	public void LogNewEnemyName(string name)
	{
		// stub to make things not break
	}

	public void LogPRNGHashString(string hashString)
	{
	}

	public void LogPRNGUse(PRNG prng, ulong seed, ulong result)
	{
		// Lines are collected whatever logPRNGdata says; only SaveLogLines checks the flag.
		logLines.Add("            "+prng.name+": "+seed+"->"+result);
	}




	private List<string> logLines = new List<string>();
		private int mission;
		private int wave;
		private DateTime missionStartTime;
	public string activeModifiersString
	{
		get
		{
			if (currentDailyMission == null) {
				return String.Empty;
			}
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < currentDailyMission.modifiers.Count; i++) {
				// Every name, including the last, is followed by ", ". With no current mission the
				// result is empty.
				b.Append((currentDailyMission.modifiers[i]).name+", ");
			}
			return b.ToString();
		}
	}
	#endregion
}
