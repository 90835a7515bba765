// Stands in for UnityEngine.Application: settings of the run, data paths and the log events.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		internal static bool quitRequested;

		public static bool isPlaying => true;
		public static bool isEditor => false;
		// Settings of the run, set by the host.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0";

		// GAME_DATA_PATH, else ./save.
		public static string persistentDataPath
		{
			get
			{
				string p = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "save");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string dataPath
		{
			get
			{
				// Unlike Unity, where dataPath is the game's own data folder, here it is a Data
				// folder inside persistentDataPath, created on first read.
				string p = Path.Combine(persistentDataPath, "Data");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>
		/// Only prints the URL; nothing is opened.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[Application] OpenURL " + url); }
		// The host reads quitRequested (Host: Application.QuitRequested).
		public static void Quit() { quitRequested = true; Console.WriteLine("[Application] Quit"); }
		public static bool QuitRequested => quitRequested;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			try
			{
				logMessageReceived?.Invoke(condition, stackTrace, type);
				logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
			}
			catch (Exception e) { Console.WriteLine("Exception in log handler: " + e); }
		}
	}
}
