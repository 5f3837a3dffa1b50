/*
 * Builds and runs the monster-picking screen used for tournament rounds, gauntlet and training
 * battles, and for browsing the collection when none of those modes is set. One of SetRoundInfo,
 * SetGauntlettMode or SetTrainingMode picks the mode before the screen is shown. FillMonsterScroll
 * reads that mode and fills the grid with one button per monster. Each button calls back into
 * SelectMonster, which routes the pick to MenuManager by mode. The grid is rebuilt on enable, on a
 * change of sort order and when a monster is unlocked while the screen is active.
 */
using System.Collections;
using System.Collections.Generic;
using static Tournaments;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectScreen : Menu
{
	public Transform CharacterSelectScrollHolder;
	public CharacterSelectButton CharacterSelectButtonPrefab;
	public CharacterSelectButton CharacterSelectSmallButtonPrefab;

	[SerializeField]
	private GridLayoutGroup gridLayout;

	[SerializeField]
	private GameObject hatchButtonPrefab;

	[SerializeField]
	private TMPro.TMP_Dropdown dropDown;

	[Header("Type tutorial")]
	[SerializeField]
	private GameObject typeTutorial;

	[Header("Opponent")]
	[SerializeField]
	private GameObject opponentSlot;
	[SerializeField]
	private Image opponentImage;
	[SerializeField]
	private Image opponentType;
	[SerializeField]
	private Sprite red;
	[SerializeField]
	private Sprite blue;
	[SerializeField]
	private Sprite green;
	[SerializeField]
	private Sprite yellow;
	[SerializeField]
	private Sprite purple;

	/// <summary>
	/// Mode state: a non-null tournament means a tournament round. With no tournament and both
	/// flags false, the screen is in browsing mode, which the code calls "not in battle".
	/// </summary>
	private Tournament tournament;
	private bool gauntlett;
	private bool training;

	private int roundNumber;

	private void Awake()
	{
		// Static event, so it is removed again in OnDestroy to stop a destroyed screen from being
		// called.
		Monster.MonsterUnlocked += MonsterUnlocked;
	}

	private void OnDestroy()
	{
		Monster.MonsterUnlocked -= MonsterUnlocked;
	}

	private void MonsterUnlocked()
	{
		// An inactive screen skips the rebuild; MyEnable rebuilds it when it is next shown.
		if (gameObject.activeSelf)
		{
			FillMonsterScroll();
		}
	}

	public override void MyEnable()
	{
		base.MyEnable();
		FillMonsterScroll();

		if (tournament == null)
		{
			opponentSlot.SetActive(false);
		}
		else
		{
			opponentSlot.SetActive(true);
			// roundNumber indexes tournament.Rounds, so it must be in range for the tournament set
			// in SetRoundInfo.
			opponentImage.sprite = tournament.Rounds[roundNumber].EnemyPrefab.Portrait;

			// A type not listed here leaves the previous type sprite in place.
			switch (tournament.Rounds[roundNumber].EnemyPrefab.Type)
			{
				case Monster.MonsterType.RED:
					opponentType.sprite = red;
					break;
				case Monster.MonsterType.BLUE:
					opponentType.sprite = blue;
					break;
				case Monster.MonsterType.GREEN:
					opponentType.sprite = green;
					break;
				case Monster.MonsterType.YELLOW:
					opponentType.sprite = yellow;
					break;
				case Monster.MonsterType.PURPLE:
					opponentType.sprite = purple;
					break;
			}
		}
	}

	internal void RefreshScroll()
	{
		FillMonsterScroll();
	}

	public void FillMonsterScroll()
	{
		if (tournament == null && !gauntlett && !training)
		{
			// Browsing mode uses four narrow columns of small buttons; every battle mode uses two
			// wide columns.
			gridLayout.cellSize = new Vector2(220, 250);
			gridLayout.constraintCount = 4;
		}
		else
		{
			gridLayout.cellSize = new Vector2(455, 250);
			gridLayout.constraintCount = 2;
		}

		foreach (Transform monWrapper in CharacterSelectScrollHolder)
		{
			// Destroy is deferred to the end of the frame, so the old buttons are still children
			// while the new ones are added after them.
			Destroy(monWrapper.gameObject);
		}

		// The hatch button is instantiated before any monster button, so it comes ahead of them in
		// the grid.
		Instantiate(hatchButtonPrefab, CharacterSelectScrollHolder);

		int unlockCount = 0;

		List<Monster> unlockedMonsters = new List<Monster>();
		List<Monster> lockedMonsters = new List<Monster>();

		foreach (Monster m in MonsterPrefabs.Instance.CommonMonsters)
		{
			if (m.Unlocked)
			{
				unlockCount++;
				// An unlocked monster is shown as its evolved form when that form is also
				// unlocked. For example, A unlocked with B unlocked gives B, while A unlocked with
				// B locked gives A. Only one evolution step is checked.
				if (m.MonsterToEvolveTo == null || !m.MonsterToEvolveTo.Unlocked)
				{
					unlockedMonsters.Add(m);
				}
				else
				{
					unlockedMonsters.Add(m.MonsterToEvolveTo);
				}
			}
			else
			{
				lockedMonsters.Add(m);
			}
		}

		foreach (Monster m in MonsterPrefabs.Instance.UncommonMonsters)
		{
			if (m.Unlocked)
			{
				unlockCount++;
				if (m.MonsterToEvolveTo == null || !m.MonsterToEvolveTo.Unlocked)
				{
					unlockedMonsters.Add(m);
				}
				else
				{
					unlockedMonsters.Add(m.MonsterToEvolveTo);
				}
			}
			else
			{
				lockedMonsters.Add(m);
			}
		}

		foreach (Monster m in MonsterPrefabs.Instance.RareMonster)
		{
			if (m.Unlocked)
			{
				unlockCount++;
				if (m.MonsterToEvolveTo == null || !m.MonsterToEvolveTo.Unlocked)
				{
					unlockedMonsters.Add(m);
				}
				else
				{
					unlockedMonsters.Add(m.MonsterToEvolveTo);
				}
			}
			else
			{
				lockedMonsters.Add(m);
			}
		}

		foreach (Monster m in MonsterPrefabs.Instance.EpicMonster)
		{
			if (m.Unlocked)
			{
				unlockCount++;
				if (m.MonsterToEvolveTo == null || !m.MonsterToEvolveTo.Unlocked)
				{
					unlockedMonsters.Add(m);
				}
				else
				{
					unlockedMonsters.Add(m.MonsterToEvolveTo);
				}
			}
			else
			{
				lockedMonsters.Add(m);
			}
		}

		//Tutorial
		if (unlockCount > 1 && !TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.TYPE_INFO) && !training)
		{
			typeTutorial.SetActive(true);
			StartCoroutine(FlashOpponentType());
		}
		else
		{
			typeTutorial.SetActive(false);
		}

		// Dropdown value 1 sorts by rarity, highest first, and value 2 by type in ascending order;
		// any other value sorts by level, highest first. List.Sort is not stable, so the order of
		// ties can vary between rebuilds.
		unlockedMonsters.Sort((p1, p2) => {
			switch (dropDown.value)
			{
				case 1:
					return -(p1.CharacterRarity.CompareTo(p2.CharacterRarity));
				case 2:
					return p1.Type.CompareTo(p2.Type);
				default:
					return -(p1.Level.CompareTo(p2.Level));
			}
		});

		lockedMonsters.Sort((p1, p2) => {
			switch (dropDown.value)
			{
				case 1:
					return -(p1.CharacterRarity.CompareTo(p2.CharacterRarity));
				case 2:
					return p1.Type.CompareTo(p2.Type);
				default:
					return -(p1.Level.CompareTo(p2.Level));
			}
		});

		CharacterSelectButton characterSelectButtonPrefab = CharacterSelectButtonPrefab;

		if (tournament == null && !gauntlett && !training) //If not in battle.
		{
			characterSelectButtonPrefab = CharacterSelectSmallButtonPrefab;
		}

		foreach (Monster p in unlockedMonsters)
		{
			CharacterSelectButton CSB = Instantiate(characterSelectButtonPrefab, CharacterSelectScrollHolder);
			CSB.SetMonster(p, this);
		}

		if (tournament == null && !gauntlett && !training) //If not in battle.
		{
			// Locked monsters are collected in every mode but get buttons only in browsing mode.
			foreach (Monster p in lockedMonsters)
			{
				CharacterSelectButton CSB = Instantiate(characterSelectButtonPrefab, CharacterSelectScrollHolder);
				CSB.SetMonster(p, this);
			}
		}
	}

	private GameObject opponentFlash;

	private IEnumerator FlashOpponentType()
	{
		// Waits until the end of the frame before copying the opponent's type icon.
		yield return new WaitForEndOfFrame();
		// The copy is reparented under the tutorial while keeping its world position, so it pulses
		// where the opponent icon sits. A rebuild replaces the copy of the one before.
		if (opponentFlash != null)
		{
			Destroy(opponentFlash);
		}
		opponentFlash = Instantiate(opponentType.gameObject, opponentType.transform.parent);
		opponentFlash.transform.SetParent(typeTutorial.transform, true);
		opponentFlash.AddComponent<PulseButton>();
	}

	public void CloseTutorial()
	{
		typeTutorial.SetActive(false);
		// Records the tutorial as completed, so later rebuilds keep it hidden.
		TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.TYPE_INFO);
	}

	public void SelectMonster(Monster monster, CharacterSelectButton csb)
	{
		if (monster.Unlocked)
		{
			if (gauntlett)
			{
				MenuManager.Instance.ShowCharacterInfoScreenGauntlett(monster);
			}
			else if (training)
			{
				// The counter is decremented only while it is positive, so it never goes below
				// zero. The training battle starts either way.
				if (SaveData.TrainingLeft > 0)
				{
					SaveData.TrainingLeft--;
				}

				StartCoroutine(MenuManager.Instance.ShowBattleScreenTraining(monster));
			}
			else
			{
				MenuManager.Instance.ShowCharacterInfoScreen(tournament, roundNumber, monster, false, true);
			}
		}
		else
		{
			// A locked monster opens the monster menu for it instead of starting anything.
			MenuManager.Instance.ShowMonsterMenuMonsterSelect(monster);
		}
	}

	internal void SetRoundInfo(Tournament tournament, int roundNumber)
	{
		// Setting a tournament round clears both other modes, so only one mode is active at a
		// time.
		gauntlett = false;
		training = false;
		this.tournament = tournament;
		this.roundNumber = roundNumber;
	}

	public override void BackPressed()
	{
		MenuManager.Instance.ReturnToPreviousMenu(previousMenu);
	}

	public void OrderingChanged(int newOrder)
	{
		// newOrder is not used; the sort reads dropDown.value directly.
		FillMonsterScroll();
	}

	internal void SetGauntlettMode()
	{
		tournament = null;
		gauntlett = true;
		training = false;
	}

	internal void SetTrainingMode()
	{
		tournament = null;
		gauntlett = false;
		training = true;
	}
}
