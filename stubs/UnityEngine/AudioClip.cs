// Stand-in for the Unity engine's AudioClip (headless build): only a length, no samples.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, float lengthSeconds)
		{
			return new AudioClip { name = name, length = lengthSeconds };
		}
	}
}
