// Stands in for a native share plug-in's share sheet: it keeps what it is handed (image and text) in persistentDataPath/shared and reports success.
using System;
using System.IO;
using UnityEngine;

namespace NativeShare
{
	public static class ShareSheet
	{
		public static string lastImagePath { get; private set; }

		public static void show(byte[] imageBytes, string imageName, string text, Action<bool> completion)
		{
			string dir = Path.Combine(Application.persistentDataPath, "shared");
			Directory.CreateDirectory(dir);
			lastImagePath = Path.Combine(dir, imageName + ".png");
			File.WriteAllBytes(lastImagePath, imageBytes);
			File.WriteAllText(Path.Combine(dir, imageName + ".txt"), text ?? "");
			completion?.Invoke(true);
		}
	}
}
