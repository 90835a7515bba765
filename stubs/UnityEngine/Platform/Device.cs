// Stands in for UnityEngine.SystemInfo, QualitySettings and ScreenCapture (a capture writes a blank PNG of the screen size).
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static string graphicsDeviceName => "Null Device";
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
	}

	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename, int superSize = 1)
		{
			try { File.WriteAllBytes(filename, Png.Blank(Screen.width * superSize, Screen.height * superSize)); }
			catch (System.Exception e) { Debug.LogError("Failed to store screen shot (" + filename + "): " + e.Message); }
		}
	}
}
