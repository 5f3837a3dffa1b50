/*
 * Displays one battle monster's name, level, health and shield bars, health text, type colour,
 * status icons, matchup marker and floating damage or heal numbers. SetMonster binds it to a
 * monster and subscribes to its HealthChanged event, which pulls popups from a fixed pool. Update
 * then polls the bound monster every frame and hands its health and shield fractions to the two
 * HealthBarScaler bars, which animate toward them.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour 
{
	[SerializeField]
	private Sprite red;

	[SerializeField]
	private Sprite blue;

	[SerializeField]
	private Sprite green;

	[SerializeField]
	private Sprite yellow;

	[SerializeField]
	private Sprite purple;

	[SerializeField]
	private Text MonsterNameTxt;

	[SerializeField]
	private Text HealthTxt;

	[SerializeField]
	private Text levelTxt;

	[SerializeField]
	private Monster monster;

	[SerializeField]
	private Image[] statusImages;

	[SerializeField]
	private Image monsterPortrait;

	[SerializeField]
	private Image colorImage;

	[SerializeField]
	private HealthChange[] healthChanges;

	[SerializeField]
	private GameObject advantage;

	[SerializeField]
	private GameObject disadvantage;

	[SerializeField]
	private GameObject neutral;

	[SerializeField]
	private HealthBarScaler hpBar;

	[SerializeField]
	private HealthBarScaler shieldBar;
	
	/// <summary>
	/// Moves the HealthChanged handler from the previous monster to this one, so each number shows
	/// once. Bars snap to their values here, and Update animates them afterwards.
	/// </summary>
	public void SetMonster(Monster monster, Monster opponent)
	{
		if (this.monster != null)
		{
			this.monster.HealthChanged -= HealthChanged;
		}
		this.monster = monster;
		monster.HealthChanged += HealthChanged;
		levelTxt.text = monster.Level.ToString("N0");
		MonsterNameTxt.text = monster.CharacterName;
        if (monsterPortrait != null)
        {
            monsterPortrait.sprite = monster.Portrait;
        }
		float hp = monster.HealthPerc;
		float shield = monster.ShieldPerc;
		hpBar.SetValue(hp);
		shieldBar.SetValue(shield);

		// The three matchup markers are handled as a set, checked only through advantage; the
		// matchup is this monster's relative to the opponent.
		if (advantage != null)
		{
			advantage.SetActive(false);
			disadvantage.SetActive(false);
			neutral.SetActive(false);
			Monster.TypeAdvantage typeAdvantage = monster.GetTypeAdvantage(opponent);
			switch (typeAdvantage)
			{
			case Monster.TypeAdvantage.Advantage: 
			{
				advantage.SetActive(true);
				break;
			}
			case Monster.TypeAdvantage.Neutral: 
			{
				neutral.SetActive(true);
				break;
			}
			case Monster.TypeAdvantage.Disadvantage: 
			{
				disadvantage.SetActive(true);
				break;
			}
			}
		}

		// Only the five listed types set a sprite; any other type keeps the previous one.
		switch (monster.Type)
		{
		case Monster.MonsterType.RED: 
		{
			colorImage.sprite = red;
			break;
		}
		case Monster.MonsterType.BLUE:
		{
			colorImage.sprite = blue;
			break;
		}
		case Monster.MonsterType.GREEN:
		{
			colorImage.sprite = green;
			break;
		}
		case Monster.MonsterType.YELLOW: 
		{
			colorImage.sprite = yellow;
			break;
		}
		case Monster.MonsterType.PURPLE: 
		{
			colorImage.sprite = purple;
			break;
		}
		}
	}

	private void HealthChanged(int amount)
	{
		// Uses the first inactive popup in the pool; if every one is still fading, this change
		// isn't shown. HealthChange deactivates itself after its fade, which frees the slot.
		for (int i =0; i < healthChanges.Length; i++)
		{
			if(!healthChanges[i].gameObject.activeSelf)
			{
				healthChanges[i].gameObject.SetActive(true);
				float xPos = 1f;
				healthChanges[i].SetValue(amount, xPos);
				break;
			}
		}
	}

	void OnEnable()
	{
		// Popups are hidden on enable so the pool starts free, and the name is refreshed for an
		// already bound monster.
		if (monster != null)
		{
			MonsterNameTxt.text = monster.CharacterName;
		}
		foreach (HealthChange healthChange in healthChanges)
		{
			healthChange.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		// Update reads monster every frame, so one must be assigned, through the inspector or
		// SetMonster, while this is enabled.
		float hp = monster.HealthPerc;
		float shield = monster.ShieldPerc;
		hpBar.TargetScale = hp;
		shieldBar.TargetScale = shield;
		int shieldAmount = monster.CurrentShield;
		// A positive shield is shown halved in parentheses, e.g. health 30 of 50 with shield 10
		// gives 30/50(5).
		HealthTxt.text = monster.CurrentHealth + "/" + monster.MaxHealth + (shieldAmount <= 0 ? string.Empty : "(" + (monster.CurrentShield / 2) + ")" );

		int index = 0;
		// Icons fill slots in order, skipping effects without an icon and stopping when the slots
		// run out; the remaining slots are hidden below.
		foreach (StatusEffect status in monster.StatusEffects)
		{
			if (status.Icon != null && index < statusImages.Length)
			{
				statusImages[index].sprite = status.Icon;
				statusImages[index].gameObject.SetActive(true);
				index++;
			}
		}
		for (; index < statusImages.Length; index++)
		{
			statusImages[index].gameObject.SetActive(false);
		}
	}
} 
