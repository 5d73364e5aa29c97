/*
 * Lists friends who have save data and a matching Facebook entry, with each row a prefab instance
 * whose name, button and optional icon are filled in by replacements. Enabling the screen rebuilds
 * the list from scratch. Clicking a row while online starts a coroutine that sends a replay
 * challenge with the current score and opens a status dialog. When the upload finishes, the dialog
 * closes and the results screen returns, as it also does from the back button.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class GUIFriendsScreen : GUIScreenBase {
	
	public MUIList theList ;
	
	public Transform listElementPrefab ;
	
	public MUIButton button_back ;
	
	public int numFriendsPerScreen = 10;
	
	private int activeDialogId ;
	
	public List<Transform> listElements = new List<Transform>();
	
	public static GUIFriendsScreen instance
	{
		get { return DisabledSingleton<GUIFriendsScreen>.instance; }
	}
	
	protected void Start()
	{
		//Go back button callback
		button_back.SetClickCallback( OnBtnBackClicked );
	}
	
	public override void OnScreenEnabled( bool on )
	{
		if ( on )
		{
			Analytics.Screen( "Friends List" );
			
			BuildFriendList() ;
		}
	}

	public override void OnBtnBackClicked( MUIElement elem )
	{
		SetEnabled( false ) ;
		GUIResultsScreen.instance.SetEnabled( true ) ;
	}
	
	private void BuildFriendList()
	{
		theList.Clear() ;
		
		// Rows from the previous build are destroyed before the list is refilled, so re-enabling
		// does not stack duplicate rows.
		for(int i=0; i<listElements.Count; ++i)
		{
			Destroy(listElements[i].gameObject) ;
		}
		listElements.Clear() ;	
		
		if (LoginFriendParseSaveData.friendSaveDataDict != null)
		{
			GeneratedPlugin.DebugLog( "Number of entries in LoginFriendParseSaveData.friendSaveDataDict: " + LoginFriendParseSaveData.friendSaveDataDict.Count );
			
			//get the list of friends you can challenge
			foreach ( string key in LoginFriendParseSaveData.friendSaveDataDict.Keys )
			{
				GeneratedPlugin.DebugLog( "looking up entry for id: " + key );
				// Keys that have save data but no Facebook entry get no row.
				if (LoginFacebookFriends.facebookEntries.ContainsKey(key))
				{
					FacebookEntry friend = LoginFacebookFriends.facebookEntries[key];
					
					Transform transObj = (Transform)Instantiate(listElementPrefab);
					listElements.Add(transObj);
					
					Dictionary<string, object> replacements = new Dictionary<string, object>() ;
					replacements["name"] 	= friend.name ;
					replacements["button"] 	= new MUIButton.ButtonReplacementData(OnFriendClicked, key) ;
					Util.DoReplacements( transObj, replacements ) ;
					
					if ( friend.icon != null )
					{
						Util.DoReplacements( transObj, "icon", friend.icon );
					}
					
					theList.AddListElement( transObj.gameObject ) ;
				}
			}
		}
	}
	
	public void OnFriendClicked( MUIElement elem )
	{
		// With no network, only an error dialog appears and no challenge is sent.
		if ( Application.internetReachability == NetworkReachability.NotReachable )
		{
			DialogManager.instance.DoOneButtonDialog( Util.GetLocalizedString((ManagedEntryRef)"GUI_ELEMENT_NAME_96"), Util.GetLocalizedString((ManagedEntryRef)"GUI_ELEMENT_NAME_97"), null ) ;
			return ;
		}
		
		// The challenged id is read as a string from the clicked element's customData.
		string fbUID = (string)elem.customData;
		StartCoroutine( SendChallenge( fbUID ) ) ;
		activeDialogId = DialogManager.instance.DoStatusDialog(Util.GetLocalizedString((ManagedEntryRef)"GUI_ELEMENT_NAME_94")) ;
	}
	
	private IEnumerator SendChallenge( string id )
	{
		// Yielding one frame first lets OnFriendClicked store activeDialogId before this coroutine
		// can reach CloseDialog.
		yield return 0;
		
		CreateResponse response = InboxReplayElement.SendInboxReplayMessage(GameManager.skater, GameManager.activeLevel.scene, (int)GameManager.instance.score, id);
		// Polls once per frame until the upload reports ready; there is no timeout, so the status
		// dialog stays up until it does.
		while ( !response.ready )
		{
			yield return 0;
		}
		
		
		// The challenge score and push notification follow only a successful upload, then
		// the dialog closes and the results screen returns.
		if ( response.success )
		{
			ChallengeManager.instance.SetScore((int)Data.ManagedEnum.Settings_Challenge_ChallengeFriend, 1);
			InboxManager.instance.PushNotifyPlayer(id, "You've been challenged by " + LoginFacebookMe.myFacebookEntry.name + "!", "1") ;
		}
		DialogManager.instance.CloseDialog( activeDialogId ) ;
		
		SetEnabled( false ) ;
		GUIResultsScreen.instance.SetEnabled( true ) ;
	}
}
