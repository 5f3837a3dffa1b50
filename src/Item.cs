using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every item. The amount owned is saved in PlayerPrefs under the item's DisplayName, so
/// every copy of the same item shares one count.
/// </summary>
public class Item : MonoBehaviour
{
	public string DisplayName;

	public string Description;

	public Sprite Icon;

	public int Cost;

	/// <summary>
	/// Price of five at once, so a bundle can cost less than five singles.
	/// </summary>
	public int X5Cost;

	public bool CostsGems;

	public int PlayerLevelNeeded;

	/// <summary>
	/// Status effects the base DoAction adds to the user's monster and to the opponent.
	/// </summary>
	public StatusEffect[] StatusEffectsOnMe = new StatusEffect[0];

	public StatusEffect[] StatusEffectsOnEnemy = new StatusEffect[0];

	/// <summary>
	/// Animations BattleScreen plays after a use, on the user's monster and on the opponent.
	/// </summary>
	public StatusEffectManager.StatusEffects[] EffectOnMe = new StatusEffectManager.StatusEffects[0];

	public StatusEffectManager.StatusEffects[] EffectOnEnemy = new StatusEffectManager.StatusEffects[0];

	/// <summary>
	/// Raised after every change of the amount owned.
	/// </summary>
	public event Action OnAmountChanged;

	public int AmountOwned
	{
		get
		{
			return PlayerPrefs.GetInt(DisplayName + " AmountOwned", 0);
		}
		private set
		{
			PlayerPrefs.SetInt(DisplayName + " AmountOwned", value);
			if (OnAmountChanged != null)
			{
				OnAmountChanged();
			}
		}
	}

	public virtual bool CanUse(Monster monster, Monster opponent)
	{
		return true;
	}

	public virtual bool UsableInBattle()
	{
		return true;
	}

	public virtual bool UsableOutsideBattle()
	{
		return false;
	}

	/// <summary>
	/// Adds StatusEffectsOnMe to the user's monster, then StatusEffectsOnEnemy to the opponent,
	/// each waiting for its own visuals. Subclasses run this before their own effect.
	/// </summary>
	public virtual IEnumerator DoAction(Monster monster, Monster opponent)
	{
		foreach (StatusEffect effect in StatusEffectsOnMe)
		{
			yield return monster.StartCoroutine(monster.AddStatusEffect(effect));
		}
		foreach (StatusEffect effect in StatusEffectsOnEnemy)
		{
			yield return opponent.StartCoroutine(opponent.AddStatusEffect(effect));
		}
	}

	/// <summary>
	/// Never goes below zero.
	/// </summary>
	public void ConsumeOne()
	{
		if (AmountOwned > 0)
		{
			AmountOwned--;
		}
	}

	public void GiveAFreeOne()
	{
		AmountOwned++;
	}

	public bool CanAfford()
	{
		return CanAfford(Cost);
	}

	/// <summary>
	/// Spends Cost of coins, or of gems when CostsGems, for one more; nothing when it can't be
	/// afforded.
	/// </summary>
	public void Purchase1()
	{
		Purchase(Cost, 1);
	}

	/// <summary>
	/// Spends X5Cost for five more; nothing when it can't be afforded.
	/// </summary>
	public void Purchase5()
	{
		Purchase(X5Cost, 5);
	}

	/// <summary>
	/// The amount an item gives when used as a reward; 0 unless a subclass says otherwise.
	/// </summary>
	public virtual int GetRewardAmount()
	{
		return 0;
	}

	private bool CanAfford(int price)
	{
		if (CostsGems)
		{
			return SaveData.Gems >= price;
		}
		return SaveData.Money >= price;
	}

	private void Purchase(int price, int amount)
	{
		if (!CanAfford(price))
		{
			return;
		}
		if (CostsGems)
		{
			SaveData.Gems -= price;
		}
		else
		{
			SaveData.Money -= price;
		}
		AmountOwned += amount;
	}
}
