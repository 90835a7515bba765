using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Ellavex;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Game controller.
/// THIS CONTROLLER IS THE CENTRAL BRAIN OF THE GAME. IT ORCHESTRATES THE STARTING AND STOPPPING OF ALL
/// MAJOR GAME FUNCTIONS.
/// Singleton must only be accessed from the public instance field. It should never be accessed as a private field or by calling FindObjectByType
/// </summary>
public class GameController : MonoBehaviour 
{

	public ConfigurationController configController;
	public PowerupController powerups;
	public GameAutoplayer autoPlayer;
	public SpecialCharacterController specials;

	public GameObject buildTimeConfigObject;
	public MenuController menuController;
	public PrizeController prizes;
	public GameObject[] bootstrapObjects;
	public LogoMover logoMover;

	public bool internetIsAvailable;

	public GameObject shareControllerPrefab;
	public ShareController shareControllerInstance;

	public Transform playerTarget;
	public PlayerController player;

	public RectTransform gameUIRect;

	public PanelHelper interfacePanels;

	public Transform enemyContainer;
	public Transform bossAnchor;
	public Transform walletAnchor;
	public Transform objectiveCounterAnchor;

	public Transform enemyColliderWaypointAnchor;

	public Transform upperCullingTransform;
	public Transform lowerCullingTransform;
	public Transform rightCullingTransform;
	public Transform leftCullingTransform;

	public string currentCharacterKey;

	// game state
	public bool gameIsPaused;
	private bool pausedByPlayer;



	public AnimationCurve countVsTimeScale;

	public DifficultyCountType timeScaleCountType = DifficultyCountType.questCount;

	[Header("Gameplay Speed now gets adjusted by the difficulty controller")]
	public float gamePlaySpeed = 1;

	public float normalSpeed = 1;
	public float difficultyHighSpeed = 1.8f;
	public float accelerationModSpeedFactor = 1.2f;

	public float proModeTimeScale = 2;
	private float currentProModeTimeScale = 1;

	public float canShootBackstop = 0.3f;

	public float postDeathTime = 2;

	public Camera mainCamera;
	public Text earnedCoinsText;

	public bool debugBoot;
	private bool showCountdownOnAway;

	private int continuesAvailable = 1;

	private bool isPlayerFirstRunOfSession = true;
	public bool hasGameRestartedFromDeath;

	public int gameDeathSessionCount;

	public string secretUnlockID;

	// other things stored in the GameController
	public DateTime gameStartedTime;

	public SoundEventType unlockSecretCharacterEvent;
	public SoundEventType playerContinueSoundEvent;

	private static GameController sharedInstance;

	// simple local cache of last thing we counted 
	private PlaylistController playlist; 
	private float pCount = float.MinValue;
	private float cacheTimeValue = 1;

	public ShootyDevice currentShootyDevice;

	public float goodScoreFactor = 0.85f;

	public float deathShotDelay = 0.25f;

	private UpgradeController upgradeController;
	private bool ignoreFirstInput;
	private bool hasBooted;
	private bool playerIsActive;
	public bool gotGoodScore;

	/// <summary>
	/// Once isAlive is set, the cached instance is returned without any lookup. The scene search
	/// runs only while sharedInstance is still null.
	/// </summary>
	public static GameController instance {
		get {
			if (GameController.isAlive) {
				return GameController.sharedInstance;
			}

			if (GameController.sharedInstance == null) {
				GameController.sharedInstance = FindObjectOfType<GameController> ();
				// isAlive is set before the null check, so it becomes true even when no
				// GameController was found.
				GameController.isAlive = true;

				if (GameController.sharedInstance == null) {
					MDebug.LogError ("Could not locate a GameController object. You have to have exactly one GameController in the scene.", null);
					return null;
				}
			}

			return GameController.sharedInstance;
		}

	}

	public bool needsLoading = true;

	public static float playFieldHeight = 1;

	private static bool isAlive = false;

	#region wrappers

	public void setGameSpeed (float newSpeed)
	{
		normalSpeed = newSpeed;
		gamePlaySpeed = normalSpeed;
	}

	public float GetGamePlaySpeed()
	{
		// adjust for things like time freeze
		gamePlaySpeed = DifficultyController.instance.gameplaySpeed();

		float accelFactor = SingletonMono<DailyMissionController>.instance.ModifierIsActive("DifficultyAcceleration")
			? accelerationModSpeedFactor
			: 1;
		
		// Five factors multiply together. For example, speed 1, curve value 1.2, pro mode 2,
		// TimeCat 1 and acceleration 1.2 give 1 × 1.2 × 2 × 1 × 1.2 = 2.88. A zero in any factor
		// stops gameplay motion.
		float returnValue = gamePlaySpeed * globalTimeScale () * currentProModeTimeScale * TimeCat.currentTimeFactor * accelFactor;

		return returnValue;
	}

	public float ProModeTimeBulletScale()
	{
		// Bullets slow down as pro mode speeds up. At a pro scale of 2 this returns 1 / 2^1.5 ≈
		// 0.354, and at scale 1 it returns 1.
		return 1 / Mathf.Pow(currentProModeTimeScale, 1.5f);
	}


	public float globalTimeScale()
	{ 
		// this targets the core game director (playlist holder) 
		if(playlist == null)
		{
			// The playlist is looked up lazily and then cached. This assumes a PlaylistController
			// exists in the scene before the first speed query.
			playlist = FindObjectOfType<PlaylistController>();
		}

		// so we can call global time scale on demand, but only update the values when necessary
		float timeValue = playlist.difficultyForCountType( timeScaleCountType);

		if(timeValue.Approximately(pCount))
		{
			return cacheTimeValue;
		}

		pCount = timeValue;
		cacheTimeValue = countVsTimeScale.Evaluate(timeValue);

		return cacheTimeValue;
	}


	#endregion

	private bool lastKnownPauseState;
	/// <summary>
	/// Raises the application pause event.
	/// * WARNING * This will be called if application is booted with onApplicationPause actually running
	/// on the bootframe. This usually fires, then refires again when full start up is complete.
	/// </summary>
	/// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
	private void OnApplicationPause(bool pauseStatus)
	{
		// On the boot frame Unity can report a pause before start-up is finished. Forcing false
		// here means that call is treated as a resume, so the state settles to unpaused.
		if(Time.frameCount == 0)
		{
			pauseStatus = false;
		}

		// Unity can deliver the same pause state twice in a row. This guard makes the analytics,
		// save and ad-network calls below run once per real transition.
		if (lastKnownPauseState == pauseStatus) 
		{
			return;
		}

		// Post a notification that the app lost focus
		NotificationServer.instance.postNotification("AppLostFocus");

		lastKnownPauseState = pauseStatus;
		AdNetworkController.instance.setApplicationPause(pauseStatus);

		if (pauseStatus == true) 
		{
			endOfSessionAnalytics ();
			EconomyController.save ();

			// note: we leave game paused if finger has been moved off directional pad to briefly pause game
			// we unpause when the player is resuming the app by activating it again in focuse
		} 
		else 
		{
			startOfSessionAnalytics ();

			if(AdNetworkController.instance.adIsShowing())
			{
				Debug.Log("I think an ad is showing?");
			}

			// Coming back to the app, a pause the player chose takes priority. It stays paused
			// over the countdown path.
			if(pausedByPlayer == true)
			{
				gameIsPaused = true;
			} 
			else if(showCountdownOnAway == true)
			{
				// active save was initiated, show the countdown, don't unpause game yet
				gameIsPaused = true;

				// show the "3, 2,1" count in center of  screen
				showPanelWithName ("ThreeTwoOneCountdown", 0);
			}
			else
			{
				// The internet check runs again only on a resume that immediately unpauses play.
				gameIsPaused = false;
				checkInternet();
			}

		}
	}

	private bool currentlyChecking;
	private void checkInternet()
	{
		// A disabled-internet flag or a demo build forces internetIsAvailable to false without any
		// network request.
		if (EnvironmentController.boolForKey("disableinternet")) 
		{
			internetIsAvailable = false;
		} 
		else if (isDemoBuild ()) 
		{
			internetIsAvailable = false;
		} 
		else if (currentlyChecking) 
		{
			// already doing it.
		} 
		else 
		{
			MDebug.LogGreen("[GAMECONTROL] Check Network Availability...", null);
			currentlyChecking = true;

			Action checkInternetAction = ()=> 
			{
				internetIsAvailable = true;
				currentlyChecking = false;
				MDebug.LogGreen("[GAMECONTROL] Network Available", null);
			};

			Action checkInternetActionFalse = ()=> 
			{
				internetIsAvailable = false;
				currentlyChecking = false;
				MDebug.LogGreen("[GAMECONTROL] Network unreachable", null);
			};

			DownloadHelper.checkInternetConnection(this, checkInternetAction, checkInternetActionFalse);

		}


	}

	#region Boot

