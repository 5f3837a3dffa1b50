/*
 * Tests the battle rules: damage from type advantage and stats, status effects, and turns played
 * by the AI or in the gauntlet. Each test starts its own seeded first battle with Rules.Battle and
 * sets levels, types and effects directly on the two monsters. It then plays single moves with
 * Rules.Turn, which returns the health the defender lost. The gauntlet test instead drives the
 * screens with text commands and reads the shown output.
 */
using System;
using UnityEngine;
using Xunit;
using Type = Monster.MonsterType;

/// <summary>Monster.PerformMove's damage: type advantage, the halved negative stat difference, LeaveAtLeastThisMuchHealth, the minimum of 1.</summary>
public class RulesDamageTests
{
	/// <summary>
	/// Reference table the game is checked against. Equal types are neutral, PURPLE beats every
	/// other type and loses to all of them, and RED, BLUE, GREEN and YELLOW form a ring in which
	/// each beats the next.
	/// </summary>
	static Monster.TypeAdvantage Expected(Type a, Type b)
	{
		Type[] cycle = { Type.RED, Type.BLUE, Type.GREEN, Type.YELLOW };
		if (a == b) return Monster.TypeAdvantage.Neutral;
		if (a == Type.PURPLE) return Monster.TypeAdvantage.Advantage;
		if (b == Type.PURPLE) return Monster.TypeAdvantage.Disadvantage;
		int ia = Array.IndexOf(cycle, a), ib = Array.IndexOf(cycle, b);
		// Example: YELLOW (index 3) against RED (index 0) gives (3 + 1) % 4 = 0, which is
		// Advantage.
		if ((ia + 1) % 4 == ib) return Monster.TypeAdvantage.Advantage;
		if ((ib + 1) % 4 == ia) return Monster.TypeAdvantage.Disadvantage;
		return Monster.TypeAdvantage.Neutral;
	}

	[Fact]
	public void TypeAdvantageTableAndItsDamageFactor()
	{
		Game game = Rules.Battle(11, out Monster mine, out Monster enemy);
		// Every ordered pair of types is checked, with the enemy attacking the player's monster.
		foreach (Type a in Enum.GetValues(typeof(Type)))
		{
			foreach (Type b in Enum.GetValues(typeof(Type)))
			{
				enemy.Type = a;
				mine.Type = b;
				Assert.True(Expected(a, b) == enemy.GetTypeAdvantage(mine), a + " against " + b);
			}
		}

		// Same roll each time (same seed): only the type factor differs.
		mine.Level = 20;
		MoveInfo move = Rules.Move(120);
		// BLUE attacking YELLOW is neutral, GREEN is advantage and RED is disadvantage, so
		// damage[0] is the baseline for the two ratios.
		enemy.Type = Type.BLUE;
		int[] damage = new int[3];
		Type[] defenders = { Type.YELLOW, Type.GREEN, Type.RED };
		for (int i = 0; i < 3; i++)
		{
			mine.Type = defenders[i];
			// Restores the defender before each hit so that every turn starts from the same
			// health.
			mine.Revive(1f);
			// Reseeding gives all three turns the same damage roll.
			UnityEngine.Random.InitState(5);
			damage[i] = Rules.Turn(game, enemy, mine, move);
		}
		// Advantage is about 1.15 and disadvantage about 0.85 times neutral damage. The window
		// allows for integer rounding.
		Assert.InRange(damage[1] / (double)damage[0], 1.13, 1.17);
		Assert.InRange(damage[2] / (double)damage[0], 0.83, 0.87);
	}

