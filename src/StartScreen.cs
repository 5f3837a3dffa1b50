/*
 * Start menu that shows a what's-new box after the first-move tutorial is done and SaveData
 * reports a new app version, and records the version for players who have not finished that
 * tutorial. Pressing back asks before quitting.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Analytics;
using TMPro;

public class StartScreen : Menu
{
	public override void MyEnable()
	{
		base.MyEnable();
		if (TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.FIRST_MOVE))
		{
			Debug.Log("TRAINZ");
			if (SaveData.IsNewVersion(Application.version))
			{
				AVMsgBox.Show("Whats New?", "Whats New\n\n-2 Brand New Tournaments\n-New Training Mode\n-Max Monster Level Raised", AVMsgBoxType.OK,
					delegate (AVMsgBoxResponse response)
					{
						if (response == AVMsgBoxResponse.OK)
						{

						}
					}, false);
			}
		}
		else //not yet done with tutorial, is new player, set this as version 
		{
			// New players get the current version stored instead of the what's-new message.
			SaveData.SetVersion(Application.version);
		}
	}
	public override void BackPressed()
	{
		base.BackPressed();

		AVMsgBox.Show("Quit?", "Do you want to quit?", AVMsgBoxType.YES_NO,
			delegate (AVMsgBoxResponse response)
			{
				if (response == AVMsgBoxResponse.YES)
				{
					// Only a YES answer quits; any other response leaves the menu open.
					Application.Quit();
				}
			}, false);
	}
}