	// Use this for initialization
	void Start () 
	{
		// Boot order across frames: Start, then loadConfigs, then the cloud config callback, then
		// finishStarting. After that comes bootstrap on the next frame, bootstrapTimeSpacer over
		// several frames, and checkForEconomyCompletion. postBoot, postBootStep2 and postBootStep3
		// follow, each one frame apart.
		checkInternet ();

		gameIsPaused = false;
		pausedByPlayer = false;
		needsLoading = true;

		MDebug.SetLogFormat(MDebug.LogFormat.rgbLevel);
		if (EnvironmentController.boolForKey("developmentBuild")) DevExceptionHandler.setupExceptionHandling();

		// Manually boot the singletons because Unity execution order for Awake is sketchy
		menuController = FindObjectOfType<MenuController>();

		if(terrain == null)
		{
			terrain = FindObjectOfType<TerrainMachine>();
		}

		if(debugBoot) MDebug.LogBlue("[GAMECONTROL] starting game...", null);

		// bootstrap the panel helper, making it register itself with the PanelController.
		interfacePanels.bootstrap();

		// Let the menu know that we are loading
		menuController.showPanelWithName("PregameLoadScreen");
		logoMoverGoToCenter();

		// Load the config
		loadConfigs();
	}

	public void loadConfigs()
	{
		if(debugBoot) MDebug.LogBlue("[GAMECONTROL] loading build time config ...", null);

		// The build-time config boots synchronously before the cloud request, so local defaults
		// exist if the cloud fetch completes late.
		buildTimeConfigObject.SendMessage("bootstrap", SendMessageOptions.DontRequireReceiver);

		// build cloud info!
		ConfigurationController.instance.getLatestConfigFromCloud(()=>
		{
			// Localization loads only after the cloud config has arrived, because it reads
			// configuration. The rest of start-up then waits on this callback.
			LocalizationController.instance.loadConfiguration();
			finishStarting();
		});
	}

	public void finishStarting()
	{
		// This throws if no object carries the "enemyContainer" tag. Every enemy query and clear
		// below depends on this transform.
		enemyContainer = GameObject.FindGameObjectWithTag("enemyContainer").transform;

		NotificationServer.instance.addObserver(this.gameObject, "NotEnoughCoinsNotification", notEnoughCoinsNotification);
		NotificationServer.instance.addObserver(gameObject, "GameShouldClearNotification", gameShouldClearNotification);
		NotificationServer.instance.addObserver(this.gameObject, "FirstPlayerInputNotification", firstPlayerInputNotification);
		NotificationServer.instance.addObserver(this.gameObject,"ProModePreferencesDidChangeNotification",proModeDidChange);

		// A player pause sets both flags. OnApplicationPause relies on pausedByPlayer to keep the
		// game paused when the app returns.
		NotificationServer.instance.addObserver(gameObject, "PauseGameNotification", (note) =>
			{
				gameIsPaused = true;
				pausedByPlayer = true;
			});

		NotificationServer.instance.addObserver(gameObject, "UnpauseGameNotification", (note) =>
			{
				pausedByPlayer = false;
				gameIsPaused = false;
			});

		// Delaying one frame lets the observers above register before any bootstrap work can post
		// notifications.
		AnimationHelper.playOnNextFrame(this, bootstrap);
	}

	private void bootstrap()
	{
		// Clears previously registered script commands before any controller registers new ones
		// during this bootstrap.
		CommandDispatch.dispatcher.clearCommandRegistry();

		MDebug.LogBlue("[GAMECONTROL] preboot complete, bootstrapping...", null);
		StartCoroutine(bootstrapTimeSpacer());
	}


	private IEnumerator bootstrapTimeSpacer()
	{
		// The counter runs from 3 down past 0 before yielding, so four objects are bootstrapped
		// per frame. For example, ten objects take frames of 4, 4 and 2.
		int numberToProcessInFrame = 3;
		int count = numberToProcessInFrame;

		//
		// Iterate through all of the scene controllers and begin to bootstrap them,
		// a few objects per frame.
		//

		for(int i = 0; i < bootstrapObjects.Length; i++)
		{
			MDebug.LogBlue("[GAMECONTROL] bootstrap: " + bootstrapObjects[i].name, null);
			// DontRequireReceiver lets objects without a bootstrap method sit in the list without
			// raising an error.
			bootstrapObjects[i].SendMessage("bootstrap", SendMessageOptions.DontRequireReceiver);

			count--;

			if(count < 0)
			{
				count = numberToProcessInFrame;
				yield return null;
			}

		}


		// wait for Economy to boot before moving on.
		StartCoroutine(checkForEconomyCompletion());

	}

	private IEnumerator checkForEconomyCompletion()
	{
		// needs to wait 1 frame before booting to process new wallet
		yield return null;

		// Polls once per frame for at most 600 frames. If the economy never reports finished,
		// postBoot is never reached and the coroutine simply ends.
		int watchdog = 600;
		while(watchdog > 0)
		{
			watchdog--;

			if(EconomyController.instance.economyControllerHasFinishedBooting() == true)
			{
				postBoot ();
				yield break;
			}

			yield return null;
		}
	}

	private void postBoot()
	{
		// Commands must be registered before the "bootstrap" script runs on the next frame,
		// because that script calls them by name.
		SharedCommands.registerSharedCommands ();
		registerGameControlCommands ();

		MDebug.LogBlue("[GAMECONTROL] running bootstrap config script...", null);

		// boot the configuration with this command.
		AnimationHelper.playOnNextFrame(this, ()=>
		{
			// The bootstrap script runs before step 2, so configuration it sets is in place when
			// the ad network and cloud time start.
			CommandDispatch.run("bootstrap");	
			postBootStep2();
		});
	}


	private void postBootStep2()
	{
			MDebug.LogBlue("[GAMECONTROL] starting ad networks..", null);

			SingletonMono<AchievementController>.instance.InitializeAchievements();

			// Boot the cloud time
			CloudTime.instance.bootstrap();

			// Activate the ad network
			AdNetworkController.instance.bootstrap();

			// Activate the start sequence
			gameStartedTime = CloudTime.utcTimeOffline().ToLocalTime();

			buildTimeConfigObject.SendMessage("bootstrapDidComplete", SendMessageOptions.DontRequireReceiver);
			// caroselDidFinish leads to configDidComplete. That notification is what finally
			// starts the game, so the observer must exist before the bootstrapDidComplete messages
			// that follow.
			NotificationServer.instance.addObserver(this.gameObject, "spaceOutCharacterHeadBuildingDidComplete", caroselDidFinish);

			AnimationHelper.playOnNextFrame(this, ()=>
			{
				// The bootstrapDidComplete messages are sent one frame after the build config
				// receives its own, in the same list order used for bootstrap.
				for(int o = 0; o < bootstrapObjects.Length; o++)
				{
					bootstrapObjects[o].SendMessage("bootstrapDidComplete", SendMessageOptions.DontRequireReceiver);
				}	
				postBootStep3();
			});
	}

	private void postBootStep3()
	{
		// Instantiate and boot the Share Controller , needs to be instantiated before localization
		shareControllerInstance = Instantiate(shareControllerPrefab).GetComponent<ShareController>();
		shareControllerInstance.bootstrap();

		LocalizationController.instance.checkForPatch();

		// Notifications
		NotificationServer.instance.postNotification("BootstrapDidCompleteNotification");

		// Analytics
		int totalGameCount = EconomyController.playerIntForKey("playerGameLoadCount", 0);
		// Counts app loads across all sessions, and it only ever increases.
		totalGameCount = totalGameCount + 1;
		EconomyController.setPlayerIntForKey("playerGameLoadCount", totalGameCount);

		//
		// Set the Initial Game States:
		// 
		proModeDidChange();
		adjustAllCameras();

		MDebug.LogBlue("[GAMECONTROL] starting biller...", null);

		EconomyController.instance.startBiller(()=>
		{
			MDebug.LogBlue("[GAMECONTROL] biller complete...", null);
		});

		if(EnvironmentController.boolForKey("runSupersonicValidation"))
		{
			MDebug.LogBlue("[GAMECONTROL] runSupersonicValidation", null);
			IronSource.Agent.validateIntegration ();
		}

		// This runs the cloud-save update action once at boot and then marks the data as loaded
		// from the cloud.
		PlatformSpecificCloudSave.instance.cloudDidUpdateAction.Invoke ();
		PlatformSpecificCloudSave.instance.loadedFromCloud = true;

		RemoteSettings.ForceUpdate ();
	}


	#endregion

	public void calculateNextAdAvailability()
	{
		
	}

	public void caroselDidFinish()
	{
		configDidComplete(null);
	}

	public void startOfSessionAnalytics()
	{

		// Session analytics are ignored until configDidComplete sets hasBooted. Pause events
		// during boot therefore do not count as sessions.
		if (hasBooted == false) {
			return;
		}

		int sessions = EconomyController.playerIntForKey ("playerSessionCount", 0);
		sessions = sessions + 1;
		EconomyController.setPlayerIntForKey ("playerSessionCount", sessions);

		// Each new session resets the per-session ad, round, continue, boost and mystery-box
		// counters to zero, while the session count goes up by one.
		int adCount = 0;
		EconomyController.setPlayerIntForKey ("playerSessionAdCount", adCount);

		int roundCount = 0;
		EconomyController.setPlayerIntForKey ("playerSessionRoundCount", roundCount);

		int bCounts = 0;
		EconomyController.setPlayerIntForKey ("playerContinuePurchasedCount", bCounts);
		EconomyController.setPlayerIntForKey ("playerContinueWithAdCount", bCounts);
		EconomyController.setPlayerIntForKey ("playerBoostPurchasedCount", bCounts);
		EconomyController.setPlayerIntForKey ("playerBoostWithAdCount", bCounts);
		EconomyController.setPlayerIntForKey ("playerMysteryBoxPurchasedCount", bCounts);
	}