	[Fact]
	public void StatDifferenceHalvedOnlyWhenNegativeAndDamageAtLeastOne()
	{
		Game game = Rules.Battle(12, out Monster mine, out Monster enemy);
		enemy.Type = Type.BLUE;
		mine.Type = Type.YELLOW;

		enemy.Level = 2;
		mine.Level = 20;
		// Without the 20-level gap this difference could be small or positive, and the halving
		// would not show.
		int diff = enemy.Attack - mine.Defence;
		Assert.True(diff < -20);
		// A power of twice the deficit keeps the total positive. Example: diff -30 gives power 60
		// and halved 60 + (-15) = 45, so the roll must land between 38 and 45.
		int power = -2 * diff, halved = power + diff / 2;
		mine.Revive(1f);
		Assert.InRange(Rules.Turn(game, enemy, mine, Rules.Move(power)), (int)(0.85f * halved), halved);

		enemy.Level = 20;
		mine.Level = 2;
		diff = enemy.Attack - mine.Defence;
		Assert.True(diff > 20);
		mine.Revive(1f);
		// A positive difference is added in full. With diff 25, the damage is between (int)(0.85 *
		// 35) = 29 and 35.
		Assert.InRange(Rules.Turn(game, enemy, mine, Rules.Move(10)), (int)(0.85f * (10 + diff)), 10 + diff);

		// A total of 1 (rolled down to 0) or below still deals 1.
		enemy.Level = 1;
		mine.Level = 20;
		// Integer division truncates toward zero, so -31 / 2 gives -15.
		int bonus = (enemy.Attack - mine.Defence) / 2;
		Assert.True(1 + bonus < 0);
		// With bonus -15, power 1 gives a total of -14 and power 16 gives a total of exactly 1.
		// Both must deal 1.
		foreach (int p in new[] { 1, 1 - bonus })
		{
			mine.Revive(1f);
			Assert.Equal(1, Rules.Turn(game, enemy, mine, Rules.Move(p)));
		}
	}

	[Fact]
	public void LeaveAtLeastThisMuchHealth()
	{
		Game game = Rules.Battle(13, out Monster mine, out Monster enemy);
		mine.Level = 20;
		enemy.Level = 20;
		mine.Revive(1f);
		// Over 100 health keeps the 3-point floor far from a 10-power hit.
		Assert.True(mine.CurrentHealth > 100);
		// Far from the limit, such a move deals its normal damage.
		Assert.InRange(Rules.Turn(game, enemy, mine, Rules.Move(10, 3)), 5, 20);

		// A 1000-power hit would kill, but the floor leaves exactly 3 health. A second hit at 3
		// health removes nothing.
		MoveInfo stomp = Rules.Move(1000, 3);
		Rules.Turn(game, enemy, mine, stomp);
		Assert.Equal(3, mine.CurrentHealth);
		Rules.Turn(game, enemy, mine, stomp);
		Assert.Equal(3, mine.CurrentHealth);
	}
}

/// <summary>Monster.AddStatusEffect, Hurt and the per-turn countdown of status effects.</summary>
public class RulesStatusEffectTests
{
	[Fact]
	public void StackingAndOpposingEffects()
	{
		Game game = Rules.Battle(21, out Monster mine, out Monster enemy);
		Content c = Rules.Content;
		// Base stats are read before any effect is applied.
		int attack = mine.Attack, defence = mine.Defence, speed = mine.Speed;

		// The checks run right after StartCoroutine, so the effect must already be applied when
		// AddStatusEffect first yields.
		mine.StartCoroutine(mine.AddStatusEffect(c.SpeedUp));
		Assert.Equal((int)(speed * c.SpeedUp.SpeedMultiplyer), mine.Speed);

		// A non-stackable effect added twice is kept once.
		mine.StartCoroutine(mine.AddStatusEffect(c.AttackUp));
		mine.StartCoroutine(mine.AddStatusEffect(c.AttackUp));
		Assert.Equal(1, Rules.Count(mine, "AttackUp"));
		Assert.Equal((int)(attack * c.AttackUp.AttackModifier), mine.Attack);

		// The copy lets Stackable be set without changing the shared asset that other tests use.
		StatusEffect stackable = UnityEngine.Object.Instantiate(c.DefenceUp);
		stackable.Stackable = true;
		mine.StartCoroutine(mine.AddStatusEffect(stackable));
		mine.StartCoroutine(mine.AddStatusEffect(stackable));
		Assert.Equal(2, Rules.Count(mine, "DefenceUp"));
		// The modifier is applied twice in float before truncating. For example, defence 40 with
		// 1.5 gives 40 * 2.25 = 90.
		float twice = 1f;
		twice *= stackable.DefenceModifier;
		twice *= stackable.DefenceModifier;
		Assert.Equal((int)(defence * twice), mine.Defence);

		// The opposing effect cancels: AttackUp goes and AttackDown is not added.
		mine.StartCoroutine(mine.AddStatusEffect(c.AttackDown));
		Assert.Equal(0, Rules.Count(mine, "AttackUp"));
		Assert.Equal(0, Rules.Count(mine, "AttackDown"));
		Assert.Equal(attack, mine.Attack);
		// With no AttackUp left to cancel it, this AttackDown is kept.
		mine.StartCoroutine(mine.AddStatusEffect(c.AttackDown));
		Assert.Equal(1, Rules.Count(mine, "AttackDown"));
		Assert.True(mine.Attack < attack);
		game.Wait(2);
	}

