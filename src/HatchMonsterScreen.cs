/*
 * Runs one egg hatch from start to finish. On enable it spawns a plain or gold renderer according
 * to the rare flag, then either waits for a tap or hatches on its own after one second.
 * HatchMonster picks a monster through GetRandomMonsterPrefab, which combines a tier roll from
 * GetMonsterPrefabs with type and rarity filters from GetAllowedTypes and MonsterIsAllowed; these
 * depend on how many eggs were hatched before. ChargeUser then spends the right currency or egg
 * and updates the save counters, and a duplicate gets the XP animation. SetRare must run before
 * the object is activated, and Show supplies the panel that GoToMonsterInfo later closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HatchMonsterScreen : MonoBehaviour {
	[SerializeField]
	private HatchMonsterRenderer hatchMonsterRendererPrefab;

	[SerializeField]
	private HatchMonsterRenderer hatchMonsterRendererGoldPrefab;

	private HatchMonsterRenderer hatchMonsterRenderer;

	[SerializeField]
	private Button hatchButton;

	[SerializeField]
	private Button infoButton;

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text subtitleText;

	[SerializeField]
	private Text rarityText;

	[Header("Duplicate XP bar")]
	[SerializeField]
	private RectTransform xpBarScale;

	[SerializeField]
	private Text levelTxt;

	[SerializeField]
	private Text nextLevelTxt;

	[SerializeField]
	private GameObject xpBar;

	/// <summary>
	/// Set by SetRare and read in OnEnable to pick the prefab, then again through the pick and
	/// charge steps, so it must be set before the screen is activated.
	/// </summary>
	private bool isRare = false;

	private HatchPanel hatchPanel;

	/// <summary>
	/// Guards HatchMonster so the tap and the one-second timer can't both hatch; reset on each
	/// enable.
	/// </summary>
	private bool hatched = false;

	public void Show(HatchPanel hatchPanel)
	{
		Debug.Log("SHOW HATCH");
		this.hatchPanel = hatchPanel;
	}

	public void OnEnable()
	{
		if (!isRare)
		{
			hatchMonsterRenderer = Object.Instantiate(hatchMonsterRendererPrefab); 
		}
		else
		{
			hatchMonsterRenderer = Object.Instantiate(hatchMonsterRendererGoldPrefab); 
		}
		hatched = false;
		hatchButton.gameObject.SetActive(false);
		infoButton.gameObject.SetActive(false);
		xpBar.SetActive(false);
		titleText.text = "点击孵化";
		subtitleText.gameObject.SetActive(false);
		rarityText.text = string.Empty;
		// A tap is needed when free eggs remain and no golden eggs do, or before the very first
		// monster; every other case hatches automatically after one second with the title cleared.
		if ((SaveData.FreeEggs != 0 && SaveData.GoldenEggs <= 0) || !SaveData.HatchedFirstMonster)
		{
			hatchButton.gameObject.SetActive(true);
		}
		else 
		{
			StartCoroutine(TimeHatch());
			titleText.text = string.Empty;
		}
	}

	private IEnumerator TimeHatch()
	{
		yield return new WaitForSeconds (1f);
		HatchMonster ();
	}

	private void OnDisable()
	{
		// The renderer is created fresh in each OnEnable, so it is destroyed here to avoid leaving
		// one behind per hatch.
		if (hatchMonsterRenderer != null)
		{
			Destroy(hatchMonsterRenderer.gameObject);
		}
	}

	public void HatchMonster()
	{
		if (!hatched)
		{
			AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.HatchMonster, 1);
			Monster nextHatchPrefab = GetRandomMonsterPrefab();
			// Unlocked is read before the renderer and ChargeUser run, so the duplicate check
			// reflects the state from before this hatch.
			bool alreadyUnlocked = nextHatchPrefab.Unlocked;
			hatchMonsterRenderer.HatchMonster(nextHatchPrefab);
			ChargeUser(nextHatchPrefab);
			xpBar.SetActive(alreadyUnlocked);
			if (alreadyUnlocked)
			{
				titleText.text = "重复！";
				levelTxt.text = nextHatchPrefab.Level.ToString("N0");
				nextLevelTxt.text = (nextHatchPrefab.Level + 1).ToString("N0");
				// The bar starts at the monster's current progress, e.g. XP 30 of NextLevelXP 120
				// gives a scale of 0.25.
				xpBarScale.localScale = new Vector3((float) nextHatchPrefab.XP / (float) nextHatchPrefab.NextLevelXP, 1, 1);
				StartCoroutine(AddXPToMonster(nextHatchPrefab));
			}			
			else
			{
				titleText.text = nextHatchPrefab.CharacterName;
				StartCoroutine(ChangeButtons());
			}
			// Only the five listed rarities set text; any other value leaves the empty string set
			// in OnEnable.
			switch (nextHatchPrefab.CharacterRarity)
			{
			case Monster.Rarity.COMMON:
				rarityText.text = "普通";
				break;
			case Monster.Rarity.UNCOMMON:
				rarityText.text = "罕见!";
				break;
			case Monster.Rarity.RARE:
				rarityText.text = "珍稀!";
				break;
			case Monster.Rarity.EXOTIC:
				rarityText.text = "史诗!";
				break;
			case Monster.Rarity.EPIC:
				rarityText.text = "传奇!!";
				break;
			}
			hatched = true;
		}
	}

	/// <summary>
	/// Paid hatches only happen once free and golden eggs are gone and the first monster is
	/// hatched. A rare hatch spends a golden egg and a normal one a free egg, and the first hatch
	/// costs nothing but records its type.
	/// </summary>
	private void ChargeUser(Monster prefab)
	{
	if (SaveData.GoldenEggs <= 0 && SaveData.FreeEggs <= 0 && SaveData.HatchedFirstMonster)
	{
	if (isRare)
	{
	SaveData.Gems -= EggChoicePanel.HATCH_RARE_COST;
	}
	else
	{
	SaveData.Money -= EggChoicePanel.HATCH_COST;
	}
	}
	else 
	{
	if (SaveData.HatchedFirstMonster)
	{
	// Deduct
	if (isRare)
	{
	SaveData.GoldenEggs--;
	}
	else
	{
	SaveData.FreeEggs--;
	}
	}
	else
	{
	SaveData.FirstHatchedMonsterType = prefab.Type;
	}
	}
			
	// PreviousHatchedMonsterType is read by GetAllowedTypes on the third hatch, and EggsHatched
	// rises only after the pick, so the pick steps saw the count from before this hatch.
	SaveData.PreviousHatchedMonsterType = prefab.Type;
	SaveData.EggsHatched++;
	if (isRare)
	{
	SaveData.RareEggsHatched++;
	}
	}

	private IEnumerator AddXPToMonster(Monster prefab)
	{
		hatchButton.gameObject.SetActive(false);
		yield return new WaitForSeconds (2f);

		// The reward equals one full level at the current NextLevelXP, and the subtitle shows it
		// before it is added.
		int xpReward = prefab.NextLevelXP;
		subtitleText.gameObject.SetActive(true);
		subtitleText.text = "+" + xpReward.ToString("N0") + "经验值";

		int preLevel = prefab.Level;
		prefab.XP += xpReward;
		// Level is re-read after the XP is added; each level gained sweeps the bar to full at
		// twice deltaTime per frame, about half a second for a full bar, then resets it to zero
		// and advances both level labels.
		while (preLevel < prefab.Level)
		{
			xpBarScale.localScale += new Vector3(Time.deltaTime * 2, 0, 0);
			if (xpBarScale.localScale.x >= 1)
			{
				preLevel++;
				xpBarScale.localScale = new Vector3(0, 1, 1);
				levelTxt.text = preLevel.ToString("N0");
				nextLevelTxt.text = (preLevel + 1).ToString("N0");
			}
			yield return new WaitForEndOfFrame();
		}
		// After the level-ups the bar grows to the leftover fraction, clamped so it never passes
		// the target.
		float targetScale = (float) prefab.XP / (float) prefab.NextLevelXP;
		while (xpBarScale.localScale.x < targetScale)
		{
			xpBarScale.localScale += new Vector3(Time.deltaTime * 2, 0, 0);
			if (xpBarScale.localScale.x >= targetScale)
			{
				xpBarScale.localScale = new Vector3(targetScale, 1, 1);
			}
			yield return new WaitForEndOfFrame();
		}

		// The info button appears only after the animation and a one-second pause, the same delay
		// ChangeButtons gives a new monster.
		yield return new WaitForSeconds (1f);
		infoButton.gameObject.SetActive(true);
	}

	private IEnumerator ChangeButtons()
	{
		hatchButton.gameObject.SetActive(false);
		yield return new WaitForSeconds (1f);
		infoButton.gameObject.SetActive(true);
	}

	public void GoToMonsterInfo()
	{
		// Close(false) skips the rate prompt because another screen opens right away.
		hatchPanel.Close(false);
		// EggsHatched of 1 means this was the first hatch, which opens the info screen with the
		// first tournament entry and false as the last argument; later hatches pass null and true.
		if (SaveData.EggsHatched == 1)
		{
			MenuManager.Instance.ShowCharacterInfoScreen(Tournaments.Instance.TournamentList[0], 0, hatchMonsterRenderer.CurrentPrefab, true, false);
		}
		else 
		{
			MenuManager.Instance.ShowCharacterInfoScreen(null, 0, hatchMonsterRenderer.CurrentPrefab, true, true);
		}
	}

	// Determines what next hatch prefab should be and returns it
	private Monster GetRandomMonsterPrefab()
	{
		// Filters the tier array by the allowed types and picks one uniformly; the int
		// Random.Range excludes its upper bound so the index stays in range, but at least one
		// prefab must pass or the indexing throws.
		List<Monster.MonsterType> allowedTypes = GetAllowedTypes();
		string debug = string.Empty;
	foreach (Monster.MonsterType t in allowedTypes)
	{
	debug += t + ",";
	}

	Monster[] allowedMonsters = GetMonsterPrefabs();
	List<Monster> allowedHatchList = new List<Monster>();
	foreach (Monster p in allowedMonsters)
	{
	if (MonsterIsAllowed(p, allowedTypes))
	{
	allowedHatchList.Add(p);
	}
	}
	Debug.Log("size = " + allowedMonsters.Length);
	Debug.Log("size = " + allowedHatchList.Count);
	return allowedHatchList[Random.Range(0, allowedHatchList.Count)];
	}

	private Monster[] GetMonsterPrefabs()
	{
		// The first two plain hatches always draw from the common array.
		if (SaveData.EggsHatched < 2 && !isRare)
		{
			return MonsterPrefabs.Instance.CommonMonsters;
		}
		if (!isRare)
		{
			// Plain egg roll over 0 to 100: below 54.5 gives common (54.5%), below 89.5 uncommon
			// (35%), below 99.5 rare (10%), otherwise epic (0.5%).
			float rand = UnityEngine.Random.Range(0f, 100f);
			if (rand < 54.5f)
			{
				return MonsterPrefabs.Instance.CommonMonsters;
			}
			if (rand < 89.5f)
			{
				return MonsterPrefabs.Instance.UncommonMonsters;
			}
			if (rand < 99.5f)
			{
				return MonsterPrefabs.Instance.RareMonster;
			}
			return MonsterPrefabs.Instance.EpicMonster;
		}
		else 
		{
			// Golden egg roll over 0 to 50: below 45 (90%) gives rare, otherwise epic, except that
			// RareEggsHatched is still 0 on the first golden egg because ChargeUser increments it
			// later, so that one is always rare.
			float rand = UnityEngine.Random.Range(0f, 50f);
			if (rand < 45)
			{
				return MonsterPrefabs.Instance.RareMonster;
			}
			if (SaveData.RareEggsHatched == 0)
			{
				return MonsterPrefabs.Instance.RareMonster;
			}
			return MonsterPrefabs.Instance.EpicMonster;
		}
	}

	private bool MonsterIsAllowed(Monster prefab, List<Monster.MonsterType> allowedTypes)
	{
	   // A prefab needs an allowed type and must be hatchable; during the first two plain hatches
	   // it must also be common and carry no Stun effect on the opponent in any of its four moves.
	   if (allowedTypes.Contains(prefab.Type) && prefab.Hatchable)
		{
			if (SaveData.EggsHatched < 2 && !isRare)
			{
			if (prefab.CharacterRarity != Monster.Rarity.COMMON)
			{
			Debug.Log("dont allow " + prefab.CharacterName);
			return false;
			}
			// Check for stun - Never give a stun skill
				for(int i = 0 ; i < prefab.move1Prefab.EffectOnOpponent.Length ; i++) 
			{
				if(prefab.move1Prefab.EffectOnOpponent[i].Stun)
				{
					return false;
				}
			}
			for(int i = 0 ; i < prefab.move2Prefab.EffectOnOpponent.Length ; i++) 
			{
				if(prefab.move2Prefab.EffectOnOpponent[i].Stun)
				{
					return false;
				}
			}
			for(int i = 0 ; i < prefab.move3Prefab.EffectOnOpponent.Length ; i++) 
			{ 
				if(prefab.move3Prefab.EffectOnOpponent[i].Stun)
				{
					return false;
				}
			}
			for(int i = 0 ; i < prefab.move4Prefab.EffectOnOpponent.Length ; i++) 
			{
				if(prefab.move4Prefab.EffectOnOpponent[i].Stun)
				{
					return false;
				}
			}
			}
		return true;

		}
	return false;
	}

	private List<Monster.MonsterType> GetAllowedTypes()
	{
		List<Monster.MonsterType> allowedTypes = new List<Monster.MonsterType>();
		// Second plain hatch: exactly one type, paired with the first hatch's type (red and green
		// swap, blue and yellow swap, anything else gives green).
		if (SaveData.EggsHatched == 1 && !isRare)
		{
			switch (SaveData.FirstHatchedMonsterType)
			{
			case Monster.MonsterType.RED: {			
				allowedTypes.Add(Monster.MonsterType.GREEN);
				break;
			}	
			case Monster.MonsterType.BLUE: {
				allowedTypes.Add(Monster.MonsterType.YELLOW);
				break;
			}	
			case Monster.MonsterType.GREEN: {
				allowedTypes.Add(Monster.MonsterType.RED);
				break;
			}	
			case Monster.MonsterType.YELLOW: {				
				allowedTypes.Add(Monster.MonsterType.BLUE);
				break;
			}
			default: {				
				allowedTypes.Add(Monster.MonsterType.GREEN);
				break;
			}	
			}
		}
		else if (SaveData.EggsHatched == 2 && !isRare)
		{
			// Third plain hatch: every type except purple, the first type and the previous type,
			// e.g. RED then GREEN leaves BLUE, YELLOW and any others; if the two match, the second
			// Remove finds nothing.
			foreach (Monster.MonsterType v in System.Enum.GetValues(typeof(Monster.MonsterType)))
			{
				allowedTypes.Add(v);
			}
			allowedTypes.Remove(Monster.MonsterType.PURPLE);
			allowedTypes.Remove(SaveData.FirstHatchedMonsterType);
			allowedTypes.Remove(SaveData.PreviousHatchedMonsterType);
		}
		else 
		{
			// The first plain hatch, later hatches and all golden eggs allow every type; the first
			// hatch is still limited by MonsterIsAllowed.
			foreach (Monster.MonsterType v in System.Enum.GetValues(typeof(Monster.MonsterType)))
			{
				allowedTypes.Add(v);
			}
		}
		Debug.Log("ALLOWED LENGTH " + allowedTypes.Count);
		return allowedTypes;
	}

	internal void SetRare(bool isRare)
	{
		this.isRare = isRare;
	}
}
