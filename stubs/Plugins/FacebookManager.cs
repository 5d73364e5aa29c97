// Stands in for the Prime31 Facebook plugin's event manager.
using System;

public static class FacebookManager
{
	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;

	internal static void OnLogin(bool succeeded)
	{
		if (succeeded && loginSucceededEvent != null)
			loginSucceededEvent();
		else if (!succeeded && loginFailedEvent != null)
			loginFailedEvent("no Facebook account");
	}
}
