// Stand-in for the Google Play Games plug-in's signed-in user: signing in always succeeds.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		bool signedIn;

		public bool authenticated { get { return signedIn; } }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }
		public bool underage { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			signedIn = true;
			if (callback != null)
				callback(true);
		}

		public void LoadFriends(Action<bool> callback)
		{
			if (callback != null)
				callback(signedIn);
		}

		/// <summary>
		/// Fixed id and name; the plug-in gives the signed-in player's.
		/// </summary>
		public string id { get { return "player"; } }
		public Texture2D image { get { return null; } }
		public bool isFriend { get { return false; } }
		public UserState state { get { return signedIn ? UserState.Online : UserState.Offline; } }
		public string userName { get { return "Player"; } }
	}
}
