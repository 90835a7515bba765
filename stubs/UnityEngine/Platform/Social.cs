// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local platform that signs in a local player at once, keeps scores and achievement progress in files under the data path and lists them on its OS screens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IScore
	{
		long value { get; set; }
		string userID { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		void LoadScores(Action<bool> callback);
		IScore[] scores { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		void LoadScores(ILeaderboard board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
		void Authenticate(ILocalUser user, Action<bool> callback);
	}

	public class Local : ISocialPlatform
	{
		sealed class User : ILocalUser
		{
			public Local platform;
			public string userName => "Local Player";
			public string id => "0";
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> callback) => platform.Authenticate(this, callback);
		}

		sealed class Score : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public string userID { get; set; }
		}

		sealed class Leaderboard : ILeaderboard
		{
			public Local platform;
			public string id { get; set; }
			public IScore[] scores { get; set; } = new IScore[0];
			public void LoadScores(Action<bool> callback) => platform.LoadScores(this, callback);
		}

		readonly User user;

		public Local() { user = new User { platform = this }; }

		public ILocalUser localUser => user;

		static string ScoresFile => Path.Combine(Application.persistentDataPath, "social-scores.txt");

		bool VerifyUser()
		{
			if (!user.authenticated) Debug.LogError("Must authenticate first");
			return user.authenticated;
		}

		public void Authenticate(ILocalUser localUser, Action<bool> callback)
		{
			user.authenticated = true;
			callback?.Invoke(true);
		}

		// Keeps each player's best score per board.
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!VerifyUser()) return;
			List<Score> all = Read();
			Score mine = all.Find(s => s.leaderboardID == board && s.userID == user.id);
			if (mine == null) all.Add(new Score { leaderboardID = board, userID = user.id, value = score });
			else mine.value = Math.Max(mine.value, score);
			Directory.CreateDirectory(Path.GetDirectoryName(ScoresFile));
			File.WriteAllLines(ScoresFile, all.ConvertAll(s => s.leaderboardID + "\t" + s.userID + "\t" + s.value));
			callback?.Invoke(true);
		}

		static List<Score> Read()
		{
			List<Score> all = new List<Score>();
			if (!File.Exists(ScoresFile)) return all;
			foreach (string line in File.ReadAllLines(ScoresFile))
			{
				string[] f = line.Split('\t');
				if (f.Length == 3 && long.TryParse(f[2], out long v)) all.Add(new Score { leaderboardID = f[0], userID = f[1], value = v });
			}
			return all;
		}

		static string AchievementsFile => Path.Combine(Application.persistentDataPath, "social-achievements.txt");

		// Keeps each achievement's best progress (percent).
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!VerifyUser()) return;
			Debug.Log("[Social] achievement " + achievementID + " progress " + progress);
			Dictionary<string, double> all = ReadProgress();
			all[achievementID] = Math.Max(progress, all.TryGetValue(achievementID, out double was) ? was : 0);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, double> a in all) lines.Add(a.Key + "\t" + a.Value.ToString(CultureInfo.InvariantCulture));
			File.WriteAllLines(AchievementsFile, lines);
			callback?.Invoke(true);
		}

		internal static double Progress(string achievementID) => ReadProgress().TryGetValue(achievementID, out double v) ? v : 0;

		static Dictionary<string, double> ReadProgress()
		{
			Dictionary<string, double> all = new Dictionary<string, double>();
			if (!File.Exists(AchievementsFile)) return all;
			foreach (string line in File.ReadAllLines(AchievementsFile))
			{
				string[] f = line.Split('\t');
				if (f.Length == 2 && double.TryParse(f[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double v)) all[f[0]] = v;
			}
			return all;
		}

		public ILeaderboard CreateLeaderboard() => new Leaderboard { platform = this };

		// Scores come highest first.
		public void LoadScores(ILeaderboard board, Action<bool> callback)
		{
			if (!VerifyUser()) return;
			List<Score> found = Read().FindAll(s => s.leaderboardID == board.id);
			found.Sort((a, b) => b.value.CompareTo(a.value));
			if (board is Leaderboard b) b.scores = found.ToArray();
			callback?.Invoke(true);
		}

		// The OS screens: every achievement's progress; every board's scores, highest first, with rank and player.
		public void ShowAchievementsUI()
		{
			Debug.Log("[Social] ShowAchievementsUI");
			foreach (KeyValuePair<string, double> a in ReadProgress())
				Debug.Log("[Social]   " + a.Key + " " + a.Value.ToString(CultureInfo.InvariantCulture) + "%");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[Social] ShowLeaderboardUI");
			List<Score> all = Read();
			all.Sort((a, b) => a.leaderboardID != b.leaderboardID ? string.CompareOrdinal(a.leaderboardID, b.leaderboardID) : b.value.CompareTo(a.value));
			for (int i = 0, rank = 1; i < all.Count; i++, rank++)
			{
				if (i > 0 && all[i].leaderboardID != all[i - 1].leaderboardID) rank = 1;
				string player = all[i].userID == user.id ? user.userName : all[i].userID;
				Debug.Log("[Social]   " + all[i].leaderboardID + " #" + rank + " " + player + " " + all[i].value);
			}
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		/// <summary>
		/// Defaults to the local platform on every target, while Unity uses Game Center on iOS.
		/// </summary>
		public static ISocialPlatform Active { get => active ??= new Local(); set => active = value; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
