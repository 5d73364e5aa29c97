// Stands in for the Prime31 Twitter Android plugin: with no account set, login fails; a test's TestSetAccount call sets one.
using System.Collections.Generic;

public static class TwitterAndroid
{
	static string account;
	static bool loggedIn;

	/// <summary>Each status posted while signed in.</summary>
	public static List<string> posts = new List<string>();

	/// <summary>For tests only: the account the next login dialog signs in (null: none).</summary>
	public static void TestSetAccount(string username)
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
		NextFrame.Call(() =>
		{
			if (loggedIn)
				posts.Add(status);
			TwitterAndroidManager.OnRequest(loggedIn ? status : null);
		});
	}
}
