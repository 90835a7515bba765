/*
 * A Steam backend that reports scores through SteamController, tagged with the current character
 * key and the selected slot item. A main score goes to the first of SteamController's
 * leaderboardIDs. When ball mode is active, the economy's max ball score also goes to the ball
 * board, while a ball-only report sends just that. Showing leaderboards opens a game panel, and
 * bootstrap only logs once.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardControllerSteam : PlatformDependantLeaderboardController {
	private bool loginDidSucceed;
	public string steamBallModeID = "shootyGlobalBallLeaderboard";

	private bool hasBooted;

	/// <summary>
	/// Pending scores: each flag marks whether its held value still needs sending.
	/// </summary>
	private bool highScoreWaitingToBeSent;
	private int highScoreThatIsWaiting;
	private bool highBallScoreWaitingToBeSent;
	private int highBallScoreThatIsWaiting;



	public LeaderboardControllerSteam() : base() {
	}

	void authenticationDidCompleteShowLeaderboard(bool success) {
		if (!success) {
			MDebug.LogGreen("[Leaderboard IOS] Authentication failed.");
			return;
		}
		
		// Runs the normal completion first, so pending scores are flushed and friend scores
		// requested before the panel opens.
		authenticationDidComplete(success);
		showLeaderboardWithID(leaderboardID);
	}
	
	void authenticationDidComplete(bool success) {
		if (!success) {
			MDebug.LogGreen("[Leaderboard IOS] Authentication failed.");
			return;
		}
		
		loginDidSucceed = true;
		
		MDebug.LogGreen("[Leaderboard IOS] Authenticated successfully");


		
		// Sets the login flag before resending, then clears each pending flag after its resend
		// call.
		if (highScoreWaitingToBeSent) {
			
			setNewHighScore(highScoreThatIsWaiting);
			highScoreWaitingToBeSent = false;
		}

		if (highBallScoreWaitingToBeSent) { 

			setNewHighBallScore(highBallScoreThatIsWaiting);
			highBallScoreWaitingToBeSent = false;
		}
			
		loadFriendScores();
	}


	


	void showLeaderboardWithID(string boardID) {
		MDebug.Log("showing leaderboard???");
		// Opens the game's own panel by name, passing 0.1f through as the second argument.
		GameController.instance.showPanelWithName("LeaderboardPanel", 0.1f);

	}

	void loadFriendScores() {

		// Empty results are dropped. The payload posted is SteamController's dictionary, not the
		// FriendScore list the other backends post under the same notification name.
		SteamController.LoadFriendScores(leaderboardID, (Dictionary<string, object> friendScores) => {

			if(friendScores.Count == 0) {
				//No friends replied or found(?)
				return;
			}

			NotificationServer.instance.postNotification("LeaderboardScoresDidLoadNotification", friendScores);
		});
	}

	
	


	public override void bootstrap() {
		// Second and later calls return immediately.
		if (hasBooted) {
			return;
		}

		hasBooted = true;

		MDebug.LogGreen("[Leaderboard Steam] Bootstrap");
	

	}
	
	
	public override bool leaderboardsAreAvailable() {
		return false;
	}

	public override void showLeaderboards() {
		MDebug.Log("showing leaderboard?");
		// Exceptions are logged, not rethrown, so a panel failure does not reach the caller.
		try {
		showLeaderboardWithID(leaderboardID);

		} catch (System.Exception e) {
			MDebug.Log("There was a problem in the LeaderboardControlleriOS:showLeaderboards " + e);
		}
	}
	
	public override void setNewHighBallScore(int newScore) {

		// Any exception from the economy, game or Steam calls is logged and swallowed.
		try {

	

			// The value posted comes from EconomyController.maxBallScore(), and nothing is
			// reported while ball mode is off.
			bool ballModeActive = EconomyController.ballModeActive();
			
			if (ballModeActive) {
				int forPostingBallHighScore = EconomyController.maxBallScore();
				
				string currPlayerType = GameController.instance.currentCharacterKey; //Get player type
				string currSlot = EconomyController.playerStringForKey("slot item selected"); //Get slot item type
				
				SteamController.UpdateLeaderboardScore(steamBallModeID, forPostingBallHighScore, currPlayerType, currSlot);
			}

		} catch (System.Exception e) {
			MDebug.Log("There was a problem in the LeaderboardControllerSteam:setNewHighBallScore " + e);

		}

	}
	
	public override void setNewHighScore(int newScore) {

		try {
			
			
			bool ballModeActive = EconomyController.ballModeActive();
			
			MDebug.Log("Set new high score: " + newScore);
			
			
			//Pretty messy way to get the item types...but should be readable for now
			
			string currPlayerType = GameController.instance.currentCharacterKey; //Get player type
			string currSlot = EconomyController.playerStringForKey("slot item selected"); //Get slot item type
			
			// The main score goes to the first entry of SteamController's leaderboardIDs, not to
			// this object's leaderboardID.
			SteamController.UpdateLeaderboardScore(SingletonMono<SteamController>.instance.leaderboardIDs[0], newScore, currPlayerType, currSlot);
			
			
			
			
			// With ball mode on, a main score report also posts the ball score, so one call can
			// update both boards.
			if (ballModeActive) {
				
				int forPostingBallHighScore = EconomyController.maxBallScore();
				
				SteamController.UpdateLeaderboardScore(steamBallModeID, forPostingBallHighScore, currPlayerType, currSlot);
			}

		} catch (System.Exception e) {
			MDebug.Log("There was a problem in the LeaderboardControllerSteam:setNewHighScore " + e);
		}
		
	}
}
