// Stands in for the Prime31 Facebook plugin's graph requests: answers "me" and the friends list of the signed-in account.
using System;
using System.Collections;
using System.Collections.Generic;

public class Facebook
{
	public static Facebook instance = new Facebook();
	/// <summary>Where profile pictures are fetched from ("id/picture" is appended): this machine, which serves none.</summary>
	public string graphURL = "http://127.0.0.1/";

	public void graphRequest(string graphPath, Prime31.HTTPVerb verb, Action<string, object> completionHandler)
	{
		NextFrame.Call(() =>
		{
			if (!DALVEROFacebookBinding.isSessionValid())
				completionHandler("not signed in", null);
			else if (graphPath != "me")
				completionHandler("unknown graph path " + graphPath, null);
			else
				completionHandler(null, Entry(DALVEROFacebookBinding.userId, DALVEROFacebookBinding.userName));
		});
	}

	public void getFriends(Action<string, object> completionHandler)
	{
		NextFrame.Call(() =>
		{
			if (!DALVEROFacebookBinding.isSessionValid())
			{
				completionHandler("not signed in", null);
				return;
			}
			ArrayList data = new ArrayList();
			foreach (KeyValuePair<string, string> friend in DALVEROFacebookBinding.friends)
				data.Add(Entry(friend.Key, friend.Value));
			Hashtable result = new Hashtable();
			result["data"] = data;
			completionHandler(null, result);
		});
	}

	static Hashtable Entry(string id, string name)
	{
		Hashtable entry = new Hashtable();
		entry["id"] = id;
		entry["name"] = name;
		return entry;
	}
}
