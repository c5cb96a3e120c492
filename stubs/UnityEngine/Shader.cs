// Stand-in for the Unity engine's Shader (headless build): nothing is drawn.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		public static void SetGlobalFloat(string propertyName, float value) { }
	}
}
