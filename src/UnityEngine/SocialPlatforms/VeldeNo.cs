/*
 * Implements Unity's social platform, user, leaderboard and score interfaces mostly with fixed
 * answers: the user counts as authenticated, authenticate and friend-loading callbacks receive
 * true, and many members only log an error. The one networked path is ReportScore, which posts the
 * score as a form and queues the request together with its callback. VeldeNo is a plain class, so
 * its Update has to be called from outside; it completes queued requests in order and passes
 * success to each callback. The single platform object is reached through the lazily created
 * instance property.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Score whose date is a default DateTime and whose rank is always 1; ReportScore only logs and
	/// never calls its callback.
	/// </summary>
	public class VeldeNoScore : IScore
	{
		private long _score = 0;
		private string _leaderboardID = string.Empty;
		private string _userID = string.Empty;
		System.DateTime IScore.date
		{
			get
			{
				return new System.DateTime();
			}
		}
		string IScore.formattedValue
		{
			get   
			{
				// Concatenating onto a string gives the value's decimal text, e.g. 1500 becomes
				// "1500".
				return string.Empty + _score;
			}
		}
		string IScore.leaderboardID
		{
			get 
			{
				return _leaderboardID;
			}
			set
			{
				_leaderboardID = value;
			} 
		}
		int IScore.rank
		{
			get 
			{
				return 1;
			}
		}
		string IScore.userID
		{
			get
			{
				return _userID;
			}
		}
		long IScore.value
		{
			get 
			{
				return _score;
			}
			set
			{
				_score = value;
			}
		}
		void IScore.ReportScore(System.Action<bool> callback)
		{
			Debug.LogError("UNIMPLEMENTED");
		}
	}
	
	public class VeldeNoLeaderboard : ILeaderboard
	{
		private string _id;
		public bool loading = false;
		private uint _maxRange;
		private Range _range;
		private TimeScope _timeScope;
		public string _title;
		private UserScope _userScope;

		string ILeaderboard.id
		{
			get 
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}
		bool ILeaderboard.loading
		{
			get 
			{
				return loading;
			}
		}
		IScore ILeaderboard.localUserScore
		{
			get 
			{
				// Each read returns a new score with value 0.
				Debug.LogError ("UNIMPLEMENTED");
				return new VeldeNoScore();
			}
		}
		uint ILeaderboard.maxRange
		{
			get 
			{
				return _maxRange;
			}
		}
		Range ILeaderboard.range
		{
			get 
			{
				return _range;
			}
			set
			{
				_range = value;
			}
		}
		IScore[] ILeaderboard.scores
		{
			get 
			{
				Debug.LogError("Unimplemented");
				return new VeldeNoScore[]{};
			}
		}
		TimeScope ILeaderboard.timeScope
		{
			get 
			{
				return _timeScope;
			}
			set
			{
				_timeScope = value;
			}
		}
		string ILeaderboard.title
		{
			get 
			{
				return _title;
			}
		}
		UserScope ILeaderboard.userScope
		{
			get 
			{
				return _userScope;
			}
			set
			{
				_userScope = value;
			}
		}
		void ILeaderboard.LoadScores(System.Action<bool> callback)
		{
			Debug.LogError("UNIMPLEMENTED");
			// Calls back with true without fetching anything; scores stays an empty array.
			if(callback != null)
			{
				callback (true);
			}
		}
		void ILeaderboard.SetUserFilter(string[] userIDs)
		{
			//intentionally left blank
		}
	}
	
	public class VeldeNoUser : IUserProfile, ILocalUser
	{
		/// <summary>
		/// Reports authenticated whether or not Authenticate has been called.
		/// </summary>
		bool ILocalUser.authenticated
		{
			get 
			{
				return true;
			}
		}
		IUserProfile[] ILocalUser.friends
		{
			get 
			{
				return new IUserProfile[]{};
			}
		}
		bool ILocalUser.underage
		{
			get 
			{
				return false;
			}
		}
		void ILocalUser.Authenticate(System.Action<bool> callback)
		{
			if(callback != null)
			{
				callback(true);
			}
		}
		void ILocalUser.LoadFriends(System.Action<bool> callback)
		{
			if(callback != null)
			{
				callback(true);
			}
		}
		string IUserProfile.id
		{
			get 
			{
				Debug.LogError("UNIMPLEMENTED");
				return "ERROR";
			}
		}
		Texture2D IUserProfile.image
		{
			get 
			{
				return null;
			}
		}
		bool IUserProfile.isFriend
		{
			get 
			{
				return false;
			}
		}
		UserState IUserProfile.state
		{
			get 
			{
				return UserState.Playing;
			}
		}
		string IUserProfile.userName
		{
			get 
			{
				Debug.LogError ("UNIMPLEMENTED");
				return "ERROR";
			}
		}
	}
	
	public class VeldeNo : ISocialPlatform
	{
		class PendingRequest
		{
			public WWW request;
			public System.Action<bool> callback;
		}

		/// <summary>
		/// Private constructor; the only instance comes from the instance property.
		/// </summary>
		VeldeNo()
		{}
		static VeldeNo _instance = null;

		List<PendingRequest> pendingRequests = new List<PendingRequest>();
		VeldeNoUser user = new VeldeNoUser();
		
		ILocalUser ISocialPlatform.localUser
		{
			get 
			{
				return user;
			}
		}
		void ISocialPlatform.Authenticate(ILocalUser user, System.Action<bool> callback)
		{
			// Forwards to the user passed in, which need not be this platform's own user.
			user.Authenticate(callback);
		}
		IAchievement ISocialPlatform.CreateAchievement()
		{
			return null;
		}
		ILeaderboard ISocialPlatform.CreateLeaderboard()
		{
			return new VeldeNoLeaderboard();
		}
		bool ISocialPlatform.GetLoading(ILeaderboard board)
		{
			return board.loading;
		}
		void ISocialPlatform.LoadAchievementDescriptions(System.Action<IAchievementDescription[]> callback)
		{
			Debug.LogError("UNIMPLEMENTED");
		}
		void ISocialPlatform.LoadAchievements(System.Action<IAchievement[]> callback)
		{
			Debug.LogError("UNIMPLEMENTED");
		}
		void ISocialPlatform.LoadFriends(ILocalUser user, System.Action<bool> callback)
		{
			user.LoadFriends(callback);
		}
		void ISocialPlatform.LoadScores(ILeaderboard board, System.Action<bool> callback)
		{
			board.LoadScores(callback);
		}
		void ISocialPlatform.LoadScores(string leaderboardID, System.Action<IScore[]> callback)
		{
			Debug.LogError("UNIMPLEMENTED");
		}
		void ISocialPlatform.LoadUsers(string[] userIDs, System.Action<IUserProfile[]> callback)
		{
			Debug.LogError ("UNIMPLEMENTED");
		}
		void ISocialPlatform.ReportProgress(string achievementID, double progress, System.Action<bool> callback)
		{
			Debug.LogError("UNIMPLEMENTED");
		}
		void ISocialPlatform.ReportScore(long score, string board, System.Action<bool> callback)
		{
			PendingRequest request = new PendingRequest();
			
			WWWForm form = new WWWForm();
			// The user ID sent is the device model followed by the device's unique identifier in
			// parentheses.
			form.AddField("userID", SystemInfo.deviceModel + "(" +SystemInfo.deviceUniqueIdentifier + ")");
			form.AddField("score", ""+score);
			form.AddField("command", "submit");
			
			// WWW with a form starts a POST at once; the callback waits in the queue until Update
			// sees the request done.
			request.request = new WWW("http://scores.example/cyclosTesting.php", form);
			request.callback = callback;
			pendingRequests.Add(request);
			
		}
		void ISocialPlatform.ShowAchievementsUI()
		{
			Debug.LogError ("UNIMPLEMENTED");
		}
		void ISocialPlatform.ShowLeaderboardUI()
		{
			Debug.LogError ("UNIMPLEMENTED");
		}
		
		public static VeldeNo instance
		{
			get 
			{
				// Created on first access.
				if(_instance == null)
				{
					_instance = new VeldeNo();
				}
				return _instance;
			}
		}
		
		public void Update()
		{
			if(pendingRequests.Count > 0)
			{
				// Only the oldest request is checked per call, so at most one finishes per Update,
				// and one still running holds back later ones that are already done.
				PendingRequest request = pendingRequests[0];
				if(request.request.isDone)
				{
					if(request.callback != null)
					{
						// Success means the request reported no error text.
						request.callback(string.IsNullOrEmpty(request.request.error));
					}
					pendingRequests.Remove (request);
				}
			}
		}
	}
}
