namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Types of Collections allowed to be displayed.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Scores which are submitted with public visibility.
        /// </summary>
        Public = 1, // same as Android int value

        /// <summary>
        /// Scores which are submitted with social visibility.
        /// </summary>
        Social = 2, // same as Android int value
    }
}
