// Stand-in for Amazon GameCircle's client, a sign-in service that can't be had here: Init reports
// the service not ready, unless a test has made it ready (ServiceReady, stand-in only).
using System;
using UnityEngine;

public static class AGSClient
{
	/// <summary>Stand-in only: whether the service answers ready; set only by tests.</summary>
	public static bool ServiceReady;

	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		Debug.Log("[GameCircle] Init");
		if (ServiceReady)
		{
			if (ServiceReadyEvent != null) ServiceReadyEvent();
		}
		else if (ServiceNotReadyEvent != null)
			ServiceNotReadyEvent("The GameCircle service is not available");
	}

	internal static void Reset()
	{
		ServiceReady = false;
		ServiceReadyEvent = null;
		ServiceNotReadyEvent = null;
		AGSAchievementsClient.Reset();
		AGSLeaderboardsClient.Reset();
	}
}
