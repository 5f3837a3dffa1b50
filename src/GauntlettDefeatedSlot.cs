/*
 * Fills one slot with a monster's portrait and its XP. An xp of -1 blanks the text and hides the
 * defeated icon; otherwise, for example, 1500 shows as "1,500xp" using N0 grouping.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GauntlettDefeatedSlot : MonoBehaviour
{
	[SerializeField] Image defeatedMonsterImage;
	[SerializeField] TextMeshProUGUI xpText;
	[SerializeField] GameObject defeatedIcon;

	public void SetInfo (Monster monster, int xp)
	{
		defeatedMonsterImage.sprite = monster.Portrait;
		if (xp == -1) {
			xpText.text = string.Empty;
			defeatedIcon.SetActive (false);
		} else {
			xpText.text = xp.ToString ("N0") + "xp";
			defeatedIcon.SetActive (true);
		}
	}
}
