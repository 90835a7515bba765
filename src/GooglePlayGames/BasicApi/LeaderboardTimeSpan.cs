namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Starts at 1; a zeroed value matches no time span.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Daily leaderboard results.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Weekly leaderboard results.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// All time leaderboard results.
        /// </summary>
        AllTime = 3,
    }
}
