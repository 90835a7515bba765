// Stands in for the Google Play Games plug-in's PlayGamesPlatform: achievement steps go to the Social stand-in's progress, saved games are local files.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		static PlayGamesClientConfiguration configuration = PlayGamesClientConfiguration.DefaultConfiguration;
		readonly Dictionary<string, string> idMap = new Dictionary<string, string>();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
			configuration = config;
		}

		// The Social API's own local platform does the sign-in, so Social.Active is left as it is.
		public static PlayGamesPlatform Activate()
		{
			log("Activating PlayGamesPlatform, saved games " + (configuration.EnableSavedGames ? "on" : "off"));
			return Instance;
		}

		public ISavedGameClient SavedGame { get; } = new FileSavedGameClient();

		public void AddIdMapping(string fromId, string toId)
		{
			idMap[fromId] = toId;
		}

		// An incremental achievement here has 100 steps, so its steps are the progress (percent) the Social stand-in keeps.
		public void IncrementAchievement(string id, int steps, Action<bool> callback)
		{
			log("IncrementAchievement " + mapped(id) + " by " + steps);
			Social.ReportProgress(id, Math.Min(100, Local.Progress(id) + steps), callback);
		}

		public void SetStepsAtLeast(string id, int steps, Action<bool> callback)
		{
			log("SetStepsAtLeast " + mapped(id) + " to " + steps);
			Social.ReportProgress(id, Math.Min(100, steps), callback);
		}

		string mapped(string id)
		{
			string toId;
			return idMap.TryGetValue(id, out toId) ? toId : id;
		}

		internal static void log(string message)
		{
			if (DebugLogEnabled)
			{
				Debug.Log(" *** [Play Games stand-in] " + message);
			}
		}
	}

	public interface TokenClient
	{
	}
}
