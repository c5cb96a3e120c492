// Stand-in for Unity 4.6's UnityEngine.SocialPlatforms value types.
namespace UnityEngine.SocialPlatforms
{
	public struct Range
	{
	}

	public enum TimeScope { }

	public enum UserScope { }

	public enum UserState { Online = 0, Offline = 3, Playing = 4 }
}
