// Stand-in for the Unity engine's AudioLowPassFilter (headless build).
namespace UnityEngine
{
	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
	}
}
