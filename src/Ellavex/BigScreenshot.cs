/*
 * When the right-bracket key is released, captures a Desktop screenshot at rezMultiplier times the
 * screen resolution, raising anti-aliasing for the shot and optionally hiding a UI canvas. resetAA
 * is scheduled by name through Invoke half a second later; it restores the earlier anti-aliasing
 * and sets the canvas alpha back to 1.
 */
using UnityEngine;
using System.IO;

namespace Ellavex
{
	public class BigScreenshot : MonoBehaviour
	{
		public int rezMultiplier = 1;
		public bool hideUI ;
		public CanvasGroup uiCanvas ;

		private int oldAA = 0;

		private int aa = 2;

		public string screenshotName = "CCScreenshot";
		
		// Update is called once per frame
		void Update ()
		{
			if(Input.GetKeyUp(KeyCode.RightBracket))
			{
				oldAA = QualitySettings.antiAliasing;
				// Maps the multiplier from a 1–16 scale onto an anti-aliasing level from 2 to 8.
				aa = MathfExtensions.MapInt(rezMultiplier, 1, 16, 2, 8);
				MDebug.LogPurple("aa = :" + aa);
				QualitySettings.antiAliasing = aa;

				if(hideUI)
				{
					uiCanvas.alpha = 0;
				}

				string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
				string file = screenshotName + "_" + rezMultiplier + "x_" + System.DateTime.Now.ToString("MM-dd-HH-mm-ss") + ".png";
				ScreenCapture.CaptureScreenshot(Path.Combine(folder, file), rezMultiplier);
				Invoke("resetAA", 0.5f);
			}
		}

		private void resetAA()
		{
			QualitySettings.antiAliasing = oldAA;
			uiCanvas.alpha = 1;
		}
	}
}
