using System;
using System.IO;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a game the way host/ does, in a fresh save folder, with a fixed seed so every run repeats.
/// </summary>
public static class Play
{
	public static Game NewGame(int seed = 1, string saveDir = null, string version = null)
	{
		saveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "mb-test-" + Guid.NewGuid().ToString("N"));
		return Game.Start(saveDir, seed, version);
	}

	/// <summary>Runs each command line in turn and returns the last one's output.</summary>
	public static string Do(this Game game, params string[] lines)
	{
		string output = string.Empty;
		foreach (string line in lines)
		{
			output = game.Run(line);
			Assert.DoesNotContain("error:", output);
			Assert.DoesNotContain("exception:", output);
		}
		return output;
	}
}
