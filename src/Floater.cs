/*
 * Slides a UI element in horizontally from 600 units off to one side once inDelay runs out, then
 * keeps it bobbing vertically on a sine wave of ±10 units.
 */
using UnityEngine;

public class Floater : MonoBehaviour
{
	private RectTransform rect;

	[SerializeField] bool fromLeft;

	[SerializeField] float inDelay;
	float time;

	void Start ()
	{
		rect = GetComponent<RectTransform> ();

		// The integer overload returns 0 to 4, which gives each floater a different bob phase.
		time = Random.Range (0, 5);

		if (fromLeft) {
			rect.anchoredPosition -= new Vector2 (600, 0);
		} else {
			rect.anchoredPosition += new Vector2 (600, 0);
		}
	}
	
	void Update ()
	{
		float x = rect.anchoredPosition.x;

		bool inAnimation = false;
		if (inDelay >= 0) {
			inDelay -= Time.deltaTime;
		}

		// The slide runs at 2000 units per second while x is nonzero. When x reaches or passes 0
		// it snaps to 0 and inDelay is set to -1; otherwise inDelay is held at 0 so the next frame
		// keeps moving.
		if (inDelay <= 0 && x != 0) {
			inAnimation = true;
		}

		if (inAnimation) {
			if (fromLeft) {
				x += Time.deltaTime * 2000;
				if (x > 0) {
					x = 0;
					inDelay = -1f;
				} else {
					inDelay = 0;
				}
			} else {
				x -= Time.deltaTime * 2000;
				if (x < 0) {
					inDelay = -1f;
					x = 0;
				} else {
					inDelay = 0;
				}
			}
		}

		time += Time.deltaTime;
		rect.anchoredPosition = new Vector2 (x, Mathf.Sin (time) * 10);
		
	}
}
