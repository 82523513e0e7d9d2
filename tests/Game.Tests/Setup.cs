using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game's statics (PlayerPrefs, Random, the keys read once) are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Setup
{
	// Runs before any test touches the game's types, so the keys read at type init are the Player's test values.
	[ModuleInitializer]
	internal static void Init()
	{
		Program.Configure();
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", Path.Combine(dir, "Resources"));
	}
}
