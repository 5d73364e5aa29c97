/*
 * Forwards each message unchanged to Unity's log at info, warning or error level.
 */
using UnityEngine;

// The game's logging, over UnityEngine.Debug.
public static class GeneratedPlugin
{
	public static void DebugLog(object message)
	{
		Debug.Log(message);
	}

	public static void DebugLogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void DebugLogError(object message)
	{
		// ManagedEntryRef reports unknown entry names through this.
		Debug.LogError(message);
	}
}
