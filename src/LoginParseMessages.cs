/*
 * A login step that fetches up to 50 of the newest inbox records whose targetId is "DALVERO" and
 * merges them into InboxManager. It polls the shared response until ready, then runs four sync
 * steps in a fixed order. Only after one more frame does it set loginInitialized. The sync steps
 * share QueriedParseMessages and the game message refreshed flags, and the last step writes save
 * data.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class LoginParseMessages : LoginObject {
	/// <summary>
	/// Replaced with a new list once the query is ready, even when the query fails; the sync
	/// methods read it afterwards.
	/// </summary>
	List<ParseInboxMessage> QueriedParseMessages ;
	public LoginParseMessages(): base(){
		 
	}
	public static new LoginParseMessages instance {
	    get {
	        return Singleton<LoginParseMessages>.instance;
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
		query.AddConstraint("targetId", ParseQueryComparison.Equal, "DALVERO");
		query.limit = 50;
		query.order = "-createdAt";// newest order.
		query.count = true;

		ParseMessageQueryResponse response = ParseInboxMessageInterface.instance.QueryData(query);	
		// Polls once per frame until the interface coroutine sets ready; a response that never
		// becomes ready keeps this step waiting.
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
			// On failure the master login object gets the error and loginInitialized stays false.
			LoginMasterObject.instance.Error();
			yield break;
		}
		// The order matters: every game message is cleared first, the queried ones are re-marked
		// or added, and only then are stale ones removed. The deleted-id list is pruned last
		// against the same results.
		UnrefreshGameMessages();
		PopulateInboxWithParseMessages();
		RemoveUnrefreshedMessages();
		RemoveMissingIdsFromDeletedList();
		
		var messages = InboxManager.instance.GetMessages();
		for (int i=0; i < messages.Count; ++i) {
			GeneratedPlugin.DebugLog("message from : " + messages[i].author);
			
		}
		// yield a whole frame for other objects to init (we were getting an error in inboxmanager init)
		yield return 0;
		//set this flag at the end to be sure everything ok
		loginInitialized = true;
	}
	public void UnrefreshGameMessages() {
		// Clears the flag on every game message, whoever sent it.
		for (int i=0; i < InboxManager.instance.gamemessages.Count; ++i) {
				InboxManager.instance.gamemessages[i].refreshed = false;
		}
	}
	public void RemoveUnrefreshedMessages() {
		bool anychanged = false;
		// Inbox entries built from an unrefreshed game message go first; entries with no source
		// game message are kept.
		InboxManager.instance.allmessages.RemoveAll(delegate(InboxMessage obj) {
			return obj.srcGameMessage != null && !obj.srcGameMessage.refreshed;
		});
		
		for (int i=0; i < InboxManager.instance.gamemessages.Count; ++i) {
			GameMessage gm = InboxManager.instance.gamemessages[i];
				if (gm.refreshed==false) {
					InboxManager.instance.gamemessages.RemoveAt(i);
					// Steps back after RemoveAt so the element shifted into slot i is checked.
					// Example: removing index 2 of 5 moves the old index 3 into 2, and i--
					// rechecks 2.
					i--;
					anychanged = true;
					GeneratedPlugin.DebugLog("removing msg with id " + gm.objectId);
				}
		
		}
		// Listeners are notified only when game messages were removed, not when only allmessages
		// changed.
		if (anychanged == true) {
			InboxManager.instance.NotifyChanged();
		}
	}

	
	
	public void PopulateInboxWithParseMessages() {
		if (QueriedParseMessages != null) {
			
			for (int i=0; i< QueriedParseMessages.Count; ++i) {
				
				string id = QueriedParseMessages[i].objectId;
				// Find returns null when the id is absent, so a null deletedid means the id is not
				// on the deleted list.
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
						
						// An existing message only gets its flag back, so the removal step keeps
						// it.
						gm.refreshed = true;
					}			 else  
					{ 
						// not found. bummer.
						// before addparsemessage buildup. build inbox parsemessage passing in the parse message.
						
						GeneratedPlugin.DebugLogWarning("not found. gameid: " + id);
						foreach (GameMessage omg in InboxManager.instance.gamemessages) {
							GeneratedPlugin.DebugLog("   id: " + omg.objectId );
						}
						
						// The key is drawn from the int range; Unity's integer Range excludes
						// int.MaxValue.
						int key = UnityEngine.Random.Range(int.MinValue,int.MaxValue);
						//had to add in key parameter because it wasn't working without it
						InboxManager.instance.AddParseInboxMessage(QueriedParseMessages[i], key);
					} 
					
				} else { GeneratedPlugin.DebugLog ("not adding deleted message: " + id); }
			}
		}
	}

	/// <summary>
	/// Keeps a deleted id only while the query still returns it. Example: deleted {a,b} and queried
	/// {b,c} leave only b on the list.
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
					bfound = true;
					break;
				}
			}
			// Orphans are collected here and removed after the loop, so the indexed walk over the
			// list is not disturbed.
			if (bfound==false) { orphanedids.Add(InboxManager.instance.deletedfriendmessages[i]); }
		}
		foreach (string orphan in orphanedids) {
			InboxManager.instance.deletedfriendmessages.Remove(orphan);
			GeneratedPlugin.DebugLog ("taking out " + orphan + " from deletedfriendmessages");
			
		}
		// Save data is written even when no id was removed.
		SaveDataInterface.Save();
		}
}