	public void endOfSessionAnalytics()
	{

		if (hasBooted == false) {
			return;
		}

	}

	//
	// ~first player input~
	// This notification is posted when the player has pressed either 
	// the directional pad OR the fire button.
	// It will NOT be posted until one of those two events has happened. 
	// You can use it to track when a player has actually started the game.
	//
	#region first player input
	public void firstPlayerInputNotification(object note)
	{

		MDebug.LogYellow ("FIRST PLAYER INPUT NOTIFICATION", null);

		AnimationHelper.playOnNextFrame (this, () => 
		{

			if (upgradeController == null) 
			{
				upgradeController = FindObjectOfType<UpgradeController> ();
			}

			upgradeController.resetUpgrade ();

		});

		// The score display is switched whether or not this input is ignored.
		menuController.swapTopScoreForScore ();

		// Inside the tutorial, startTutorial has already started play. Ignoring the first input
		// here stops a second terrain and playlist start.
		if (ignoreFirstInput) {
			
			return;
		}

		playerIsActive = true;

		progressBarEnabled = true;

		hasGameRestartedFromDeath = true;

		logoMover.moveOut ();

		// Round-start high scores are captured here. startScoreMachine compares against them to
		// tell whether this round set a new record.
		highScoreAtBegin = EconomyController.playerHighScore();
		highBallScoreAtBegin = EconomyController.maxBallScore();

		hideFitOutScreen ();
		showPanelWithName ("PauseButtonPanel", 1f);

		if (SingletonMono<ObjectiveController>.instance.currentObjective) 
		{
			MDebug.LogChatreuse("Showing objective score panel", null);
			showPanelWithName ("ObjectiveScorePanel", 0.5f);
		}

		startGameTerrain ();

		// Resets the time factor left over from the previous round, because it multiplies into
		// every gameplay speed.
		TimeCat.currentTimeFactor = 1;

		// delayStartingPlaylist is static, so it applies across every GameController and survives
		// the round.
		if(!delayStartingPlaylist)
		{
			
			PlaylistController playlist = FindObjectOfType<PlaylistController> ();
			playlist.startMainPlaylist (null);
			NotificationServer.instance.postNotification("PlaylistShouldRestartNotification");

		}

		needsLoading = true;

		showCountdownOnAway = true;
		SoundController.playSoundEvent (SoundEventType.engineStart);

		AnimationHelper.playAfterDelay (this, 0.1f, () => {

			// progressBarEnabled is checked when the delay fires, not at scheduling time, so a
			// script command given in between still has an effect.
			if (progressBarEnabled) {
				showPanelWithName ("QuestProgressBanner", 0.5f);
			}

		});
			
		showPanelWithName("BouncingBallController", 2f);
		showPanelWithName ("BallModeScorePanel", 2f);
		showPanelWithName ("BallModeHighScorePanel", 2f);
		// if pax mode, and pax mode control scheme is reversed, then the game should autfire from the start.
		if (ConfigurationController.PaxMode && SingletonMono<ControllerSupportManager>.instance.fireIsReversed) 
		{
			var delay = SingletonMono<ControllerSupportManager>.instance.autoFireStartDelay;
			AnimationHelper.playAfterDelay(this, delay, player.touchDown);
		}
	}
	#endregion

	#region config

	/// <summary>
	/// Raises the configuration complete event.
	/// **NOTE** This is a fallthrough - the cloud should always load withouth issue.
	/// If there is an error, just bootstrap the game from the local defaults.
	/// We aren't doing much checking here.
	/// </summary>
	/// <param name="note">Note.</param>
	private void configDidComplete(object note)
	{
		if(debugBoot) MDebug.LogBlue("[GAMECONTROL] clearing load screen, starting game.", null);

		NotificationServer.instance.postNotification("GameWillBeginNotification");

		// postDeathTime is replaced by the environment value, overriding the inspector default.
		postDeathTime = EnvironmentController.floatForKey("player post death time");

		// This is for testing only, starting autoplay right away
		bool boot = EnvironmentController.boolForKey("startAutoPlayerAutomatically");
		if(debugBoot) MDebug.LogBlue("[GAMECONTROL] check for autoplay: " + boot, null);
		if(boot == true)
		{
			if(debugBoot) MDebug.LogBlue("[GAMECONTROL] Start Autoplayer", null);
			autoPlayer.startAutoplayer();
		}

		// This is the special case for demo builds
		if (isDemoBuild ()) 
		{
			setDemoSpecialCases ();
		}

		// Writing the random key to the save before it is read back on the next line makes the
		// forced choice persist.
		if(EnvironmentController.boolForKey("forceRandomCharacterAtStart") == true)
		{
			currentCharacterKey = "goodguy_random";
			EconomyController.setPlayerStringForKey("character selected", currentCharacterKey);
		}

		currentCharacterKey = EconomyController.playerStringForKey ("character selected");

		// even if someone is tryng to load an invalid gonwer key, then we have to block it
		checkForValidCharacterID ();

		// So this can activate code for only first player descendants
		checkRandomCharacters ();

		if(debugBoot) MDebug.LogBlue("[GAMECONTROL] current character: " + currentCharacterKey, null);

		// Set te language
		if(EnvironmentController.boolForKey("forceRandomLanguageAtStart") == true)
		{
			int indexOfLanguage = UnityEngine.Random.Range(0, LocalizationController.instance.supportedLanguages.Count);
			MDebug.LogBlue("[GAMECONTROL] force random language index: " + indexOfLanguage, null);

			SystemLanguage language = LocalizationController.instance.supportedLanguages[indexOfLanguage];
			MDebug.LogBlue("[GAMECONTROL] force random language: " + language, null);

			LocalizationController.instance.setLanguage(language);
		}

		// After checkRandomCharacters this key can no longer be "goodguy_random", so this branch
		// only catches values set in between.
		if (currentCharacterKey == "goodguy_random") {
			currentCharacterKey = specials.randomCharacterID ();
			NotificationServer.instance.postNotification("CharacterHeadShouldUpdate");
		}
	
		if(debugBoot) MDebug.LogBlue("[GAMECONTROL] posting: GameShouldLoadNotification", null);
		NotificationServer.instance.postNotification("GameShouldLoadNotification");
		NotificationServer.instance.postNotification("CharacterHeadShouldUpdate");

		// END LOADING SEQUENCE

		// Complete ur things & start the game!
		hasBooted = true;
		startGame();

		menuController.hidePanelWithName("PregameLoadScreen");
	}


	#endregion

	#region movement

	public void logoMoverMoveOut()
	{
		logoMover.fadeOutBackdrop();
		logoMover.moveOut();
	}

	public void logoMoverMoveIn()
	{
		logoMover.fadeInBackdrop();
		logoMover.moveIn ();
	}
		
	public void logoMoverGoToCenter()
	{
		logoMover.showBackdrop();
		logoMover.goToScreenCenter ();
	}

	public void logoMoverMoveToTop()
	{
		logoMover.fadeOutBackdrop();
		logoMover.moveToTopScreen ();
	}
		
	#endregion

	#region tutorial
	public bool shouldShowTutorial()
	{
		string hasSeenString = EconomyController.playerStringForKey ("hasSeenTutorial", null);	// no default, returns null

		// A missing key gives null, which is read as not seen, so new players get the tutorial.
		// Only a value that parses as true skips it.
		bool hasSeen = hasSeenString.parseBool();
		if (hasSeen) {
			return false;
		} else {
			return true;
		}
	}

