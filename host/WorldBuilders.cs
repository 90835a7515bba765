/*
 * Builds the main scene's content in code: the pooled prefabs, the player's plane, movement zones,
 * terrain, spawn points, the Playbook's quests, the two carousels and the prize machines. Each
 * builder makes objects through Scenes.Obj, Scenes.Prefab and Scenes.Add, sets component fields
 * directly, and returns the main component for the caller to wire up. Pool.Build has to run first:
 * Player.Build reads Pool.playerBullet and Pool.missile, and Carousels.Characters reads Pool.heads
 * and looks up the ObjectFactory in the scene. PlaybookBuilder refers to spawn points, waves and
 * missions only by string, so those names must match Spawns.names and the names given in its own
 * arrays.
 */
using System.Collections.Generic;
using UnityEngine;

// The pool's prefabs: enemies, bullets, pickups, terrain tiles and pilots' heads (ObjectFactory keys are prefab names).
public static class Pool
{
	/// <summary>
	/// Static, filled only by Build, and null before it runs; spreadGun and Player.Build read them.
	/// </summary>
	public static Bullet playerBullet, enemyBullet, missile;
	/// <summary>
	/// Pilot head prefabs in MainScene.pilots order; Build clears the list first so a second run
	/// does not duplicate them.
	/// </summary>
	public static readonly List<GameObject> heads = new List<GameObject>();

	public static ObjectFactory Build()
	{
		// The bullets come first because enemy() gives each enemy prefab enemyBullet; building
		// enemies before this line would hand them a null bullet.
		playerBullet = Prefabs.bullet("bullet_player", 30f);
		enemyBullet = Prefabs.bullet("bullet_enemy", 8f);
		missile = Prefabs.bullet("missile_player", 20f, 0.4f);
		MainScene.SetLayer(playerBullet.gameObject, MainScene.playerBulletLayer);
		MainScene.SetLayer(missile.gameObject, MainScene.playerBulletLayer);
		MainScene.SetLayer(enemyBullet.gameObject, MainScene.enemyBulletLayer);
		List<GameObject> prefabs = new List<GameObject>();
		// Enemies, terrain tiles, heads, pickups and run content go into one array; enemy_null and
		// explosion_default are passed to the factory separately, not in that list.
		foreach (string id in MainScene.enemies) prefabs.Add(enemy(id));
		foreach (string tile in MainScene.terrainTiles) prefabs.Add(Scenes.Prefab(tile));
		heads.Clear();
		foreach (string pilot in MainScene.pilots) heads.Add(head(pilot));
		prefabs.AddRange(heads);
		GameObject[] pickups = { PickupPrefabs.coin(), PickupPrefabs.weapon(), PickupPrefabs.wingman() };
		foreach (GameObject pickup in pickups) MainScene.SetLayer(pickup, MainScene.pickupLayer);
		prefabs.AddRange(pickups);
		prefabs.AddRange(RunContent.PoolPrefabs());
		return Prefabs.objectFactory(enemy("enemy_null"), Prefabs.explosion("explosion_default"), prefabs.ToArray());
	}

	public static GameObject enemy(string id)
	{
		GameObject go = Prefabs.enemy(id, enemyBullet);
		// Each enemy gets a crash collider worth 1 damage; myController is whatever
		// EnemyController sits on the prefab root, or null if Prefabs.enemy put none there.
		EnemyCollider crash = go.AddComponent<EnemyCollider>();
		crash.damage = 1;
		crash.myController = go.GetComponent<EnemyController>();
		MainScene.SetLayer(go, MainScene.enemyLayer);
		return go;
	}

	// The player's main gun: muzzles fanned out ahead of the ship.
	public static GameObject spreadGun(string name)
	{
		// Two muzzles at -7 and +7 degrees of yaw are added to firingTransforms after whatever
		// Prefabs.playerGun put there; they are named "muzzle-7" and "muzzle7".
		GameObject gun = Prefabs.playerGun(name, playerBullet, 0.1f);
		PlayerGun fire = gun.GetComponent<PlayerGun>();
		foreach (float angle in new[] { -7f, 7f })
		{
			GameObject muzzle = Scenes.Obj("muzzle" + angle, gun.transform);
			muzzle.transform.localEulerAngles = new Vector3(0, angle, 0);
			fire.firingTransforms.Add(muzzle.transform);
		}
		return gun;
	}

