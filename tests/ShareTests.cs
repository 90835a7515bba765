using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShareTests : IDisposable
{
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "share-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

	public ShareTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		EngineLoop.Reset();
		forgetGameController();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		forgetGameController();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", oldDataPath);
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	// GameController.instance keeps the first one it finds for good.
	static void forgetGameController()
	{
		foreach (string field in new[] { "isAlive", "sharedInstance" })
			typeof(GameController).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void SharingTheGameOverPolaroidHandsItsPhotoToTheShareSheet()
	{
		// GameController stays disabled (its Start boots the whole game) and holds what postBootStep3 made.
		GameController game = new GameObject("GameController").AddComponent<GameController>();
		game.enabled = false;
		game.menuController = new GameObject("MenuController").AddComponent<MenuController>();
		game.shareControllerPrefab = new GameObject("ShareController");
		game.shareControllerPrefab.SetActive(false);
		game.shareControllerPrefab.AddComponent<ShareController>();
		game.shareControllerInstance = UnityEngine.Object.Instantiate(game.shareControllerPrefab).GetComponent<ShareController>();
		game.shareControllerInstance.bootstrap();
		SoundController sound = new GameObject("SoundController").AddComponent<SoundController>();
		GameObject source = new GameObject("source");
		source.AddComponent<AudioSource>();
		sound.effectSources = new List<AudioSourceController> { source.AddComponent<AudioSourceController>() };

		// The game-over banner's polaroid and the death camera that fills it.
		SharePolariod polaroid = new GameObject("DeathPolaroidBanner").AddComponent<SharePolariod>();
		polaroid.photo = new GameObject("Photo").AddComponent<RawImage>();
		polaroid.caption = new GameObject("Caption").AddComponent<Text>();
		polaroid.caption.text = "Score 120";
		DeathCameraController deathCam = new GameObject("DeathCamera").AddComponent<DeathCameraController>();
		deathCam.deathCamera = new GameObject("Camera").AddComponent<Camera>();
		deathCam.deathPolaroid = polaroid;
		deathCam.StartCoroutine(deathCam.takePhoto());
		EngineLoop.Step();

		Button share = new GameObject("SharePolaroidButton").AddComponent<Button>();
		share.onClick.AddListener(() => game.menuController.shareThisPolaroid(polaroid));
		share.onClick.Invoke();

		string shared = Path.Combine(dataPath, "shared");
		byte[] png = File.ReadAllBytes(Path.Combine(shared, "polaroid.png"));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[0..4]);
		Assert.Equal(deathCam.photoWidth, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
		Assert.Equal("Score 120", File.ReadAllText(Path.Combine(shared, "polaroid.txt")));
	}
}
