/*
 * Grants energy over real time to the monsters in MonsterPrefabs' four rarity lists, at one point
 * per five minutes, and saves the time of the last grant in PlayerPrefs under "lastFreeEnergy". On
 * start and on resume, ProcessTime loads the saved time, credits the whole intervals that passed
 * while the app was away, and saves again. A coroutine that restarts itself then grants one point
 * each time the next interval ends. Pausing or quitting saves the timestamp and stops the
 * coroutine, and runningCountdown keeps a second one from starting. Each grant raises the static
 * EnergyRefresh event.
 */
using UnityEngine;
using System;
using System.Collections;

public class EnergyRefiller : MonoBehaviour
{
	public static EnergyRefiller Instance;
	private bool runningCountdown;
	private DateTime lastFreeEnergy;
	int MINUTES_PER_ENERGY = 5;
	public static Action EnergyRefresh;


	void Start ()
	{
		Instance = this;
		ProcessTime ();
		if (!runningCountdown) {
			StartCoroutine (CountdownToEnergy());
			runningCountdown = true;
		}
	}

	void ProcessForTime (int minutes)
	{
		
		int minute = (int)(DateTime.Now - lastFreeEnergy).TotalMinutes;
		if (minute < 0) {
			minute = 0;
		}

		// Beyond 100 minutes (5 × 20), the credit is capped at 20 and the clock resets to now.
		// Otherwise, for example, 17 minutes gives 17 / 5 = 3 points and moves the last-grant time
		// forward 15 minutes, so the 2 leftover minutes count toward the next point.
		if (minute > MINUTES_PER_ENERGY * 20) {
			AddEnergyToMonsters (20);
			lastFreeEnergy = DateTime.Now;
		} else {
			Debug.Log ("ENERGY TIME = " + minute + " minutes");
			int energyToAdd = minute / MINUTES_PER_ENERGY;
			Debug.Log ("ADD MONS 3");
			AddEnergyToMonsters (energyToAdd);
			lastFreeEnergy = lastFreeEnergy.AddMinutes (energyToAdd * MINUTES_PER_ENERGY);
		}
	}

	/// <summary>
	/// Formats the time left until the next point as minutes:seconds and zero-pads the seconds, so
	/// 2 min 7 s left shows as "2:07".
	/// </summary>
	internal string GetTimeToRefill ()
	{
		DateTime nextFreeEnergy = lastFreeEnergy.AddMinutes (MINUTES_PER_ENERGY);
		TimeSpan span = nextFreeEnergy - DateTime.Now;
		int displaySeconds = span.Seconds;

		return (int)span.TotalMinutes + ":" + (displaySeconds >= 10 ? string.Empty : "0") + displaySeconds;
	}

	private IEnumerator CountdownToEnergy ()
	{
		runningCountdown = true;
		Debug.Log ("START COUNTDOWN ENERGY STUFFZ");
		DateTime nextFreeEnergy = lastFreeEnergy.AddMinutes (MINUTES_PER_ENERGY);
		// Sleeps until about three seconds before the next point, then checks every frame so the
		// grant lands on time.
		yield return new WaitForSeconds ((float)(int)(nextFreeEnergy - DateTime.Now).TotalSeconds - 3);
		while (DateTime.Now < nextFreeEnergy) {
			yield return new WaitForEndOfFrame ();
		}
		// The clock restarts from now instead of advancing by exactly five minutes.
		lastFreeEnergy = DateTime.Now;

		Debug.Log ("ADD MONS 1");
		AddEnergyToMonsters (1);

		Debug.Log ("START ROUTINE 2");
		// Each run starts the next one, so the chain continues until StopAllCoroutines ends it on
		// pause or quit.
		StartCoroutine (CountdownToEnergy());

		yield break;
	}

	void AddEnergyToMonsters (int amount)
	{
		Debug.Log ("ADD MONS");
		foreach (var monster in MonsterPrefabs.Instance.CommonMonsters) {
			monster.AddEnergy (amount);
		}
		foreach (var monster in MonsterPrefabs.Instance.UncommonMonsters) {
			monster.AddEnergy (amount);
		}
		foreach (var monster in MonsterPrefabs.Instance.RareMonster) {
			monster.AddEnergy (amount);
		}
		foreach (var monster in MonsterPrefabs.Instance.EpicMonster) {
			monster.AddEnergy (amount);
		}

		if (EnergyRefresh != null) {
			EnergyRefresh ();
		}
	}

	void OnApplicationPause (bool pause)
	{
		if (pause) {
			LogClose ();
			runningCountdown = false;
			StopAllCoroutines ();
		} else {
			ProcessTime ();
			Debug.Log ("START ROUTINE 1");
			if (!runningCountdown) {
				StartCoroutine (CountdownToEnergy());
				runningCountdown = true;
			}
		}
	}

	void ProcessTime ()
	{
		DateTime now = DateTime.Now;
		// With no saved value, the default is now, so a first launch credits nothing. The value
		// round-trips through DateTime.ToString and Parse.
		lastFreeEnergy = DateTime.Parse (PlayerPrefs.GetString ("lastFreeEnergy", now.ToString ()));

		int minutes = (int)(now - lastFreeEnergy).TotalMinutes;
		ProcessForTime (minutes);
		LogClose ();
	}

	void OnApplicationQuit ()
	{
		LogClose ();
		runningCountdown = false;
		StopAllCoroutines ();
	}

	void LogClose ()
	{
		PlayerPrefs.SetString ("lastFreeEnergy", lastFreeEnergy.ToString ());
	}

	/// <summary>
	/// Returns true when every unlocked monster in AllMonsters has at least Monster.MaxEnergy.
	/// Locked monsters are ignored, and an empty list gives true.
	/// </summary>
	internal bool AllMonsterFull ()
	{
		foreach (var monster in MonsterPrefabs.Instance.AllMonsters) {
			if (monster.Unlocked) {
				if (monster.EnergyRemaining < Monster.MaxEnergy) {
					return false;
				}
			}
		}

		return true;
	}
}