	// A pilot's head: CharacterHead with a one-frame ModelSwapAnimation (blank geometry).
	public static GameObject head(string pilot)
	{
		// The head is a prefab with one empty child, "frame0", as its only swap frame.
		GameObject go = Scenes.Prefab(pilot);
		go.AddComponent<CharacterHead>();
		ModelSwapAnimation swapper = go.AddComponent<ModelSwapAnimation>();
		swapper.modelsToSwap.Add(Scenes.Obj("frame0", go.transform));
		return go;
	}
}

// The player's plane: PlayerController with its mover, health, guns, missiles, ships, head mount and collider.
public static class Player
{
	public static PlayerController Build(Transform world, Camera main, TouchEventCollector touch)
	{
		GameObject root = Scenes.Obj("PlayerRoot", world);
		// The plane sits at the play field's height, 3 units toward -z from the world origin,
		// under PlayerRoot, which is the object the player layer is set on.
		GameObject go = Scenes.Obj("Player", root.transform, 0, GameController.playFieldHeight, -3);
		go.AddComponent<Rigidbody>();
		MovementTouchControl move = go.AddComponent<MovementTouchControl>();
		move.speed = 12f;
		move.zSpeed = 12f;
		move.keyboardMaxSpeed = 10f;
		move.keyboardAcceleration = 1f;
		move.stickSensitivity = 10f;
		move.playerGeometryMount = Scenes.Obj("geometry", go.transform).transform;
		move.cameraShakeOnFingerUp = AnimationCurve.Linear(0, 0, 3, 0.1f);
		// The shield starts and caps at zero, so hits go straight to health.
		Health health = Inspector.Leaves(go.AddComponent<Health>());
		health.maxShield = 0;
		health.shield = 0;
		PlayerController player = go.AddComponent<PlayerController>();
		player.playerMovement = move;
		player.playCamera = main;
		player.headMount = Scenes.Obj("headMount", move.playerGeometryMount, 0, 0.5f, 0).transform;
		// One ShipMount per MainScene.ships entry, all under the geometry mount; the first one
		// becomes the current ship, so ships must not be empty or indexing [0] throws.
		for (int i = 0; i < MainScene.ships.Length; i++)
		{
			ShipMount ship = Scenes.Add<ShipMount>(MainScene.ships[i], move.playerGeometryMount);
			player.allShipMounts.Add(ship);
		}
		player.shipMount = player.allShipMounts[0];
		GameObject colliders = Scenes.Obj("colliderMount", go.transform);
		SphereCollider hitBox = colliders.AddComponent<SphereCollider>();
		// A trigger sphere with radius 0.5 on its own child, colliderMount, separate from the
		// Rigidbody object.
		hitBox.radius = 0.5f;
		hitBox.isTrigger = true;
		player.colliderMount = colliders.transform;
		player.extraLifeControl = go.AddComponent<ExtraLifeControl>();
		// This runs before the guns and missile objects below exist, so they are not covered by
		// this call.
		MainScene.SetLayer(root, MainScene.playerLayer);

		GunBattery guns = Scenes.Add<GunBattery>("guns", go.transform);
		// The base gun is the single spread gun, with the tier-1 loop sound; RunContent.Guns then
		// adds to the same battery.
		guns.guns.Add(new WeaponPowerupGun { gunPrefab = Pool.spreadGun("gun_single"), powerupKey = "weapon_single_gun" });
		guns.gunLoops.Add(new GunLoopItem { gunLoopClip = SoundEventType.gunLoopTier1 });
		RunContent.Guns(guns);
		player.guns = guns;
		SaturnMissiles missiles = Scenes.Add<SaturnMissiles>("saturnMissiles", go.transform);
		missiles.bulletPrefab = Pool.missile;
		missiles.defaultMissile = Pool.missile;
		// The missiles start inactive and are also the mover's fingerUpGun, so one component
		// serves both the controller and the touch mover.
		missiles.gameObject.SetActive(false);
		player.saturnMissiles = missiles;
		move.fingerUpGun = missiles;
		player.pitchVsVelocity = AnimationCurve.Linear(0, 0, 1, 0.2f);
		player.headPopCurve = AnimationCurve.Linear(0, 0, 1, 1);
		Inspector.Leaves(player, "goldSparkles", "playerHealth");
		return player;
	}
}

