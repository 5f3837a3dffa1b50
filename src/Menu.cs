/*
 * Base for screens: the virtual lifecycle and back-button hooks do nothing by default,
 * RemoveFromScreen deactivates the object, and MenuSettings holds each screen's flags for banners,
 * bars, background, back button and music.
 */
using System;
using UnityEngine;

public class Menu : MonoBehaviour
{
	protected Menu previousMenu;

	public MenuSettings cameraSettings;

	public virtual void MyStart()
	{
	}

	public virtual void MyEnable()
	{
	}

	public virtual void MyDisable()
	{
	}

	public virtual void MyUpdate()
	{
	}

	public virtual void BackPressed()
	{
	}

	public virtual void RemoveFromScreen()
	{
		gameObject.SetActive(false);
	}

	internal void SetPreviousMenu(Menu previousMenu)
	{
		// A menu never records itself as its own previous menu; such a call keeps the old value.
		if (previousMenu != this)
		{
			this.previousMenu = previousMenu;
		}
	}

	[Serializable]
	public class MenuSettings
	{
		[Header("Adverts")]
		public bool showAdMobBanner;

		[Header("Analytics")]
		public string screenName = string.Empty;

		[Header("Bars")]
		public bool ShowTopBar = true;

		public bool ShowBaseBar = true;

		[Header("Background")]
		public bool ShowBackground = true;

		[Header("Back button")]
		public bool CanPressBack = true;

		public bool PlayLines;

		public BGMManager.BGM backgroundSound;
	}
}
