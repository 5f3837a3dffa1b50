/*
 * Moves a battle camera between preset local positions, turns it toward a target in every
 * LateUpdate, and plays shake and rampage-background effects. MoveCameraToPosition picks a preset
 * for a CameraPosition, fires CameraMoved, and either jumps there or lerps over about a third of a
 * second. For PLAYER_MONSTER_FRONT it then starts MoveCamera toward a given point. cameraTurnSpeed
 * is shared: -1 while MoveCamera runs, which makes LateUpdate lock straight onto the target;
 * otherwise the rotation eases toward it. Shakes offset cameraTransform, a separate transform,
 * rather than this one.
 */
using UnityEngine;
using System.Collections;

public class GameCameraController : MonoBehaviour
{
	public System.Action<CameraPosition> CameraMoved;

	[System.Serializable]
	public class WorldCameraPosition
	{
		public Vector3 Position;

		public string ToString ()
		{
			return Position.ToString ();
		}
	}
	
	public enum CameraPosition
	{
		STANDARD, STAGE_RIGHT, PLAYER_MONSTER_FRONT, ENEMY_MONSTER_FRONT, PLAYER_MONSTER_CAMERA, ENEMY_MONSTER_CAMERA, TRAINING
	}

	public enum CameraEffect
	{
		NONE, SHAKE, SHAKE_BIG
	}

	[SerializeField] Transform cameraTransform;

	[SerializeField] GameObject rampageBack;
	[SerializeField] SpriteRenderer rampageSprite;
	[SerializeField] Sprite red;
	[SerializeField] Sprite blue;
	[SerializeField] Sprite green;
	[SerializeField] Sprite yellow;
	[SerializeField] Sprite purple;

	public GameObject CityHolder;
	private CameraPosition currentCameraPosition;
	public WorldCameraPosition StandardPosition;
	public WorldCameraPosition StageRightPosition;
	public WorldCameraPosition PlayerMonsterFrontPosition;
	public WorldCameraPosition EnemyMonsterFrontPosition;
	public WorldCameraPosition TrainingPosition;
	public WorldCameraPosition Zero;


	public Transform DefaultCameraTarget;
	public Transform DefaultCameraPosition;
	Transform CurrentCameraTarget;
	float cameraTurnSpeed = 2f;
	/// <summary>
	/// Handle to the running MoveCamera, which is stopped whenever a new move begins.
	/// </summary>
	Coroutine moveCamera;

	public IEnumerator MoveCameraToPosition (CameraPosition cameraPosition, Monster playerMonster, Monster enemyMonster, bool instant = false, Transform newCameraTarget = null, Vector3 moveTarget = default(Vector3), float moveTime = 0)
	{
		// A stopped MoveCamera never restores cameraTurnSpeed, so it is reset to 2 here.
		if (moveCamera != null) {
			StopCoroutine (moveCamera);
		}
		cameraTurnSpeed = 2f;
		// Asking for the current position again skips the tween and the event, but
		// PLAYER_MONSTER_FRONT still restarts MoveCamera below.
		if (currentCameraPosition != cameraPosition) {
			WorldCameraPosition dwcp = null;
			if (DefaultCameraPosition != null) {
				dwcp = new WorldCameraPosition ();
				dwcp.Position = DefaultCameraPosition.localPosition;
			}

			if (CameraMoved != null) {
				CameraMoved (cameraPosition);
			}

			WorldCameraPosition wcp = StandardPosition;

			if (newCameraTarget != null) {
				CurrentCameraTarget = newCameraTarget;
			} else {
				CurrentCameraTarget = DefaultCameraTarget;
			}

			switch (cameraPosition) {
			case CameraPosition.STANDARD:
				// STANDARD uses DefaultCameraPosition's local position when it is assigned, and
				// StandardPosition otherwise.
				if (dwcp != null) {
					wcp = dwcp;
				}
				break;
			case CameraPosition.STAGE_RIGHT:
				wcp = StageRightPosition;
				break;
			case CameraPosition.PLAYER_MONSTER_FRONT:
				wcp = PlayerMonsterFrontPosition;
				break;
			case CameraPosition.ENEMY_MONSTER_FRONT:
				wcp = EnemyMonsterFrontPosition;
				break;
			case CameraPosition.PLAYER_MONSTER_CAMERA:
			case CameraPosition.ENEMY_MONSTER_CAMERA:
				wcp = Zero;
				break;
			case CameraPosition.TRAINING:
				wcp = TrainingPosition;
				break;
			default:
				CurrentCameraTarget = DefaultCameraTarget;
				wcp = StandardPosition;
				break;
			}

			if (instant) {
				transform.localPosition = wcp.Position;
				if (newCameraTarget != null) {
					CurrentCameraTarget = newCameraTarget;
				} else {
					CurrentCameraTarget = DefaultCameraTarget;
				}

				transform.LookAt (CurrentCameraTarget);
			} else {
				// time grows by 3 per second, so the lerp takes about 0.33 s. It is clamped to 1
				// so the camera ends exactly on the preset.
				yield return new WaitForEndOfFrame ();
				Vector3 startPosition = transform.localPosition;
				float time = 0;
				while (time < 1f) {
					time += Time.deltaTime * 3f;
					if (time > 1f) {
						time = 1;
					}
					transform.localPosition = Vector3.Lerp (startPosition, wcp.Position, time);
					yield return new WaitForEndOfFrame ();
				}
			}							   
			
			currentCameraPosition = cameraPosition;
		}

		if (cameraPosition == CameraPosition.PLAYER_MONSTER_FRONT) {
			moveCamera = StartCoroutine (MoveCamera (moveTarget, moveTime));
		}

		yield break;
	}

