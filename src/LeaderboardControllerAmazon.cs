/*
 * An Amazon backend with no overrides, so it keeps the base class's do-nothing behaviour.
 */
using Ellavex;
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LeaderboardControllerAmazon : PlatformDependantLeaderboardController {


	public LeaderboardControllerAmazon() : base() {
	}




}
