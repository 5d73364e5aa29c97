// Stands in for the Prime31 Facebook Android plugin's dialogs: records what the signed-in account posts.
using System.Collections.Generic;

public static class FacebookAndroid
{
	/// <summary>Each dialog shown while signed in: its parameters plus "dialog" = the dialog type.</summary>
	public static List<Dictionary<string, string>> posts = new List<Dictionary<string, string>>();

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		if (!DALVEROFacebookBinding.isSessionValid())
			return;
		Dictionary<string, string> post = new Dictionary<string, string>(parameters);
		post["dialog"] = dialogType;
		posts.Add(post);
		System.Console.WriteLine("Facebook " + dialogType + ": " + Newtonsoft.Json.JsonConvert.SerializeObject(parameters));
	}
}
