using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal bar whose X scale is value / max. Used for XP, energy and rampage.
/// </summary>
public class InfoBar : MonoBehaviour
{
	/// <summary>
	/// Bars filled per second while XP is being added.
	/// </summary>
	public const float FILL_SPEED = 2f;

	public RectTransform Bar;

	/// <summary>
	/// The screen's current and next level texts, which an XP bar moves on at each level-up.
	/// </summary>
	public Text LevelText;

	public Text NextLevelText;

	/// <summary>
	/// The screen's max-level text, shown in place of the level texts once the max level is reached.
	/// </summary>
	public Text MaxLevelText;

	public bool AddingXP { get; private set; }

	/// <summary>
	/// A hidden bar is not waited on, even if the coroutine filling it was stopped with it.
	/// </summary>
	private void OnDisable()
	{
		AddingXP = false;
	}

	public void SetInfo(int value, int max)
	{
		SetFill(max > 0 ? value / (float)max : 0f);
	}

	public void SetMonsterEnergy(Monster monster)
	{
		SetInfo(monster.EnergyRemaining, Monster.MaxEnergy);
	}

	public void DisplayForMonsterXP(Monster monster)
	{
		SetFill(XPFill(monster));
	}

	/// <summary>
	/// Coroutine. The XP is added to the monster at once, so none is lost if the caller stops; the
	/// bar then fills level by level, and at each level-up the level texts and statsText are
	/// refreshed and the preview plays its level-up. AddingXP is true until the bar has caught up.
	/// </summary>
	public IEnumerator IncreaseMonsterXP(Monster monster, int amount, Text statsText, MonsterPreview monsterPreview)
	{
		AddingXP = true;
		float shown = XPFill(monster);
		int startLevel = monster.Level;
		monster.XP += amount;
		int levelUps = monster.Level - startLevel;
		float target = XPFill(monster);

		while (levelUps > 0 || shown < target)
		{
			shown = Mathf.Min(shown + Time.deltaTime * FILL_SPEED, levelUps > 0 ? 1f : target);
			SetFill(shown);
			if (levelUps > 0 && shown >= 1f)
			{
				levelUps--;
				shown = 0f;
				int level = monster.Level - levelUps;
				LevelText.text = level.ToString("N0");
				NextLevelText.text = (level + 1).ToString("N0");
				MaxLevelText.enabled = level >= monster.MaxLevel;
				LevelText.enabled = NextLevelText.enabled = !MaxLevelText.enabled;
				statsText.text = monster.GetFormattedStats();
				monsterPreview.LevelUpMonster();
			}
			yield return new WaitForEndOfFrame();
		}
		SetFill(target);
		AddingXP = false;
	}

	/// <summary>
	/// A monster at max level shows a full bar; NextLevelXP is not read there.
	/// </summary>
	private float XPFill(Monster monster)
	{
		if (monster.Level >= monster.MaxLevel)
		{
			return 1f;
		}
		return monster.XP / (float)monster.NextLevelXP;
	}

	private void SetFill(float fill)
	{
		Bar.localScale = new Vector3(Mathf.Clamp(fill, 0f, 1f), 1f, 1f);
	}
}
