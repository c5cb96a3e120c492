// Stand-in for the Google Play Games plug-in's cloud-save client interface.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.Native
{
	public interface AppStateClient
	{
		void LoadState(int slot, OnStateLoadedListener listener);
		void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
	}
}
