/*
 * Loads the player's Facebook friends during login into two static collections: a dictionary keyed
 * by id and a list sorted by name. LoginCoroutine starts the request, and RecordFacebookFriends
 * parses the reply. It reports any error to LoginMasterObject and otherwise marks the step
 * initialized. DownloadProfilePictures can run afterwards as a coroutine to fill in icons one
 * friend at a time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// This step needs the LoginFacebook component on the same object.
/// </summary>
[RequireComponent(typeof(LoginFacebook))]
public class LoginFacebookFriends : LoginObject
{
	public static Dictionary<string, FacebookEntry> facebookEntries;
	
	public static List<FacebookEntry> facebookEntriesSorted;


	public static LoginFacebookFriends instance{
		get{
			return Singleton<LoginFacebookFriends>.instance;
		}
	}
	
	public override int GetPriority(){
		return 30;
	}


	protected override IEnumerator LoginCoroutine(){
		Facebook.instance.getFriends(RecordFacebookFriends);
		LoginMasterObject.instance.DoStatusDialog(Util.GetLocalizedString("6010"));
		
		yield return 0;
	}

	public void RecordFacebookFriends(string error, object resultObject){
		if(error != null){
			GeneratedPlugin.DebugLogError(error);
			LoginMasterObject.instance.Error();
			return;
		}

		Hashtable result = (Hashtable)resultObject;
		// Both collections are replaced on each reply that passes the error check, so earlier
		// results are discarded.
		facebookEntries = new Dictionary<string, FacebookEntry>();
		facebookEntriesSorted = new List<FacebookEntry>();

		if(result == null){
			GeneratedPlugin.DebugLogError("no hashtable results!");

			LoginMasterObject.instance.Error();
			return;
		}
		
		if(result.ContainsKey("error")){
		
			GeneratedPlugin.DebugLogError("Got Error!");
		
			LoginMasterObject.instance.Error();
			return;
		}
		
		if(result.ContainsKey("data")){

			ArrayList dataArray = (ArrayList)result["data"];
			if(dataArray == null){
				GeneratedPlugin.DebugLogError("Was expecting Array list for data - got " + result["data"].GetType());
				LoginMasterObject.instance.Error();
				return;
			}

			foreach(var dataItem in dataArray){
				if(dataItem.GetType() != typeof(Hashtable)){
					GeneratedPlugin.DebugLogError("expecting hashtable entries as part of data array");
					continue;
				}
				Hashtable data = (Hashtable)dataItem;
				bool hasName = false;
				bool hasId = false;
				
				FacebookEntry entry = new FacebookEntry();
				
				// Only name and id are kept, and an entry missing either one is skipped with a
				// warning.
				foreach(DictionaryEntry de in data){
					if((string)de.Key == "name"){
						entry.name = (string)de.Value;
						hasName = true;
					}
					else if((string)de.Key == "id"){
						entry.id = (string)de.Value;
						hasId = true;
					}
					else{
						GeneratedPlugin.DebugLogWarning("unknown hastable entry " + de.Key);
					}
				}
				
				if(!hasName){
					GeneratedPlugin.DebugLogWarning("Didn't find a name for facebook entry");
					continue;
				}
				if(!hasId){
					GeneratedPlugin.DebugLogWarning("Didn't find an id for facebook entry");
					continue;
				}
				
				// A repeated id overwrites the dictionary entry, but both copies stay in the
				// sorted list.
				facebookEntries[entry.id] = entry;
				facebookEntriesSorted.Add(entry);
				
				// right now we're ignoring the picture entries. The URLS are fairly predictible, so we will fetch them all one at a time in DownloadProfilePictures
			}
			facebookEntriesSorted.Sort(SortByFacebookName);
			
		}
		else{
			LoginMasterObject.instance.Error();
			GeneratedPlugin.DebugLogError("expection data on result!");
			return;
		}
		
		loginInitialized = true;
	}
	
	static int SortByFacebookName(FacebookEntry a, FacebookEntry b){
		// string.Compare is culture-sensitive, so the sort order follows the current culture.
		return string.Compare(a.name, b.name);
	}

	public IEnumerator DownloadProfilePictures()
	{
		// Downloads run in sorted order, one at a time, and skip friends that already have an
		// icon. Each texture assignment updates the bound UI through the icon setter.
		for(int i = 0; i < facebookEntriesSorted.Count; i++){
			if(facebookEntriesSorted[i].icon == null){
				string url = Facebook.instance.graphURL + facebookEntriesSorted[i].id + "/picture?type=square";
				using(WWW www = new WWW(url)){
					yield return www; // wait for download to complete
					if(www.error != null){
						GeneratedPlugin.DebugLogError("www error: " + www.error);
					}
					Texture2D tex = www.texture;
					
					facebookEntriesSorted[i].icon = tex; // all the UI stuff gets updated inside the property setter

				} // should include a call for www.Dispose() at the end of the using block.					
			}
		}
	}
}