// Zones the Zone* movers fly to and the flee zones off screen.
public static class Zones
{
	public static ZoneController Build(Transform world)
	{
		ZoneController zones = Scenes.Add<ZoneController>("ZoneController", world);
		List<Transform> list = new List<Transform>();
		// A 3 by 3 grid: x runs over -3, 0 and 3, z over 2, 4.5 and 7, all at play field height.
		// For example x = 1, z = 2 gives "zone_2_2" at (3, h, 7).
		for (int x = -1; x <= 1; x++)
			for (int z = 0; z < 3; z++)
				list.Add(Scenes.Obj("zone_" + (x + 1) + "_" + z, zones.transform, x * 3f, GameController.playFieldHeight, 2f + z * 2.5f).transform);
		zones.zones = list.ToArray();
		// Two flee points 12 units to either side at z = 4, outside the ±5.25 screen corners set
		// below.
		zones.fleeZones = new[] {
			Scenes.Obj("flee_left", zones.transform, -12, GameController.playFieldHeight, 4).transform,
			Scenes.Obj("flee_right", zones.transform, 12, GameController.playFieldHeight, 4).transform,
		};
		zones.topLeftScreen = Scenes.Obj("topLeftScreen", zones.transform, -5.25f, GameController.playFieldHeight, 9.3f).transform;
		zones.topRightScreen = Scenes.Obj("topRightScreen", zones.transform, 5.25f, GameController.playFieldHeight, 9.3f).transform;
		return zones;
	}
}

// The terrain treadmill: rows of three tiles (left, centre, right) that scroll toward -z.
public static class Terrain
{
	public const float tileSize = 10f;

	public static TerrainMachine Build(Transform world)
	{
		GameObject go = Scenes.Obj("TerrainMachine", world);
		go.AddComponent<MovementTreadmill>();
		go.AddComponent<Treadmill>();
		TerrainMachine terrain = go.AddComponent<TerrainMachine>();
		terrain.terrainRoot = go;
		terrain.gridSize = tileSize;
		terrain.zSpacing = tileSize;
		terrain.leftOffset = new Vector3(-tileSize, 0, 0);
		terrain.rightOffset = new Vector3(tileSize, 0, 0);
		// Treadmill speed rises linearly from 4 at time 0 to 6 at time 60.
		terrain.treadmillSpeedOverTime = AnimationCurve.Linear(0, 4, 60, 6);
		terrain.treadmillReverseSpeed = 2f;
		// The upper and lower tile positions are at z = +20 and -20, under world rather than the
		// terrain root.
		terrain.upperTilePosition = Scenes.Obj("upperTilePosition", world, 0, 0, 20).transform;
		terrain.lowerTilePosition = Scenes.Obj("lowerTilePosition", world, 0, 0, -20).transform;
		// Twelve plain tile objects, four rows of three, with z at -10, 0, 10 and 20. Row 0, col
		// -1 gives "tile_0_0" at (-10, 0, -10).
		for (int row = 0; row < 4; row++)
			for (int col = -1; col <= 1; col++)
				Scenes.Obj("tile_" + row + "_" + (col + 1), go.transform, col * tileSize, 0, (row - 1) * tileSize);
		return terrain;
	}
}

// The enemy spawn points under SpawnController's spawnParent, just above the top of the screen.
public static class Spawns
{
	public static readonly string[] names = { "PrefabSpawn_farLeft", "PrefabSpawn_left", "PrefabSpawn_center", "PrefabSpawn_right", "PrefabSpawn_farRight", "SplineSpawn_rightDiag" };

	public static SpawnController Build(Transform world)
	{
		SpawnController spawns = Scenes.Add<SpawnController>("SpawnController", world);
		spawns.spawnParent = Scenes.Obj("SpawnPoints", spawns.transform).transform;
		// These x positions match names by index; both arrays hold six entries, so the spline
		// spawn sits at x = 3.
		float[] xs = { -4f, -2f, 0f, 2f, 4f, 3f };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject point = Scenes.Obj(names[i], spawns.spawnParent, xs[i], GameController.playFieldHeight, 11f);
			// A yaw of 180 degrees turns each point to face -z, toward the player's side of the
			// field.
			point.transform.localEulerAngles = new Vector3(0, 180, 0);
			point.AddComponent<EnemyPrefabSpawnPoint>();
		}
		RunContent.BossSpawnPoint(spawns.spawnParent);
		return spawns;
	}
}

