// Stand-in for Amazon GameCircle's achievements client: requests are logged; a test raises the
// failure event (stand-in only) as the service would.
using System;
using UnityEngine;

public static class AGSAchievementsClient
{
	public static event Action<string, string> UpdateAchievementFailedEvent;

	public static void UpdateAchievementProgress(string achievementId, float progress)
	{
		Debug.Log("[GameCircle] UpdateAchievementProgress " + achievementId + " " + progress);
	}

	public static void ShowAchievementsOverlay()
	{
		Debug.Log("[GameCircle] ShowAchievementsOverlay");
	}

	/// <summary>Stand-in only: the service failed to update an achievement.</summary>
	public static void RaiseUpdateAchievementFailed(string achievementId, string error)
	{
		if (UpdateAchievementFailedEvent != null) UpdateAchievementFailedEvent(achievementId, error);
	}

	internal static void Reset() { UpdateAchievementFailedEvent = null; }
}
