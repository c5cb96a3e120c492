// Stand-in for the Unity engine's AndroidJavaClass (headless build): there is no Android here, so it cannot be made.
using System;

namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			throw new NotSupportedException("No Android here: " + className);
		}
	}
}