// The Playbook asset: a tutorial quest and the main quest (named as the main_quest_table loot entry), their
// missions and waves. Enemies, spawn points and movers are the scene's.
public static class PlaybookBuilder
{
	static WaveDefinition wave(string name, int count, float interval, float speed, float bulletSpeed)
	{
		WaveDefinition w = new WaveDefinition();
		w.updateName(name);
		w.shape = WaveShape.single;
		w.waveSpawnType = WaveSpawnType.randomList;
		w.spawns = new List<string>(Spawns.names);
		// Waves draw only from the five prefab spawns; the spline spawn is kept as the playlist's
		// default spawn point.
		w.spawns.Remove("SplineSpawn_rightDiag");
		w.newSpawnForEachEnemy = true;
		w.formationMovement = WaveFormationMovementType.forward;
		w.enemyOrientation = WaveEnemyOrientation.invertTowardsPlayer;
		w.movementSpeed = speed;
		// A bullet speed of 0 switches the guns off; AutoGun.shootBullet also skips any speed
		// below 0.01.
		w.gunsActive = bulletSpeed > 0;
		w.bulletSpeed = bulletSpeed;
		w.enemyFilter = MultiListType.list;
		w.enemies = new List<string>(MainScene.enemies);
		w.pickType = WaveEnemyPickType.random;
		w.countType = WaveCountType.count;
		w.spawnCount = count;
		w.spawnInterval = interval;
		w.initialSpawnDelay = 0.5f;
		return w;
	}

	/// <summary>
	/// One wave per list, which ends on a countdown of time seconds.
	/// </summary>
	static WaveList waves(string waveName, float time)
	{
		WaveList list = new WaveList();
		list.listType = MissionWaveType.list;
		list.waves.Add(waveName);
		list.waveEndTriggerType = WaveEndTriggerType.countDownTimer;
		list.waveTime = time;
		return list;
	}

	static MissionDefinition mission(string name, params WaveList[] lists)
	{
		MissionDefinition m = new MissionDefinition();
		m.updateName(name);
		m.waveGroups.AddRange(lists);
		// waveCount is the number of lists passed in; animals_light, for example, gets 3.
		m.waveCount = lists.Length;
		return m;
	}

	static MissionList missions(int repeat, params string[] names)
	{
		MissionList list = new MissionList();
		list.listType = MultiListType.list;
		list.missions.AddRange(names);
		list.repeatCount = repeat;
		return list;
	}

	static MissionList command(QuestCommandBlockType type, string notification = null)
	{
		MissionList list = new MissionList();
		list.isCommand = true;
		list.commandType = type;
		if (notification != null) list.notification = notification;
		return list;
	}

	static QuestDefinition quest(string name, int repeat, params MissionList[] lists)
	{
		QuestDefinition q = new QuestDefinition();
		q.updateName(name);
		q.robots = false;
		q.animals = true;
		q.missionLists.AddRange(lists);
		// missionCount counts command blocks as well as mission lists: tutorial_quest gets 3, and
		// main_quest gets 8 (four commands and four mission lists).
		q.missionCount = lists.Length;
		q.repeatCount = repeat;
		return q;
	}

	static T holder<T>(T asset, string name) where T : ScriptableObject
	{
		asset.name = name;
		return asset;
	}

