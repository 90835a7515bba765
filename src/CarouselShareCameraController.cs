using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Renders the character carousel's share camera into shareTexture and shows the share polaroid
/// banner, whose CareShareBanner pulls the texture when it moves in.
/// </summary>
public class CarouselShareCameraController : MonoBehaviour {

	public int renderTextureWidth = 512;
	public int renderTextureHeight = 512;
	public Camera shareCam;
	public RenderTexture shareTexture;
	public Text shareLabel;
	public Text shareProgressLabel;

	public void snapPhoto() {
		if (shareCam == null) {
			MDebug.LogRed("CANNOT FIND CAMERA FOR SHARING!!");
			return;
		}
		if (shareTexture == null) {
			shareTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, 16, RenderTextureFormat.ARGB32);
		}
		shareCam.targetTexture = shareTexture;
		shareCam.aspect = (float)renderTextureWidth / renderTextureHeight;
		shareCam.Render();

		GameController.instance.menuController.showPanelWithName("CameraFlashPanel");
		GameController.instance.menuController.showPanelWithName("CareShareBanner");
	}
}
