/*
 * Exposes a static platform API for cloud saves, stats, achievements, leaderboards and player
 * identity in which every member is inert. The constants are false, the setters do nothing, the
 * cloud save is null, the player ID is 0 and the name is a fixed placeholder.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class SteamController : SingletonMono<SteamController>
{
    public string highScoresBoardID;
    public string ballScoresBoardID;
    public bool dummyLeaderboardResults;
    public LeaderboardEntry dummyPlayerEntry;

    [SerializeField] private bool useSteamInEditor;
    [SerializeField] private bool dontGetCloudSave;
    public const bool steamworksPresent = false;
	public const bool usingSteam = false;
    public const bool steamConnected = false;

	public static bool instanceExists
	{
		// Uses UnityEngine.Object's implicit bool conversion, so this is true only when a
		// SteamController is found in the scene.
		get { return FindObjectOfType<SteamController>(); }
	}
	public string saveFileName = "playersave.txt";
    public List<string> leaderboardIDs = new List<string>();
    public static string GetCloudSave()
    {
        return null;
    }
    public static void SaveToCloud(string data)
    {
    }
    public static void SetStat(string id, int progress)
    {
    }
    public static void SetStat(string id, float progress)
    {
    }
    public static void UnlockAchievement(string id)
    {
    }
    public static void UpdateLeaderboardScore(string id, int score, string pilotKey, string boostKey)
    {
    }
    public static void GetLeaderboardEntries(string id, System.Action<LeaderboardEntry[]> callback, bool global, int startIndex, int endIndex)
    {
        // The callback runs synchronously with an empty array, so callers reach their completion
        // path at once with no entries.
        callback(new LeaderboardEntry[0]);
    }
    public static void GetCurrentPlayerLeaderboardEntry(string boardID, System.Action<LeaderboardEntry[]> callback)
    {
        callback(new LeaderboardEntry[0]);
    }
    /// <summary>
    /// successAction is never invoked.
    /// </summary>
    public static void LoadFriendScores(string id, System.Action<Dictionary<string, object>> successAction)
    {
    }
    public static string GetCurrentPlayerName()
    {
        return "STEAMWORKS NOT PRESENT";

    }
    public static ulong GetCurrentPlayerID()
    {
        return 0;

    }
}
