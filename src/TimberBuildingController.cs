/*
 * Runs a tapping minigame around a fixed-height tower of buildings held in a queue, with the
 * bottom building first. Each hit knocks the bottom building away, the rest slide down one slot,
 * and a new building is drawn onto the top. Buildings come from per-type pools filled once in
 * Start and refilled as buildings are removed, while the first few added are fresh copies of the
 * base building. HitLeft and HitRight look at the bottom building before and after the smash to
 * decide whether the player's monster dies, scores or eats a candy. Outside the tutorial a time
 * bar drains in OnUpdate and each scoring hit tops it up. The owner must call OnUpdate every
 * frame, since it also drives the drop animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TimberBuildingController : MonoBehaviour 
{
	[SerializeField]
	private TimberBuilding[] BuildingPrefabs;

	/// <summary>
	/// Pools of deactivated buildings, one list per building type; GetInactiveBuilding takes from
	/// them and RemoveBuilding puts buildings back according to their Type.
	/// </summary>
	private List<TimberBuilding> inactiveBuildingsLeft;
	private List<TimberBuilding> inactiveBuildingsRight;
	private List<TimberBuilding> inactiveBuildingsNone;

	private List<TimberBuilding> inactiveBuildingsCandyLeft;
	private List<TimberBuilding> inactiveBuildingsCandyRight;

	/// <summary>
	/// Holds the tower from bottom to top. Every removal is followed by an AddBuilding, so the
	/// count stays at buildingsInTower and Peek in the hit handlers always finds an entry.
	/// </summary>
	private Queue<TimberBuilding> activeBuildings;

	[SerializeField]
	private TimberBuilding baseBuilding;

	[SerializeField]
	private ParticleSystem smashParticlesPrefab;
	private ParticleSystem smashParticles;
	private ParticleSystem rubbleParticlesBlue;
	private ParticleSystem rubbleParticlesBrown;
	private ParticleSystem rubbleParticlesGrey;
	[SerializeField]
	private ParticleSystem rubbleParticlesBluePrefab;
	[SerializeField]
	private ParticleSystem rubbleParticlesBrownPrefab;
	[SerializeField]
	private ParticleSystem rubbleParticlesGreyPrefab;
	
	[HideInInspector]
	public int Score;
	[HideInInspector]
	public int xpCandies;

	/// <summary>
	/// Chance per draw of a candy building; after a plain or candy building it is split evenly
	/// between candy left and candy right.
	/// </summary>
	private float candyChance = 0.01f;

	private int buildingsInPool = 6;
	private int buildingsInTower = 5;

	/// <summary>
	/// Vertical spacing between tower slots; slot pos sits at pos * buildingHeight in local space.
	/// </summary>
	private float buildingHeight = 2f;

	public Action OnDeath;

	/// <summary>
	/// Seconds a full bar (timeLeft = 1) takes to drain. Each scoring hit refills 0.2 seconds'
	/// worth, which is 0.2 / 7 ≈ 0.029 of the bar.
	/// </summary>
	private float timeTillTrainingFinished = 7f;
	private float trainingRefillOnDestroy = 0.2f;
	private float timeLeft = 1f;
	
	private float timeToDropBuilding = 0.3f;
	/// <summary>
	/// Distance the tower still has to slide; each knock-down sets it to buildingHeight and
	/// MoveDownBuildings works it off.
	/// </summary>
	private float dropDistanceLeft;

	private TimberBuilding.TimberBuildingType previousType = TimberBuilding.TimberBuildingType.NoObstacle;

	/// <summary>
	/// Number of plain base buildings placed before random ones begin; in the tutorial the larger
	/// trainingBlankBuildings limit is checked first.
	/// </summary>
	private int initialBlanks = 5;
	private int buildingsAdded;

	[SerializeField]
	private AudioClip[] smashSounds;

	[SerializeField]
	private AudioClip candySound;

	[SerializeField]
	private AudioClip squashSound;

	[HideInInspector]
	public bool tutorial;
	private int trainingBlankBuildings = 10;
	private int trainingScoreToHide = 20;
	/// <summary>
	/// Guards the timeout kill in OnUpdate so it fires only once.
	/// </summary>
	private bool dead;

	void Start () 
	{
		tutorial = TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.TAP_TRAIN) == false;
		dead = false;

		buildingsAdded = 0;

		smashParticles = Instantiate(smashParticlesPrefab);
		smashParticles.transform.parent = transform;
		smashParticles.transform.localPosition = new Vector3(2f, 0.77f, 0f);

		rubbleParticlesBlue = Instantiate(rubbleParticlesBluePrefab);
		rubbleParticlesBlue.transform.parent = transform;
		rubbleParticlesBlue.transform.localPosition = new Vector3(0f, 0.77f, 0f);

		rubbleParticlesBrown = Instantiate(rubbleParticlesBrownPrefab);
		rubbleParticlesBrown.transform.parent = transform;
		rubbleParticlesBrown.transform.localPosition = new Vector3(0f, 0.77f, 0f);

		rubbleParticlesGrey = Instantiate(rubbleParticlesGreyPrefab);
		rubbleParticlesGrey.transform.parent = transform;
		rubbleParticlesGrey.transform.localPosition = new Vector3(0f, 0.77f, 0f);

		inactiveBuildingsLeft = new List<TimberBuilding> ();
		inactiveBuildingsRight = new List<TimberBuilding> ();
		inactiveBuildingsNone = new List<TimberBuilding> ();
		inactiveBuildingsCandyRight = new List<TimberBuilding> ();
		inactiveBuildingsCandyLeft = new List<TimberBuilding> ();

		// Each prefab is copied buildingsInPool times and filed by its Type; any type other than
		// the four obstacle and candy types lands in the None pool.
		for (int i = 0; i < BuildingPrefabs.Length; i++) {
			for (int j = 0; j < buildingsInPool; j++) {
				TimberBuilding building = Instantiate(BuildingPrefabs[i]);
				if (building.Type == TimberBuilding.TimberBuildingType.LeftObstacle) {
					inactiveBuildingsLeft.Add (building);
				} else if (building.Type == TimberBuilding.TimberBuildingType.RightObstacle) {
					inactiveBuildingsRight.Add (building);
				} else if (building.Type == TimberBuilding.TimberBuildingType.CandyRight) {
					inactiveBuildingsCandyRight.Add (building);
				} else if (building.Type == TimberBuilding.TimberBuildingType.CandyLeft) {
					inactiveBuildingsCandyLeft.Add (building);
				} else {
					inactiveBuildingsNone.Add (building);
				}

				building.gameObject.SetActive (false);
				building.transform.parent = transform;
			}
		}

		activeBuildings = new Queue<TimberBuilding> ();

		// Fills slots 0 to 4; because buildingsAdded starts at 0, all of these are base buildings.
		for (int i = 0; i < buildingsInTower; i++) {
			AddBuilding (i);
		}
		Score = 0;
		xpCandies = 0;
		timeLeft = 1f;
	}

	private void AddBuilding(int pos) {
		// Blank base buildings are fresh instances rather than pool entries, and they leave
		// previousType unchanged.
		if (tutorial && buildingsAdded < trainingBlankBuildings) {
			TimberBuilding building = Instantiate(baseBuilding);
			building.transform.parent = transform;
			building.gameObject.SetActive (true);
			building.transform.localPosition = Vector3.zero + Vector3.up * pos * buildingHeight;
			activeBuildings.Enqueue (building);
			buildingsAdded ++;
		}
		else if (buildingsAdded < initialBlanks) {
			TimberBuilding building = Instantiate(baseBuilding);
			building.transform.parent = transform;
			building.gameObject.SetActive (true);
			building.transform.localPosition = Vector3.zero + Vector3.up * pos * buildingHeight;
			activeBuildings.Enqueue (building);
			buildingsAdded ++;
		}
		else {
			// Picks the next type from one draw in [0, 1], with the odds depending on the previous
			// type.
			float rand = UnityEngine.Random.Range (0f, 1f);

			if (rand <= candyChance) {
				Debug.Log ("LOW CHANCE " + candyChance + " " + rand);
			}

			// After a plain or candy building the odds are about 0.5% candy left, 0.5% candy
			// right, 19% plain, 40% left obstacle and 40% right obstacle. For example, rand = 0.45
			// passes 0.2 and lands at or below 0.6, giving a left obstacle.
			if (previousType == TimberBuilding.TimberBuildingType.NoObstacle ||
				previousType == TimberBuilding.TimberBuildingType.CandyLeft ||
				previousType == TimberBuilding.TimberBuildingType.CandyRight) {
				if (rand <= candyChance/2f) {
					GetInactiveBuilding (inactiveBuildingsCandyLeft, pos);
				}
				else if (rand <= candyChance) {
					GetInactiveBuilding (inactiveBuildingsCandyRight, pos);
				}
				else if (rand <= 0.2f) {
					// None
					GetInactiveBuilding (inactiveBuildingsNone, pos);
				} 
				else if (rand <= 0.6f) {
					// Left
					GetInactiveBuilding (inactiveBuildingsLeft, pos);
				}
				else  {
					// Right
					GetInactiveBuilding (inactiveBuildingsRight, pos);
				}
			}
			else if (previousType == TimberBuilding.TimberBuildingType.LeftObstacle) {
				// A right obstacle never directly follows a left one: the odds are 1% candy right,
				// 69% plain and 30% another left obstacle.
				if (rand <= candyChance) {
					GetInactiveBuilding (inactiveBuildingsCandyRight, pos);
				}
				else if (rand <= 0.7f) {
					// None
					GetInactiveBuilding (inactiveBuildingsNone, pos);
				}
				else  {
					// Left
					GetInactiveBuilding (inactiveBuildingsLeft, pos);
				}
			}
			else if (previousType == TimberBuilding.TimberBuildingType.RightObstacle) {
				// Mirrors the left case: a right obstacle is followed by candy left, plain or
				// another right obstacle, never a left one.
				if (rand <= candyChance) {
					GetInactiveBuilding (inactiveBuildingsCandyLeft, pos);
				}
				else if (rand <= 0.7f) {
					// None
					GetInactiveBuilding (inactiveBuildingsNone, pos);
				}
				else  {
					// Right
					GetInactiveBuilding (inactiveBuildingsRight, pos);
				}
			} 
		}
	}

	private void GetInactiveBuilding(List<TimberBuilding> inactiveBuildings, int pos) {
		// Integer Random.Range excludes the upper bound, so index falls in 0..Count-1; the chosen
		// list needs at least one entry.
		int index = UnityEngine.Random.Range (0, inactiveBuildings.Count);
		TimberBuilding newBuilding = inactiveBuildings [index];
		newBuilding.gameObject.SetActive (true);
		newBuilding.transform.localPosition = Vector3.zero + Vector3.up * pos * buildingHeight;
		activeBuildings.Enqueue (newBuilding);
		inactiveBuildings.RemoveAt (index);
		newBuilding.Reset ();
		// AddBuilding reads this value on its next call to choose the type-dependent odds.
		previousType = newBuilding.Type;
	}

	private void RemoveBuilding(int direction) {
		// Takes the bottom building, bursts 3 or 4 rubble particles of its colour, returns it to
		// its type's pool, then sends it flying in the hit direction.
		TimberBuilding knockedDownBuilding = activeBuildings.Dequeue ();
		if (knockedDownBuilding.Color == TimberBuilding.BuildingColor.Grey) {
			rubbleParticlesGrey.Emit(UnityEngine.Random.Range(3, 5));
		} else if (knockedDownBuilding.Color == TimberBuilding.BuildingColor.Blue) {
			rubbleParticlesBlue.Emit(UnityEngine.Random.Range(3, 5));
		} else if (knockedDownBuilding.Color == TimberBuilding.BuildingColor.Brown) {
			rubbleParticlesBrown.Emit(UnityEngine.Random.Range(3, 5));
		}
		if (knockedDownBuilding.Type == TimberBuilding.TimberBuildingType.LeftObstacle) {
			inactiveBuildingsLeft.Add (knockedDownBuilding);
		} else if (knockedDownBuilding.Type == TimberBuilding.TimberBuildingType.RightObstacle) {
			inactiveBuildingsRight.Add (knockedDownBuilding);
		} else if (knockedDownBuilding.Type == TimberBuilding.TimberBuildingType.NoObstacle) {
			inactiveBuildingsNone.Add (knockedDownBuilding);
		} else if (knockedDownBuilding.Type == TimberBuilding.TimberBuildingType.CandyRight) {
			inactiveBuildingsCandyRight.Add (knockedDownBuilding);
		} else if (knockedDownBuilding.Type == TimberBuilding.TimberBuildingType.CandyLeft) {
			inactiveBuildingsCandyLeft.Add (knockedDownBuilding);
		}

		knockedDownBuilding.KnockAway (direction);
	}

	private void KnockDownBuilding(int direction) {
		if (smashParticles != null) {
			smashParticles.Emit (UnityEngine.Random.Range (70, 100));
		}
		RemoveBuilding (direction);

		// Completes at once any slide left over from an earlier knock-down, so every remaining
		// building sits exactly on its slot before the next one-slot slide begins.
		foreach (TimberBuilding building in activeBuildings) {
			building.transform.Translate (Vector3.down *  dropDistanceLeft);
		}
		dropDistanceLeft = buildingHeight;

		// The new building goes into slot 5, above the top, after the snap so the old remainder
		// doesn't shift it. For example, buildings at 2, 4, 6 and 8 plus the new one at 10 all
		// slide down 2 to fill 0 to 8.
		AddBuilding (buildingsInTower);
	}

	/// <summary>
	/// Marks the tutorial done, plays the squash sound, raises OnDeath, then lets the monster run
	/// its own death.
	/// </summary>
	public void KillMonster(Monster myMonster) {
		TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.TAP_TRAIN);
		PlaySquashSound();
		if (OnDeath != null) {
			OnDeath ();
		}
		myMonster.KillMonsterTraining ();
	}

	public float GetTimeLeft() {
		// timeLeft can dip below zero in the frame the bar runs out, so callers get it clamped at
		// zero.
		return Mathf.Max (0f, timeLeft);
	}


	public void HitLeft(Monster myMonster) {
		PlaySmashSound();
		// A left obstacle already at the bottom kills before the smash. Otherwise the smash
		// happens and the newly exposed bottom decides: a left obstacle kills, a left candy gives
		// a point, a candy and time, and anything else gives a point and time.
		if (activeBuildings.Peek ().Type == TimberBuilding.TimberBuildingType.LeftObstacle) {
			Debug.Log("KILL 1");
			KillMonster (myMonster);
			KnockDownBuilding (1);
		} else {
			KnockDownBuilding (1);
			if ( activeBuildings.Peek ().Type == TimberBuilding.TimberBuildingType.LeftObstacle) {
				Debug.Log("KILL 2");
				KillMonster (myMonster);
			}  else if ( activeBuildings.Peek ().Type == TimberBuilding.TimberBuildingType.CandyLeft) {
				activeBuildings.Peek ().EatCandy ();
				ScoreUp();
				xpCandies ++;
				PlayCandySound();
				TickUpTimeLeft ();
				Debug.Log("GOTS A CANDY");
			} else {
				ScoreUp();
				TickUpTimeLeft ();
			}
		}
	}

	public void HitRight(Monster myMonster) {
		PlaySmashSound();
		// Follows the same rules as HitLeft for the right side, knocking buildings away in
		// direction -1.
		if (activeBuildings.Peek ().Type == TimberBuilding.TimberBuildingType.RightObstacle) {
			Debug.Log("KILL 3");
			KillMonster (myMonster);
			KnockDownBuilding (-1);
		} else {
			KnockDownBuilding (-1);
			if ( activeBuildings.Peek ().Type == TimberBuilding.TimberBuildingType.RightObstacle) {
				Debug.Log("KILL 4");
				KillMonster (myMonster);
			} else if ( activeBuildings.Peek ().Type == TimberBuilding.TimberBuildingType.CandyRight) {
				activeBuildings.Peek ().EatCandy ();
				Debug.Log("GOTS A CANDY");
				xpCandies ++;
				PlayCandySound();
				ScoreUp();
				TickUpTimeLeft ();
			} else {
				ScoreUp();
				TickUpTimeLeft ();
			}
		}
	}

	private void ScoreUp() {
		Score++;
		// Reaching 20 points ends the tutorial, which also starts the time bar in OnUpdate and
		// TickUpTimeLeft.
		if (tutorial && Score >= trainingScoreToHide) {
			tutorial = false;
			TutorialInfo.SetCompletedTutorial(TutorialInfo.Tutorial.TAP_TRAIN);
		}
	}

	public void OnUpdate(Monster myMonster) {
		if (!tutorial) {
			// The bar drains only after the first point is scored; at 1/7 per second a full bar
			// empties in 7 seconds.
			if (Score > 0) {
				timeLeft -= Time.deltaTime / timeTillTrainingFinished;
				if (timeLeft <= 0f && !dead) {
					dead = true;
					Debug.Log ("KILL 5");
					KillMonster (myMonster);
				}
			}
		}
		MoveDownBuildings ();
	}

	private void MoveDownBuildings() {
		if (dropDistanceLeft >= 0) {
			// Slides one buildingHeight over timeToDropBuilding seconds; at 60 fps each frame
			// moves 2 * 0.0167 / 0.3 ≈ 0.111.
			float moveDistance = buildingHeight * Time.deltaTime / timeToDropBuilding;
			foreach (TimberBuilding building in activeBuildings) {
				building.transform.Translate (Vector3.down *  moveDistance);
			}

			dropDistanceLeft -= moveDistance;

			// On overshoot dropDistanceLeft goes negative, so translating down by it lifts the
			// tower back by the excess. For example, 0.05 left minus 0.111 gives -0.061, which is
			// undone here so the drop ends exact.
			if (dropDistanceLeft < 0) {
				foreach (TimberBuilding building in activeBuildings) {
					building.transform.Translate (Vector3.down *  dropDistanceLeft);
				}
				dropDistanceLeft = 0;
			}
		}
	}

	private void TickUpTimeLeft() {
		if (!tutorial) {
			// Capped at a full bar, so hits made while the bar is full add nothing.
			timeLeft = Mathf.Min (1, timeLeft + trainingRefillOnDestroy / timeTillTrainingFinished);
		}
	}

	private void PlaySmashSound() {
		AudioManager.Instance.PlaySound(smashSounds[UnityEngine.Random.Range(0, smashSounds.Length)], 0.7f);
	}
	private void PlayCandySound() {
		AudioManager.Instance.PlaySound(candySound, 1f);
	}
	private void PlaySquashSound() {
		AudioManager.Instance.PlaySound(squashSound, 1f);
	}
}