	public void startTutorial()
	{
		NotificationServer.instance.addObserver(this.gameObject, "TutorialDidCompleteNotification", tutorialDidComplete);

		// "NO" is written so that a tutorial quit partway through is shown again on the next
		// launch. tutorialDidComplete writes "YES".
		EconomyController.setPlayerStringForKey("hasSeenTutorial", "NO");
		EconomyController.setPlayerIntForKey("numberOfTutorialPanelsSeen", 0);

		System.DateTime firstStarted = CloudTime.utcTimeOffline().ToLocalTime();
		EconomyController.setPlayerStringForKey("time_game_first_started", firstStarted.ToString());

		ignoreFirstInput = true;
		gamePlaySpeed = normalSpeed;

		playerIsActive = true;

		progressBarEnabled = true;

		// No continues in the tutorial. playerDidDie restores one while the tutorial is still
		// unseen.
		continuesAvailable = 0;

		string starterPackId = "itempack_starter_01";

		//
		// SPECIAL CASE - the tutorial for the ~starter pack I~
		// uses custom values for the count down so that it overrides the
		// the default of the starter pack.
		//
		string starterPackCountDownKey = starterPackId + "_starterpackcountdown";
		// Sets the starter pack countdown for the tutorial to 5. This overrides the pack's default
		// value.
		EconomyController.setPlayerIntForKey (starterPackCountDownKey, 5);

		// Clear at 0.4 s and restart at 0.8 s, so pooled enemies are returned before the new run
		// spawns.
		AnimationHelper.playAfterDelay (this, 0.4f, () => {
			NotificationServer.instance.postNotification("GameShouldClearNotification");
		});

		AnimationHelper.playAfterDelay (this, 0.8f, () => {
			logoMoverMoveOut();
			menuController.showGameHUD (false);
			showPanelWithName ("PauseButtonPanel", 1f);

			NotificationServer.instance.postNotification("GameShouldRestartNotification");
			NotificationServer.instance.postNotification("TutorialWillStartNotification");

			startGameTerrain ();
			PlaylistController playlist = FindObjectOfType<PlaylistController> ();
			playlist.startTutorial ();

			needsLoading = true;

			showCountdownOnAway = true;
			SoundController.playSoundEvent (SoundEventType.engineStart);
			AnimationHelper.playAfterDelay (this, 0.1f, () => {

				if (progressBarEnabled) {
					showPanelWithName ("QuestProgressBanner", 4.5f);
				}
			});					
		});


	}

	public void startDailyMission(DailyMission mission)
	{
		MDebug.LogGreen ("GameController.startDailyMission()", null);

		addDailyMissionObservers ();

		logoMoverMoveOut();
		menuController.showGameHUD (false);
		showPanelWithName ("PauseButtonPanel", 1f);
		if (progressBarEnabled) 
		{
			showPanelWithName ("QuestProgressBanner", 0.5f);
		}
		showPanelWithName ("ObjectiveScorePanel", 0.5f);
		if (EnvironmentController.boolForKey ("showQAPanel")) {
			showPanelWithName ("DailyMissionDebugButtons", 1f);
		}
			
		SegmentController.setPlayerInSegment (PlayerSegment.dailyMissionsPlayer);

		// The mission starts after a saved delay, which is 0 if the key is missing. The HUD
		// appears at once.
		float dMShowDelay = EconomyController.playerFloatForKey ("secondsBeforeStartingMissionOnPlay", 0f);

		AnimationHelper.playAfterDelay (this, dMShowDelay, () =>
		{
			MDebug.LogGreen ("GameController.startDailyMission() lambda", null);
			player.playerWillMoveToDailyMissionPosition ();
			mission.Start ();
			UpgradeController.suppressUpgradeStatus = false;
		});

		ShootySkiesAnalyticsController.instance.logEventMissionStarted (mission.quest, mission.date.ToString("dd/MM/yy"));
	}

	private void addDailyMissionObservers()
	{
		// These observers last only for one mission. Both end paths remove them, so completing or
		// failing is handled once.
		NotificationServer.instance.addObserver (this.gameObject, "ObjectiveWasCompleted", playerDidCompleteDailyhMission);
		NotificationServer.instance.addObserver (this.gameObject, "ObjectiveWasFailed", playerDidFailDailyMission);
	}

	private void removeDailyMissionObservers()
	{
		NotificationServer.instance.removeObserver (this.gameObject, "ObjectiveWasCompleted");
		NotificationServer.instance.removeObserver (this.gameObject, "ObjectiveWasFailed");
	}

	public void restartTutorial()
	{
		moveOutAllPanels();
		showLoadingScreen();
		startTutorial();
	}

	/// <summary>
	/// Tutorials the did complete.
	/// * WARNING * This should actually end the tutorial in the pool. 
	/// </summary>
	public void tutorialDidComplete()
	{
		// The observer is removed so a later tutorial completion cannot mark it complete twice.
		NotificationServer.instance.removeObserver(this.gameObject, "TutorialDidCompleteNotification");

		EconomyController.setPlayerStringForKey("hasSeenTutorial", "YES");

		showPanelWithName("QuestProgressBanner", 0.5f);

		EconomyController.save ();

	}

	#endregion

	#region process helpers
	public void newHighScore()
	{
		LeaderboardController.instance.setHighScore(EconomyController.playerScore());
		LeaderboardController.instance.setHighBallScore (EconomyController.maxBallScore());

		NotificationServer.instance.postNotification("PlayerDidGetHighScoreNotification");

		MDebug.Log("new high score: " + EconomyController.playerScore().ToString(), null);
	}

	public bool isInGameMode()
	{
		return playerIsActive;
	}

	public bool isDemoBuild()
	{
		if(ConfigurationController.PaxMode)
			return true;
		
		return EnvironmentController.boolForKey("isappstoredemo");
	}

	public void setDemoSpecialCases()
	{
		MDebug.Log ("demo special cases");

		EconomyController.setPlayerStringForKey ("hasSeenTutorial", "YES");
		EconomyController.setPlayerIntForKey ("numberOfTutorialPanelsSeen", 100);
		EconomyController.incrementWallet(500);
		EconomyController.unlockEverything ();
	}

	#endregion


	#region defines the game's behavior

	// starts the tutorial if it should
	// otherwise this clear the first frame ~ EnvironmentController.instance.floatForKey("left screen time"); ~ of time
	// where game objects may periodically spawn before they should.
	// this method assumes the config has finished booting in the loading seqeuence.
	// be sure to call methods that depend on a fully loaded game, and not just the configuration here.
	public void startGame()
	{
		if(shouldShowTutorial())
		{
			// On the macOS player, starting the tutorial first wipes every PlayerPrefs key.
			if(Application.platform == RuntimePlatform.OSXPlayer)
			{
				PlayerPrefs.DeleteAll();
			}

			if(debugBoot) MDebug.LogBlue("[GAMECONTROL] Starting Tutorial!", null);

			startTutorial();
		}
		else
		{

			// Non-tutorial start: clear at 0.1 s, then move to the fitout screen at 0.2 s, so the
			// playfield is empty before the fitout screen appears.
			AnimationHelper.playAfterDelay(this,0.1f, ()=>
			{
				if(debugBoot) MDebug.LogBlue("[GAMECONTROL] rebuild playlist.", null);
				NotificationServer.instance.postNotification("GameShouldClearNotification");
				if(debugBoot) MDebug.LogBlue("[GAMECONTROL] rebuild playlist complete.", null);

			});
				
			AnimationHelper.playAfterDelay(this,0.2f, ()=>
			{
				if(debugBoot) MDebug.LogBlue("[GAMECONTROL] moving player into fitout position", null);
				logoMoverMoveToTop();
				movePlayerToFitoutPosition();

				menuController.runFitOut();
				NotificationServer.instance.postNotification("ProModePreferencesDidChangeNotification");
				NotificationServer.instance.postNotification("GameShouldRestartNotification");
				needsLoading = false;
			});
		}
	}




	private int highScoreAtBegin;
	private int highBallScoreAtBegin;
	// this is for bookkeeping in gamecontroller

	public void gameOver()
	{
		// The score screen runs as the completion of the interstitial, so it appears only after
		// the ad flow returns.
		AdNetworkController.instance.showInterstitialAfterGameOver (new System.Action( startScoreMachine ));
		LootDropTableController.instance.resetBossesSeen ();
	}

	public void missionOver()
	{
		AnimationHelper.playAfterDelay (this, 1, () => { SoundController.playSoundEvent(SoundEventType.missionComplete); });

		menuController.showDailyMissionCompleteScreen ();

		continuesAvailable = 1;
		LootDropTableController.instance.resetBossesSeen ();
	}

	public void missionFailed()
	{
		AnimationHelper.playAfterDelay (this, 1, () => { SoundController.playSoundEvent(SoundEventType.missionFail); });

		menuController.showDailyMissionFailedScreen ();

		continuesAvailable = 1;
		LootDropTableController.instance.resetBossesSeen ();
	}

