/*
 * Logs the player into a Parse user account as one step of the login chain run by
 * LoginMasterObject, and it needs LoginFacebookMe to have filled in the player's Facebook entry
 * first. The coroutine finds the Parse object ID in one of three ways: from encrypted prefs, from
 * a username query, or by creating the user. It then stores that ID and logs in to get a session
 * token. Last, it sets the default ACL: public read, plus read and write for this user. Network
 * failures go to LoginMasterObject.Error, which retries the step or offers guest mode.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class LoginFacebookToParse : LoginObject
{
	private const string PARSE_ID_STRING = "LoginFacebookToParse_PARSEID";
	public static ParseUser user;
	
	public static LoginFacebookToParse instance
	{
		get { return Singleton<LoginFacebookToParse>.instance; }
	}
	
	public override int GetPriority()
	{
		// Steps run in ascending priority, so this runs after the priority-5 steps and before the
		// save data (70) and friends (80) steps.
		return 60;
	}
	
	public override bool worksInEditor()
	{
		return true;
	}
	
	protected override IEnumerator LoginCoroutine()
	{	
		LoginMasterObject.instance.DoStatusDialog( Util.GetLocalizedString( StaticTextAsset.Connecting ) );
		
		// Setting failed makes LoginMasterObject stop the whole chain and start the game in guest
		// mode.
		if( LoginFacebookMe.myFacebookEntry == null || string.IsNullOrEmpty( LoginFacebookMe.myFacebookEntry.id ) )
		{
			GeneratedPlugin.DebugLogError("Facebook is messed up, that shouldn't happen");
			failed = true;
			yield break;
		}
		
		user = new ParseUser();
		user.username = ParseUser.ParseFacebookUserName;
		user.password = ParseUser.ParseFacebookPassword;
		// An ID cached on an earlier run skips both the query and the creation below.
		user.objectId = EncryptedPlayerPrefs.GetString( PARSE_ID_STRING );
		
		if( string.IsNullOrEmpty( user.objectId ) )
		{
			ParseQuery query = new ParseQuery();		
			query.AddConstraint("username", ParseQueryComparison.Equal, ParseUser.ParseFacebookUserName); 
			// Only the first match is read, so one result is enough.
			query.limit = 1;
			query.count = true;
			QueryResponse parseResponse = ParseInterface.instance.Query( "ParseUser", query, ParseOperationType.User );
			while(!parseResponse.ready)
			{
				yield return 0;
			}
				
			if( parseResponse.success )
			{
				GeneratedPlugin.DebugLog("Query Success!");
				// Zero results leaves objectId empty, which sends control into the create branch
				// below.
				if( parseResponse.results.Count != 0 )
				{
					List<ParseUser> data = ParseInterface.ConvertArrayListToObjectList<ParseUser>( parseResponse.results );
					
					user.objectId = data[0].objectId;
					
					if( user.username != data[0].username )
					{
						GeneratedPlugin.DebugLogError("username doesn't match up!");
					}
				}
			}
			else
			{
				GeneratedPlugin.DebugLogWarning("failed to query records " + parseResponse.errorMessage);
				LoginMasterObject.instance.Error();
				yield break;
			}
		}
		
		// Reached with an empty ID only when nothing was cached and the query found no matching
		// user.
		if( string.IsNullOrEmpty( user.objectId ) )
		{
			CreateResponse response = ParseInterface.instance.Create( user, ParseOperationType.User );
			
			while (response.ready==false)
			{
				yield return 0;
			}

			if (response.success)
			{
				user.objectId = response.id;
			}
			else
			{
				user = null;
				GeneratedPlugin.DebugLogWarning("failed to create user " + response.errorMessage);
				LoginMasterObject.instance.Error();
				yield break;
			}
		}
		
		if( string.IsNullOrEmpty( user.objectId ) )
		{
			GeneratedPlugin.DebugLogError("Have not set parse ID?");
			yield break;
		}
		
		// Persisting the ID lets the next launch go straight to the login request.
		EncryptedPlayerPrefs.SetString( PARSE_ID_STRING, user.objectId );
		
		RetreiveResponse retreiveresponse = ParseInterface.instance.Retrieve( "", user.objectId, ParseOperationType.Login, user );
			
		while (retreiveresponse.ready==false)
		{
			yield return 0;
		}
		
		if (retreiveresponse.success)
		{
			// The session token is kept on ParseInterface for the Parse requests that follow.
			ParseInterface.parseAccessToken = (string) retreiveresponse.obj["sessionToken"];
		}
		else
		{
			GeneratedPlugin.DebugLogWarning("failed to login " + retreiveresponse.errorMessage);
			LoginMasterObject.instance.Error();
			yield break;
		}
		
		//NOTE: these calls must happen after we login to the ParseUser class, so Parse knows about our permissions
		Hashtable allUsers = new Hashtable();
		allUsers["read"] = true;
		// The "*" key is the public entry, so every user can read objects saved with this ACL.
		ParseInterface.ACL["*"] = allUsers;
		
		Hashtable myUser = new Hashtable();
		myUser["read"] = true;
		myUser["write"] = true;
		ParseInterface.ACL[user.objectId] = myUser;
		
		loginInitialized = true;
	}
}
