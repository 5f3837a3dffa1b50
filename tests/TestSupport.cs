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

	/// <summary>
	/// Plays the battle on screen with the first move (rampage when full, the potion when the tutorial
	/// asks) until it ends, the player's monster falls or a gauntlet perk is offered.
	/// </summary>
	public static string Fight(this Game game)
	{
		game.Do("wait 3");
		for (int i = 0; i < 60; i++)
		{
			string s = game.Show();
			if (!s.Contains("screen BattleScreen") || s.Contains("panel RevivePanel") || s.Contains("panel GauntletPerkPanel"))
			{
				return s;
			}
			if (s.Contains("panel PotionTutorial"))
			{
				game.Do("tap ItemButton", "tap ItemSlot#1/UseButton");
			}
			else if (s.Contains("RampageButton: 1.00") && s.Contains("MoveButton1\n"))
			{
				game.Do("tap RampageButton", "wait 1");
			}
			else
			{
				game.Do(s.Contains("MoveButton1\n") ? "tap MoveButton1" : "wait 1");
			}
		}
		return game.Show();
	}
}
