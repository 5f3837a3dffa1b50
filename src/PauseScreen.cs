using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle pause overlay showing what is being played; resume closes it and abandon ends the battle
/// as a defeat.
/// </summary>
public class PauseScreen : MonoBehaviour
{
	public const string GAUNTLET_TITLE = "GAUNTLET";

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private BattleScreen battleScreen;

	public void SetTournament(Tournaments.Tournament tournament)
	{
		titleText.text = tournament.Name;
	}

	/// <summary>
	/// BattleScreen also uses this for training, which has no tournament either.
	/// </summary>
	public void SetForGauntlett()
	{
		titleText.text = GAUNTLET_TITLE;
	}

	/// <summary>
	/// Game time stands still while the pause screen is open, however it is closed.
	/// </summary>
	private void OnEnable()
	{
		Time.timeScale = 0f;
	}

	private void OnDisable()
	{
		Time.timeScale = 1f;
	}

	public void ResumeClicked()
	{
		gameObject.SetActive(false);
	}

	public void AbandonClicked()
	{
		gameObject.SetActive(false);
		battleScreen.AbandonBattle();
	}
}
