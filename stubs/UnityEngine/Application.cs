// Stands in for the Unity engine's UnityEngine.Application (headless, for running the game without Unity).
namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// Unity's default is -1; here 50.
		/// </summary>
		public static int targetFrameRate { get; set; } = 50;

		public static bool isWebPlayer { get { return false; } }

		public static string absoluteURL { get { return ""; } }

		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false, null); }

		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(name, false, op);
			return op;
		}

		public static bool CanStreamedLevelBeLoaded(string name) { return Engine.scenes.ContainsKey(name); }

		/// <summary>
		/// These just print; Unity quits, opens the address or calls the page.
		/// </summary>
		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			EngineHost.Out.WriteLine("QUIT");
		}

		public static void OpenURL(string url)
		{
			EngineHost.Out.WriteLine("OPEN URL " + url);
		}

		public static void ExternalCall(string functionName, params object[] args)
		{
			EngineHost.Out.WriteLine("EXTERNAL CALL " + functionName + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
		}
	}
}
