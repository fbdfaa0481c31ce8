// Stand-in for Amazon GameCircle's leaderboards client: requests are logged; a test raises the
// submission events (stand-in only) as the service would.
using System;
using UnityEngine;

public static class AGSLeaderboardsClient
{
	public static event Action<string, string> SubmitScoreFailedEvent;
	public static event Action<string> SubmitScoreSucceededEvent;

	public static void SubmitScore(string leaderboardId, long score)
	{
		Debug.Log("[GameCircle] SubmitScore " + leaderboardId + " " + score);
	}

	public static void ShowLeaderboardsOverlay()
	{
		Debug.Log("[GameCircle] ShowLeaderboardsOverlay");
	}

	/// <summary>Stand-in only: the service accepted a score.</summary>
	public static void RaiseSubmitScoreSucceeded(string leaderboardId)
	{
		if (SubmitScoreSucceededEvent != null) SubmitScoreSucceededEvent(leaderboardId);
	}

	/// <summary>Stand-in only: the service refused a score.</summary>
	public static void RaiseSubmitScoreFailed(string leaderboardId, string error)
	{
		if (SubmitScoreFailedEvent != null) SubmitScoreFailedEvent(leaderboardId, error);
	}

	internal static void Reset()
	{
		SubmitScoreFailedEvent = null;
		SubmitScoreSucceededEvent = null;
	}
}
