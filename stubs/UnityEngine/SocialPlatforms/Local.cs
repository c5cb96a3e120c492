// Stand-in for Unity's default social platform: until a real one is activated nobody is signed in
// and every request fails.
using System;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Unity's own local platform signs in a local user and keeps scores in memory. This one stays
	/// signed out, fails every request, and returns null from CreateAchievement and
	/// CreateLeaderboard.
	/// </summary>
	internal class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser { get { return this; } }
		public void Authenticate(ILocalUser user, Action<bool> callback) { Fail(callback); }
		public IAchievement CreateAchievement() { return null; }
		public ILeaderboard CreateLeaderboard() { return null; }
		public bool GetLoading(ILeaderboard board) { return false; }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { if (callback != null) callback(new IAchievementDescription[0]); }
		public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
		public void LoadFriends(ILocalUser user, Action<bool> callback) { Fail(callback); }
		public void LoadScores(ILeaderboard board, Action<bool> callback) { Fail(callback); }
		public void LoadScores(string leaderboardID, Action<IScore[]> callback) { if (callback != null) callback(new IScore[0]); }
		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { if (callback != null) callback(new IUserProfile[0]); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Fail(callback); }
		public void ReportScore(long score, string board, Action<bool> callback) { Fail(callback); }
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }

		public bool authenticated { get { return false; } }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }
		public bool underage { get { return false; } }
		public void Authenticate(Action<bool> callback) { Fail(callback); }
		public void LoadFriends(Action<bool> callback) { Fail(callback); }

		public string id { get { return string.Empty; } }
		public Texture2D image { get { return null; } }
		public bool isFriend { get { return false; } }
		public UserState state { get { return UserState.Offline; } }
		public string userName { get { return string.Empty; } }

		static void Fail(Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}
	}
}
