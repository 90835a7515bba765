namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// How to position the initial display of a leaderboard.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Start by displaying the top scores for this leaderboard.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Start by displaying scores centered around the player's first visible score.
        /// </summary>
        PlayerCentered = 2,
    }
}
