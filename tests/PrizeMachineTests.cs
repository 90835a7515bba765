using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class PrizeMachineTests : IDisposable
{
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "prize-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

	public PrizeMachineTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		EngineLoop.Reset();
		forgetGameController();
	}

	// GameController.instance keeps the first one it finds for the whole process.
	static void forgetGameController()
	{
		foreach (string name in new[] { "sharedInstance", "isAlive" })
		{
			System.Reflection.FieldInfo f = typeof(GameController).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
			f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
		}
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		forgetGameController();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", oldDataPath);
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	static T add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		return go.AddComponent<T>();
	}

	static Transform node(string name, Transform parent) { return add<Transform>(name, parent); }

	static BackgroundTileAnimator backdrop(Camera cam)
	{
		GameObject go = new GameObject("Backdrop", typeof(MeshRenderer));
		go.SetActive(false);
		go.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		BackgroundTileAnimator b = go.AddComponent<BackgroundTileAnimator>();
		b.myCamera = cam;
		return b;
	}

	// The parts of the main scene a prize-machine play reaches, set as the inspector would.
	static PrizeController buildScene()
	{
		add<LODController>("LODController");
		add<ConfigurationController>("ConfigurationController").getLatestConfigFromCloud(() => { });
		CommandDispatch.dispatcher.clearCommandRegistry();
		foreach (Type t in new[] { typeof(EconomyController), typeof(LootDropTableController), typeof(SpecialCharacterController), typeof(ProgressionController), typeof(DifficultyController), typeof(DeterministicController) })
			new GameObject(t.Name, t).SendMessage("bootstrap", SendMessageOptions.DontRequireReceiver);
		SharedCommands.registerSharedCommands();
		CommandDispatch.run("bootstrap");
		EngineLoop.Step();

		GameObject gameObject = new GameObject("GameController");
		gameObject.SetActive(false);
		GameController game = gameObject.AddComponent<GameController>();
		game.enabled = false; // its boot is not part of this play
		game.interfacePanels = add<PanelHelper>("Panels");
		game.menuController = add<MenuController>("Menus");
		game.logoMover = add<LogoMover>("Logo");
		game.logoMover.offscreenStart = node("LogoOffscreen", game.logoMover.transform);
		gameObject.SetActive(true);
		add<SoundController>("SoundController");

		ListOfPrefabs heads = ScriptableObject.CreateInstance<ListOfPrefabs>();
		heads.prefabs = new List<GameObject>();
		foreach (string id in new[] { "goodguy_cat", "goodguy_dog" })
		{
			GameObject head = new GameObject(id);
			head.SetActive(false);
			heads.prefabs.Add(head);
		}
		add<ObjectFactory>("ObjectFactory").prefabLists.Add(heads);
		add<CharacterSelectionController>("CharacterSelection");

		UnlockDisplayController unlock = add<UnlockDisplayController>("UnlockDisplay");
		unlock.unlockedCamera = add<Camera>("UnlockCamera");
		unlock.mountPoint = node("Mount", unlock.transform);
		unlock.background = backdrop(unlock.unlockedCamera);
		CharacterDetailController detail = add<CharacterDetailController>("CharacterDetail");
		detail.detailCamera = add<Camera>("DetailCamera");
		detail.mountPoint = node("Mount", detail.transform);
		detail.background = backdrop(detail.detailCamera);
		add<UnlockDisplayBooter>("UnlockDisplayBooter").bootstrap();

		GameObject machineObject = new GameObject("PrizeMachine");
		machineObject.SetActive(false);
		PrizeController machine = machineObject.AddComponent<PrizeController>();
		Transform t0 = machineObject.transform;
		machine.prizeCamera = add<Camera>("PrizeCamera", t0);
		machine.background = backdrop(machine.prizeCamera);
		machine.prizeContainer = node("Prizes", t0).gameObject;
		machine.boxesContainer = node("Boxes", t0).gameObject;
		machine.claw = node("Claw", t0).gameObject;
		machine.clawAnimator = add<ModelSwapAnimation>("ClawFrames", t0);
		machine.buttonAnimator = add<ModelSwapAnimation>("ButtonFrames", t0);
		machine.boxHolder = node("Box", t0).gameObject;
		machine.machineScaler = node("Scaler", t0);
		machine.boxResetPosition = node("BoxReset", t0);
		machine.boxExplosionPosition = node("BoxExplode", t0);
		machine.machineChoicePosition = node("Choice", t0);
		machine.choiceMoveTransform = t0;
		machine.pickedCollider = add<BoxCollider>("Picked", t0);
		machine.mysteryBoxPurchasePrice = add<Text>("Price", t0);
		machine.choicePurchasePrice = add<Text>("ChoicePrice", t0);
		machine.clawMax = new Vector3(0, 1, 0);
		machine.machineResetScale = machine.machineExplosionScale = 1;
		PartyParticles party = new PartyParticles { explosionCam = add<Camera>("PartyCamera", t0), explosionSystem = add<ParticleSystem>("Party", t0) };
		machine.partyExplosions.Add(party);
		machine.coinReturn = add<CoinReturnTapController>("CoinReturn", t0);
		machine.coinReturn.movementTarget = machine.coinReturn.transform;
		machine.tapControl = add<PrizeMachineTapController>("Tap", t0);
		machine.tapControl.movementTarget = machine.tapControl.transform;
		machineObject.SetActive(true);
		EngineLoop.Step();
		return machine;
	}

	// One tap on the machine as a player makes it, then the claw's whole run.
	static void play(PrizeController machine)
	{
		machine.showForPurchaseFromVendingList();
		machine.tapControl.OnPointerClick(null);
		EngineLoop.RunSeconds(15f);
	}

	[Fact]
	public void APlayWithEnoughCoinsTakesTheCostAndUnlocksAPilot()
	{
		PrizeController machine = buildScene();
		int cost = EnvironmentController.intForKey("mystery box cost");
		EconomyController.incrementWallet(cost + 20 - EconomyController.playerWallet());
		Assert.False(EconomyController.itemIsUnlocked("goodguy_dog"));

		play(machine);

		Assert.Equal(20, EconomyController.playerWallet());
		Assert.True(EconomyController.itemIsUnlocked("goodguy_dog"));
		Assert.Equal("goodguy_dog", UnityEngine.Object.FindObjectOfType<UnlockDisplayController>().currentItemID);
	}

	[Fact]
	public void APlayWithoutEnoughCoinsChargesNothingAndUnlocksNothing()
	{
		PrizeController machine = buildScene();
		int cost = EnvironmentController.intForKey("mystery box cost");
		EconomyController.incrementWallet(cost - 1 - EconomyController.playerWallet());

		play(machine);

		Assert.Equal(cost - 1, EconomyController.playerWallet());
		Assert.False(EconomyController.itemIsUnlocked("goodguy_dog"));
	}
}
