using System.IO;
using UnityEngine;
using Ellavex;

/// <summary>
/// Dev tool for store listings: saves screen captures under the data folder's screenshots/, one
/// folder per screen size.
/// </summary>
public class InAppPurchaseScreenshotMaker {

	public string inAppDir = Screen.width + "x" + Screen.height;

	public void screenshot(string dir, string name) {
		string folder = SystemHelper.documentFilePath("screenshots/" + dir);
		Directory.CreateDirectory(folder);
		string file = Path.Combine(folder, name + ".png");
		ScreenCapture.CaptureScreenshot(file);
		MDebug.Log("Screenshot saved: " + file);
	}
}
