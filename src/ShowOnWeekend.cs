/*
 * Shows the assigned object only on Saturday and Sunday by the device's local clock, and hides it
 * on other days. The check runs at start and again whenever the app gains or loses focus.
 */
using UnityEngine;
public class ShowOnWeekend : MonoBehaviour
{
	[SerializeField]
	private GameObject ObjectToShow;
	// Use this for initialization
	void Start()
	{
		
			CheckIfShow();
		
	}
	void OnApplicationFocus(bool focus)
	{
		
			CheckIfShow();
		
	}
	void CheckIfShow()
	{
		
			System.DateTime today = System.DateTime.Now;

			if (today.DayOfWeek == System.DayOfWeek.Saturday || today.DayOfWeek == System.DayOfWeek.Sunday)
			{
				ObjectToShow.SetActive(true);
			}
			else
			{
				ObjectToShow.SetActive(false);
			}
		
	}
}
