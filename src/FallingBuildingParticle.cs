/*
 * Holds two particle systems. SetBuilding and MyUpdate have empty bodies, and IsFinished reports
 * whether aliveTime is below zero.
 */
using UnityEngine;

public class FallingBuildingParticle : MonoBehaviour
{
	public ParticleSystem particle1;
	public ParticleSystem particle2;
	private float aliveTime;

	public void SetBuilding (float fallDuration)
	{
	}

	public void MyUpdate ()
	{
	}

	public bool IsFinished ()
	{
		return aliveTime < 0;
	}
}
