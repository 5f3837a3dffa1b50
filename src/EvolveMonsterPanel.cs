/*
 * Shows the panel, unlocks a monster's evolution target at the evolving monster's current level,
 * and reports the change in text. CloseClick hides the panel.
 */
using UnityEngine;
using TMPro;

public class EvolveMonsterPanel : MonoBehaviour
{
	[SerializeField] TextMeshProUGUI evolveText;

	internal void EvolveMonster (Monster toEvolve)
	{
		gameObject.SetActive (true);
		toEvolve.MonsterToEvolveTo.UnlockAtLevel (toEvolve.Level);
		evolveText.text = toEvolve.CharacterName + " evolved to " + toEvolve.MonsterToEvolveTo.CharacterName;
	}

	public void CloseClick ()
	{
		gameObject.SetActive (false);
	}
}