	[Fact]
	public void ShieldAbsorbsDamageUntilUsedUp()
	{
		Game game = Rules.Battle(22, out Monster mine, out Monster enemy);
		StatusEffect shield = Rules.Content.Shield;
		int block = shield.DamageBlock, health = mine.CurrentHealth;
		mine.StartCoroutine(mine.AddStatusEffect(shield));
		Assert.Equal(block, mine.CurrentShield);

		// Damage up to the shield's remaining value is absorbed entirely.
		mine.Hurt(block - 5);
		Assert.Equal(health, mine.CurrentHealth);
		Assert.Equal(5, mine.CurrentShield);

		// Of 8 damage, the last 5 shield points take 5 and health takes 3. A shield at 0 is
		// removed.
		mine.Hurt(8);
		Assert.Equal(health - 3, mine.CurrentHealth);
		Assert.Equal(0, Rules.Count(mine, "Shield"));

		// The shield asset itself is untouched: a new shield blocks in full.
		mine.StartCoroutine(mine.AddStatusEffect(shield));
		Assert.Equal(block, mine.CurrentShield);
		game.Wait(1);
	}

	[Fact]
	public void EffectsCountDownEachTurnAndPoisonTicks()
	{
		Game game = Rules.Battle(23, out Monster mine, out Monster enemy);
		Content c = Rules.Content;
		// A duration of -1 never runs out. The copy leaves the shared DefenceUp asset unchanged.
		StatusEffect permanent = UnityEngine.Object.Instantiate(c.DefenceUp);
		permanent.Duration = -1;
		enemy.StartCoroutine(enemy.AddStatusEffect(c.AttackUp));
		enemy.StartCoroutine(enemy.AddStatusEffect(permanent));
		enemy.StartCoroutine(enemy.AddStatusEffect(c.Poison));
		MoveInfo idle = Rules.Move(0);
		// HealthChange is a negative fraction of max health, rounded up. For example, 95 * 0.1 =
		// 9.5 ticks 10.
		int tick = (int)Math.Ceiling(enemy.MaxHealth * -(double)c.Poison.HealthChange);

		// One idle turn per turn of poison. Each turn must cost exactly one tick.
		for (int turn = 1; turn <= c.Poison.Duration; turn++)
		{
			int health = enemy.CurrentHealth;
			Rules.Turn(game, enemy, mine, idle);
			Assert.Equal(health - tick, enemy.CurrentHealth);
			// AttackUp counts down once per turn. With a duration of 3, it is still there after
			// turns 1 and 2 and gone after turn 3.
			Assert.Equal(turn < c.AttackUp.Duration, enemy.HasStatusEffect("AttackUp"));
		}
		Assert.False(enemy.HasStatusEffect("Poison"));
		Assert.True(enemy.HasStatusEffect("DefenceUp"));
		// Once the poison has run out, an idle turn costs no health.
		int after = enemy.CurrentHealth;
		Rules.Turn(game, enemy, mine, idle);
		Assert.Equal(after, enemy.CurrentHealth);
	}

