/*
 * Fetches the Parse user records of the player's Facebook friends who also play, keyed by Facebook
 * ID, and downloads any missing profile pictures. It builds "FB"-prefixed usernames from
 * LoginFacebookFriends.facebookEntries, or a single fixed entry when running in the editor. It
 * queries ParseUser with an In constraint and fills friendSaveDataDict after stripping the prefix.
 * It then runs DownloadProfilePictures before marking the step done.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


public class LoginFriendParseSaveData : LoginObject
{
	public static Dictionary<string, Hashtable> friendSaveDataDict = null;//everyone's save data, keyed by facebook ID
	
    public static LoginFriendParseSaveData instance
    {
        get { return Singleton<LoginFriendParseSaveData>.instance; }
    }

    public override int GetPriority()
    {
        return 80;
    }

    public override bool worksInEditor()
    {
        return true;
    }

    protected override IEnumerator LoginCoroutine()
    {
        LoginMasterObject.instance.DoStatusDialog(Util.GetLocalizedString(StaticTextAsset.Connecting));
		
		ParseQuery query = new ParseQuery();
		
		ArrayList entries = new ArrayList(); 
		
		// A missing friend list is only logged; outside the editor the query then runs with an
		// empty list.
		if(LoginFacebookFriends.facebookEntries == null)
		{
			GeneratedPlugin.DebugLogError("No Friends");
		}
		
		if(Application.isEditor)
		{
			entries.Add( "FB000000000" );
		}
		else if(LoginFacebookFriends.facebookEntries != null)
		{
			foreach(KeyValuePair<string, FacebookEntry> kvp in LoginFacebookFriends.facebookEntries)
			{
				// Usernames take the form "FB" plus the Facebook id, for example id 123 becomes
				// "FB123".
				entries.Add( "FB" + kvp.Value.id );
			}
		}
		
		//log
		foreach(object thing in entries)
		{
			GeneratedPlugin.DebugLog("entry: " + thing.ToString());
		}
		
		query.AddConstraint("username", ParseQueryComparison.In, entries); 
		QueryResponse queryreponse = ParseInterface.instance.Query( "ParseUser", query, ParseOperationType.User );

		while( queryreponse.ready == false )
		{
			yield return 0;
		}
		
		if(queryreponse.success)
		{
			// The dictionary is rebuilt on every successful query, so friends found by an earlier
			// login don't linger.
			friendSaveDataDict = new Dictionary<string, Hashtable>();
			
			if(queryreponse.results != null)
			{
				GeneratedPlugin.DebugLog("number of friends who play " + queryreponse.results.Count);
				
				List<Hashtable> friendSaveData = new List<Hashtable>();
				foreach(object thing in queryreponse.results)
				{
					Hashtable h = (Hashtable)thing;
					friendSaveData.Add(h);
				}
				
				foreach(Hashtable data in friendSaveData)
				{
					if(data != null)
					{
						// Remove(0,2) undoes the prefix, so "FB123" becomes key "123", which
						// matches the keys DownloadProfilePictures looks up in facebookEntries.
						string facebookId = ((string)data["username"]).Remove(0,2);
						friendSaveDataDict[facebookId] = data;
					}
				}
			}
			else
			{
				GeneratedPlugin.DebugLogWarning("queryreponse.results is null");
			}
			
			// The step isn't marked done until every picture request has finished.
			yield return StartCoroutine(DownloadProfilePictures()); 
			
			loginInitialized = true;
		}
		else
		{
			GeneratedPlugin.DebugLogWarning("query failed "+queryreponse.errorMessage);
			LoginMasterObject.instance.Error();
			yield break;
		}
    }
	
	public IEnumerator DownloadProfilePictures()
	{
		foreach(string fb_id in friendSaveDataDict.Keys)
		{
			GeneratedPlugin.DebugLog("fetching icon entry for id: "+ fb_id);
			
			// Only friends present in the local Facebook list and without an icon are fetched, so
			// icons loaded earlier are reused.
			if( LoginFacebookFriends.facebookEntries.ContainsKey( fb_id ) && LoginFacebookFriends.facebookEntries[fb_id].icon == null)
			{
				string url = Facebook.instance.graphURL+LoginFacebookFriends.facebookEntries[fb_id].id+"/picture?type=square";
				
				// The using block disposes the request once the texture has been taken from it.
				using( WWW www = new WWW(url) )
				{
			        yield return www;
			
			        // An error is only logged; the texture from the response is still assigned
			        // below.
			        if(www.error != null)
			        {
			            GeneratedPlugin.DebugLogError("www error: "+www.error);
			        }
					
					Texture2D tex = www.texture;
					
					LoginFacebookFriends.facebookEntries[fb_id].icon = tex;
					
					GeneratedPlugin.DebugLog("Got icon for: "+fb_id);
			        GeneratedPlugin.DebugLog("tex.height: "+tex.height);
			        GeneratedPlugin.DebugLog("tex.width: "+tex.width);
				}
			}
		}
	}
}