	public void startScoreMachine()
	{

		LootDropTableController.instance.resetBossesSeen();

		int highScore = EconomyController.playerHighScore();
		int highBallScore = EconomyController.maxBallScore();
		int goodScoreImageThreshold = EnvironmentController.intForKey("minHighScoreForUINotification");

		// time spent playing
		EconomyController.incremenTotalPlaySeconds(PlaylistController.instance.timer);
		EconomyController.incrementRoundsPerSession();

		// End-of-game analytics are sent only for rounds longer than 10 on the playlist timer.
		if(PlaylistController.instance.timer > 10)
		{
			PlaylistController.instance.endOfGameAnalytics();
		}

		hidePanelWithName("BouncingBallController");


		// A new ball or main record each posts a high score. Both together call newHighScore
		// twice.
		if (highBallScore > highBallScoreAtBegin) {
			newHighScore();
		}

		if (highScore > highScoreAtBegin) 
		{
			newHighScore();

			// The high-score screen ends the method early, so the mystery box banner and the
			// first-run flag update below are skipped that round.
			if (isPlayerFirstRunOfSession == false && highScore >  goodScoreImageThreshold) 
			{
				gotGoodScore = true;
				menuController.showHighScore ();
				return;
			}
		}

		int cS = EconomyController.playerScore();
		// Dividing by goodScoreFactor scales the round score up to compare it with the best. For
		// example, with factor 0.85 and a best of 1000, a round of 850 gives 1000 and counts as
		// good.
		float proximityToGoodScoreForImage = cS / goodScoreFactor;

		// The first run of a session never shows the good or high score image.
		// isPlayerFirstRunOfSession is cleared only when the banner branch at the end is reached.
		if (proximityToGoodScoreForImage >= highScore && isPlayerFirstRunOfSession == false) 
		{
			MDebug.LogYellow("minHighScoreForImage: " + goodScoreImageThreshold, null);
			if (highScore > goodScoreImageThreshold) 
			{
				gotGoodScore = true;
				NotificationServer.instance.postNotification("PlayerDidGetGoodScoreNotification");

				menuController.showGoodScore ();
				return;
			}
		}

		menuController.showMysteryBoxBanner (true);
		isPlayerFirstRunOfSession = false;

		if(ConfigurationController.PaxMode)
		{
			showPanelWithName("DeathPolaroidBanner", 0.5f);
		}
	}

	public void playerDidDie()
	{
		if(EnvironmentController.boolForKey("developmentBuild"))
		{
			DebugStatusController.pushConsoleLine("[PLAYER] Death");
		}		

		hidePanelWithName("PauseButtonPanel");
		if (EnvironmentController.boolForKey ("showQAPanel")) {
			hidePanelWithName ("DailyMissionDebugButtons");
		}

		EconomyController.save();

		showCountdownOnAway = false;

		playerIsActive = false;

		hasGameRestartedFromDeath = false;

		menuController.showNewOffers = true;

		gameDeathSessionCount++;
	
		// Stops every coroutine on this object, including a boot or countdown spacer that is still
		// running.
		StopAllCoroutines ();

		NotificationServer.instance.postNotification("GameOverNotification");

		// Tutorial deaths always get a continue, and the count is not reduced, so the tutorial can
		// be continued again and again.
		bool stillInTutorial = shouldShowTutorial ();
		if (stillInTutorial) {
			continuesAvailable = 1;
		}

		Objective currentObjective = SingletonMono<ObjectiveController>.instance.currentObjective;
		// A finished or failed objective takes priority over the continue logic. This routes
		// deaths during a daily mission to the mission end screens.
		if (SingletonMono<ObjectiveController>.instance.playState == ObjectivePlayState.Completed) 
		{
			playerDidCompleteDailyhMission();
		}
		else if (SingletonMono<ObjectiveController>.instance.playState == ObjectivePlayState.Failed) 
		{
			playerDidFailDailyMission();
		}
		else if(SingletonMono<ObjectiveController>.instance.playState == ObjectivePlayState.Playing && currentObjective != null) //During daily mission
		{
			NotificationServer.instance.postNotification ("DailyMissionsProgressControllerGrabInfo");
			var dailyMission = SingletonMono<DailyMissionController>.instance.currentDailyMission;

			//End Mission Early
			if (dailyMission != null && dailyMission.isCompleted) 
			{
				playerDidCompleteDailyhMission ();
				ShootySkiesAnalyticsController.instance.logEventMissionCompleted (dailyMission.quest, dailyMission.date.ToString ("dd/MM/yy"), true);
			} 
			else if (continuesAvailable > 0 && currentObjective.allowContinue) 
			{
				//Can continue
				continuesAvailable--;
				float waitTime = EnvironmentController.floatForKey ("game over continue wait time");

				AnimationHelper.playAfterDelay (this, waitTime, () =>
				{
					float minPercentage = EnvironmentController.floatForKey ("percentageObjectiveToContinue");
					int goal = currentObjective.goalScore;
					int progress = SingletonMono<ObjectiveController>.instance.objectiveCurrentScore;
					// Progress is a fraction of the goal. For example, 30 out of 100 gives 0.3,
					// which is compared with the configured minimum. A goal of 0 gives infinity or
					// NaN here.
					float percentageComplete = (float)progress / (float)goal;

					if (percentageComplete < minPercentage)
					{
						playerDidFailDailyMission ();
						ShootySkiesAnalyticsController.instance.logEventMissionCompleted (dailyMission.quest, dailyMission.date.ToString ("dd/MM/yy"), false);
					} 
					else 
					{
						menuController.showDailyMissionContinue ();
						ShootySkiesAnalyticsController.instance.logEventMissionContinueOffered (dailyMission.quest, dailyMission.date.ToString ("dd/MM/yy"));
					}
				});
			} 
			else //No continue available
			{
				playerDidFailDailyMission ();
				ShootySkiesAnalyticsController.instance.logEventMissionCompleted (dailyMission.quest, dailyMission.date.ToString ("dd/MM/yy"), false);
				LootDropTableController.instance.resetBossesSeen ();
			}
		}
		else if (continuesAvailable > 0 && ConfigurationController.PaxMode == false) 
		{
			//During regular game

			if (stillInTutorial == false) 
			{
				continuesAvailable--;
			}

			float waitTime = EnvironmentController.floatForKey ("game over continue wait time");

			AnimationHelper.playAfterDelay (this, waitTime, () =>
			{
				int minForContinue = EnvironmentController.intForKey ("minimum score for continue");

				// Under the minimum score the round ends at once, except in the tutorial, where
				// the continue is always shown.
				if (EconomyController.playerScore () < minForContinue && stillInTutorial == false) 
				{
					gameOver ();
				} 
				else 
				{
					menuController.showContinue (stillInTutorial);
				}
			});

		} 
		else 
		{
			gameOver ();
		}
	}

	public void playerDidCompleteDailyhMission()
	{
		// The end screens run one second later, while the observers are removed immediately. This
		// prevents a second objective notification from running this path again.
		AnimationHelper.playAfterDelay (this, 1, () =>
			{
				player.endedDailyMission();
				endOfDailyMission();
				SingletonMono<DailyMissionController>.instance.EndCurrentDailyMission();
				missionOver();
			});

		removeDailyMissionObservers ();
	}

	public void playerDidFailDailyMission()
	{
		AnimationHelper.playAfterDelay (this, 1, () =>
			{
				player.endedDailyMission();
				endOfDailyMission();
				SingletonMono<DailyMissionController>.instance.EndCurrentDailyMission();
				missionFailed();
			});

		removeDailyMissionObservers ();
	}

	private void endOfDailyMission()
	{
		hidePanelWithName("PauseButtonPanel");
		if (EnvironmentController.boolForKey ("showQAPanel")) {
			hidePanelWithName ("DailyMissionDebugButtons");
		}

		EconomyController.save();

		showCountdownOnAway = false;

		playerIsActive = false;

		hasGameRestartedFromDeath = false;

		menuController.showNewOffers = false;

		StopAllCoroutines ();

		NotificationServer.instance.postNotification("GameOverNotification");
		
	}

	#endregion


	#region user interface and menus

	public void shareSuppliedPolaroid(SharePolariod thePolaroid)
	{
		shareControllerInstance.shareThisImage (thePolaroid);
	}

	public void showOptionsMenu()
	{
		menuController.showOptions();
	}



	public void showDebugStatus()
	{
		moveOutAllPanels();
		CommandDispatch.run("debugStatus");
	}

	public void showFitOutScreen()
	{
		showFitOutScreen(needsLoading);
	}

	public void showLoadingScreen()
	{
		if(Application.isPlaying  == false)
		{
			logoMover.jumpToTop ();
		} 
		else 
		{
			NotificationServer.instance.postNotification("LogoShouldAnimateNotification");
			logoMoverMoveIn ();		
		}
	}

	public void startContinueFromPause()
	{
		startContinue ();
		// The pause is set after startContinue, so the continue is prepared but held until the
		// player resumes.
		gameIsPaused = true;
	}

	public void startContinue()
	{
		MDebug.Log("startContinue!");
		showPanelWithName("GameTouchControlPanel", 0);
		SoundController.playSoundEvent (playerContinueSoundEvent);

		NotificationServer.instance.postNotification("PlayerShouldContinueNotification");
		NotificationServer.instance.postNotification("ContinueWillStartNotification");

		startGameTerrain();

		PlaylistController playlist = FindObjectOfType<PlaylistController>();
		playlist.continuePlaylist();

		showCountdownOnAway = true;

		playerIsActive = true;

		// 4.5 s of invulnerability covers the return to play after a continue.
		player.unbreakableForSeconds (4.5f);

		AnimationHelper.playAfterDelay(this, 0.1f, ()=>
		{
			if(progressBarEnabled)
			{
				// don't bring up progress bar if the boss is active, it will stomp the boss panel.
				if(interfacePanels.panelIsShowing("BossHealthBanner"))
				{
					return;
				}
			
				showPanelWithName("QuestProgressBanner", 0.35f);
			}
		});
	}
		

