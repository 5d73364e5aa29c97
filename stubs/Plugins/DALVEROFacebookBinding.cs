// Stands in for the native Facebook binding: with no account set, login fails; the start's account (or a test's SetAccount call) sets one.
using System.Collections.Generic;

public static class DALVEROFacebookBinding
{
	internal static string userId;
	internal static string userName;
	internal static Dictionary<string, string> friends;
	static bool session;

	/// <summary>The device's account that the next login signs in (null: none); friends maps id to name.</summary>
	public static void SetAccount(string id, string name, Dictionary<string, string> friendsById)
	{
		userId = id;
		userName = name;
		friends = friendsById ?? new Dictionary<string, string>();
		session = false;
	}

	public static void init(string appId)
	{
	}

	public static bool isSessionValid()
	{
		return session;
	}

	public static void login()
	{
		NextFrame.Call(() =>
		{
			session = userId != null;
			FacebookManager.OnLogin(session);
		});
	}
}
