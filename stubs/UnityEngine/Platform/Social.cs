// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local platform that signs in a local player at once and keeps scores in a file under the data path.
using System;
using System.Collections.Generic;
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

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!VerifyUser()) return;
			Debug.Log("[Social] achievement " + achievementID + " progress " + progress);
			callback?.Invoke(true);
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

		public void ShowAchievementsUI() => Debug.Log("[Social] ShowAchievementsUI");
		public void ShowLeaderboardUI() => Debug.Log("[Social] ShowLeaderboardUI");
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		public static ISocialPlatform Active { get => active ??= new Local(); set => active = value; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
