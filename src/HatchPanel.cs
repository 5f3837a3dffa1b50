/*
 * Entry point of the hatch flow. Show picks between the paid egg choice panel and the hatch
 * screen, and the two Show...Screen methods switch to the hatch screen with a plain or rare egg.
 * In each path SetRare runs before the hatch screen is activated, since its OnEnable reads that
 * flag, and Show(this) follows so the screen can later close this panel.
 */
using UnityEngine;

public class HatchPanel : MonoBehaviour {
	[SerializeField]
	protected EggChoicePanel eggChoicePanel;

	[SerializeField]
	protected HatchMonsterScreen hatchMonsterScreen;

	[SerializeField]
	protected GameObject closeButton;

	internal void Show(bool forceFreeHatch)
	{
		eggChoicePanel.MyStart(this);
		// With no free or golden eggs left after the first monster, the player must choose and pay
		// for an egg.
		if (SaveData.FreeEggs <= 0 && SaveData.GoldenEggs <= 0 && SaveData.HatchedFirstMonster)
		{
			eggChoicePanel.gameObject.SetActive(true);
			hatchMonsterScreen.gameObject.SetActive(false);
		}
		else
		{
			Debug.Log("HATCHY MATCHY");
			Debug.Log("HATCHY " + SaveData.GoldenEggs + " " + forceFreeHatch + " " + SaveData.FreeEggs);
			// A golden egg is used only when no free eggs remain, the first monster is hatched and
			// the caller didn't force a free hatch.
			hatchMonsterScreen.SetRare(SaveData.GoldenEggs > 0 && !forceFreeHatch && SaveData.FreeEggs <= 0 && SaveData.HatchedFirstMonster);
			eggChoicePanel.gameObject.SetActive(false);
			hatchMonsterScreen.gameObject.SetActive(true);
			hatchMonsterScreen.Show(this);
		}
		gameObject.SetActive(true);
		// The close button, and with it BackPressed, stays hidden until at least one egg has been
		// hatched.
		closeButton.SetActive(SaveData.EggsHatched > 0);
	}

	public void Close(bool checkRate = true)
	{
		if (checkRate)
		{
			CheckToRate();
		}
		gameObject.SetActive(false);
	}

	public void CheckToRate()
	{
		if (SaveData.AskToRateNext)
		{
			MenuManager.Instance.AskToRate();
		}
	}

	public virtual void ShowHatchMonsterScreen()
	{
		hatchMonsterScreen.SetRare(false);
		eggChoicePanel.gameObject.SetActive(false);
		hatchMonsterScreen.gameObject.SetActive(true);
		hatchMonsterScreen.Show(this);
	}

	public virtual void ShowHatchRareMonsterScreen()
	{
		hatchMonsterScreen.SetRare(true);
		eggChoicePanel.gameObject.SetActive(false);
		hatchMonsterScreen.gameObject.SetActive(true);
		hatchMonsterScreen.Show(this);
	}

	internal void BackPressed()
	{
		if (closeButton.activeSelf)
		{
			Close ();
		}
	}
}
