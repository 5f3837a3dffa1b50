// Stand-in for the engine's ad service (UnityEngine.Advertisements). No ad is ever fetched: a placement is ready
// only after a test's own call Advertisement.StandInMakeReady(placementId); showing it then "plays" the ad at once,
// reports ShowResult.Finished and makes the placement not ready again.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static readonly HashSet<string> ready = new HashSet<string>();

		/// <summary>For tests: the next IsReady(placementId) is true until the ad is shown once.</summary>
		public static void StandInMakeReady(string placementId) { ready.Add(placementId); }

		internal static void StandInReset() { ready.Clear(); }

		public static bool IsReady(string placementId) { return ready.Contains(placementId); }

		/// <summary>Not ready: the engine logs an error and reports Failed.</summary>
		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = ready.Remove(placementId) ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Advertisement: show '" + placementId + "': " + result);
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
		}
	}
}
