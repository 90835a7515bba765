/*
 * Builds the main scene in code and wires every controller it needs. Build first sets the physics
 * layer rules, then makes the camera, the world markers and the touch surface, the pooled prefabs,
 * the player, the UI and the controllers. After the menus and carousels, it gives the
 * GameController its references and bootstrap list. The developer, extras, ball-mode and kiosk
 * builders then run, and serialization defaults are filled on everything collected. The static
 * controllers object is shared state: Controller<T> can only run after Build has created it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Scene 1: the main scene. The play field lies in the x-z plane at y = GameController.playFieldHeight, seen from
// above by the main camera (screen up is +z); enemies come in from +z, the player flies at the bottom.
public static class MainScene
{
	public static readonly string[] pilots = { "goodguy_cat", "goodguy_dog", "goodguy_bear", "goodguy_owl", "goodguy_fox", "goodguy_bat", "goodguy_frog", "goodguy_cowboy" };
	public static readonly string[] boosts = { "item_double_guns", "item_tom_cruze_missile" };
	public static readonly string[] ships = { "ship_cat", "ship_dog" };
	public static readonly string[] enemies = { "enemy_animal_cat_2", "enemy_animal_dog_1" };
	public static readonly string[] terrainTiles = { "terrain_forest_01", "terrain_forest_02", "terrain_snow_01", "terrain_western_01" };
	// Layers and the project's layer collision matrix: a ship's own bullets pass through it, bullets pass each other.
	public const int playerInputLayer = 8, playerLayer = 9, playerBulletLayer = 10, enemyLayer = 11, enemyBulletLayer = 12, pickupLayer = 13;

	/// <summary>
	/// GetComponentsInChildren&lt;Transform&gt;(true) returns go's own transform and all
	/// descendants, inactive ones too, so the whole hierarchy ends up on the layer.
	/// </summary>
	public static void SetLayer(GameObject go, int layer)
	{
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = layer;
	}

	/// <summary>
	/// IgnoreLayerCollision changes the project-wide 3D physics matrix. The first loop also covers
	/// i = 8, so the input layer collides with nothing, even itself. Raycasts with a layer mask
	/// still reach it.
	/// </summary>
	static void layerCollisionMatrix()
	{
		for (int i = 0; i < 32; i++) Physics.IgnoreLayerCollision(playerInputLayer, i);
		// Each row is a pair of layers that no longer collide. For example, { playerLayer,
		// playerBulletLayer } makes layers 9 and 10 ignore each other. Pairs not listed, such as
		// player with enemy bullets or enemy with player bullets, keep colliding.
		int[,] ignored = {
			{ playerLayer, playerBulletLayer }, { enemyLayer, enemyBulletLayer }, { playerBulletLayer, enemyBulletLayer },
			{ playerBulletLayer, playerBulletLayer }, { enemyBulletLayer, enemyBulletLayer }, { enemyLayer, enemyLayer },
			{ pickupLayer, enemyLayer }, { pickupLayer, playerBulletLayer }, { pickupLayer, enemyBulletLayer }, { pickupLayer, pickupLayer },
		};
		// GetLength(0) counts the rows, here 10, and each row takes one IgnoreLayerCollision call.
		for (int i = 0; i < ignored.GetLength(0); i++) Physics.IgnoreLayerCollision(ignored[i, 0], ignored[i, 1]);
	}

	/// <summary>
	/// Set at the start of Build. Controller&lt;T&gt; parents under it, so calling
	/// Controller&lt;T&gt; before Build throws on a null reference.
	/// </summary>
	static GameObject controllers;

	/// <summary>
	/// With no name the object takes the type's name. For example,
	/// Controller&lt;LODController&gt;() makes an object "LODController" under Controllers.
	/// </summary>
	static T Controller<T>(string name = null) where T : Component
	{
		return Scenes.Add<T>(name ?? typeof(T).Name, controllers.transform);
	}

	/// <summary>
	/// Every marker sits at the play field's height, so x is screen right and z is screen up. The
	/// tag is set only when one is given.
	/// </summary>
	static Transform Marker(string name, Transform parent, float x, float z, string tag = null)
	{
		GameObject go = Scenes.Obj(name, parent, x, GameController.playFieldHeight, z);
		if (tag != null) go.tag = tag;
		return go.transform;
	}

	public static void Build()
	{
		// Scenes.roots collects the objects built here. Clearing it keeps objects from an earlier
		// build out of the defaults pass at the end.
		Scenes.roots.Clear();
		layerCollisionMatrix();
		controllers = Scenes.Obj("Controllers");

		// Cameras: the main camera and the references SpawnController finds by path.
		GameObject gameCameras = Scenes.Obj("GameCameras");
		// At y = 21 and pitched 90 degrees about x, the camera looks straight down at the play
		// field.
		Camera main = Scenes.Obj("Main Camera", gameCameras.transform, 0, 21, 0).AddComponent<Camera>();
		main.tag = "MainCamera";
		main.transform.localEulerAngles = new Vector3(90, 0, 0);
		main.fieldOfView = 50;
		CameraAnimator cameraAnimator = main.gameObject.AddComponent<CameraAnimator>();
		Marker("leftRef", gameCameras.transform, -5.25f, 9.3f);
		Marker("rightRef", gameCameras.transform, 5.25f, 9.3f);
		Marker("leftLowerRef", gameCameras.transform, -5.25f, -9.3f);

		// Culling bounds, homes and the enemy container.
		GameObject world = Scenes.Obj("World");
		// Bounds sit just beyond the camera refs: upper at z 14, lower at z -13, sides at x ±9.
		Transform upper = Marker("upperCulling", world.transform, 0, 14);
		Transform lower = Marker("lowerCulling", world.transform, 0, -13);
		Transform left = Marker("leftCulling", world.transform, -9, 0);
		Transform right = Marker("rightCulling", world.transform, 9, 0);
		Marker("playerHome", world.transform, 0, -6, "playerHome");
		Marker("bonusHome", world.transform, 0, -5, "bonusHome");
		Marker("fitoutHome", world.transform, 0, -3, "fitoutHome");
		Marker("fitoutExit", world.transform, 0, -11, "fitoutExit");
		Transform enemyContainer = Marker("EnemyContainer", world.transform, 0, 0, "enemyContainer");
		// This overrides the marker's play-field height, putting the container at its parent's
		// origin.
		enemyContainer.localPosition = Vector3.zero;

		// The touch surface the player's finger is raycast onto.
		TouchEventCollector touch = Scenes.Obj("TouchEventCollector", world.transform).AddComponent<TouchEventCollector>();
		// Only this layer's collider is hit by a raycast with playerInputMask. Layer 8 gives the
		// mask 1 << 8 = 256.
		touch.gameObject.layer = playerInputLayer;
		BoxCollider touchPlane = touch.gameObject.AddComponent<BoxCollider>();
		touchPlane.size = new Vector3(40, 0.01f, 60);
		// As a trigger, the thin plane takes no part in collision response.
		touchPlane.isTrigger = true;
		touch.playerCamera = main;
		touch.playerInputMask = 1 << playerInputLayer;
		touch.screenPointMin = new Vector2(0.05f, 0.03f);
		touch.screenPointMax = new Vector2(0.95f, 0.85f);

		// Prefabs the ObjectFactory hands out.
		ObjectFactory factory = Pool.Build();

		// The player is built with the touch collector, and the collector gets its player back
		// right after. The two hold each other.
		PlayerController player = Player.Build(world.transform, main, touch);
		touch.player = player;

		// The UI (the event system first: menus select through it when they are enabled).
		GameObject eventSystem = Scenes.Obj("EventSystem");
		eventSystem.AddComponent<EventSystem>();
		eventSystem.AddComponent<StandaloneInputModule>();
		// The controller-support manager stays on this object. BallAndKiosk later sets its arcade
		// keys and adds this object to the boot list.
		ControllerSupportManager controllerSupport = eventSystem.AddComponent<ControllerSupportManager>();
		controllerSupport.InputModule = eventSystem.AddComponent<InControl.InControlInputModule>();
		Canvas canvas = UiBuilder.Canvas("Canvas");
		LogoMover logo = UiBuilder.Logo(canvas.transform);
		PanelHelper panels = Ui.Build(canvas.transform);

		// Controllers.
		ConfigurationController config = Controller<ConfigurationController>();
		LocalizationController localization = Controller<LocalizationController>();
		localization.englishJSON = Resources.Load<TextAsset>("english");
		localization.jsonFiles = new[] { new JSONForLanguage { language = SystemLanguage.French, jsonFile = Resources.Load<TextAsset>("french") } };
		localization.supportedLanguages = new List<SystemLanguage> { SystemLanguage.English, SystemLanguage.French };
		localization.currentLanguage = SystemLanguage.English;

		GameObject buildTimeConfig = Scenes.Obj("BuildTimePrefabulator", controllers.transform);
		buildTimeConfig.AddComponent<BuildTimePrefabulator>().buildTimeConfigPrefab = Scenes.BuildTimeConfigPrefab();
		LODController lod = Controller<LODController>();
		// The LOD controller gets the very prefab reference held by the BuildTimePrefabulator, not
		// a second prefab.
		lod.buildTimeConfigPrefab = buildTimeConfig.GetComponent<BuildTimePrefabulator>().buildTimeConfigPrefab;

		EconomyController economy = Controller<EconomyController>();
		LootDropTableController loot = Controller<LootDropTableController>();
		Controller<CloudTime>();
		DifficultyController difficulty = Controller<DifficultyController>();
		EnemyInfoController enemyInfo = Controller<EnemyInfoController>();
		// Linear from 2 at count 0 to 6 at count 50. For example, a count of 25 evaluates to 4.
		enemyInfo.countVsHealthScale = AnimationCurve.Linear(0, 2, 50, 6);
		enemyInfo.countVsBossHealthScale = AnimationCurve.Linear(0, 2, 50, 6);
		// Both boss-threshold curves are flat: 0.5 and 0.25 at any count from 0 to 50.
		enemyInfo.countVsBossHalfHealth = AnimationCurve.Linear(0, 0.5f, 50, 0.5f);
		enemyInfo.countVsBossLowHealth = AnimationCurve.Linear(0, 0.25f, 50, 0.25f);
		SpecialCharacterController specials = Controller<SpecialCharacterController>();
		ProgressionController progression = Controller<ProgressionController>();
		AchievementController achievements = Controller<AchievementController>();
		DailyMissionController dailyMissions = Controller<DailyMissionController>();
		DailyMissionsUi.Objectives(dailyMissions);
		// Leaves gives each null art field a blank child object, so the controller's art
		// references are never null.
		ObjectiveController objectives = Inspector.Leaves(Controller<ObjectiveController>());
		SoundController sound = Controller<SoundController>();
		sound.soundLibraryPrefab = Scenes.Prefab("SoundLibrary");
		sound.soundLibraryPrefab.AddComponent<SoundLibrary>();
		main.gameObject.AddComponent<AudioListener>();
		// Sixteen pooled effect sources, each an AudioSource with its AudioSourceController, added
		// to the sound controller's list.
		for (int i = 0; i < 16; i++)
		{
			GameObject source = Scenes.Obj("EffectSource" + i, sound.transform);
			source.AddComponent<AudioSource>();
			sound.effectSources.Add(source.AddComponent<AudioSourceController>());
		}
		ZoneController zones = Zones.Build(world.transform);
		// The two wingman fields are skipped so Leaves does not fill them with blank children.
		// RunContent.SceneParts runs next with the wingmen and the player.
		WingmanController wingmen = Inspector.Leaves(Controller<WingmanController>(), "leftWingman", "rightWingman");
		RunContent.SceneParts(wingmen, player);
		Controller<FiringTargetController>().forwardTarget = Marker("forwardTarget", world.transform, 0, 20);
		Controller<BulletController>();
		PowerupController powerups = Controller<PowerupController>();
		UpgradeController upgrades = Controller<UpgradeController>();
		OfferController offers = Controller<OfferController>();
		Controller<TutorialOffers>();
		GameAutoplayer autoPlayer = Controller<GameAutoplayer>();
		autoPlayer.eventCollector = touch;
		autoPlayer.mainRootCanvas = canvas.GetComponent<RectTransform>();
		autoPlayer.panels = panels;
		autoPlayer.playerHealth = player.GetComponent<Health>();
		autoPlayer.puppetHolder = UiBuilder.Node("PuppetHolder", canvas.transform);
		autoPlayer.fingerPuppet = UiBuilder.Node("FingerPuppet", autoPlayer.puppetHolder.transform, 80, 80).GetComponent<RectTransform>();
		autoPlayer.puppetHolder.SetActive(false);
		HeatmapTouchCollector heatmap = Controller<HeatmapTouchCollector>();
		heatmap.player = player;
		UnlockDisplayBooter unlockBooter = Controller<UnlockDisplayBooter>();
		Inspector.Leaves(Controller<UnlockDisplayController>());
		Inspector.Leaves(Controller<CharacterDetailController>());
		GoldenTicketShop ticketShop = Inspector.Leaves(Controller<GoldenTicketShop>());
		ticketShop.entryPrefab = Scenes.Prefab("ShopEntry").AddComponent<ShopEntry>();
		AttractMode attract = Controller<AttractMode>();
		attract.autoPlayer = autoPlayer;
		TurnOnFunctionalityAfterBoot turnOn = Controller<TurnOnFunctionalityAfterBoot>();
		PrizeController prizes = Prizes.Build(world.transform, false);
		// A second prize build with the flag true. Its controller is not kept; only the first one
		// goes to the GameController.
		Prizes.Build(world.transform, true);
		DeathCameraController deathCam = PickupPrefabs.deathCamera();
		deathCam.transform.SetParent(world.transform, false);
		// Leaves runs after reparenting, so the blank art children are made under the camera's own
		// transform.
		Inspector.Leaves(deathCam);
		PickupPrefabs.bonusCoinExploder().transform.SetParent(world.transform, false);

		// Terrain, spawning and the playlist.
		TerrainMachine terrain = Terrain.Build(world.transform);
		SpawnController spawns = Spawns.Build(world.transform);
		PlaylistController playlist = Controller<PlaylistController>();
		playlist.autoDropper = playlist.gameObject.AddComponent<PowerupAutoDropper>();
		playlist.collectableDropper = playlist.gameObject.AddComponent<CollectableAutoDroppper>();
		PlaybookBuilder.Build(playlist);

		MenuController menu = Ui.Menu(panels, canvas.transform);
		// This must follow Ui.Menu, because the polaroid is read from a panel that Ui.panels holds
		// by then.
		deathCam.deathPolaroid = Ui.panels["DeathPolaroidBanner"].GetComponent<SharePolariod>();
		CharacterSelectionController characters = Carousels.Characters(world.transform, specials);
		SlotItemController boosts = Carousels.Boosts(world.transform);
		Ui.MenuButtons(menu, characters, boosts);
		PilotCarousel.Build(menu, characters);
		MetaUi.Build(menu, characters, boosts, canvas.transform);
		OptionsUi.Build(menu);
		RedeemUi.Build(Controller<CodeRedeemController>(), menu);
		DailyMissionsUi.Build(menu);
		Offers.Build(menu, characters);
		RunContent.Menus();
		// Assigned only once the carousels exist, since both come from the Carousels calls above.
		autoPlayer.characters = characters;
		autoPlayer.items = boosts;

		// The game controller and the boot list.
		GameController game = Scenes.Add<GameController>("GameController");
		game.configController = config;
		game.debugBoot = true;
		game.powerups = powerups;
		game.autoPlayer = autoPlayer;
		game.specials = specials;
		game.buildTimeConfigObject = buildTimeConfig;
		game.menuController = menu;
		game.prizes = prizes;
		game.freeGiftDisplay = MetaUi.gift;
		game.logoMover = logo;
		game.interfacePanels = panels;
		game.gameUIRect = canvas.GetComponent<RectTransform>();
		game.player = player;
		game.playerTarget = player.transform;
		game.mainCamera = main;
		game.enemyContainer = enemyContainer;
		game.upperCullingTransform = upper;
		game.lowerCullingTransform = lower;
		game.leftCullingTransform = left;
		game.rightCullingTransform = right;
		game.bossAnchor = Marker("bossAnchor", world.transform, 0, 5);
		game.walletAnchor = UiBuilder.Node("walletAnchor", canvas.transform, 10, 10, 400, 850).transform;
		game.objectiveCounterAnchor = UiBuilder.Node("objectiveCounterAnchor", canvas.transform, 10, 10, 0, 850).transform;
		game.enemyColliderWaypointAnchor = Marker("enemyColliderWaypointAnchor", world.transform, 5.75f, 9.8f);
		game.earnedCoinsText = UiBuilder.Text("EarnedCoinsText", canvas.transform);
		// Linear from 1 at count 0 to 1.5 at count 20. For example, a count of 10 gives 1.25.
		game.countVsTimeScale = AnimationCurve.Linear(0, 1, 20, 1.5f);
		game.shareControllerPrefab = Scenes.Prefab("ShareController");
		game.shareControllerPrefab.AddComponent<ShareController>();
		// DevTools reads game.walletAnchor, objectiveCounterAnchor, earnedCoinsText and
		// autoPlayer, so it must run after those are assigned.
		DevTools.Build(menu, game, canvas);

		// Every controller with a bootstrap(): the economy and its tables first, then the rest of the game's boot order.
		game.bootstrapObjects = new[] {
			economy.gameObject, loot.gameObject, menu.gameObject, playlist.gameObject, spawns.gameObject, terrain.gameObject,
			zones.gameObject, player.gameObject, enemyInfo.gameObject, specials.gameObject, progression.gameObject,
			achievements.gameObject, difficulty.gameObject, dailyMissions.gameObject, objectives.gameObject,
			characters.gameObject, unlockBooter.gameObject, ticketShop.gameObject, sound.gameObject, lod.gameObject,
			Controller<FontBooter>().gameObject, cameraAnimator.gameObject, wingmen.gameObject, Controller<DeterministicController>().gameObject,
			Controller<WhatsNewController>().gameObject, Controller<DeepLinkController>().gameObject,
			Controller<LocalNotificationController>().gameObject, heatmap.gameObject, attract.gameObject,
			Controller<ShootySkiesAnalyticsController>().gameObject, turnOn.gameObject, offers.gameObject, powerups.gameObject,
			upgrades.gameObject, boosts.gameObject,
		};
		MenuExtras.Build(menu);
		// BallAndKiosk adds the controller-support object to bootstrapObjects by building a new
		// array from the current one. It must therefore come after the list above is assigned, or
		// that assignment would drop the added entry.
		BallAndKiosk.Build(game, controllerSupport);

		// This runs last so it reaches every MonoBehaviour built here, inactive ones included. It
		// fills null strings, lists, arrays, curves and [Serializable] fields. Clearing roots
		// afterwards leaves the next scene builder an empty list.
		Inspector.DefaultsUnder(Scenes.roots);
		Scenes.roots.Clear();
	}
}
