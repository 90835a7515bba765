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
		// The banner's polaroid and the death camera's reference to it (the host's scene leaves both unset).
		SharePolariod polaroid = Inspector.Leaves(Ui.panels["DeathPolaroidBanner"].gameObject.AddComponent<SharePolariod>());
		DeathCameraController deathCam = Object.FindObjectOfType<DeathCameraController>();
		deathCam.deathPolaroid = polaroid;
		HostInput.Run("touch 0.5 0.2");
		EngineLoop.RunSeconds(1f);
		GameController.instance.player.GetComponent<Health>().takeHit(100f);
		EngineLoop.RunSeconds(2f);
		polaroid.caption.text = "Score 120";
		GameController.instance.menuController.shareThisPolaroid(polaroid);

		byte[] png = File.ReadAllBytes(Path.Combine(data, "shared", "polaroid.png"));
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[0..4]);
		Assert.Equal(deathCam.photoWidth, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
		Assert.Equal("Score 120", File.ReadAllText(Path.Combine(data, "shared", "polaroid.txt")));
	}
}
