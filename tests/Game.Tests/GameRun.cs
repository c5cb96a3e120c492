using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// The game keeps static state and Mono's AppDomain creation is not safe in parallel: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Runs the host program in a fresh AppDomain (the game keeps static state) with a first scene,
	/// a script of commands and a prefs file, and returns what it printed.
	/// </summary>
	public static class GameRun
	{
		/// <param name="firstScene">The scene to start in (LoadingScreen, ModeMenu, a mode...).</param>
		/// <param name="script">Host commands, one per line.</param>
		/// <param name="prefsFile">The PlayerPrefs file; null for a new temporary one, deleted afterwards.</param>
		/// <param name="setup">Run inside the new domain before the game starts; must not capture variables.</param>
		public static string Run(string firstScene, IEnumerable<string> script, string prefsFile = null, Action setup = null)
		{
			bool temporary = prefsFile == null;
			if (temporary)
			{
				prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".prefs");
			}
			AppDomain domain = AppDomain.CreateDomain("GameRun", null, new AppDomainSetup
			{
				ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
			});
			try
			{
				var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
				return runner.Run(new[] { firstScene, "--prefs", prefsFile }, string.Join("\n", script), setup);
			}
			finally
			{
				AppDomain.Unload(domain);
				if (temporary)
					File.Delete(prefsFile);
			}
		}

		public static string Run(string firstScene, params string[] script)
		{
			return Run(firstScene, (IEnumerable<string>)script);
		}

		class Runner : MarshalByRefObject
		{
			public string Run(string[] args, string script, Action setup)
			{
				if (setup != null)
					setup();
				var output = new StringWriter();
				Host.Program.Run(args, new StringReader(script), output);
				return output.ToString();
			}
		}
	}
}
