// Stand-in for the MiliPay payment bridge (a Java pay SDK reached from the game). No payment service exists here:
// a request is written to the log and never paid, so its callback never runs.
using System;
using UnityEngine;

public class MiliPay
{
	public static MiliPay Instance { get; } = new MiliPay();

	/// <summary>Sends a pay request with a message code; callback (any delegate) would run on payment, which never comes.</summary>
	public void u3dToJava_msg(string code, Delegate callback, params object[] args)
	{
		Debug.Log("MiliPay: pay request " + code + " (not paid)");
	}
}