	public void startContinueDailyMission(bool startFromPause = true)
	{
		gameIsPaused = startFromPause;

		MDebug.Log("startContinue!");
		hidePanelWithName("DailyMissionContinueBannerThermometer");
		hidePanelWithName("ContinueQuestProgressBanner");
		hidePanelWithName("ContinueBannerDailyMissionAd");
		hidePanelWithName("ContinueBannerDailyMissionsCoins");
		hidePanelWithName("DailyMissionProgressBanner");
		hidePanelWithName("DailyMissionsContinueBanner");


		showPanelWithName("GameTouchControlPanel", 0);
		SoundController.playSoundEvent (playerContinueSoundEvent);

		NotificationServer.instance.postNotification("PlayerShouldContinueNotification");
		NotificationServer.instance.postNotification("ContinueWillStartNotification");

		startGameTerrain();

		PlaylistController playlist = FindObjectOfType<PlaylistController>();
		playlist.continuePlaylist();

		showCountdownOnAway = true;

		playerIsActive = true;

		player.unbreakableForSeconds (4.5f);

		AnimationHelper.playAfterDelay(this, 0.1f, ()=>
			{
				if(progressBarEnabled)
				{
					// don't bring up progress bar if the boss is active, it will stomp the boss panel.
					if(interfacePanels.panelIsShowing("BossHealthBanner"))
					{
						return;
					}

					showPanelWithName("QuestProgressBanner", 0.35f);
				}
			});
	}

	public void moveOutAllPanels()
	{
		interfacePanels.moveOutAll();
	}

	private void moveOutAllPanels(Command theCommand)
	{
		interfacePanels.moveOutAll();
	}

	private void hidePanel(Command theCommand)
	{
		// Argument 1 of the script command is the panel name. For showPanel, argument 2 is the
		// move time.
		hidePanelWithName(theCommand[1]);
	}

	private void showPanel(Command theCommand)
	{
		showPanelWithName(theCommand[1], theCommand.floatForArg(2));
	}

	public void showPanelWithName(string name, float time, float slot)
	{
		PanelMover panel = interfacePanels.panelWithName (name);
		// Throws if no panel has this name. A panel without a BannerSlot ignores the slot and is
		// still shown.
		BannerSlot bannerSlot = panel.GetComponent<BannerSlot> ();
		if (bannerSlot != null)
		{
			bannerSlot.setBannerSlot (slot);
		} 
		else 
		{
			MDebug.Log("GameController.showPanelWithName() called with slot argument but " + name + " has no banner slot");
		}	
	
		showPanelWithName (name, time);
	}

	/// <summary>
	/// Shows the panel with name. 
	/// </summary>
	/// <param name="name">Name.</param>
	public void showPanelWithName(string name, float time = 0)
	{
		interfacePanels.moveInPanelWithName(name, time);
	}

	/// <summary>
	/// Hides the panel with name
	/// </summary>
	/// <param name="name">Name.</param>
	public void hidePanelWithName(string name)
	{
		interfacePanels.moveOutPanelWithName(name);
	}


	public void resetTryCharacter()
	{
		string oldKey = EconomyController.playerStringForKey("previousToTryCharacter");
		EconomyController.setPlayerStringForKey("character selected", oldKey);
		EconomyController.setPlayerStringForKey("currentTryCharacterKey", "none");
	}

	public void tryCharacter(string characterID)
	{
		EconomyController.setPlayerStringForKey("previousToTryCharacter", EconomyController.playerStringForKey("character selected"));

		EconomyController.setPlayerStringForKey("currentTryCharacterKey", characterID);
		EconomyController.setPlayerStringForKey("character selected", characterID);
		// The tried character lasts through the countdown. Starting from 3, it is reverted on the
		// fourth clear, when the count drops to -1.
		EconomyController.setPlayerIntForKey("tryCharacterCountdown", 3);

		currentCharacterKey = characterID;
	}

	private void decrementTryCharacter()
	{
		string currentTryString = EconomyController.playerStringForKey("currentTryCharacterKey");
		if(currentTryString == null || currentTryString.Length == 0 || currentTryString.ToLower() == "none")
		{
			return;
		}
		
		// reset the try key if we have manually switched players
		if(currentTryString != currentCharacterKey)
		{
			EconomyController.setPlayerStringForKey("currentTryCharacterKey", "none");
			return;
		}

		int count = EconomyController.playerIntForKey("tryCharacterCountdown", 0);
		count = count - 1;
		EconomyController.setPlayerIntForKey("tryCharacterCountdown", count);

		if(count < 0)
		{
			resetTryCharacter();
		}
	}

	public void replayMission()
	{
		DailyMissionController dailyMissionController = SingletonMono<DailyMissionController>.instance;
		DailyMission mission = dailyMissionController.currentDailyMission;
		if (mission == null) 
		{
			mission = dailyMissionController.lastDailyMission;
		}
		if(mission == null)
			return;

		// Stops the character head from resetting while the game is cleared for the replay.
		PlayerController.suppressHeadReset = true;
		ClearGame();

		AnimationHelper.playAfterDelay(this, 1f, ()=> 
		{
			// The clear is done; the pilot's new head needs the head shown again.
			PlayerController.suppressHeadReset = false;
			mission.setupMission();
			// Posting the first-input notification again runs the normal round start before the
			// mission begins 0.1 s later.
			NotificationServer.instance.postNotification ("FirstPlayerInputNotification");

			AnimationHelper.playAfterDelay (this, 0.1f, () =>
				{
					startDailyMission (mission);
				});
		});
		
	}

	public void ClearGame()
	{
		MDebug.LogLtBlue("GameController.ClearGame()", null);
		SingletonMono<DailyMissionController>.instance.EndCurrentDailyMission ();
		EconomyController.resetRoundWallet ();
		EconomyController.save ();
		gotGoodScore = false;

		// select a new character, checking for the tryout value
		// pass back the default askign character head to update
		decrementTryCharacter();


		ignoreFirstInput = false;
		gameIsPaused = false;
		gamePlaySpeed = normalSpeed;
		moveOutAllPanels ();
		AnimationHelper.playAfterDelay(this, 0.4f, ()=>
			{
				NotificationServer.instance.postNotification("GameShouldClearNotification");
			});

		AnimationHelper.playAfterDelay(this, 0.8f, ()=>
			{
				NotificationServer.instance.postNotification("GameShouldRestartNotification");
			});
	}

#endregion


	#region main loading / running game

	/// <summary>
	/// Shows the fit out screen.
	/// </summary>
	/// <param name="showLoading">If set to <c>true</c> shows the loading screen first.</param>
	public void showFitOutScreen(bool showLoading)
	{

		NotificationServer.instance.postNotification ("SpecialPanelsOverlayShouldHideNotification");

		SingletonMono<DailyMissionController>.instance.EndCurrentDailyMission ();
		EconomyController.resetRoundWallet ();
		EconomyController.save ();
		gotGoodScore = false;

		//
		// select a new character, checking for the tryout value
		// pass back the default askign character head to update
		decrementTryCharacter();

		ignoreFirstInput = false;
		gameIsPaused = false;

		currentCharacterKey = EconomyController.playerStringForKey ("character selected");

		// if we somehow realized by here that we don't have a character id that actually exists...
		checkForValidCharacterID ();

		MDebug.LogPink ("checkRandomCharacters: currentCharacterKey = " + currentCharacterKey);
		// So this can activate code for only first player descendants
		checkRandomCharacters ();
		MDebug.LogPink ("Have checkRandomCharacters: currentCharacterKey = " + currentCharacterKey);

		if(debugBoot) MDebug.LogBlue("[GAMECONTROL] setting head: " + currentCharacterKey, null);

		// Each fitout gives back exactly one continue for the next round.
		continuesAvailable = 1;

		// USED TO HANDLE UNLOCK
		prizes.hidePrizes();
		if(PrizeController.goldenTicketMachine)
		{
			PrizeController.goldenTicketMachine.hidePrizes();
		}
		gamePlaySpeed = normalSpeed;

		if(showLoading)
		{

			moveOutAllPanels();
			showLoadingScreen();

			NotificationServer.instance.postNotification("GameShouldLoadNotification");
			NotificationServer.instance.postNotification("CharacterHeadShouldUpdate");

			// The second moveOutAll at 0.1 s catches panels that start moving in during the frame
			// when the loading screen was shown.
			AnimationHelper.playAfterDelay(this, 0.1f, ()=>
				{
					moveOutAllPanels();
				});


			AnimationHelper.playAfterDelay(this, 0.4f, ()=>
				{
					NotificationServer.instance.postNotification("GameShouldClearNotification");
				});

			AnimationHelper.playAfterDelay(this, 0.8f, ()=>
				{
					NotificationServer.instance.postNotification ("TerrainLightsNeedUpdateNotification");
					logoMoverMoveToTop();
					menuController.runFitOut();
					NotificationServer.instance.postNotification("GameShouldRestartNotification");
					needsLoading = false;

					NotificationServer.instance.postNotification("ShowFitoutDidCompleteNotification");
				});
		}
		else
		{
			moveOutAllPanels();

			NotificationServer.instance.postNotification("TerrainLightsNeedUpdateNotification");
			NotificationServer.instance.postNotification("LogoShouldNotAnimateNotification");
			NotificationServer.instance.postNotification("CharacterHeadShouldUpdate");

			menuController.runFitOut();
			logoMover.moveInAtTop ();
			needsLoading = false;

			NotificationServer.instance.postNotification("ShowFitoutDidCompleteNotification");
		}

		movePlayerToFitoutPosition();

		// Start the Jam Session animation
		player.swapper.startAnimation();
	}

