/*
 * Runs the tournament map screen. Each enable creates a new map renderer, points it at the
 * remembered tournament, and refreshes the name, XP range, round slots, lock state and arrow
 * buttons whenever the current flag changes. Drag, end-drag and pointer-down events from the
 * screen's event trigger are passed to that renderer, with taps turned into a viewport point on
 * the map image. Leaving through Smash or Gauntlett stores the current tournament so the next
 * enable reopens on it, and MyDisable destroys the renderer and drops the training subscription
 * that MyEnable added.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapScreen : Menu
{
	[SerializeField]
	private Text tournamentNameText;

	[SerializeField]
	private Text tournamentRewardText;

	[SerializeField]
	private GameObject tournamentLocked;

	[SerializeField]
	private Button smashButton;

	[SerializeField]
	private MapRenderer mapRendererPrefab;

	private MapRenderer mapRenderer;

	[SerializeField]
	private EventTrigger eventTrigger;

	private Tournaments.Tournament targetTournament;

	private bool panToNextTournament;

	[SerializeField]
	private RoundSlot[] roundSlots;

	[SerializeField]
	private Button gauntlettButton;

	[SerializeField]
	private GameObject gauntlettLock;

	[SerializeField]
	private Image gauntlettButtonImage;

	[SerializeField]
	private GameObject TrainingAvailableButton;

	[SerializeField]
	private Text trainingCapacity;

	[SerializeField]
	private GameObject TrainingVideoButton;

	[SerializeField]
	private Button leftButton;

	[SerializeField]
	private Button rightButton;

	[SerializeField]
	private Text energyTxt;

	[SerializeField]
	private Text trainTimeTxt;

	[SerializeField]
	private Animator trainPulse;

	[SerializeField]
	private RectTransform mapImage;

	private void Awake()
	{
		// Only the first entry of each event type is rebound, and its existing listeners are
		// cleared first.
		foreach (EventTrigger.Entry trigger in eventTrigger.triggers)
		{
			if (trigger.eventID == EventTriggerType.Drag)
			{
				trigger.callback.RemoveAllListeners();
				trigger.callback.AddListener(delegate(BaseEventData data)
				{
					OnDrag((PointerEventData)data);
				});
				break;
			}
		}
		foreach (EventTrigger.Entry trigger in eventTrigger.triggers)
		{
			if (trigger.eventID == EventTriggerType.EndDrag)
			{
				trigger.callback.RemoveAllListeners();
				trigger.callback.AddListener(delegate(BaseEventData data)
				{
					EndDrag((PointerEventData)data);
				});
				break;
			}
		}
		foreach (EventTrigger.Entry trigger in eventTrigger.triggers)
		{
			if (trigger.eventID == EventTriggerType.PointerDown)
			{
				trigger.callback.RemoveAllListeners();
				trigger.callback.AddListener(delegate(BaseEventData data)
				{
					MapClicked((PointerEventData)data);
				});
				break;
			}
		}
		PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
		PluginInterface.UnityAdsInstance.NoVideoAvailable += NoVideoAvailable;
	}

	private void NoVideoAvailable(string videoId)
	{
	}

	private void VideoWatched(string videoId)
	{
		// Only the ad shown under the id Train leads to training; ads with other ids do nothing
		// here.
		if (videoId.Equals("Train"))
		{
			MenuManager.Instance.ShowCharacterSelectScreenForTraining();
		}
	}

	public override void MyEnable()
	{
		base.MyEnable();
		mapRenderer = UnityEngine.Object.Instantiate(mapRendererPrefab);
		// The coroutine runs at once up to its first wait, so the flag is already set when
		// UpdateDisplayInfo runs below. FlagChanged is subscribed only after that, so only the
		// later pan step reaches this screen through the event.
		mapRenderer.SetDefaultTournament(targetTournament, panToNextTournament);
		mapRenderer.FlagChanged += FlagChanged;
		UpdateDisplayInfo();
		gauntlettButton.gameObject.SetActive(SaveData.UnlockedGauntlett);
		gauntlettButtonImage.color = (!SaveData.UnlockedGauntlett ? Color.gray : Color.white);
		gauntlettLock.SetActive(false);
		TrainingRefresh();
		TrainingRefiller.TrainingRefresh += TrainingRefresh;
	}

	/// <summary>
	/// Shows the training runs left and the matching button; also called while the map is shown
	/// whenever runs are credited.
	/// </summary>
	private void TrainingRefresh()
	{
		if (SaveData.TrainingLeft > 0)
		{
			TrainingAvailableButton.SetActive(true);
			TrainingVideoButton.SetActive(false);
			// The pulse animation plays only until the tap-train tutorial is completed.
			if (TutorialInfo.CompletedTutorial(TutorialInfo.Tutorial.TAP_TRAIN))
			{
				trainPulse.enabled = false;
			}
			else
			{
				trainPulse.enabled = true;
			}
		}
		else
		{
			TrainingVideoButton.SetActive(true);
			TrainingAvailableButton.SetActive(false);
		}
		trainingCapacity.text = SaveData.TrainingLeft + "/" + SaveData.maxTraining;
	}

	public override void MyDisable()
	{
		base.MyDisable();
		TrainingRefiller.TrainingRefresh -= TrainingRefresh;
		if (mapRenderer != null)
		{
			UnityEngine.Object.Destroy(mapRenderer.gameObject);
		}
	}

	private void FlagChanged()
	{
		UpdateDisplayInfo();
	}

	public void SmashPressed()
	{
		panToNextTournament = false;
		// Stored so that the next MyEnable, which builds a new renderer, reopens on this
		// tournament without panning.
		targetTournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()];
		MenuManager.Instance.ShowTournamentInfoScreen(Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()]);
	}

	public override void MyUpdate()
	{
		base.MyUpdate();
		if (EnergyRefiller.Instance.AllMonsterFull())
		{
			energyTxt.text = "最大能量";
		}
		else
		{
			energyTxt.text = "更多能量在 " + EnergyRefiller.Instance.GetTimeToRefill();
		}
		trainTimeTxt.text = TrainingRefiller.Instance.GetTimeToRefill();
	}

	public void LeftClick()
	{
		mapRenderer.GoToLeftTournament();
		UpdateDisplayInfo();
	}

	public void RightClick()
	{
		mapRenderer.GoToRightTournament();
		UpdateDisplayInfo();
	}

	public void OnDrag(PointerEventData eventData)
	{
		mapRenderer.OnDrag(eventData);
	}

	public void EndDrag(PointerEventData eventData)
	{
		mapRenderer.EndDrag(eventData);
	}

	private void UpdateDisplayInfo()
	{
		Tournaments.Tournament tournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()];
		tournamentNameText.text = tournament.Name;
		// These start values let any round lower or raise them; with no rounds the text shows
		// int.MaxValue and 0.
		int minXP = int.MaxValue;
		int maxXP = 0;
		foreach (Tournaments.Tournament.Round round in tournament.Rounds)
		{
			if (round.XPReward < minXP)
			{
				minXP = round.XPReward;
			}
			if (round.XPReward > maxXP)
			{
				maxXP = round.XPReward;
			}
		}
		tournamentRewardText.text = "Reward: " + minXP + "-" + maxXP + "XP";
		for (int j = 0; j < roundSlots.Length; j++)
		{
			roundSlots[j].SetRound(tournament, j);
		}
		// A tournament is locked when it has a left neighbour that is not completed, or when it is
		// not playable itself, unless it is marked always unlocked. The first flag has no left
		// neighbour and is never locked.
		bool locked = false;
		if (mapRenderer.CurrentFlag.LeftTarget != null)
		{
			Tournaments.Tournament leftTournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.LeftTarget.GetTournamentID()];
			Tournaments.Tournament currentTournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()];
			if (!leftTournament.Completed || !currentTournament.Playable)
			{
				if (!currentTournament.AlwaysUnlocked)
				{
					locked = true;
				}
			}
		}
		if (locked)
		{
			tournamentLocked.SetActive(true);
			smashButton.interactable = false;
		}
		else
		{
			tournamentLocked.SetActive(false);
			smashButton.interactable = true;
		}
		leftButton.interactable = mapRenderer.CanLeft();
		rightButton.interactable = mapRenderer.CanRight();
	}

	public override void BackPressed()
	{
		MenuManager.Instance.ShowStartScreen();
	}

	internal void SetTournament(Tournaments.Tournament tournament, bool panToNextTournament)
	{
		targetTournament = tournament;
		this.panToNextTournament = panToNextTournament;
	}

	public void GauntlettClicked()
	{
		if (SaveData.UnlockedGauntlett)
		{
			panToNextTournament = false;
			targetTournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()];
			MenuManager.Instance.ShowCharacterSelectScreenForGauntlett();
		}
		else
		{
			AVMsgBox.Show("Locked", "Coming Soon");
		}
	}

	public void TrainingClicked()
	{
		if (SaveData.TrainingLeft > 0)
		{
			trainingCapacity.text = SaveData.TrainingLeft + "/" + SaveData.maxTraining;
			MenuManager.Instance.ShowCharacterSelectScreenForTraining();
		}
	}

	public void TrainingVideoClicked()
	{
		PluginInterface.UnityAdsInstance.ShowVideo("Train", "train");
	}

	public void MapClicked(PointerEventData eventData)
	{
		mapRenderer.HandleClick(DebugPoint(eventData, mapImage));
	}

	private Vector2 DebugPoint(PointerEventData ped, RectTransform mapRender)
	{
		Vector2 localPoint;
		// When no local point can be worked out, zero is returned, which the raycast takes as the
		// viewport's lower-left corner.
		if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(mapRender, ped.position, ped.pressEventCamera, out localPoint))
		{
			return Vector2.zero;
		}
		// The local point is measured from the rect's pivot, so it matches 0 to 1 viewport
		// coordinates only when the pivot is at the lower-left corner; with a width of 400, local
		// x 100 gives 0.25.
		return new Vector2(localPoint.x / mapImage.rect.width, localPoint.y / mapImage.rect.height);
	}
}
