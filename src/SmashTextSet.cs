/*
 * Sets the button label each time the object is enabled, adding the character's energy cost to the
 * text only when that cost is above zero.
 */
using UnityEngine;
using UnityEngine.UI;
public class SmashTextSet : MonoBehaviour
{
	[SerializeField]
	private CharacterInfoScreen charInfoScreen;
	[SerializeField]
	private Text buttonText;


	private void OnEnable()
	{
		int cost = charInfoScreen.GetEnergyCost();
		if (cost > 0)
			buttonText.text = "粉碎/消耗" + cost + "点能量";
		else
			buttonText.text = "粉碎";
	}
}
