using UnityEngine;


public class TimberBuilding : MonoBehaviour
{
	public BuildingColor Color;//building colors determines which sprite is set, from the buildingholder script

	private float maxFlyAwayTime = 2;//used to dissapear the building when the vehicle hits it 
	private bool knockAway;
	private Vector3 flyAwayDirection;
	private float speedMod = 0.1f;//used to control the speed at witch the building flies
	private float spinSpeed;
	private float flyAwayTime;
	public TimberBuildingType Type;
	private Vector3 startRot;
	private bool enabledOnce;
	[SerializeField]
	private GameObject candy;//figurines for the end of the game 

	// Use this for initialization
	void Start()
	{
		// Captured for Reset. enabledOnce keeps Reset from applying an uncaptured rotation if it
		// runs before Start.
		startRot = transform.localRotation.eulerAngles;
		enabledOnce = true;
	}

	//call reset to reset the rotation of the buildings ( when graphics are changed) and setting it to active
	//note: careful not to setactive the whole building because it's attached to an instance object and that will mess things up
	public void Reset()
	{
		if (candy != null)
			candy.SetActive(true);

		// Stops any flight in progress; the object's active state is not changed here.
		knockAway = false;
        if (enabledOnce)
        {
			transform.localRotation = Quaternion.Euler(startRot);
        }
	}

	public void EatCandy()
	{
		if (candy != null)
			candy.SetActive(false);
	}

	public void KnockAway(float direction)
	{
		flyAwayTime = 0;
		knockAway = true;
		// The sign of direction picks the side; X magnitude is 3 to 5, Y is -1 to 3, with slight Z
		// drift.
		flyAwayDirection = new Vector3(Random.Range(3f, 5f) * direction, Random.Range(-1f, 3f), Random.Range(-0.3f, 0.3f));
		// Int overload with an exclusive max: 1 to 9 degrees per frame.
		spinSpeed = Random.Range(1, 10);
	}

	// Update is called once per frame
	void Update()
	{
		if (knockAway)
		{
			flyAwayTime += Time.deltaTime;
			// After maxFlyAwayTime seconds (2) the building hides itself.
			if (flyAwayTime >= maxFlyAwayTime)
			{
				flyAwayTime = 0;
				knockAway = false;
				gameObject.SetActive(false);
			}
			else
			{
				// Step is per frame, not per second: an X of 4 moves 0.4 units each frame.
				transform.position += flyAwayDirection * speedMod;
				transform.localRotation = Quaternion.Euler(new Vector3(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z + spinSpeed));
			}

		}
	}
	/// <summary>
	/// Stored as integers when serialized, so reordering remaps colors already set.
	/// </summary>
	public enum BuildingColor
	{
		Blue,
		Grey,
		Brown
	};
	public enum TimberBuildingType
	{
		LeftObstacle,
		RightObstacle,
		CandyRight,
		CandyLeft,
		NoObstacle
	}
}
