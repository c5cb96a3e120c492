// Stands in for the Unity engine's UnityEngine.Behaviour (headless, for running the game without Unity).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if ((object)mb != null) Engine.EnabledChanged(mb);
			}
		}
	}
}