	[Fact]
	public void SleepAndStunSkipTurnsThenWearOff()
	{
		Game game = Rules.Battle(24, out Monster mine, out Monster enemy);
		Content c = Rules.Content;
		MoveInfo hit = Rules.Move(10);
		int trials = 30, wokeEarly = 0;
		for (int i = 0; i < trials; i++)
		{
			mine.Revive(1f);
			enemy.StartCoroutine(enemy.AddStatusEffect(c.Sleep));
			// The first turn asleep is always skipped.
			Assert.Equal(0, Rules.Turn(game, enemy, mine, hit));
			// The second turn either wakes early and hits, or is skipped. Either way, Sleep is
			// gone afterward.
			if (Rules.Turn(game, enemy, mine, hit) > 0)
			{
				wokeEarly++;
			}
			Assert.False(enemy.HasStatusEffect("Sleep"));
			Assert.True(Rules.Turn(game, enemy, mine, hit) > 0);
		}
		// A sleeper on its last turn wakes early 70% of the time.
		Assert.InRange(wokeEarly, 14, 28);

		// Stun skips exactly one turn.
		enemy.StartCoroutine(enemy.AddStatusEffect(c.Stun));
		Assert.Equal(0, Rules.Turn(game, enemy, mine, hit));
		Assert.True(Rules.Turn(game, enemy, mine, hit) > 0);
	}
}

/// <summary>Turns outside the player's own move: an AI item's health threshold, the gauntlet's next enemy after a fall on the enemy's turn.</summary>
public class RulesTurnTests
{
	[Fact]
	public void AnAIItemWithOnlyAHealthThresholdWaitsForIt()
	{
		Game game = Rules.Battle(26, out Monster mine, out Monster enemy);
		BattleScreen battle = UnityEngine.Object.FindObjectOfType<BattleScreen>();
		enemy.SetAIControlled(new Tournaments.Tournament.Round { EnemyLevel = enemy.Level, EnemyController = Rules.Content.HealerAI });
		// At full health, the healer AI's potion item stays unused.
		enemy.StartCoroutine(enemy.PerformAITurn(battle, mine));
		game.Wait(6);
		Assert.DoesNotContain("使用了 Potion", game.Show());

		// Losing two thirds of max health meets the item's threshold, so the next AI turn uses it.
		enemy.Hurt(enemy.MaxHealth * 2 / 3);
		enemy.StartCoroutine(enemy.PerformAITurn(battle, mine));
		game.Wait(6);
		Assert.Contains("使用了 Potion", game.Show());
	}

	[Fact]
	public void AGauntletEnemyThatFallsOnItsOwnTurnMakesWayForOneNewEnemy()
	{
		Game game = Rules.Started(27);
		// Unlocks the gauntlet so that GauntletButton is offered.
		PlayerPrefs.SetInt("UnlockedGauntlett", 1);
		game.Do("tap StartScreen/PlayButton", "tap HatchButton", "wait 3", "tap InfoButton", "tap TopBar/BackButton", "tap StartScreen/PlayButton",
			"tap GauntletButton", "wait 1", "tap CharacterSelectButton", "tap SmashButton", "wait 4", "tap GauntletInfo/CloseButton");
		Content c = Rules.Content;
		for (int round = 1; round <= 2; round++)
		{
			// The enemy moves first and its poison finishes it; in round 2 its move also fells the player, who revives.
			Rules.Monsters(out Monster mine, out Monster enemy);
			// These speed changes and 1 health make the enemy act first, and its own poison tick
			// then finishes it.
			mine.StartCoroutine(mine.AddStatusEffect(c.SpeedDown));
			enemy.StartCoroutine(enemy.AddStatusEffect(c.SpeedUp));
			enemy.StartCoroutine(enemy.AddStatusEffect(c.Poison));
			enemy.Hurt(enemy.CurrentHealth - 1);
			Assert.True(enemy.Speed > mine.Speed);
			if (round == 2)
			{
				mine.Hurt(mine.CurrentHealth - 1);
				// The free revive is what makes RevivePanel appear instead of ending the run.
				c.Revive.GiveAFreeOne();
				Assert.Contains("panel RevivePanel", game.Do("tap MoveButton1", "wait 6", "show"));
				game.Do("tap ReviveButton", "wait 3");
			}
			else
			{
				game.Do("tap MoveButton1", "wait 6");
			}
			Assert.Contains("panel GauntletPerkPanel", game.Show());
			string s = game.Do("tap Perk1", "wait 3", "show");
			// The next round's enemy is at level round + 1 and a move can be chosen, so exactly
			// one new enemy has replaced the fallen one.
			Assert.Contains("EnemyHealthBar/Level: " + (round + 1), s);
			Assert.Contains("MoveButton1\n", s);
		}
	}
}
