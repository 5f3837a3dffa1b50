/*
 * Wraps the tile by twice ParallaxWidth whenever its world x passes plus or minus ParallaxWidth,
 * so the tiles repeat endlessly as the map scrolls.
 */
using UnityEngine;

public class MapTile : MonoBehaviour
{
	private Vector3 startPosition;

	public float ParallaxWidth;

	private void Awake()
	{
		startPosition = transform.position;
	}

	private void Update()
	{
		if (transform.position.x > ParallaxWidth)
		{
			transform.localPosition -= new Vector3(ParallaxWidth * 2f, 0f, 0f);
		}
		else if (transform.position.x < -ParallaxWidth)
		{
			transform.localPosition += new Vector3(ParallaxWidth * 2f, 0f, 0f);
		}
	}
}
