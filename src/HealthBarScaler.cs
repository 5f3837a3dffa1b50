/*
 * Animates a two-layer bar: topBar shows the current value and changeBar, tinted with damageColor
 * or healColor, shows the difference. A change in TargetScale snaps one layer to it at once, and
 * after a half-second delay the other follows at one full bar per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBarScaler : MonoBehaviour 
{
	[SerializeField] private RectTransform topBar;

	[SerializeField] private RectTransform changeBar;

	[SerializeField]
	private Color healColor;

	[SerializeField]
	private Color damageColor;

	[SerializeField]
	private Image changeImage;

	private bool movingBar;

	private float moveTime;

	private float displayScale;

	public float TargetScale = 1;

	// Update is called once per frame
	void Update () 
	{
		// Damage example: going from 0.8 to 0.5, the top layer snaps to 0.5 while the change layer
		// stays at 0.8 in the damage colour, then after 0.5 seconds it shrinks the 0.3 gap in
		// about 0.3 seconds.
		if (TargetScale < displayScale)
		{
			// Player has taken damage
			topBar.localScale = new Vector3(TargetScale, 1, 1);
			displayScale = topBar.localScale.x;
			// moveTime restarts on every change, so repeated hits keep delaying the catch-up.
			moveTime = 0;
			changeImage.color = damageColor;
		}
		else if (TargetScale > displayScale)
		{
			// Player has been healed
			changeBar.localScale = new Vector3(TargetScale, 1, 1);
			// On a heal the change layer jumps ahead in the heal colour and the top layer grows
			// into it after the delay.
			displayScale = changeBar.localScale.x;
			moveTime = 0;
			changeImage.color = healColor;
		}
		moveTime += Time.deltaTime;
		if (moveTime > 0.5)
		{
			Vector3 flickPos = new Vector3(Time.deltaTime, 0, 0);
			if (topBar.localScale.x < TargetScale)
			{
				topBar.localScale += flickPos;
				if (topBar.localScale.x > TargetScale)
				{
					topBar.localScale = new Vector3(TargetScale, 1, 1);
				}
			}
			else 
			{
				if (changeBar.localScale.x > TargetScale)
				{
					changeBar.localScale -= flickPos;
					if (changeBar.localScale.x < topBar.localScale.x)
					{
						changeBar.localScale = topBar.localScale;
					}
				}
			}
		}
	}

	/// <summary>
	/// Snaps both layers and displayScale to the value, so the next Update sees no change and
	/// nothing animates.
	/// </summary>
	internal void SetValue(float hpScale)
	{
		topBar.localScale = new Vector3(hpScale, 1, 1);
		changeBar.localScale = topBar.localScale;
		displayScale = hpScale;
	}
}
