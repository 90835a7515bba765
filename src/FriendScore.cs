/// <summary>
/// One leaderboard entry as loaded for LeaderboardScoresDidLoadNotification.
/// </summary>
public class FriendScore
{
	public string userId;
	public int score;

	public FriendScore(string userId, int score)
	{
		this.userId = userId;
		this.score = score;
	}
}