	/// <summary>
	/// Lerps toward target over duration seconds. With the default duration of 0 the step is
	/// infinite, so the clamped lerp reaches the target in one frame.
	/// </summary>
	IEnumerator MoveCamera (Vector3 target, float duration)
	{
		Debug.Log ("duration = " + duration);

		// -1 tells LateUpdate to LookAt the target directly while the camera is moving.
		cameraTurnSpeed = -1;
		Vector3 start = transform.localPosition;
		float time = 0;
		while (time < 1) {
			time += Time.deltaTime / duration;
			transform.localPosition = Vector3.Lerp (start, target, time);
			yield return new WaitForEndOfFrame ();
		}
		Debug.Log ("Finish move camera");
		
		cameraTurnSpeed = 2f;
		yield break;
	}

	/// <summary>
	/// Marks STANDARD and places the camera the same way the STANDARD case does:
	/// DefaultCameraPosition when set, else StandardPosition. Rotation is left alone.
	/// </summary>
	public void ResetCamera ()
	{
		currentCameraPosition = CameraPosition.STANDARD;
		transform.localPosition = StandardPosition.Position;
		if (DefaultCameraPosition != null) {
			WorldCameraPosition dwcp = new WorldCameraPosition ();
			dwcp.Position = DefaultCameraPosition.localPosition;

			transform.localPosition = dwcp.Position;
		}
	}

	public void PlayEffect (CameraEffect cameraEffect)
	{
		// NONE and any other value do nothing.
		switch (cameraEffect) {
		case CameraEffect.SHAKE:
			StartCoroutine (Shake (0.1f, 0.1f));
			break;
		case CameraEffect.SHAKE_BIG:
			StartCoroutine (Shake (0.2f, 0.2f));
			break;
		}
	}

	/// <summary>
	/// Count of running shakes and the resting position captured by the first one.
	/// </summary>
	int shakes;
	Vector3 shakeOrigin;

	IEnumerator Shake (float strength = 0.1f, float duration = 0.1f)
	{
		// The shake offsets cameraTransform, not this transform, and restores it when done. A shake
		// that starts during another keeps the first one's resting position.
		if (shakes++ == 0) {
			shakeOrigin = cameraTransform.localPosition;
		}
		Vector3 originalPos = shakeOrigin;
		float time = duration;
		while (time > 0) {
			time -= Time.deltaTime;
			cameraTransform.localPosition = originalPos + Random.insideUnitSphere * strength;
			yield return new WaitForEndOfFrame ();
		}
		cameraTransform.localPosition = originalPos;
		shakes--;

		yield break;
	}

	public enum RampageBackground
	{
		NONE, MONSTER_TYPE
	}

	/// <summary>
	/// With MONSTER_TYPE, shows the backdrop with the sprite for the monster's type and hides the
	/// city and the sea. A type not listed keeps the previous sprite. Both modes then wait half a
	/// second.
	/// </summary>
	internal IEnumerator StartRampageEffect (RampageBackground rampageBackground, Monster.MonsterType type)
	{
		if (rampageBackground == RampageBackground.MONSTER_TYPE) {
			rampageBack.SetActive (true);
			switch (type) {
			case Monster.MonsterType.RED:
				rampageSprite.sprite = red;
				break;
			case Monster.MonsterType.BLUE:
				rampageSprite.sprite = blue;
				break;
			case Monster.MonsterType.GREEN:
				rampageSprite.sprite = green;
				break;
			case Monster.MonsterType.YELLOW:
				rampageSprite.sprite = yellow;
				break;
			case Monster.MonsterType.PURPLE:
				rampageSprite.sprite = purple;
				break;
			}
			CityHolder.SetActive (false);
			if (Sea != null) {
				Sea.SetActive (false);				
			}
		}
		yield return new WaitForSeconds (0.5f);

		yield break;
	}

	/// <summary>
	/// Set from elsewhere in the assembly; while it is null, the sea toggling is skipped.
	/// </summary>
	public GameObject Sea { get; internal set; }

	/// <summary>
	/// Runs only when DefaultCameraTarget is assigned, then aims at CurrentCameraTarget. At a speed
	/// of 2 and 60 fps, each frame closes about 3% of the remaining turn.
	/// </summary>
	void LateUpdate ()
	{
		if (DefaultCameraTarget != null) {
			if (cameraTurnSpeed == -1) {
				transform.LookAt (CurrentCameraTarget);
			} else {
				Vector3 toTarget = CurrentCameraTarget.position - transform.position;
				transform.rotation = Quaternion.Lerp (
					transform.rotation, 
					Quaternion.LookRotation (toTarget), 
					Time.deltaTime * cameraTurnSpeed);
			}
		}
	}

	/// <summary>
	/// Hides the rampage backdrop before the first frame.
	/// </summary>
	void Awake ()
	{
		rampageBack.SetActive (false);
	}

	void Start ()
	{
		CurrentCameraTarget = DefaultCameraTarget;
	}

	/// <summary>
	/// Waits half a second, then hides the backdrop and shows the city and the sea again.
	/// </summary>
	internal IEnumerator EndRampageEffect ()
	{
		yield return new WaitForSeconds (0.5f);
		rampageBack.SetActive (false);
		CityHolder.SetActive (true);
		if (Sea != null) {
			Sea.SetActive (true);				
		}

		yield break;
	}
}
