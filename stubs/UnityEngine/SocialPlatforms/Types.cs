// Stand-in for Unity 4.6's UnityEngine.SocialPlatforms value types.
namespace UnityEngine.SocialPlatforms
{
	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}

	public enum TimeScope { Today, Week, AllTime }

	public enum UserScope { Global, FriendsOnly }

	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
}
