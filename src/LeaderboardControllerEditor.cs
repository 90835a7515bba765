/*
 * An editor backend that always reports leaderboards as available and simulates the load flow.
 * Bootstrap waits through two AnimationHelper delays of 2, then posts 15 generated friend scores.
 */
using System;
using Ellavex;
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardControllerEditor : PlatformDependantLeaderboardController {
	
	
	public LeaderboardControllerEditor () : base() {
		
		
	}
	
	
	
	
	public override void bootstrap() {
		MDebug.LogGreen("[Leaderboard Editor] Bootstrap");
		AnimationHelper.playAfterDelay(SingletonMonobehaviour<AnimationHelper>.Instance, 2, () => { playerFakeAuthenticated(); });
	}

	public override bool leaderboardsAreAvailable() {
		return true;
	}
	
	void playerFakeAuthenticated() {
		MDebug.LogGreen("[Leaderboard Editor] playerAuthenticatedEvent");
		
		AnimationHelper.playAfterDelay(SingletonMonobehaviour<AnimationHelper>.Instance, 2, () => { fakeScoresLoaded(); });
	}
	
	void fakeScoresLoaded() {
		List <FriendScore> scores = new List<FriendScore>();
		MDebug.LogGreen("[Leaderboard Editor] scoresLoadedEvent");

		for (int i = 0; i < 15; i++) {
			// Scores rise with the index: friend i gets an integer from 200*i up to 200*i+249, so
			// i=3 gives 600 to 849.
			scores.Add(new FriendScore("fakeFriend" + i.ToString(), UnityEngine.Random.Range(200 * i, (200 * i)+250)));
		}

		if (scores.Count > 0) {
			NotificationServer.instance.postNotification("LeaderboardScoresDidLoadNotification", scores);
		}
	}
}