	private void hideFitOutScreen()
	{

		hidePanelWithName("FitoutPlay");
		hidePanelWithName("FitoutUpgradeSlot");
		hidePanelWithName ("FingerAnimation");
		hidePanelWithName ("DevBuildPanel");
		hidePanelWithName ("FitoutDailyMissions");

	}

	private void movePlayerToFitoutPosition()
	{
		if(terrain == null)
		{
			terrain = FindObjectOfType<TerrainMachine>();
		}

		// false sets the terrain's fitout movement. The notification below still brings the player
		// into position even if the terrain is not moving.
		terrain.setMovementDirection(false);

		// ... then, even if it's not moving the player still needs to arrive in the fitout index
		NotificationServer.instance.postNotification("PlayerShouldMoveToFitoutPosition");

	}
		
	#endregion

	#region public game state interface
	private TerrainMachine terrain;

	public FreeGiftDisplay freeGiftDisplay;

	public void startGameTerrain()
	{
		if(terrain == null)
		{
			terrain = FindObjectOfType<TerrainMachine>();
		}
		terrain.setMovementDirection(true);
	}

	public string currentTerrainTag()
	{
		if(terrain == null)
		{
			terrain = FindObjectOfType<TerrainMachine>();
		}
		return terrain.currentTerrainTag;
	}

	// returns the transforms of all active enemies that have not been killed
	// the distinction between active and ACTIVE gets a little hairy IRL
	//
	// THIS IS WHAT ENEMIES TARGET BY FINDING THE FIRST ENEMY THEY CAN WITH THIS METHOD
	public List<Transform> currentlyActiveEnemies() 
	{
		List<Transform> targets = new List<Transform>();

		for (int i = 0; i < enemyContainer.childCount; i++)
		{
			// Only children that have an EnemyController and are not killed count. Children are
			// read in container order, and enemies take the first entry.
			EnemyController ec = enemyContainer.GetChild(i).gameObject.GetComponent(typeof(EnemyController)) as EnemyController;

			if(ec != null)
			{
				
				if(ec.killed == true)
				{
					continue;
				}

				if(enemyContainer.GetChild(i).gameObject.activeSelf == true)
				{
					targets.Add(enemyContainer.GetChild(i));
				}

				
			}
		}

		return targets;
	}

	public List<EnemyController> currentlyTargetableEnemyControllers()
	{
		List<EnemyController> targets = new List<EnemyController>();

		for (int i = 0; i < enemyContainer.childCount; i++)
		{
			EnemyController ec = enemyContainer.GetChild(i).gameObject.GetComponent(typeof(EnemyController)) as EnemyController;

			if(ec != null)
			{

				if(ec.killed == true)
				{
					continue;
				}
						
				// Unlike currentlyActiveEnemies, this uses canBeTargeted instead of activeSelf.
				if(ec.canBeTargeted() == true)
				{
					targets.Add(ec);
				}

			}
		}

		return targets;
	}

	public Transform randomEnemyTarget()
	{
		List<EnemyController> targets = currentlyTargetableEnemyControllers();

		if(targets.Count == 0 || targets == null)
		{
			return null;
		}

		// Range with int arguments excludes the upper bound, so the index is always valid for a
		// non-empty list.
		int randomIndex = UnityEngine.Random.Range(0, targets.Count);
		EnemyController ec = targets[randomIndex];

		if(ec == null)
		{
			return null;
		}

		GameObject go = ec.gameObject;

		if(go == null)
		{
			return null;
		}

		return go.transform;
	}

	// returns true if an object at this world location is on the screen and visbible
	// otherwise it returns false (offscreen)
	public static bool isOnScreen(Vector3 worldPosition)
	{
		// Viewport coordinates run from 0 to 1 on both axes, and the edges themselves count as on
		// screen. z is ignored, so a point behind the camera can still pass.
		Vector3 screenPosition = instance.mainCamera.WorldToViewportPoint(worldPosition);

		if(screenPosition.x < 0)
		{
			return false;
		}

		if(screenPosition.x > 1)
		{
			return false;
		}

		if(screenPosition.y < 0)
		{
			return false;
		}

		if(screenPosition.y > 1)
		{
			return false;
		}

		return true;
	}

	public static bool positionIsOutsideCullingBounds(Vector3 position)
	{
		// Shorthand for the three-argument overload with both flags off, which leaves only the
		// lower-z check.
		return positionIsOutsideCullingBounds (position, false, false);
	}

	public static bool positionIsInViewFrustrum(Vector3 position)
	{
		// The result is stored in a Vector2, so the depth from WorldToViewportPoint is dropped and
		// only x and y are tested.
		Vector2 screenPosition = instance.mainCamera.WorldToViewportPoint(position);

		if(screenPosition.x < 0)
		{
			return false;
		}

		if(screenPosition.y < 0)
		{
			return false;
		}

		if(screenPosition.x > 1)
		{
			return false;
		}

		if(screenPosition.y > 1)
		{
			return false;
		}

		return true;
	}

