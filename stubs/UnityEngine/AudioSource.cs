// Stand-in for the Unity engine's AudioSource (headless build): nothing is heard; isPlaying follows the clip length in unscaled time.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool playing;
		float playStart;

		public AudioClip clip { get; set; }
		float volumeValue = 1f;

		public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.realtimeSinceStartup - playStart < clip.length); }
		}

		public void Play()
		{
			playing = true;
			playStart = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }
	}
}
