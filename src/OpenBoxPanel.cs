using UnityEngine;
using TMPro;

/// <summary>
/// The player's level-up reward box. The first tap opens it (coins and a random item are
/// credited by the renderer) and shows what was won; the next tap closes the panel.
/// </summary>
public class OpenBoxPanel : MonoBehaviour
{
	[SerializeField]
	private LevelUpRewardRenderer levelUpRewardRendererPrefab;

	private LevelUpRewardRenderer levelUpRewardRenderer;

	[SerializeField]
	private TextMeshProUGUI topText;

	private bool openedBox;

	/// <summary>
	/// A fresh, closed box is created on every enable and destroyed on disable.
	/// </summary>
	private void OnEnable()
	{
		levelUpRewardRenderer = Instantiate(levelUpRewardRendererPrefab);
		openedBox = false;
		topText.text = levelUpRewardRenderer.topText;
	}

	private void OnDisable()
	{
		if (levelUpRewardRenderer != null)
		{
			Destroy(levelUpRewardRenderer.gameObject);
		}
	}

	/// <summary>
	/// openedBox stops the reward being granted twice in one showing.
	/// </summary>
	public void Tapped()
	{
		if (!openedBox)
		{
			openedBox = true;
			levelUpRewardRenderer.OpenBox();
			topText.text = levelUpRewardRenderer.topText;
		}
		else
		{
			Close();
		}
	}

	/// <summary>
	/// Back does what a tap does, so an unopened box is opened and its reward never lost.
	/// </summary>
	public void BackPressed()
	{
		Tapped();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
