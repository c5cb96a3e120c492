// Stand-in for the Google Play Games plug-in's platform: a plain in-memory service where sign-in
// succeeds, achievements keep revealed, unlocked and steps per id, and scores are kept per
// leaderboard id. The "show UI" calls print what they would show.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance { get { return instance; } }

		/// <summary>
		/// The configuration is ignored and each call replaces the instance, with its achievements
		/// and scores, where the plug-in builds its client from the configuration.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			if (instance == null)
				instance = new PlayGamesPlatform();
			Social.Active = instance;
			return instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			user.Authenticate(callback);
		}

		// Every id is known: an achievement not seen before is hidden, locked and incremental
		// with 100 steps, so steps follow the progress percentage.
		public Achievement GetAchievement(string achievementID)
		{
			Achievement a;
			if (!achievements.TryGetValue(achievementID, out a))
			{
				a = new Achievement();
				a.Id = achievementID;
				a.IsIncremental = true;
				a.TotalSteps = 100;
				achievements[achievementID] = a;
			}
			return a;
		}

		public void RevealAchievement(string achievementID, Action<bool> callback)
		{
			if (SignedIn(callback))
			{
				GetAchievement(achievementID).IsRevealed = true;
				Done(callback);
			}
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (SignedIn(callback))
			{
				Achievement a = GetAchievement(achievementID);
				SetSteps(a, a.CurrentSteps + steps);
				Done(callback);
			}
		}

		// Progress is a percentage; 100 or more unlocks the achievement.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (SignedIn(callback))
			{
				Achievement a = GetAchievement(achievementID);
				SetSteps(a, Math.Max(a.CurrentSteps, (int)(progress * a.TotalSteps / 100.0)));
				Done(callback);
			}
		}

		// A leaderboard keeps the best score reported to it.
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (SignedIn(callback))
			{
				long best;
				if (!scores.TryGetValue(board, out best) || score > best)
					scores[board] = score;
				Done(callback);
			}
		}

		public void ShowAchievementsUI()
		{
			if (!Shows("achievements"))
				return;
			Debug.Log("GooglePlay achievements UI (" + achievements.Count + ")");
			foreach (Achievement a in achievements.Values)
				Debug.Log("  " + a);
		}

		public void ShowLeaderboardUI()
		{
			if (!Shows("leaderboards"))
				return;
			Debug.Log("GooglePlay leaderboards UI (" + scores.Count + ")");
			foreach (KeyValuePair<string, long> s in scores)
				Debug.Log("  " + s.Key + ": " + s.Value);
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			if (!Shows("leaderboard"))
				return;
			long best;
			Debug.Log("GooglePlay leaderboard UI " + leaderboardId + ": " +
				(scores.TryGetValue(leaderboardId, out best) ? best.ToString() : "no score"));
		}

		/// <summary>
		/// These give null and the Load calls answer empty or false at once, where the plug-in
		/// makes its own achievement and leaderboard objects and loads from the service.
		/// </summary>
		public IAchievement CreateAchievement() { return null; }
		public ILeaderboard CreateLeaderboard() { return null; }
		public bool GetLoading(ILeaderboard board) { return false; }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
		public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
		public void LoadFriends(ILocalUser user, Action<bool> callback) { user.LoadFriends(callback); }
		public void LoadScores(ILeaderboard board, Action<bool> callback) { if (callback != null) callback(false); }
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { if (callback != null) callback(new IUserProfile[0]); }

		static void SetSteps(Achievement a, int steps)
		{
			a.CurrentSteps = Math.Min(steps, a.TotalSteps);
			if (a.CurrentSteps >= a.TotalSteps)
			{
				a.IsUnlocked = true;
				a.IsRevealed = true;
			}
		}

		bool Shows(string ui)
		{
			if (user.authenticated)
				return true;
			Debug.Log("GooglePlay: not signed in, no " + ui + " UI");
			return false;
		}

		bool SignedIn(Action<bool> callback)
		{
			if (user.authenticated)
				return true;
			if (callback != null)
				callback(false);
			return false;
		}

		static void Done(Action<bool> callback)
		{
			if (callback != null)
				callback(true);
		}
	}
}