	public static void Build(PlaylistController playlist)
	{
		Playbook book = Scenes.Obj("Playbook").AddComponent<Playbook>();
		WaveDefinition[] allWaves = {
			wave("wave_tutorial_easy", 4, 1.2f, 3f, 0f),
			wave("wave_animals_light", 5, 0.8f, 3.5f, 0f),
			wave("wave_animals_gunners", 6, 0.8f, 3.5f, 2f),
			wave("wave_animals_heavy", 10, 0.6f, 4f, 4f),
			RunContent.BossWave(wave("wave_animals_boss", 1, 1f, 3f, 7f)),
		};
		// Each holder asset is named after the wave's name, which is the string WaveList entries
		// use to find it.
		foreach (WaveDefinition w in allWaves) book.waveHolders.Add(holder(new WaveDefinitionHolder(w), w.name));
		// Wave names here must match the allWaves names exactly, since they are looked up as
		// strings.
		MissionDefinition[] allMissions = {
			mission("tutorial_mission", waves("wave_tutorial_easy", 8f), waves("wave_tutorial_easy", 8f)),
			mission("animals_light", waves("wave_animals_light", 8f), waves("wave_animals_light", 8f), waves("wave_animals_gunners", 10f)),
			mission("animals_heavy", waves("wave_animals_gunners", 10f), waves("wave_animals_heavy", 10f)),
			mission("animals_boss", RunContent.BossWaves(waves("wave_animals_boss", 45f))),
		};
		foreach (MissionDefinition m in allMissions) book.missionHolders.Add(holder(new MissionDefinitionHolder(m), m.name));
		QuestDefinitionHolder tutorial = holder(new QuestDefinitionHolder(quest("tutorial_quest", 1,
			command(QuestCommandBlockType.lootChange), missions(1, "tutorial_mission"),
			command(QuestCommandBlockType.postNotification, "TutorialDidCompleteNotification"))), "tutorial_quest");
		// The main quest repeats 10 times; its last list plays animals_heavy twice.
		QuestDefinitionHolder main = holder(new QuestDefinitionHolder(quest("main_quest", 10,
			command(QuestCommandBlockType.lootChange), command(QuestCommandBlockType.autoDropPowerups), missions(1, "animals_light"),
			command(QuestCommandBlockType.dropPowerupOnEnemy), missions(1, "animals_boss"), command(QuestCommandBlockType.dropPowerupInScene),
			missions(1, "animals_light"), missions(2, "animals_heavy"))), "main_quest");
		book.questHolders.Add(tutorial);
		book.questHolders.Add(main);
		playlist.thePlaybook = book;
		playlist.tutorialQuest = tutorial;
		playlist.mainQuest = main;
		// The bonus quest is the same holder as the main quest.
		playlist.bonusQuestHolder = main;
		playlist.defaultSpawnPoint = "SplineSpawn_rightDiag";
		// The default enemy key is the first entry of MainScene.enemies.
		playlist.defaultEnemyKey = MainScene.enemies[0];
	}
}

// The pilot carousel and the boost carousel: a camera, a selection root whose ObjectSpacer lines up the slots,
// the input handler, and the slot prefab whose mount point takes a pooled head.
public static class Carousels
{
	static T vending<T>(string name, Transform world, string stateKey, string defaultItem) where T : VendingItemController
	{
		// Carousels are placed at y = -50, away from the play field, each drawn through its own
		// camera.
		GameObject go = Scenes.Obj(name, world, 0, -50, 0);
		T vending = go.AddComponent<T>();
		vending.stateKey = stateKey;
		vending.defaultItemKey = defaultItem;
		vending.selectionRoot = Scenes.Obj("selectionRoot", go.transform);
		vending.selectionRoot.AddComponent<ObjectSpacer>().horizontalSpace = 3f;
		GameObject input = Scenes.Obj("input", go.transform);
		// The input object starts inactive and holds the handler, the selector and a 0.5 x 3 x 3
		// box trigger.
		input.SetActive(false);
		vending.inputControl = input.AddComponent<CarouselInputHandler>();
		vending.inputControl.carouselSlotParent = vending.selectionRoot.transform;
		// The selector picks the slot its trigger overlaps at the carousel's centre.
		vending.inputControl.selector = input.AddComponent<CarouselSelector>();
		input.AddComponent<BoxCollider>().size = new Vector3(0.5f, 3f, 3f);
		// Each carousel gets its own slot prefab, named after it plus "Slot".
		vending.itemPrefab = Slot<CarouselItemSlot>(name + "Slot").gameObject;
		Inspector.Leaves(vending, "geometryPrefabs");
		vending.inputControl.carouselCamera = vending.itemSelectionCamera;
		// Rig runs last, after every field above is set.
		PilotCarousel.Rig(vending);
		return vending;
	}

	// A slot prefab of the given kind: its collider on the carousel's layer, the geometry moved out when it is selected, the head's mount point.
	public static T Slot<T>(string name) where T : CarouselItemSlot
	{
		GameObject go = Scenes.Prefab(name);
		// A 1.5-unit box collider lets the carousel pick this slot.
		go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
		GameObject geometry = Scenes.Obj("geometry", go.transform);
		go.AddComponent<CarouselSlot>();
		go.AddComponent<CarouselMoveOnSelect>().geometry = geometry;
		T slot = go.AddComponent<T>();
		slot.geometry = geometry;
		// The mount point is a child of the geometry, so a head mounted there moves with the
		// geometry when the slot is selected.
		slot.mountPoint = Scenes.Obj("mountPoint", geometry.transform).transform;
		Inspector.Leaves(slot, "swapper", "secondaySwapper", "goldPiggyPrefab");
		// The layer is set last, once the geometry and mount point exist.
		MainScene.SetLayer(go, PilotCarousel.carouselLayer);
		return slot;
	}

