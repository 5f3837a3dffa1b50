using System.Collections;
using UnityEngine;


public class StatusEffectController : MonoBehaviour
{

	[SerializeField]
	private bool type1 = true;
	[SerializeField]
	private bool reverse;

	[SerializeField]
	private Material material;
	[SerializeField]
	[Range(0, 5)]
	private float duration = 2;
	[SerializeField]
	[Range(0, 1)]
	private float endFrame = 1;

	private float time;//timer
	[SerializeField]
	private AudioClip sound;

	public bool Play;

	[Range(0, 1)]
	public float Progress;

	/// <summary>
	/// Hidden at load; PlayEffect activates it again. Only mainTextureOffset is reset here, not
	/// _offset.
	/// </summary>
	void Awake()
	{
		material.mainTextureOffset = new Vector2(0f, 0);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// While Play is set, Progress drives the offset every frame, for animating it from outside
	/// instead of through PlayEffect.
	/// </summary>
	void Update()
	{
		if (Play)
		{
			if (type1)
			{
				material.mainTextureOffset = new Vector2(0f, Progress);
			}
			else if (reverse)
			{
				material.SetVector("_offset", new Vector4(0f, -Progress, 0f, 0f));
			}
			else
			{
				material.SetVector("_offset", new Vector4(0f, Progress, 0f, 0f));
			}
		}
	}

	/// <summary>
	/// Must be started through another object's StartCoroutine, since this object stays inactive
	/// until this routine activates it.
	/// </summary>
	public IEnumerator PlayEffect()
	{
		gameObject.SetActive(true);


		//a bit janky but we must play the sound here and not in the Status Effect Manager 
        //The sound should be played when the effect is actually animating and
        //the Status Effect Manager needs to run
        if(sound != null)
        {
			AudioManager.Instance.PlaySound(sound, 1);
		}

		if (type1)
		{
			time = 0;
			while (time < endFrame)
			{
				// Advances 1/duration per second: duration 2 with endFrame 1 scrolls in about 2
				// seconds. Duration 0 makes the step infinite and ends after one frame.
				time += (Time.deltaTime / duration);
				yield return new WaitForEndOfFrame();
				// Written after the yield, so the last value can pass endFrame by one step.
				material.mainTextureOffset = new Vector2(0f, time);
			}
			// Back to 0 so the next play starts from the first frame.
			time = 0;
			material.mainTextureOffset = new Vector2(0f, time);

		}
		else
		{
			time = 0;
			while (time < endFrame)
			{
				time += (Time.deltaTime / duration);
				yield return new WaitForEndOfFrame();
				if (reverse)
				{
					material.SetVector("_offset", new Vector4(0f, -time, 0f, 0f));
				}
				else
				{
					material.SetVector("_offset", new Vector4(0f, time, 0f, 0f));
				}
			}
			material.SetVector("_offset", new Vector4(0f, time, 0f, 0f));

		}
		gameObject.SetActive(false);
		yield break;
	}
}
