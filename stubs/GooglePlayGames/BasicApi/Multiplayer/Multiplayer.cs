// Stand-in for the Google Play Games plug-in's multiplayer types (only named as types).
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}

	public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
