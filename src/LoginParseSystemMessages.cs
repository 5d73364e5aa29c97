using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Same sync as the player inbox, but for system messages sent from the "DALVERO" id; only game
/// messages from that sender are reset and pruned.
/// </summary>
public class LoginParseSystemMessages : LoginObject {
	internal List<ParseInboxMessage> QueriedParseMessages ;
	public LoginParseSystemMessages(): base(){
		 
	}
	public static new LoginParseSystemMessages instance {
	    get {
	        return Singleton<LoginParseSystemMessages>.instance;
	    }
	}
	public override int GetPriority(){
		return 5;
	}	
	public override bool worksInEditor()
	{
		return true;
	}
	override protected IEnumerator LoginCoroutine() {
		   LoginMasterObject.instance.DoStatusDialog(Util.GetLocalizedString("connecting intro"));
		ParseQuery query = new ParseQuery(); 
		
		// Filters on the sender rather than the target, so these are system messages sent to
		// everyone.
		query.AddConstraint("fromPlayerId", ParseQueryComparison.Equal, "DALVERO");
		// Same 50-newest window; older system messages drop out of the local inbox.
		query.limit = 50;
		query.order = "-createdAt";// newest order.
		query.count = true;

		ParseMessageQueryResponse response = ParseInboxMessageInterface.instance.QueryData(query);	
		while (response.ready == false) {
			yield return 0;
		}
		QueriedParseMessages = new List<ParseInboxMessage>();
		if (response.success == true) {
			int lenrecv = response.retreivedParseMessages.Count;
			GeneratedPlugin.DebugLog ("retreived " + lenrecv + " records");
			for (int i =0; i < lenrecv; ++i) {
				ParseInboxMessage recvpi = response.retreivedParseMessages[i];
				QueriedParseMessages.Add (recvpi);
				
				GeneratedPlugin.DebugLog ("Got a record from " + recvpi.fromPlayer +
				                          " with message" + recvpi.message);
			}
			
		}
		else {
			GeneratedPlugin.DebugLogWarning("failed to query records " +
			                                response.errorMessage );
			LoginMasterObject.instance.Error();
			yield break;
		}
		UnrefreshGameMessages();
		PopulateInboxWithParseMessages();
		// RemoveMissingIdsFromDeletedList is not called in this step.
		RemoveUnrefreshedMessages();
		var messages = InboxManager.instance.GetMessages();
		for (int i=0; i < messages.Count; ++i) {
			GeneratedPlugin.DebugLog("message from : " + messages[i].author);
			
		}
		// yield a whole frame for other objects to init
		// (we were getting an error in inboxmanager init)
		
		yield return 0;
		//set this flag at the end to be sure everything ok
		loginInitialized = true;
	}
	public void UnrefreshGameMessages() {
		
		for (int i=0; i < InboxManager.instance.gamemessages.Count; ++i) {
			
			// Only system messages are unflagged, so player messages held by the other login step
			// survive the prune below.
			if(InboxManager.instance.gamemessages[i].fromPlayerId=="DALVERO"){
			InboxManager.instance.gamemessages[i].refreshed = false;
			
			}
		}
	}
	/// <summary>
	/// Game messages from other senders keep their refreshed flag from earlier, so only those left
	/// false by the other step or reset here are removed.
	/// </summary>
	public void RemoveUnrefreshedMessages() {
		bool anychanged = false;
		InboxManager.instance.allmessages.RemoveAll(delegate(InboxMessage obj) {
			return obj.srcGameMessage != null && !obj.srcGameMessage.refreshed;
		});
		
		for (int i=0; i < InboxManager.instance.gamemessages.Count; ++i) {
			GameMessage gm = InboxManager.instance.gamemessages[i];
				if (gm.refreshed==false) {
					// Removing shifts later items down; i-- keeps the loop from skipping one.
					InboxManager.instance.gamemessages.RemoveAt(i);
					i--;
					anychanged = true;
					GeneratedPlugin.DebugLog("removing msg with id " + gm.objectId);
				
			}
		
		}
		if (anychanged == true) {
			InboxManager.instance.NotifyChanged();
		}
	}

	
	
	public void PopulateInboxWithParseMessages() {
		if (QueriedParseMessages != null) {
			
			for (int i=0; i < QueriedParseMessages.Count; ++i) {
				
				string id = QueriedParseMessages[i].objectId;
				// Shares the deleted list with the player inbox step, so deleting a system message
				// also blocks its re-add.
				string deletedid = InboxManager.instance.deletedfriendmessages.Find(delegate(string obj) {
					return obj == id;
				});	
				
				if (deletedid==null){
					
					
					GameMessage gm = InboxManager.instance.gamemessages.Find(delegate(GameMessage obj) {
						return obj.objectId == id;
					});
					
					
					
					if (gm != null) {
                        // just sign this as refreshed?
						GeneratedPlugin.DebugLog ("found. found.id: " + gm.objectId + ", objectiD: " + id);
						
						gm.refreshed = true;
					}			 else  
					{ 
						// not found. bummer.
						// before addparsemessage buildup. build inbox parsemessage passing in the parse message.
						
						GeneratedPlugin.DebugLogWarning("not found. gameid: " + id);
						foreach (GameMessage omg in InboxManager.instance.gamemessages) {
							GeneratedPlugin.DebugLog("   id: " + omg.objectId );
						}
						
						// Random key across the whole int range; collisions are possible.
						int key = UnityEngine.Random.Range(int.MinValue,int.MaxValue);
						//had to add in key parameter because it wasn't working without it
						InboxManager.instance.AddParseInboxMessage(QueriedParseMessages[i], key);
					} 
			
				} else { GeneratedPlugin.DebugLog ("not adding deleted message: " + id); }
			}
		}
	}
	
	
	
	/// <summary>
	/// Unlike the player version, a deleted id stays only when it is still queried and its game
	/// message exists with a type other than "DALVERO"; otherwise it is dropped.
	/// </summary>
	public void RemoveMissingIdsFromDeletedList() { 
		List<string> activequeryids = new List<string>();
		List<string> orphanedids = new List<string>();
		foreach (ParseInboxMessage querypi in QueriedParseMessages) {
			
			activequeryids.Add(querypi.objectId );
		}
		for (int i=0; i < InboxManager.instance.deletedfriendmessages.Count; ++i) {
			
			bool bfound = false;
			
			for (int j=0; j<activequeryids.Count && bfound == false; ++j) {
				string aid = activequeryids[j];
				if (aid == InboxManager.instance.deletedfriendmessages[i]) {
					GameMessage dfm = InboxManager.instance.gamemessages.Find(delegate(GameMessage obj) {
						return obj.objectId == aid;
					});
					if (dfm != null && dfm.type!="DALVERO") {
						// still queried and no longer of type DALVERO: keep it in the deleted list
						bfound = true;
					}
					
					// Stop at the first id match whether or not it was kept.
					break;
				}
				
			}
			if (bfound==false) { orphanedids.Add(InboxManager.instance.deletedfriendmessages[i]); }
		}
		foreach (string orphan in orphanedids) {
			InboxManager.instance.deletedfriendmessages.Remove(orphan);
			GeneratedPlugin.DebugLog ("taking out " + orphan + " from deletedfriendmessages");
			
		}
		// Saves unconditionally.
		SaveDataInterface.Save();
		}


}
