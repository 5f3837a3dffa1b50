/*
 * Has only empty Start and Update bodies, so it does nothing.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	}
}
