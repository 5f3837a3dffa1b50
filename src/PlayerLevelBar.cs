using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// The player's level ("LV n") and the XP bar toward the next level.
/// </summary>
public class PlayerLevelBar : MonoBehaviour
{
	/// <summary>
	/// Bars filled per second while XP is being added.
	/// </summary>
	public const float FILL_SPEED = 2f;

	public RectTransform Bar;

	public TextMeshProUGUI LevelText;

	public bool AddingXP { get; private set; }

	/// <summary>
	/// Set when the level rose, until the level-up reward box has been shown.
	/// </summary>
	private bool levelUpBoxPending;

	private void OnEnable()
	{
		Display(SaveData.PlayerLevel, XPFill());
	}

	/// <summary>
	/// A hidden bar is not waited on, even if the coroutine filling it was stopped with it; a
	/// level-up box not yet shown is shown now.
	/// </summary>
	private void OnDisable()
	{
		AddingXP = false;
		ShowLevelUpBox();
	}

	/// <summary>
	/// Coroutine. The XP is added to SaveData.PlayerXP at once (its setter raises the level), then
	/// the bar fills level by level with the level text counting up. AddingXP is true until the
	/// bar has caught up; then, if the level rose, the level-up reward box opens (once, however
	/// many levels were gained).
	/// </summary>
	public IEnumerator AddPlayerXP(int amount)
	{
		AddingXP = true;
		float shown = XPFill();
		int level = SaveData.PlayerLevel;
		SaveData.PlayerXP += amount;
		int endLevel = SaveData.PlayerLevel;
		float target = XPFill();
		levelUpBoxPending = levelUpBoxPending || endLevel > level;

		while (level < endLevel || shown < target)
		{
			shown = Mathf.Min(shown + Time.deltaTime * FILL_SPEED, level < endLevel ? 1f : target);
			if (level < endLevel && shown >= 1f)
			{
				level++;
				shown = 0f;
			}
			Display(level, shown);
			yield return new WaitForEndOfFrame();
		}
		Display(endLevel, target);
		AddingXP = false;
		ShowLevelUpBox();
	}

	private void ShowLevelUpBox()
	{
		if (levelUpBoxPending)
		{
			levelUpBoxPending = false;
			MenuManager.Instance.ShowOpenBoxScreen();
		}
	}

	private float XPFill()
	{
		return SaveData.PlayerXP / (float)SaveData.NextLevelXP;
	}

	private void Display(int level, float fill)
	{
		LevelText.text = "LV" + level.ToString();
		Bar.localScale = new Vector3(Mathf.Clamp(fill, 0f, 1f), 1f, 1f);
	}
}
