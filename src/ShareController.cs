using System.IO;
using UnityEngine;
using Ellavex;
using NativeShare;

/// <summary>
/// Shares a polaroid: reads its photo into a PNG, keeps a copy in the data folder and hands it to
/// the device's share sheet. Failures show the menu's share error panels.
/// </summary>
public class ShareController : MonoBehaviour {

	public string shareFileName = "polaroid";
	public float failPanelDelay = 0.3f;

	string sharePath;

	public void bootstrap() {
		sharePath = SystemHelper.documentFilePath(shareFileName + ".png");
		// The copy of the last share is stale once the app restarts.
		if (File.Exists(sharePath)) {
			File.Delete(sharePath);
		}
		MDebug.Log("ShareController ready: " + sharePath);
	}

	public void shareThisImage(SharePolariod thePolaroid) {
		MenuController menu = GameController.instance.menuController;
		RenderTexture source = thePolaroid != null ? thePolaroid.photo.texture as RenderTexture : null;
		if (source == null) {
			MDebug.LogRed("Nothing to share: the polaroid has no photo");
			menu.showShareFailPanel(failPanelDelay);
			return;
		}

		Texture2D image = new Texture2D(source.width, source.height, TextureFormat.ARGB32, false);
		RenderTexture previous = RenderTexture.active;
		RenderTexture.active = source;
		image.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0);
		image.Apply();
		RenderTexture.active = previous;
		byte[] png = image.EncodeToPNG();
		Destroy(image);

		// The share sheet makes its own copy, so twice the image must fit.
		if (new DriveInfo(Application.persistentDataPath).AvailableFreeSpace < png.Length * 2L) {
			menu.showNoSpaceFailPanel(failPanelDelay);
			return;
		}
		try {
			File.WriteAllBytes(sharePath, png);
		} catch (IOException e) {
			MDebug.LogRed("Could not save the photo: " + e.Message);
			menu.showNoSaveSpaceFailPanel(failPanelDelay);
			return;
		}

		string text = thePolaroid.caption != null && thePolaroid.caption.text != "" ? thePolaroid.caption.text : LocalizationController.stringForKey("game title");
		ShareSheet.show(png, shareFileName, text, (bool shared) => {
			MDebug.Log("Share sheet finished, shared: " + shared);
			if (!shared) {
				menu.showShareFailPanel(failPanelDelay);
			}
		});
	}
}
