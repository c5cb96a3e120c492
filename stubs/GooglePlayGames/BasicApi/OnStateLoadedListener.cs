// Stand-in for the Google Play Games plug-in's cloud-save listener (only named as a type).
namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
	}
}
