// Stands in for the Prime31 Twitter Android plugin: with no account set, login fails; the start's account (or a test's SetAccount call) sets one.
using System.Collections.Generic;

public static class TwitterAndroid
{
	static string account;
	static bool loggedIn;

	/// <summary>Each status posted while signed in.</summary>
	public static List<string> posts = new List<string>();

	/// <summary>The device's account that the next login dialog signs in (null: none).</summary>
	public static void SetAccount(string username)
	{
		account = username;
		loggedIn = false;
	}

	public static void init(string consumerKey, string consumerSecret)
	{
		NextFrame.Call(TwitterAndroidManager.OnInitialized);
	}

	public static bool isLoggedIn()
	{
		return loggedIn;
	}

	public static void showLoginDialog()
	{
		NextFrame.Call(() =>
		{
			loggedIn = account != null;
			TwitterAndroidManager.OnLogin(account);
		});
	}

	public static void postUpdate(string status)
	{
		System.Console.WriteLine("Twitter status update: " + status);
		NextFrame.Call(() =>
		{
			if (loggedIn)
				posts.Add(status);
			TwitterAndroidManager.OnRequest(loggedIn ? status : null);
		});
	}
}
