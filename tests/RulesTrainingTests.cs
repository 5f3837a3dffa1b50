using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Floor = TimberBuilding.TimberBuildingType;

/// <summary>TimberBuildingController's floors in training: an obstacle on the hit side ends the run, candy gives an XP-up item.</summary>
public class RulesTrainingFloorTests
{
	/// <summary>The tower's floors as the player sees them, bottom first (floors knocked away fly off sideways).</summary>
	static List<TimberBuilding> Floors(TimberBuildingController tower)
	{
		List<TimberBuilding> floors = new List<TimberBuilding>();
		foreach (TimberBuilding f in tower.GetComponentsInChildren<TimberBuilding>())
		{
			if (Mathf.Abs(f.transform.localPosition.x) < 0.01f)
			{
				floors.Add(f);
			}
		}
		floors.Sort((a, b) => a.transform.localPosition.y.CompareTo(b.transform.localPosition.y));
		return floors;
	}

	static void Tap(Game game, bool left)
	{
		Vector3 p = new Vector3(left ? Screen.width / 4f : Screen.width * 3f / 4f, Screen.height / 2f, 0f);
		StandInEngine.SetMouse(true, p);
		game.Frames(1);
		StandInEngine.SetMouse(false, p);
		game.Frames(2);
	}

	/// <summary>True when hitting that side is safe: no obstacle on it, at the bottom or on the floor that drops next.</summary>
	static bool Safe(List<TimberBuilding> floors, bool left)
	{
		Floor obstacle = left ? Floor.LeftObstacle : Floor.RightObstacle;
		return floors[0].Type != obstacle && floors[1].Type != obstacle;
	}

	static TimberBuildingController StartRun(Game game, out Monster mine)
	{
		MenuManager.Instance.StartCoroutine(MenuManager.Instance.ShowBattleScreenTraining(MonsterPrefabs.Instance.CommonMonsters[0]));
		game.Wait(2);
		mine = null;
		foreach (Monster m in Object.FindObjectsOfType<Monster>())
		{
			if (m.transform.parent.name == "MyMonsterHolder") mine = m;
		}
		return Object.FindObjectOfType<TimberBuildingController>();
	}

	/// <summary>The side a careful player smashes: a safe one, the one whose candy drops next if any.</summary>
	static bool SafeSide(List<TimberBuilding> floors)
	{
		if (floors[1].Type == Floor.CandyRight && Safe(floors, false)) return false;
		return Safe(floors, true);
	}

	/// <summary>Smashes safely until an obstacle is at the bottom (or next above it) on the given side, then into it; the run ends.</summary>
	static void EndRun(Game game, TimberBuildingController tower, Monster mine, bool bottom, bool left)
	{
		Floor obstacle = left ? Floor.LeftObstacle : Floor.RightObstacle;
		for (int i = 0; i < 200; i++)
		{
			List<TimberBuilding> floors = Floors(tower);
			if (bottom ? floors[0].Type == obstacle : floors[1].Type == obstacle && floors[0].Type != obstacle)
			{
				Tap(game, left);
				Assert.Equal(0, mine.CurrentHealth);
				game.Wait(3);
				return;
			}
			Tap(game, SafeSide(floors));
			Assert.True(mine.CurrentHealth > 0);
		}
		Assert.Fail("no " + obstacle + " came");
	}

	[Fact]
	public void ObstacleSideEndsTheRunAndCandyGivesAnXPUp()
	{
		Game game = Rules.Started(71);
		Item xpUp = Rules.Content.XPUp;
		int owned = xpUp.AmountOwned;
		TimberBuildingController tower = StartRun(game, out Monster mine);

		// Safe smashes, eating candy, until a candy has dropped on each side.
		int eaten = 0;
		bool candyLeft = false, candyRight = false;
		for (int i = 0; i < 2000 && !(candyLeft && candyRight); i++)
		{
			List<TimberBuilding> floors = Floors(tower);
			bool left = SafeSide(floors);
			if (floors[1].Type == (left ? Floor.CandyLeft : Floor.CandyRight))
			{
				eaten++;
				candyLeft |= left;
				candyRight |= !left;
			}
			int score = tower.Score;
			Tap(game, left);
			Assert.True(mine.CurrentHealth > 0);
			Assert.Equal(score + 1, tower.Score);
		}
		Assert.True(candyLeft && candyRight);
		Assert.Equal(eaten, tower.xpCandies);

		// Then smash the bottom floor on its obstacle's left side: the run ends there.
		EndRun(game, tower, mine, true, true);
		Assert.Equal("EndBattleScreen", MenuManager.Instance.GetCurrentScreenName());
		Assert.Equal(owned + tower.xpCandies, xpUp.AmountOwned);
		game.Wait(5);
		Assert.Contains("XP UP: " + eaten, game.Show());

		// The other ways into an obstacle end a run too: hitting one at the bottom on the right, or
		// smashing so that one drops onto the creature's side.
		EndRun(game, StartRun(game, out mine), mine, true, false);
		EndRun(game, StartRun(game, out mine), mine, false, true);
		EndRun(game, StartRun(game, out mine), mine, false, false);
	}
}
