using UnityEngine;

// Sends screens, events and logged errors to the analytics service.
public static class Analytics
{
	public static void Screen(string name)
	{
		AnalyticsService.Send("screen", name, null);
	}

	public static void Event(string name, string value)
	{
		AnalyticsService.Send("event", name, value);
	}

	// An Application.LogCallback: errors and exceptions go out as "Error" events.
	public static void HandleLog(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
			Event("Error", condition);
	}
}