	public static CharacterSelectionController Characters(Transform world, SpecialCharacterController specials)
	{
		CharacterSelectionController characters = vending<CharacterSelectionController>("CharacterSelection", world, "character selected", MainScene.pilots[0]);
		characters.specials = specials;
		characters.carouselSpacer = characters.selectionRoot.GetComponent<ObjectSpacer>();
		characters.nubbins = Scenes.Add<TerrainNubbinController>("nubbins", characters.transform);
		characters.nubbins.nubbinSpacer = characters.nubbins.gameObject.AddComponent<ObjectSpacer>();
		characters.geometryPrefabs = ScriptableObject.CreateInstance<ListOfPrefabs>();
		// The pilot geometry is the pooled head prefabs, so Pool.Build must run first.
		characters.geometryPrefabs.prefabs.AddRange(Pool.heads);
		// FindObjectOfType returns null if no active ObjectFactory exists yet, so the factory has
		// to be in the scene before this call.
		PilotCarousel.Pilots(characters, Object.FindObjectOfType<ObjectFactory>());
		return characters;
	}

	public static SlotItemController Boosts(Transform world)
	{
		SlotItemController boosts = vending<SlotItemController>("BoostSelection", world, "slot item selected", "none");
		// The boost carousel is moved to y = -80 so it sits apart from the pilot carousel at -50.
		boosts.transform.localPosition = new Vector3(0, -80, 0);
		// The boost slots sit in the scene under the selection root, each with its id and blank geometry.
		boosts.inputControl.hasTerrainNubbins = false;
		boosts.geometryPrefabs = ScriptableObject.CreateInstance<ListOfPrefabs>();
		for (int i = 0; i < MainScene.boosts.Length; i++)
		{
			CarouselItemSlot slot = Object.Instantiate(boosts.itemPrefab).GetComponent<CarouselItemSlot>();
			slot.name = slot.itemIdKey = MainScene.boosts[i];
			slot.transform.SetParent(boosts.selectionRoot.transform, false);
			// Slots are 3 units apart, the same spacing as the ObjectSpacer: boost i = 2 sits at x
			// = 6.
			slot.transform.localPosition = new Vector3(3f * i, 0, 0);
			slot.swapper = slot.geometry.AddComponent<ModelSwapAnimation>();
			// What the serializer gives a scene slot: a blank meta (CharacterMeta has no parameterless constructor), its strings empty.
			slot.headMeta = (CharacterMeta)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(CharacterMeta));
			Inspector.Defaults(slot.headMeta);
			// One blank geometry prefab per boost, added in the same order as the slots.
			boosts.geometryPrefabs.prefabs.Add(Scenes.Prefab(MainScene.boosts[i]));
		}
		return boosts;
	}
}

// The prize machines: the coin machine (mystery boxes) and the golden ticket machine.
public static class Prizes
{
	public static PrizeController Build(Transform world, bool goldenTicket)
	{
		// The golden ticket machine is at x = 40 and the coin machine at x = -40, both at y = -30.
		GameObject go = Scenes.Obj(goldenTicket ? "GoldenTicketMachine" : "PrizeMachine", world, goldenTicket ? 40 : -40, -30, 0);
		PrizeController prize = go.AddComponent<PrizeController>();
		prize.isGoldenTicketMachine = goldenTicket;
		prize.tapControl = Scenes.Add<PrizeMachineTapController>("tapControl", go.transform);
		prize.coinReturn = Scenes.Add<CoinReturnTapController>("coinReturn", go.transform);
		Inspector.Leaves(prize.coinReturn);
		Inspector.Leaves(prize.tapControl);
		// The party explosion's camera and particle system are separate children of the machine.
		prize.partyExplosions.Add(new PartyParticles { explosionCam = Scenes.Add<Camera>("explosionCam", go.transform), explosionSystem = Scenes.Add<ParticleSystem>("explosionSystem", go.transform) });
		Inspector.Leaves(prize);
		return prize;
	}
}
