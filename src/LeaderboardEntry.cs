/*
 * Serializable leaderboard row: user identity, pilot and boost keys, rank, score, and
 * current-player and friend flags.
 */
using System;

[Serializable]
public struct LeaderboardEntry
{
    public string userID;
    public string displayName;
    public string pilotKey;
    public string boostKey;
    public int rank;
    public int score;
    public bool isCurrentPlayer;
    public bool isFriend;
}
