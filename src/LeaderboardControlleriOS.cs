/*
 * An iOS backend with no overrides, so every call keeps the base class's do-nothing behaviour.
 */
using Ellavex;
using UnityEngine;

public class LeaderboardControlleriOS : PlatformDependantLeaderboardController {


	public LeaderboardControlleriOS() : base() {
	}
}
