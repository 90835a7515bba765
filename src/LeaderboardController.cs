/*
 * A lazily created singleton that picks one platform leaderboard backend at bootstrap and forwards
 * availability checks, leaderboard display and score reports to it. Bootstrap runs once. A config
 * flag forces the base backend; otherwise the marketplace selects Google Play, Amazon or Steam,
 * with the base class as the fallback. The last high score passed in is cached here. Every
 * forwarding method dereferences the backend, so bootstrap must run before any of them.
 */
using Ellavex;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class LeaderboardController {

	static LeaderboardController sharedInstance = null;
	public static LeaderboardController instance {
		
		get {
			if (sharedInstance == null) {
				sharedInstance = new LeaderboardController();
				
			}
			
			return sharedInstance;
		}
	}

	private const string iosLeaderboardID = "shootyGlobalScoreBoard";
	private const string amazonLeaderboardID = "flerg";
	private const string googleLeaderboardID = "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";
	private const string steamLeaderboardID = "dunno yet";

	private int highScore;
	private string androidStore;

	private PlatformDependantLeaderboardController platformLeaderboard;
	/// <summary>
	/// Guards bootstrap, so a second call keeps the backend chosen by the first.
	/// </summary>
	private bool hasBeenBootstrapped;

	public List<string> friendIDs = new List<string>();



	
	public void bootstrap() {
		if (hasBeenBootstrapped) {
			return;
		}

		hasBeenBootstrapped = true;

		
		MDebug.Log("[LEADERBOARD] Bootstrapping");

		// options are ios, android, amazon, steam, or unknown/don't bother
		if (EnvironmentController.boolForKey("disableLeaderboardController")) {
			// The null check leaves an already assigned backend in place.
			if (platformLeaderboard == null) {
				MDebug.Log("[LEADERBOARD] Bootstrapping UNKNOWN/UNSUPPORTED platform");
				platformLeaderboard = new PlatformDependantLeaderboardController();
			}

			platformLeaderboard.bootstrap();
			return;
		}



		MDebug.Log("[LEADERBOARD] Bootstrapping ANDROID - "+EnvironmentController.marketplace());
		if (EnvironmentController.marketplace() == EnvironmentMarketplace.googlePlay) {
			platformLeaderboard = new LeaderboardControllerAndroid();
			platformLeaderboard.leaderboardID = googleLeaderboardID;
		}
		
		if (EnvironmentController.marketplace() == EnvironmentMarketplace.amazon) {
			platformLeaderboard = new LeaderboardControllerAmazon();
			platformLeaderboard.leaderboardID = amazonLeaderboardID;
		}

		if (EnvironmentController.marketplace() == EnvironmentMarketplace.steam) {
			MDebug.Log("[LEADERBOARD] Bootstrapping STEAM");
			platformLeaderboard = new LeaderboardControllerSteam();
		} else {
			_ = SteamController.instanceExists;
		}

		// Any marketplace other than the three handled above falls back to the base backend, whose
		// methods do nothing and report leaderboards as unavailable.
		if (platformLeaderboard == null) {
			MDebug.Log("[LEADERBOARD] Bootstrapping UNKNOWN/UNSUPPORTED platform");
			platformLeaderboard = new PlatformDependantLeaderboardController();
		}
			
		platformLeaderboard.bootstrap();
	}

	public int playerHighScore() {
		return highScore;
	}

	public bool leaderboardsAreAvailable() {
		return platformLeaderboard.leaderboardsAreAvailable();
	}

	public void showLeaderboards() {
		platformLeaderboard.showLeaderboards();
	}

	/// <summary>
	/// The backend is told first, and the local cache updates regardless of whether the backend
	/// sends, defers or drops the report.
	/// </summary>
	public void setHighScore(int newScore) {
		platformLeaderboard.setNewHighScore(newScore);

		highScore = newScore;
	}

	/// <summary>
	/// Ball scores are forwarded to the backend but not cached here.
	/// </summary>
	public void setHighBallScore(int newScore) {
		platformLeaderboard.setNewHighBallScore(newScore);
	
	}





}
