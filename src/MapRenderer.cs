/*
 * Drives a scrollable tournament map by moving the world holder under a fixed camera, with one
 * tournament flag at a time current and selected. The current flag changes by a left or right
 * step, by a direct set, by a tournament lookup that may then pan one step right, or by dragging
 * until another flag lies nearest the camera focus point. Each change deselects the old flag and
 * selects the new one; every path except the lookup's flag scan raises FlagChanged once. While not
 * dragging, Update eases the world so the current flag drifts under the camera.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MapRenderer : MonoBehaviour
{
	[SerializeField]
	private TournamentFlag[] tournamentFlags;

	private TournamentFlag currentFlag;

	[SerializeField]
	private Transform worldHolder;

	[SerializeField]
	private Transform cameraHolder;

	[SerializeField]
	private float minMapY;

	[SerializeField]
	private float maxMapY;

	private bool dragging;

	public Action FlagChanged;

	private Vector2 lastPosition;

	[SerializeField]
	private Transform cameraFocusPoint;

	public TournamentFlag CurrentFlag => currentFlag;

	private void Awake()
	{
		currentFlag = tournamentFlags[0];
		currentFlag.SetSelected(true);
		transform.position = Vector3.zero;
		foreach (TournamentFlag tournamentFlag in tournamentFlags)
		{
			tournamentFlag.SetMap(this);
		}
	}

	/// <summary>
	/// The integer part of time picks the case and the fractional part is the ramp, so time 2.25
	/// gives R 0.25, G 1 and B 0; integer parts outside the listed cases give 0.
	/// </summary>
	private float GetR(float time)
	{
		switch ((int)time)
		{
		case 1:
		case 3:
		case 4:
			return 1f;
		case 0:
		case 2:
		case 5:
			return time - (int)time;
		default:
			return 0f;
		}
	}

	private float GetG(float time)
	{
		switch ((int)time)
		{
		case 2:
		case 3:
		case 7:
			return 1f;
		case 1:
		case 6:
		case 8:
			return time - (int)time;
		default:
			return 0f;
		}
	}

	private float GetB(float time)
	{
		switch ((int)time)
		{
		case 5:
		case 8:
			return 1f;
		case 3:
		case 4:
		case 7:
			return time - (int)time;
		default:
			return 0f;
		}
	}

	public void GoToLeftTournament()
	{
		if (currentFlag.LeftTarget != null)
		{
			currentFlag.SetSelected(false);
			currentFlag = currentFlag.LeftTarget;
			if (this.FlagChanged != null)
			{
				this.FlagChanged();
			}
			currentFlag.SetSelected(true);
		}
	}

	internal void SetCurrentTournamentFlag(TournamentFlag tournamentFlag)
	{
		currentFlag.SetSelected(false);
		currentFlag = tournamentFlag;
		if (this.FlagChanged != null)
		{
			this.FlagChanged();
		}
		currentFlag.SetSelected(true);
	}

	public void GoToRightTournament()
	{
		if (currentFlag.RightTarget != null)
		{
			currentFlag.SetSelected(false);
			currentFlag = currentFlag.RightTarget;
			if (this.FlagChanged != null)
			{
				this.FlagChanged();
			}
			currentFlag.SetSelected(true);
		}
	}

	internal void SetDefaultTournament(Tournaments.Tournament targetTournament, bool panToNextTournament)
	{
		StartCoroutine(SetTournament(targetTournament, panToNextTournament));
	}

	private System.Collections.IEnumerator SetTournament(Tournaments.Tournament targetTournament, bool panToNextTournament)
	{
		if (targetTournament == null)
		{
			// Walks from the last flag down to the first and keeps overwriting, so the
			// lowest-index uncompleted tournament wins: with flags 0 and 1 completed it ends on
			// flag 2. If every one is completed, the selection is left as it was.
			for (int i = tournamentFlags.Length - 1; i >= 0; i--)
			{
				Tournaments.Tournament tournament = Tournaments.Instance.TournamentList[tournamentFlags[i].GetTournamentID()];
				if (!tournament.Completed)
				{
					targetTournament = tournament;
				}
			}
		}
		if (targetTournament != null)
		{
			currentFlag.SetSelected(false);
			foreach (TournamentFlag tournamentFlag in tournamentFlags)
			{
				if (Tournaments.Instance.TournamentList[tournamentFlag.GetTournamentID()] == targetTournament)
				{
					currentFlag = tournamentFlag;
					if (this.FlagChanged != null)
					{
						this.FlagChanged();
					}
				}
			}
			// Snaps the world so the chosen flag sits at the holder's origin at once, instead of
			// easing there through Update.
			worldHolder.localPosition = -currentFlag.transform.localPosition;
			currentFlag.SetSelected(true);
		}
		// Draws the path to the right neighbour, waits a second and then moves the selection
		// there; Update then eases the camera onto it.
		if (panToNextTournament && currentFlag.RightTarget != null)
		{
			currentFlag.ExtendPath();
			yield return new WaitForSeconds(1f);
			currentFlag.SetSelected(false);
			currentFlag = currentFlag.RightTarget;
			if (this.FlagChanged != null)
			{
				this.FlagChanged();
			}
			currentFlag.SetSelected(true);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!eventData.IsPointerMoving())
		{
			return;
		}
		// The first drag event after EndDrag only records the position, so the map does not jump
		// by the distance from an old pointer point.
		if (dragging)
		{
			// Movement is scaled by screen width, so a drag across the full width moves the world
			// 20 units. Screen y maps to local z, and only z is clamped.
			Vector2 delta = (eventData.position - lastPosition) / Screen.width * 20f;
			worldHolder.Translate(delta.x, 0f, delta.y);
			if (worldHolder.transform.localPosition.z < minMapY)
			{
				worldHolder.transform.localPosition = new Vector3(worldHolder.transform.localPosition.x, worldHolder.transform.localPosition.y, minMapY);
			}
			else if (worldHolder.transform.localPosition.z > maxMapY)
			{
				worldHolder.transform.localPosition = new Vector3(worldHolder.transform.localPosition.x, worldHolder.transform.localPosition.y, maxMapY);
			}
			UpdateNearestFlag();
		}
		dragging = true;
		lastPosition = eventData.position;
	}

	internal bool CanLeft()
	{
		return currentFlag.LeftTarget != null;
	}

	internal bool CanRight()
	{
		return currentFlag.RightTarget != null;
	}

	private void UpdateNearestFlag()
	{
		// Keeps the current flag unless another one is strictly closer to the camera focus point,
		// so a tie does not change the selection.
		TournamentFlag nearest = currentFlag;
		float offset = GetFlagOffset(cameraHolder, currentFlag.transform);
		foreach (TournamentFlag tournamentFlag in tournamentFlags)
		{
			float flagOffset = GetFlagOffset(cameraHolder, tournamentFlag.transform);
			if (flagOffset < offset)
			{
				offset = flagOffset;
				nearest = tournamentFlag;
			}
		}
		if (nearest != currentFlag)
		{
			currentFlag.SetSelected(false);
			currentFlag = nearest;
			currentFlag.SetSelected(true);
			if (this.FlagChanged != null)
			{
				this.FlagChanged();
			}
		}
	}

	/// <summary>
	/// The map image shows the map camera's view, so the tap's place on it is a viewport point; the
	/// touch point that the ray through it meets (layer 11) answers the tap.
	/// </summary>
	internal void HandleClick(Vector2 touchPosition)
	{
		RaycastHit hit;
		if (Physics.Raycast(cameraHolder.GetComponentInChildren<Camera>().ViewportPointToRay(touchPosition), out hit, Mathf.Infinity, 1 << 11))
		{
			// The hit collider's object must carry a MapTouchPoint; that component puts its own
			// object on layer 11 in its Awake.
			hit.collider.GetComponent<MapTouchPoint>().mtpr.HandleClick();
		}
	}

	private float GetFlagOffset(Transform origin, Transform target)
	{
		Vector3 targetPosition = target.position;
		Vector3 focusPosition = cameraFocusPoint.position;
		return (focusPosition - targetPosition).magnitude;
	}

	public void EndDrag(PointerEventData eventData)
	{
		dragging = false;
	}

	private void Update()
	{
		if (!dragging)
		{
			// Each frame the world moves by the gap times the frame time, an exponential approach:
			// a 10-unit x gap at 0.02 s per frame closes 0.2 units on that frame. Only x and z
			// change.
			Vector3 gap = CurrentFlag.transform.position - cameraHolder.position;
			float x = worldHolder.position.x - gap.x * Time.deltaTime;
			float z = worldHolder.position.z - gap.z * Time.deltaTime;
			worldHolder.position = new Vector3(x, worldHolder.transform.position.y, z);
		}
	}
}
