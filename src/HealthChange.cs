/*
 * A pooled floating number that shows a health change in red when negative and green otherwise,
 * rises and fades for about one second, then restores its height and deactivates so HealthBar can
 * reuse it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HealthChange : MonoBehaviour 
{
	private Text label;
	private RectTransform rectTransform;

	private void Awake()
	{
		label = GetComponentInChildren<Text>();
		rectTransform = GetComponent<RectTransform>();
	}

	internal void SetValue(int amount, float xPos)
	{
		if (rectTransform != null)
		{
			// The label is fetched again if Awake hasn't cached it yet.
			if (label == null)
			{
				label = GetComponentInChildren<Text>();
			}
			label.text = amount.ToString("N0");
			rectTransform.anchoredPosition = new Vector2(xPos, rectTransform.anchoredPosition.y);
			// Setting red or green also restores full alpha after a previous fade lowered it.
			if (amount < 0)
			{
				label.color = Color.red;
			}
			else
			{
				label.color = Color.green;
			}
			StartCoroutine(Fade ());
		}
	}

	private IEnumerator Fade()
	{
		float startY = rectTransform.anchoredPosition.y;
		float time = 0;
		while (time < 1)
		{
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
			rectTransform.anchoredPosition += new Vector2(0, Time.deltaTime * 50);
			Color color = label.color;
			if (time > 0.5)
			{
				// Alpha drops to 0.5 once half the time has passed and reaches 0 by 0.75 seconds,
				// e.g. time 0.6 gives 0.5 + (1 - 1.2) = 0.3.
				color.a = 0.5f + (1 - (time * 2));
				label.color = color;
			}
		}
		rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, startY);
		gameObject.SetActive(false);
	}
} 
