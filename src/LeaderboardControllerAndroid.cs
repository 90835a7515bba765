/*
 * A Google Play Games backend. Bootstrap configures and activates the Play Games platform, then
 * authenticates the local user. Score reports made before authentication, or whose report fails,
 * are held in one pending slot per board and resent once authentication succeeds. After that, the
 * main board's scores are loaded and posted as a notification. Only the latest pending score per
 * board is kept, and both showing leaderboards and availability depend on the authenticated flag.
 */
using System.Collections.Generic;
using Ellavex;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LeaderboardControllerAndroid : PlatformDependantLeaderboardController {

	private bool playerIsAuthenticated;

	/// <summary>
	/// Pending main-board score: the flag marks whether highScoreThatIsWaiting still needs sending,
	/// and a later score overwrites an earlier one.
	/// </summary>
	private bool highScoreWaitingToBeSent;
	private int highScoreThatIsWaiting;
	private bool highBallScoreWaitingToBeSent;
	private int highBallScoreThatIsWaiting;

	/// <summary>
	/// The ball board ID is held here, while the main board uses the base class's leaderboardID.
	/// </summary>
	public string androidBallModeID = "YOUR_GOOGLE_PLAY_BALL_LEADERBOARD_ID";

	public LeaderboardControllerAndroid() : base() {

	}

	public override bool leaderboardsAreAvailable() {
		return playerIsAuthenticated;
	}

	public override void bootstrap() {

		// do this before our authentication check (??)
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
				.Build();


		// The configuration is initialized before Activate, which makes Play Games the active
		// Social platform for the Social calls below.
		PlayGamesPlatform.InitializeInstance(config);

		PlayGamesPlatform.Activate();





		

		MDebug.LogGreen("[LEADERBOARD - Android] try to authenticate");


		// The callback sets the authenticated flag before resending, so the resends below pass the
		// authentication check and report directly.
		Social.localUser.Authenticate((bool success) => {
			MDebug.LogGreen("[LEADERBOARD - Android] Authenticate: " + success);

			playerIsAuthenticated = success;			

			if (success) {
				if (highScoreWaitingToBeSent) {
					// Resends the held score; if that report fails, its own callback marks the
					// score as pending again.
					setNewHighScore(highScoreThatIsWaiting);
					highScoreWaitingToBeSent = false;
				}

				if (highBallScoreWaitingToBeSent) {
					setNewHighBallScore(highBallScoreThatIsWaiting);
					highBallScoreWaitingToBeSent = false;
				}

				loadScores();

			}
		});
	}

	public override void showLeaderboards() {
		if (!playerIsAuthenticated) {
			return;
		}

		Social.ShowLeaderboardUI();
	}

	public override void setNewHighBallScore(int newScore) {

		MDebug.LogGreen("[LEADERBOARD - Android] Set new high score: " + newScore);
		MDebug.LogGreen("[LEADERBOARD - Android] androidBallModeID: " + androidBallModeID);

		if (!playerIsAuthenticated) {
			MDebug.LogGreen("[LEADERBOARD - Android] Player is logged out, will wait till next time");

			highBallScoreThatIsWaiting = newScore;
			highBallScoreWaitingToBeSent = true;
			return;
		}


		// The score is cast to long as ReportScore takes it, and on failure it is held as pending
		// for the next successful authentication.
		Social.ReportScore((long)newScore, androidBallModeID, (bool success) => {
			if (success) {
				MDebug.LogGreen("[Leaderboard Android] setNewBallHighScore: SUCCESS");
			} else {
				MDebug.LogGreen("[Leaderboard Android] setNewBallHighScore: FAILED");
				highBallScoreThatIsWaiting = newScore;
				highBallScoreWaitingToBeSent = true;
			}
		});

	}

	public override void setNewHighScore(int newScore) {
		
		MDebug.LogGreen("[LEADERBOARD - Android] Set new high score: " + newScore);
		MDebug.LogGreen("[LEADERBOARD - Android] leaderboardID: " + leaderboardID);


		if (!playerIsAuthenticated) {
			MDebug.LogGreen("[LEADERBOARD - Android] Player is logged out, will wait till next time");

			highScoreThatIsWaiting = newScore;
			highScoreWaitingToBeSent = true;
			return;
		}


		Social.ReportScore((long)newScore, leaderboardID, (bool success) => {
			if (success) {
				MDebug.LogGreen("[Leaderboard Android] setNewHighScore: SUCCESS");
			} else {
				MDebug.LogGreen("[Leaderboard Android] setNewHighScore: FAILED");
				highScoreThatIsWaiting = newScore;
				highScoreWaitingToBeSent = true;
			}
		});
	}



	/// <summary>
	/// Loads only the main board. Each entry becomes a FriendScore with its value truncated to int,
	/// and the list is posted only when non-empty, so observers hear nothing on failure or on an
	/// empty board.
	/// </summary>
	private void loadScores() {
		MDebug.LogGreen("[Leaderboard Android] try to load scores: " + leaderboardID);

		ILeaderboard board = Social.Active.CreateLeaderboard();

		board.id = leaderboardID;
		board.LoadScores((bool success) => {

			MDebug.LogGreen("[LEADERBOARD - Android] loaded scores?" + success);

			List <FriendScore> scores = new List<FriendScore>();
			if (success) {
				MDebug.LogGreen("[LEADERBOARD - Android] Got " + board.scores.Length + " scores");
				if (board.scores.Length > 0) {
					foreach (IScore score in board.scores) {
						scores.Add(new FriendScore(score.userID, (int)score.value));
						MDebug.LogGreen("Load: " + score.userID + " " + (int)score.value);
					}
				}
			} else {
				MDebug.LogGreen("[LEADERBOARD - Android]  No scores to load");
			}

			if (scores.Count > 0) {
				NotificationServer.instance.postNotification("LeaderboardScoresDidLoadNotification", scores);
			}

		});
	}


}
