using System;
using System.IO;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: registers every scene and prefab, loads the first scene and runs frames while it
	/// reads commands (see Console.cs).
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			return Run(args, Console.In, Console.Out);
		}

		public static int Run(string[] args, TextReader input, TextWriter output)
		{
			string firstScene = "LoadingScreen";
			string prefs = "game.prefs";
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--prefs" && i + 1 < args.Length)
					prefs = args[++i];
				else
					firstScene = args[i];
			}

			EngineHost.Reset();
			EngineHost.PlayerPrefsPath = Path.GetFullPath(prefs);
			EngineHost.Out = output;

			MenuScenes.Register();
			CommonScene.Register();
			ScreenScenes.Register();
			ModeScenes.Register();

			var console = new GameConsole(output);
			console.Start(firstScene);
			string line;
			while (!console.Ended && (line = input.ReadLine()) != null)
				console.Execute(line);
			return 0;
		}
	}
}
