/*
 * The base leaderboard backend: its methods do nothing and it reports leaderboards as unavailable,
 * and platform subclasses override the parts they support.
 */
using Ellavex;
using UnityEngine;


public class PlatformDependantLeaderboardController {

	/// <summary>
	/// Set by the owner after construction, and read by subclasses as the main board ID.
	/// </summary>
	public string leaderboardID;

	






	public PlatformDependantLeaderboardController() {
	}

	public virtual bool leaderboardsAreAvailable() {

		return false;
	}

	public virtual void bootstrap() {
	}

	public virtual void showLeaderboards() {
	}


	public virtual void setNewHighScore(int newScore) {
	}

	public virtual void setNewHighBallScore(int newScore) {
	}

}
