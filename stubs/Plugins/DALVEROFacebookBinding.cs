// Stands in for the native Facebook binding: with no account set, login fails; a test's TestSetAccount call sets one.
using System.Collections.Generic;

public static class DALVEROFacebookBinding
{
	internal static string userId;
	internal static string userName;
	internal static Dictionary<string, string> friends;
	static bool session;

	/// <summary>For tests only: the account the next login signs in (null: none); friends maps id to name.</summary>
	public static void TestSetAccount(string id, string name, Dictionary<string, string> friendsById)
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
