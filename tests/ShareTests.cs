using System.IO;
using UnityEngine;
using Xunit;

public class ShareTests
{
	// The ship dies in a run, the death camera fills the game-over polaroid, and its share button hands the photo on.
	[Fact]
	public void SharingTheGameOverPolaroidHandsItsPhotoToTheShareSheet()
	{
		string data = GameScene.Boot();
		DeathCameraController deathCam = Object.FindObjectOfType<DeathCameraController>();
		SharePolariod polaroid = deathCam.deathPolaroid;
		HostInput.Run("touch 0.5 0.2");
		EngineLoop.RunSeconds(1f);
		GameController.instance.player.GetComponent<Health>().takeHit(100f);
		EngineLoop.RunSeconds(2f);
		GameController.instance.menuController.shareButtonWasPressed();
		EngineLoop.RunSeconds(1f);
		HostInput.press("SharePolaroid");

		byte[] png = File.ReadAllBytes(Path.Combine(data, "shared", "polaroid.png"));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[0..4]);
		Assert.Equal(deathCam.photoWidth, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
		// The game-over polaroid has no caption of its own: the game writes its title.
		Assert.Equal(LocalizationController.stringForKey("game title"), File.ReadAllText(Path.Combine(data, "shared", "polaroid.txt")));
		Assert.NotEqual("", File.ReadAllText(Path.Combine(data, "shared", "polaroid.txt")));
	}

	// A pilot won from the prize machine in a start that never opened the carousel, shared from the unlock display:
	// the share sheet gets that pilot's photo and name, and the pilot flies.
	[Fact]
	public void SharingFromTheUnlockDisplayHandsOnAndFliesTheWonPilot()
	{
		PrizeMachineTests.play(0);
		string data = Application.persistentDataPath;
		string won = Object.FindObjectOfType<UnlockDisplayController>().currentItemID;
		HostInput.press("CarouselShareFromUnlock");
		EngineLoop.RunSeconds(5f);
		HostInput.press("ShareCarouselPolaroid");

		Assert.True(File.Exists(Path.Combine(data, "shared", "polaroid.png")));
		Assert.Equal(LocalizationController.stringForKey(won), File.ReadAllText(Path.Combine(data, "shared", "polaroid.txt")));
		Assert.Equal(won, GameController.instance.player.currentCharacterID);
	}
}
