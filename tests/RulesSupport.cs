using System.Collections;
using UnityEngine;

/// <summary>Shared setup of the rules tests: a started game, a first battle and a move turn.</summary>
public static class Rules
{
	public static Content Content => GameSceneBuilder.Content;

	/// <summary>A new game that has finished loading GameScene (start screen shown).</summary>
	public static Game Started(int seed, string saveDir = null)
	{
		Game game = Play.NewGame(seed, saveDir);
		game.Wait(3);
		return game;
	}

	/// <summary>A new player's first battle (red starter against the starter cup's first enemy), waiting for the first move.</summary>
	public static Game Battle(int seed, out Monster mine, out Monster enemy)
	{
		Game game = Started(seed);
		game.Do("tap StartScreen/PlayButton", "tap HatchMonsterScreen/HatchButton", "wait 3", "tap HatchMonsterScreen/InfoButton",
			"tap CharacterInfoScreen/SmashButton", "wait 4");
		Monsters(out mine, out enemy);
		return game;
	}

	/// <summary>The battle's two monsters: the player's (under MyMonsterHolder) and the enemy.</summary>
	public static void Monsters(out Monster mine, out Monster enemy)
	{
		mine = enemy = null;
		foreach (Monster m in Object.FindObjectsOfType<Monster>())
		{
			if (m.transform.parent != null && m.transform.parent.name == "MyMonsterHolder")
			{
				mine = m;
			}
			else if (m.IsEnemy)
			{
				enemy = m;
			}
		}
	}

	/// <summary>A plain move of the given power: always hits, no crit, no animation, no effects.</summary>
	public static MoveInfo Move(float damage, int leaveAtLeast = 0)
	{
		MoveInfo move = Object.Instantiate(Content.Moves["Scratch"]);
		move.AttackDamage = damage;
		move.Accuracy = 0f;
		move.CanCriticalHit = false;
		move.PlaysAnimation = false;
		move.MoveDuration = 0f;
		move.LeaveAtLeastThisMuchHealth = leaveAtLeast;
		return move;
	}

	/// <summary>Plays one whole turn of attacker's (an AI monster's) move; returns the health the defender lost.</summary>
	public static int Turn(Game game, Monster attacker, Monster defender, MoveInfo move)
	{
		int before = defender.CurrentHealth;
		bool[] done = { false };
		Coroutine turn = attacker.StartCoroutine(attacker.PerformMove(defender, move));
		attacker.StartCoroutine(Run(turn, done));
		for (int i = 0; i < 300 && !done[0]; i++)
		{
			game.Frames(1);
		}
		return before - defender.CurrentHealth;
	}

	static IEnumerator Run(Coroutine routine, bool[] done)
	{
		yield return routine;
		done[0] = true;
	}

	public static int Count(Monster monster, string effect)
	{
		int n = 0;
		foreach (StatusEffect e in monster.StatusEffects)
		{
			if (e.Name == effect)
			{
				n++;
			}
		}
		return n;
	}
}