	public static bool positionIsInFiringRange(Vector3 position)
	{
		Vector2 screenPosition = instance.mainCamera.WorldToViewportPoint(position);

		if(screenPosition.x < 0)
		{
			return false;
		}

		// The bottom edge here is canShootBackstop rather than 0. With the default of 0.3,
		// anything in the lowest 30 percent of the viewport counts as out of firing range even
		// though it is on screen.
		if (screenPosition.y < instance.canShootBackstop) 
		{
			return false;
		}
			
		if(screenPosition.x > 1)
		{
			return false;
		}

		if(screenPosition.y > 1)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Each flag turns on one side of the culling box independently, and the first side that fails
	/// returns true. z is compared against the lower and upper transforms and x against the left
	/// and right ones. With every flag false the result is always false.
	/// </summary>
	public static bool positionIsOutsideCullingBounds(Vector3 position, bool checkUpper, bool checkLeft,bool checkRight, bool checkLower)
	{
		//
		// Notice: this method assumes bullets come from the bottom.
		//
		// upper = furthes enemy boundry
		// left, right bounds are the sides of screen
		// lower boundary is where ship fires from - no bullets can ever have to pass the lower boundry
		//
		// therefore, the check upper boolean is more important than the left/right since
		// check b is not strictly required, but enemies can exist near the edges of the playfield for a cleaner look.

		// properites:
		// z: is the loomend, x is the side, y is still the height

		if(checkLower == true)
		{
			if(position.z < instance.lowerCullingTransform.position.z)
			{
				return true;
			}
		}

		if(checkUpper == true)
		{
			if(position.z > instance.upperCullingTransform.position.z)
			{
				return true;
			}
		}
			
		if(checkRight == true)
		{
			if( position.x > instance.rightCullingTransform.position.x)
			{
				return true;
			}
		}

		if(checkLeft == true)
		{
			if( position.x < instance.leftCullingTransform.position.x)
			{
				return true;
			}
		}

		// otherwise
		return false;
	}

	/// <summary>
	/// The lower bound is always checked, whatever the flags. Upper is checked only when the
	/// position is not already behind the lower bound. The sides are checked only when
	/// checkLeftAndRight is true, so passing false skips the x comparisons completely.
	/// </summary>
	public static bool positionIsOutsideCullingBounds(Vector3 position, bool checkUpperBounds, bool checkLeftAndRight)
	{
		// we always check the lower bounds transform, this
		// check if the position is behind the ship and set checkLeftAndRight to false to optimize some calls
		if(position.z < instance.lowerCullingTransform.position.z)
		{
			return true;
		}
		else if(checkUpperBounds == true)
		{
			if( position.z > instance.upperCullingTransform.position.z)
			{
				return true;
			}
		}


		if( checkLeftAndRight == false)
		{
			return false;
		}
		else
		{
			if( position.x > instance.rightCullingTransform.position.x)
			{
				return true;
			}
			else if( position.x < instance.leftCullingTransform.position.x)
			{
				return true;
			}
		}

		// otherwise
		return false;
	}

	#endregion

	#region window text subscription methods
	private void proModeDidChange()
	{
		// Reads the saved pro mode flag, which gives either proModeTimeScale or 1. This feeds both
		// the speed and the bullet scale.
		currentProModeTimeScale = EconomyController.proModeActive() ? proModeTimeScale : 1;
	}

	#endregion
	private void deactivateShadows()
	{
		MeshRenderer[] allMeshes = FindObjectsOfType<MeshRenderer>();
		for(int i = 0; i < allMeshes.Length; i++)
		{
			allMeshes[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			allMeshes[i].receiveShadows = false;
		}
	}

	public void adjustAllCameras()
	{
		float aspectRatio = gameUIRect.rect.width / gameUIRect.rect.height;

		//
		// cameras are configured with the env keys:
		// "camera min aspect " + objectName
		// "camera max aspect " + objectName
		//

		Camera[] allCameras = FindObjectsOfType<Camera>();
		for( int i = 0; i < allCameras.Length ; i++){

			// Cameras without a min-aspect key are left as they are. Only named, configured
			// cameras get a new FOV.
			if(EnvironmentController.stringForKey("camera min aspect " + allCameras[i].name) == null)
			{
				continue;
			}

			float minAspectRatio = EnvironmentController.floatForKey("camera min aspect " + allCameras[i].name);
			float maxAspectRatio = EnvironmentController.floatForKey("camera max aspect " + allCameras[i].name);

			float minFov = EnvironmentController.floatForKey("camera min fov " + allCameras[i].name);
			float maxFov = EnvironmentController.floatForKey("camera max fov " + allCameras[i].name);

			// FOV follows aspect linearly and is clamped. For example, aspect 0.5 to 0.75 mapped
			// to FOV 60 to 50 gives 55 at aspect 0.625.
			float lerpFactor = Mathf.InverseLerp(minAspectRatio,maxAspectRatio,aspectRatio);
			float finalFOV = Mathf.Lerp (minFov,maxFov, lerpFactor);

			allCameras[i].fieldOfView = finalFOV;
		}

	}


	public void hookScript(string scriptName)
	{
		MDebug.Log("HOOK SCRIPT!!! "+scriptName);
		CommandDispatch.run(scriptName);
	}

	private void registerGameControlCommands()
	{
		CommandDispatch.dispatcher.registerFunction("hidePanel", hidePanel);
		CommandDispatch.dispatcher.registerFunction("hidePanels", moveOutAllPanels);
		CommandDispatch.dispatcher.registerFunction("showPanel", showPanel);
		CommandDispatch.dispatcher.registerFunction("wait", delayCommands);
		CommandDispatch.dispatcher.registerFunction("enableProgressBar", enableProgressBar);
		CommandDispatch.dispatcher.registerFunction("disableProgressBar", disableProgressBar);
	}

	private bool progressBarEnabled = true;

	private void enableProgressBar(Command theCommand)
	{
		progressBarEnabled = true;
	}

	private void disableProgressBar(Command theCommand)
	{
		progressBarEnabled = false;
	}
		
	#region show ad presentations

	public void showVideoAd()
	{
		showVideoAd(videoAdDidComplete);	
	}

	public void showVideoAd(Action<int> completion)
	{
		MDebug.Log("trying to show ad...");
		NotificationServer.instance.postNotification ("VideoAdWillShowNotification");
		menuController.showPanelWithName ("darkDropAds");

		if (EnvironmentController.boolForKey ("autoplay is active")) {
			menuController.showPanelWithName ("PregameLoadScreen");        
		}

		AdNetworkController.instance.showVideoAd (completion, "DefaultRewardedVideo");
	}

	// this passes the currency earned back to the controller from the ads callback
	public void videoAdDidComplete( int currencyEarned )
	{
		menuController.hidePanelWithName("darkDropAds");
		if (EnvironmentController.boolForKey ("autoplay is active")) {
			menuController.hidePanelWithName ("PregameLoadScreen");        
		}

		MDebug.Log("DID SHOW AD, AND IT WAS GOOD? " + currencyEarned);

		NotificationServer.instance.postNotification("VideoAdWasCompletedNotification");

		if(currencyEarned > 0)
		{


			// ECONOMY HOOK: gift wallet
			// Earned super win? means you got more than fat stack -- you really did good!
			//
			if(currencyEarned == 76)
			{
				currencyEarned = currencyEarned * 2;
			}
			SegmentController.setPlayerInSegment (PlayerSegment.earnCoinsAdWatcher);
			SegmentController.watchedEarnCoinsAd();

			MDebug.LogPink("ECONOMY_02:ADS:EARN_COINS " + EconomyController.playerWallet());
			// ECONOMY_02:ADS:EARN_COINS

			EconomyController.incrementAdsPerSession();

			string messageToPlayer = LocalizationController.stringForKey("EARNED_CURRENCY");
			messageToPlayer = messageToPlayer.Replace("<1>", currencyEarned.ToString());

			freeGiftDisplay.show(false);
			freeGiftDisplay.onlyExplodeCoinsForAdReward(currencyEarned);


			// this is the banner above the top score
			EconomyController.instance.soonToBeGiftWalletAmount = EconomyController.playerWallet() + currencyEarned;
			NotificationServer.instance.postNotification("ShowEarnedCoinsNotification", messageToPlayer);
			menuController.showOffersFromEarnCoins ();
		} 
		else 
		{
			menuController.showOffersFromEarnCoins ();
			NotificationServer.instance.postNotification("ShowEarnedCoinsNotification", null);
		}

	}

	public void questGiftHasEarntCoins(int currencyEarned)
	{
		MDebug.LogGreen ("QUEST GIFT HAS GIVEN " + currencyEarned  + " COINS");

		string messageToPlayer = LocalizationController.stringForKey("EARNED_CURRENCY");
		messageToPlayer = messageToPlayer.Replace("<1>", currencyEarned.ToString());

		NotificationServer.instance.postNotification("ShowEarnedCoinsNotification", messageToPlayer);

		// this is the hook that sets the coin counter to ramp up to and hook to the surprise details
		// the coins will only be added after the poop out screen.
		EconomyController.instance.soonToBeGiftWalletAmount = EconomyController.playerWallet() + currencyEarned;

		// don't Fire this until the quest gift "poop out" animation is completed.
		// give poop out screen time to fade in
		menuController.Invoke("showOffersFromQuestGift", 2f);
	}

	public void questGiftHasUnlockedBoost(string boostToUnlock)
	{
		MDebug.LogGreen ("IF I WAS BETTER YOU'D HAVE A BOOST NOW");

		// this is the hook that sets the coin counter to ramp up to and hook to the surprise details
		// the boost will only be added after the poop out screen.
		NotificationServer.instance.postNotification("BoostShouldUnlockNotification", boostToUnlock);
	}

	public void showGameOverWithOffers()
	{
		menuController.showGameOverWithOffers ();
	}
	#endregion

	#region process methods
	private void delayCommands(Command theCommand)
	{
		float delayDuration = theCommand.floatForArg (1);

		// Waits under 0.001 s return at once and do not stop the command queue.
		if (delayDuration < 0.001) {
			return;
		}

		// Processing is halted so the commands queued after "wait" run only when the delay ends
		// and the queue restarts.
		CommandDispatch.dispatcher.stopProcessing ();
		AnimationHelper.playAfterDelay (this, delayDuration, () => {
			CommandDispatch.dispatcher.startProcessing ();
			CommandDispatch.dispatcher.processCommandQueue ();
		});
	}

	private void gameShouldClearNotification(object note)
	{
		List<GameObject> objectsToReturn = new List<GameObject>();
		// A clear can arrive before finishStarting has found the container, and it is then
		// ignored.
		if(enemyContainer == null)
		{
			return;
		}
		for( int i = 0; i < enemyContainer.childCount; i++)
		{
			objectsToReturn.Add(enemyContainer.GetChild(i).gameObject);
		}
		// Every child is returned to the pool, including killed or inactive enemies.
		ObjectFactory.instance.returnPooledObjects(objectsToReturn);
	}

	#endregion

	#region specific behaviors

	public void notEnoughCoinsNotification(object note)
	{
		interfacePanels.moveInPanelWithName("GetMoreCoinsPanel");
	}

	/// <summary>
	/// Unlocks all button was pressed. BIG HACK - this just gives the player near enough what they would need
	/// to buy everything in the game (but prizes and vip skins). It does not unlock all characters.
	/// </summary>
	public void unlockAllButtonWasPressed()
	{
		EconomyController.incrementWallet(10000);
		EconomyController.unlockEverything ();
	}

	// we want to consider weird cases like
	// when the remote sends a file to us from the cloud that doesn't have a  valid save key because there is some bug
	// and it is white listed and so we could choose it.
	private void checkForValidCharacterID()
	{
		CharacterSelectionController cSC = FindObjectOfType<CharacterSelectionController> ();

		if (cSC.idIsValid (currentCharacterKey)) {
			return;
		}

		MDebug.LogGreen ("character ID is not valid, choosing random");
		// An invalid saved key is replaced in the save as well, so the next launch starts out
		// valid.
		EconomyController.setPlayerStringForKey("character selected", "goodguy_random");
		currentCharacterKey = "goodguy_random";
	}

	private void checkRandomCharacters()
	{
		// Plain and gold random keys are resolved separately. Any other key is left unchanged.
		if(currentCharacterKey == "goodguy_random")
		{
			currentCharacterKey = specials.randomCharacterID ();
		}


		if(currentCharacterKey == "goodguy_random_gold")
		{
			currentCharacterKey = specials.randomGoldCharacterID();
		}
	}

	#endregion

	public static Color goldUIElementColor = new Color (1f, 0.85f, 0f, 1f);

	public static bool delayStartingPlaylist = false;

}
