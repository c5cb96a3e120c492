// Stand-in for Unity 4.6's UnityEngine.SocialPlatforms interfaces (the members VeldeNo.cs implements).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		IAchievement CreateAchievement();
		ILeaderboard CreateLeaderboard();
		bool GetLoading(ILeaderboard board);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void LoadFriends(ILocalUser user, Action<bool> callback);
		void LoadScores(ILeaderboard board, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface IUserProfile
	{
		string id { get; }
		Texture2D image { get; }
		bool isFriend { get; }
		UserState state { get; }
		string userName { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		IUserProfile[] friends { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	/// <summary>
	/// This is empty here, while Unity's IAchievement and IAchievementDescription carry members
	/// such as id.
	/// </summary>
	public interface IAchievement
	{
	}

	public interface IAchievementDescription
	{
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		bool loading { get; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		Range range { get; set; }
		IScore[] scores { get; }
		TimeScope timeScope { get; set; }
		string title { get; }
		UserScope userScope { get; set; }
		void LoadScores(Action<bool> callback);
		void SetUserFilter(string[] userIDs);
	}

	public interface IScore
	{
		DateTime date { get; }
		string formattedValue { get; }
		string leaderboardID { get; set; }
		int rank { get; }
		string userID { get; }
		long value { get; set; }
		void ReportScore(Action<bool> callback);
	}
}
