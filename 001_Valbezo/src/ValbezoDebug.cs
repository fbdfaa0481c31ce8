using UnityEngine;

// The SDK's logging: every message goes through Unity's Debug.
public static class ValbezoDebug
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
