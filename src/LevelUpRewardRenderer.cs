/*
 * Animates a reward box opening. The box swaps to its opened model, plays a sound and spawns coin,
 * egg and gem prefabs as physics bodies under this object, each launched with a random or
 * index-spread force and spin. A reward object can be revealed by scaling it up from zero in a
 * coroutine, and topText is rebuilt to sum up what was given. Start hides every reward object and
 * the starburst before any opening, and Update spins the reward holder and starburst.
 */
using System;
using UnityEngine;

public class LevelUpRewardRenderer : MonoBehaviour
{
	/// <summary>
	/// Pairs a scene object that is shown on opening with the item that is granted when that pair
	/// is picked.
	/// </summary>
	[Serializable]
	public class ItemLink
	{
		public GameObject reward;

		public Item itemPrefab;
	}

	public string topText = "TAP TO OPEN";

	[SerializeField]
	private GameObject closedBox;

	[SerializeField]
	private GameObject openedBox;

	[SerializeField]
	private GameObject coinPrefab;

	[SerializeField]
	private GameObject eggPrefab;

	[SerializeField]
	private GameObject gemPrefab;

	[SerializeField]
	private ItemLink[] rewards;

	[SerializeField]
	private GameObject rewardRotater;

	[SerializeField]
	private AudioSource sound;

	[SerializeField]
	private GameObject starburst;

	private void Start()
	{
		starburst.SetActive(false);
		foreach (ItemLink item in rewards)
		{
			item.reward.SetActive(false);
		}
	}

	private void Update()
	{
		// Both spin at 90 degrees per second whatever the frame rate: the holder about its local Y
		// axis, the starburst about its local Z axis.
		rewardRotater.transform.Rotate(0f, Time.deltaTime * 90f, 0f);
		starburst.transform.Rotate(0f, 0f, Time.deltaTime * 90f, Space.Self);
	}

	/// <summary>
	/// Spawns exactly the counts passed in and credits no currency here. The last text line names
	/// the random item when randomItem is true and a free egg otherwise; the egg count is never
	/// shown.
	/// </summary>
	internal void OpenBox(int coins, int eggs, int gems, bool randomItem = false)
	{
		closedBox.SetActive(false);
		openedBox.SetActive(true);
		sound.Play();
		for (int i = 0; i < coins; i++)
		{
			GameObject coin = UnityEngine.Object.Instantiate(coinPrefab, transform, false);
			float force = 200f;
			coin.GetComponent<Rigidbody>().AddForce(UnityEngine.Random.Range(-force, force), force * 1.3f, UnityEngine.Random.Range(-force, force));
			coin.GetComponent<Rigidbody>().AddTorque(new Vector3(UnityEngine.Random.Range(-force, force), UnityEngine.Random.Range(-force, force), UnityEngine.Random.Range(-force, force)));
		}
		for (int j = 0; j < eggs; j++)
		{
			GameObject egg = UnityEngine.Object.Instantiate(eggPrefab, transform, false);
			float force = 100f;
			egg.GetComponent<Rigidbody>().AddForce(UnityEngine.Random.Range(10f, force), 400f, UnityEngine.Random.Range(10f, force));
			egg.GetComponent<Rigidbody>().AddTorque(new Vector3(UnityEngine.Random.Range(-force, force), UnityEngine.Random.Range(-force, force), UnityEngine.Random.Range(-force, force)));
		}
		for (int k = 0; k < gems; k++)
		{
			GameObject gem = UnityEngine.Object.Instantiate(gemPrefab, transform, false);
			float torque = -100f;
			// Gems get a fixed push spread by index instead of a random one: gem 0 gets (-50, 400,
			// 50), gem 1 gets (-30, 400, 70) and gem 2 gets (-10, 400, 90), which fans them out.
			gem.GetComponent<Rigidbody>().AddForce(-50 + k * 20, 400f, 50 + k * 20);
			gem.GetComponent<Rigidbody>().AddTorque(new Vector3(UnityEngine.Random.Range(-torque, torque), UnityEngine.Random.Range(-torque, torque), UnityEngine.Random.Range(-torque, torque)));
		}
		if (randomItem)
		{
			// Integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
			// come up; rewards must hold at least one entry.
			ItemLink itemLink = rewards[UnityEngine.Random.Range(0, rewards.Length)];
			itemLink.reward.SetActive(true);
			itemLink.reward.transform.localScale = Vector3.zero;
			StartCoroutine(ExpandReward(itemLink.reward.transform));
			itemLink.itemPrefab.GiveAFreeOne();
			topText = coins.ToString("N0") + " COINS" + Environment.NewLine + "+ " + gems + " GEM(S)" + Environment.NewLine + "+ " + itemLink.itemPrefab.DisplayName;
		}
		else
		{
			topText = coins.ToString("N0") + " COINS" + Environment.NewLine + "+ " + gems + " GEM(S)" + Environment.NewLine + "+  FREE EGG";
		}
	}

	internal void OpenBox()
	{
		closedBox.SetActive(false);
		openedBox.SetActive(true);
		sound.Play();
		// The multiplier is 6 to 19 because 20 is excluded, so the total is 30 to 95 in steps of
		// 5; a roll of 13 gives 65 coins.
		int coins = UnityEngine.Random.Range(6, 20) * 5;
		for (int i = 0; i < coins; i++)
		{
			GameObject coin = UnityEngine.Object.Instantiate(coinPrefab, transform, false);
			float force = 200f;
			coin.GetComponent<Rigidbody>().AddForce(UnityEngine.Random.Range(-force, force), force * 1.3f, UnityEngine.Random.Range(-force, force));
			coin.GetComponent<Rigidbody>().AddTorque(new Vector3(UnityEngine.Random.Range(-force, force), UnityEngine.Random.Range(-force, force), UnityEngine.Random.Range(-force, force)));
		}
		// Unlike the overload with arguments, this one credits the rolled coins to the saved
		// money.
		SaveData.Money += coins;
		ItemLink itemLink = rewards[UnityEngine.Random.Range(0, rewards.Length)];
		itemLink.reward.SetActive(true);
		itemLink.reward.transform.localScale = Vector3.zero;
		StartCoroutine(ExpandReward(itemLink.reward.transform));
		itemLink.itemPrefab.GiveAFreeOne();
		topText = coins.ToString("N0") + " COINS" + Environment.NewLine + "+ " + itemLink.itemPrefab.DisplayName;
		starburst.transform.localScale = Vector3.zero;
		StartCoroutine(ExpandStarBurst());
	}

	/// <summary>
	/// Scale grows by three times the frame time, so the reveal takes about a third of a second.
	/// The scale is written after the wait using the time already raised, so the last frame can
	/// leave it above 1: 0.95 plus a 0.1 step gives 1.05.
	/// </summary>
	private System.Collections.IEnumerator ExpandReward(Transform transform)
	{
		float time = 0f;
		while (time < 1f)
		{
			time += Time.deltaTime * 3f;
			yield return new WaitForEndOfFrame();
			transform.localScale = new Vector3(time, time, time);
		}
	}

	private System.Collections.IEnumerator ExpandStarBurst()
	{
		float time = 0f;
		while (time < 1f)
		{
			time += Time.deltaTime * 3f;
			yield return new WaitForEndOfFrame();
			starburst.transform.localScale = new Vector3(time * 80f, time * 80f, time * 80f);
		}
		// After growing uniformly to 80, the starburst is stretched to 850 on its local Z axis.
		starburst.transform.localScale = new Vector3(80f, 80f, 850f);
	}
}
