// Stand-in for the Unity engine's AndroidJavaRunnable (headless build): a delegate handed to Android; there is no Android here to run it.
namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();
}
