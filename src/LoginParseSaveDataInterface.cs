/*
 * Loads and saves the player's save game as one ParseSaveInterfaceData object on Parse, with an
 * MD5 validation key over selected fields. QueryCoroutine looks up that object's ID by username
 * when it isn't known yet. LoginCoroutine waits for any save in progress, retrieves the object,
 * checks the key, and hands the data to SaveDataInterfaceParse and SaveDataInterface.Load.
 * SaveToParse builds the payload, stamps the key and runs SaveRoutine, which makes up to three
 * attempts. A request made while a save is running queues exactly one follow-up save. Guests never
 * upload.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class LoginParseSaveDataInterface : LoginObject
{
	/// <summary>
	/// Cached object ID; empty means QueryCoroutine looks it up again. It is cleared when
	/// validation fails.
	/// </summary>
	string parseId = string.Empty;
	public Hashtable data;
	
	int tries = 0;
	/// <summary>
	/// saving keeps a second SaveRoutine from starting; saveAgain collapses any number of requests
	/// made meanwhile into one more save.
	/// </summary>
	bool saving = false;
	bool saveAgain = false;
	/// <summary>
	/// Set by QueryCoroutine so callers can check it after yielding on that coroutine.
	/// </summary>
	bool failedQuery = false;
	
	/// <summary>
	/// The order matters, because CreateValidationKey joins the values in this order.
	/// </summary>
	public static List<string> Validation_Keys = new List<string>()
	{
		"username",
		"SimpleInventoryManager_baseCurrency",
		"SimpleInventoryManager_premiumCurrency",
		"SimpleInventoryManager_inventory",
		"GameData_me_IngamePlayer_xp",
		"GameData_me_IngamePlayer_highScore",
		"GameData_me_IngamePlayer_level",
	};
	
    public static LoginParseSaveDataInterface instance
    {
        get { return Singleton<LoginParseSaveDataInterface>.instance; }
    }

    public override int GetPriority()
    {
        return 70;
    }
	
    public override bool worksInEditor()
    {
        return true;
    }
	
	IEnumerator QueryCoroutine()
	{
		failedQuery = false;
	
		if(string.IsNullOrEmpty(parseId))
		{
			ParseQuery query = new ParseQuery();		
			query.AddConstraint("username", ParseQueryComparison.Equal, ParseUser.ParseFacebookUserName); 
			query.limit = 1;
			query.count = true;
			QueryResponse parseResponse = ParseInterface.instance.Query( "ParseSaveInterfaceData", query );
			while(!parseResponse.ready)
			{
				yield return 0;
			}
				
			if( parseResponse.success )
			{
				GeneratedPlugin.DebugLog("Query Success!");
				// With no results parseId stays empty: login then skips the retrieval, and the
				// save goes ahead with an empty ID.
				if( parseResponse.results.Count != 0 )
				{
					parseId =  (string) ( (Hashtable) (parseResponse.results[0]) )["objectId"];
				}
				else
				{
					GeneratedPlugin.DebugLogWarning("queries zero results?");	
				}
			}
			else
			{
				GeneratedPlugin.DebugLogWarning("failed to query save game data " + parseResponse.errorMessage);
				LoginMasterObject.instance.Error();
				failedQuery = true;
				yield break;
			}
		}
	}

    protected override IEnumerator LoginCoroutine()
    {
        LoginMasterObject.instance.DoStatusDialog(Util.GetLocalizedString(StaticTextAsset.Connecting));
        
		// Waiting keeps a retrieval from running while an upload is still in flight.
		while(saving)
		{
			yield return 0;	
		}
		
		yield return StartCoroutine(QueryCoroutine());
		
		// QueryCoroutine has already called Error, so this step just stops.
		if(failedQuery)
		{
            failedQuery = false;
			yield break;
		}
		
		// An empty ID means no network save exists, and the step succeeds with the local data.
		if(!string.IsNullOrEmpty(parseId))
		{
			RetreiveResponse retreiveresponse = ParseInterface.instance.Retrieve( "ParseSaveInterfaceData", parseId );
			
			while (retreiveresponse.ready == false)
			{
				yield return 0;
			}
			
			if(retreiveresponse.success)
			{
				Hashtable responsedata = retreiveresponse.obj;
				
				if(null == responsedata)
				{
					GeneratedPlugin.DebugLogError("failed to deserialize data!");
					LoginMasterObject.instance.Error();
					yield break;
				}
						
				string validationKey = CreateValidationKey(responsedata);
				
				// On a mismatch the ID is cleared and the step only completes when the player
				// dismisses the dialog, through SaveDataCorruptedAcknowledged.
				if(validationKey != (string) responsedata["validation"])
				{
					GeneratedPlugin.DebugLog("not equals\n"+validationKey+"\n"+(string)responsedata["validation"]);
					GeneratedPlugin.DebugLogError("Validation key didn't match! = tampered data?");
					parseId = string.Empty;
												
					DialogManager.instance.DoOneButtonDialog("You will lose your network save data", "Network Save Data Corrupted", SaveDataCorruptedAcknowledged);
					yield break;
				}
				
                SaveDataInterfaceParse.instance.loadedData = responsedata;
				// The TryParse result records whether the server timestamp could be read into
				// loadtimeTime.
				SaveDataInterfaceParse.instance.parsedNetworkTimestamp = System.DateTime.TryParse( retreiveresponse.timeStamp, out SaveDataInterfaceParse.instance.loadtimeTime);
                   
				SaveDataInterface.Load();
			}
			else
			{				
				GeneratedPlugin.DebugLogError("failed to retreive data "+retreiveresponse.errorMessage);
				GeneratedPlugin.DebugLogError("parse ID "+parseId);
								
				LoginMasterObject.instance.Error();
				yield break;
			}
		}
		
        loginInitialized = true;
    }
	
	void SaveDataCorruptedAcknowledged(MUIElement unused)
	{
		loginInitialized = true;
	}
	
	public void SaveToParse()
	{
		if(!saving)
		{
			saving = true;
			// The key is computed over the same values being uploaded, so a later download can be
			// checked against it.
			data = SaveDataInterface.DictionaryToHashtable(SaveGameDefaults.dictionary);
			data["validation"] = CreateValidationKey(data);
			tries = 0;
			// For guests, saving is cleared at once and nothing is sent.
			if(!LoginMasterObject.instance.guest)
			{
				StartCoroutine(instance.SaveRoutine());
			}
			else
			{
				saving = false;
			}
		}
		else
		{
			saveAgain = true;
			GeneratedPlugin.DebugLogWarning("trying to save when already saving");
		}
	}
	
	IEnumerator SaveRoutine()
	{
		tries++;
		
		// The query runs on every attempt but only contacts Parse while parseId is still empty.
		yield return StartCoroutine(QueryCoroutine());
		
		CreateResponse createresponse = null;
		if(!failedQuery)
		{
			createresponse = ParseInterface.instance.CreateOrModify( "ParseSaveInterfaceData", data, parseId );
			
			while (createresponse.ready == false)
			{
				yield return 0;
			}
		}
		
		if(!failedQuery && createresponse != null && createresponse.success)
		{
			// The returned ID is kept, so later saves skip the username query.
			parseId = createresponse.id;
			data = null;
			saving = false;
			if(saveAgain)
			{
				GeneratedPlugin.DebugLog("Save again!");
				saveAgain = false;
				// SaveToParse rebuilds the payload, so the follow-up save carries the values
				// current at that moment.
				SaveToParse();
			}
			else
			{
				GeneratedPlugin.DebugLog("Done Saving");
			}
		}
		else
		{			
			GeneratedPlugin.DebugLogWarning("creation failed " + (createresponse != null ? createresponse.errorMessage : string.Empty));
			
			// tries counts attempts: failures on attempts one and two start another run, and the
			// third failure gives up until the next SaveToParse resets the count.
			if(tries < 3)
			{
				StartCoroutine(SaveRoutine());
			}
			else
			{
				GeneratedPlugin.DebugLogWarning("failed to save 3 times in a row!");
				saving = false;
			}
		}
	}
	
	public override void AddDefaults()
	{
		//load and save "metadata"		
		SaveDataInterface.Add("validation", string.Empty); //validation key, an MD5 of some important keys	
		SaveDataInterface.Add("username", ParseUser.parseUserName);
		SaveDataInterface.Add("visualname", ParseUser.parseVisualName);
		
		SaveDataInterface.Add("objectId", string.Empty);
		SaveDataInterface.Add("updatedAt", System.DateTime.Now.ToString());	
		SaveDataInterface.Add("createdAt", System.DateTime.Now.ToString());	
		SaveDataInterface.Add("uniqueIdentifier", SystemInfo.deviceUniqueIdentifier);
	}
	
	public override void Save()
	{
		//this is here because we don't want the defaults to pick up on "dirty" values when we're loading our data
		SaveDataInterface.Set("username", ParseUser.parseUserName);
		SaveDataInterface.Set("visualname", ParseUser.parseVisualName);
		SaveDataInterface.Set("uniqueIdentifier", SystemInfo.deviceUniqueIdentifier);
	}
	
	/// <summary>
	/// Joins the values of the Validation_Keys entries present in h, in list order, then returns
	/// the MD5 of that text. For example, if only username "FB1" and baseCurrency 10 are present,
	/// "FB110" is hashed. "validation" isn't in the list, so stamping the key doesn't change it.
	/// </summary>
	public static string CreateValidationKey(Hashtable h)
	{
		string key = string.Empty;
		
		for(int i=0;i<Validation_Keys.Count; ++i)
		{
			if(h.ContainsKey(Validation_Keys[i]))
			{
				key += h[Validation_Keys[i]];
			}
			else
			{
				GeneratedPlugin.DebugLogWarning("dictionary doesn't contain key " + Validation_Keys[i]);
			}
		}
		
		return EncryptedPlayerPrefs.Md5(key);
	}
}
