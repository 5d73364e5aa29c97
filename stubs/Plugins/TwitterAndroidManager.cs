// Stands in for the Prime31 Twitter Android plugin's event manager.
using System;

public static class TwitterAndroidManager
{
	public static event Action twitterInitializedEvent;
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<string> loginDidFailEvent;
	public static event Action<object> requestSucceededEvent;
	public static event Action<string> requestFailedEvent;

	internal static void OnInitialized()
	{
		if (twitterInitializedEvent != null)
			twitterInitializedEvent();
	}

	internal static void OnLogin(string username)
	{
		if (username != null && loginDidSucceedEvent != null)
			loginDidSucceedEvent(username);
		else if (username == null && loginDidFailEvent != null)
			loginDidFailEvent("no Twitter account");
	}

	internal static void OnRequest(object response)
	{
		if (response != null && requestSucceededEvent != null)
			requestSucceededEvent(response);
		else if (response == null && requestFailedEvent != null)
			requestFailedEvent("not signed in");
	}
}
