/*
 * Syncs the local inbox with the friend messages stored on Parse during login. LoginCoroutine
 * fetches up to 50 of the newest messages addressed to the player's Facebook id. It then runs four
 * passes in a fixed order: flag local game messages as unrefreshed, re-flag or add the ones the
 * server returned, drop those still unrefreshed, and prune the deleted-id list. JustDoLogin wraps
 * the coroutine and waits on the shared loginInitialized flag before refreshing the inbox and
 * closing the status dialog.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class LoginParseFriendsMessages : LoginObject {
	
		/// <summary>
		/// Replaced by LoginCoroutine once the query returns, before its success check, so a failed
		/// query leaves an empty list rather than old results.
		/// </summary>
		private List<ParseInboxMessage> QueriedParseMessages;
		
		public static LoginParseFriendsMessages instance {
			get {
				return Singleton<LoginParseFriendsMessages>.instance;
			}
		}
		
		public override int GetPriority ()
		{
			return 100;
		}
		
		public override bool worksInEditor()
		{
			return true;
		}
		public void RunLoginCoroutine()
		{
			StartCoroutine(JustDoLogin());
		}
		
		IEnumerator JustDoLogin()
		{
			loginInitialized = false;
			StartCoroutine(LoginCoroutine());
			// Polls once per frame; LoginCoroutine sets loginInitialized only at its very end,
			// after a successful query.
			while (loginInitialized == false) {
				yield return 0;
			}
			
			InboxManager.instance.NotifyChanged();
			LoginMasterObject.instance.CloseDialog();
		}
		
		protected override IEnumerator LoginCoroutine()
		{		

			LoginMasterObject.instance.DoStatusDialog(Util.GetLocalizedString(ConstantManagedEntries.loadingMessages));		        
			
			ParseQuery query = new ParseQuery();
			string facebookId = string.Empty;			
			facebookId = LoginFacebookMe.myFacebookEntry.id;
			
			// Selects only messages whose targetId is the player's Facebook id, newest first (the
			// "-" prefix sorts createdAt descending), at most 50.
			query.AddConstraint( "targetId", ParseQueryComparison.Equal, facebookId );
			query.limit = 50;
			query.order = "-createdAt";
			query.count = true;
			ParseMessageQueryResponse response = ParseInboxMessageInterface.instance.QueryData(query);
			while (!response.ready)  {
				yield return 0;
			}
			
			QueriedParseMessages = new List<ParseInboxMessage>();
			if(response.success) {
				int count = response.retreivedParseMessages.Count;
				GeneratedPlugin.DebugLog("retreived " + count + " records");
				
				for (int i = 0; i < count; i ++) {
					var message = response.retreivedParseMessages[i];
					QueriedParseMessages.Add(message);
					GeneratedPlugin.DebugLog("Got a record from " + message.fromPlayer + " with message" + message.message);
				}
			}
			else {
				GeneratedPlugin.DebugLogWarning("failed to query records " + response.errorMessage);
				LoginMasterObject.instance.Error();
				yield break;
			}
			
			// Order matters. Say local messages A and B exist and the server returns A and C:
			// Unrefresh flags A and B, Populate re-flags A and adds C, and Remove drops B. Pruning
			// runs last so it sees this query's results.
			UnrefreshGameMessages();
			PopulateInboxWithParseMessages();
			RemoveUnrefreshedMessages();
			RemoveMissingIdsFromDeletedList();
			
			var messages = InboxManager.instance.GetMessages();
			for (int i = 0; i < messages.Count; i ++) {
				var iMessage = messages[i];
				GeneratedPlugin.DebugLog("message from : " + iMessage.author);
			}
						
			yield return 0;
			loginInitialized = true;
			yield break;
		}
		
		public void UnrefreshGameMessages()
		{
			for (int i = 0; i < InboxManager.instance.gamemessages.Count; i ++) {
				// Messages from this one fixed sender id keep their refreshed flag, so the removal
				// pass never drops them.
				if (InboxManager.instance.gamemessages[i].fromPlayerId != "DALVERO") {
					InboxManager.instance.gamemessages[i].refreshed = false;
				}
			}
		}
		
		public void RemoveUnrefreshedMessages()
		{
			bool changeOccurred = false;
			
			// Inbox entries built from an unrefreshed game message are removed first, so no entry
			// is left pointing at a game message removed below.
			InboxManager.instance.allmessages.RemoveAll(delegate (InboxMessage obj) {
				return obj.srcGameMessage != null && 
					obj.srcGameMessage.refreshed == false;
			});
			
			for (int i = 0; i < InboxManager.instance.gamemessages.Count; i ++) {
				GameMessage msg = InboxManager.instance.gamemessages[i];
				if (!msg.refreshed) {
					InboxManager.instance.gamemessages.RemoveAt(i);
					// Steps back after RemoveAt so the element that shifted into index i is not
					// skipped.
					i--;
					changeOccurred = true;
					GeneratedPlugin.DebugLog("removing msg with id " + msg.objectId);
				}
			}
			
			// Only removals from gamemessages set the flag; removals from allmessages alone raise
			// no notification.
			if (changeOccurred) {
				InboxManager.instance.NotifyChanged();
			}
		}
		
		
		
		public void PopulateInboxWithParseMessages()
		{
			if (QueriedParseMessages != null) {
				GeneratedPlugin.DebugLog("deletedfriendmessages.count: " + InboxManager.instance.deletedfriendmessages.Count);
				for (int i = 0; i < QueriedParseMessages.Count; i ++) {
					string msgid = QueriedParseMessages[i].objectId;
					
					// Ids the player deleted locally are skipped, so they are not added back from
					// the server.
					var foundDeletedMsg = InboxManager.instance.deletedfriendmessages.Find(delegate (string obj) {
						return (obj == msgid);
					});
					
					if (foundDeletedMsg == null)  {				
						var foundMsg = InboxManager.instance.gamemessages.Find(delegate (GameMessage obj) {
							return obj.objectId == msgid;
						});
						if (foundMsg != null) {
							GeneratedPlugin.DebugLog("found. found.id: " + foundMsg.objectId + ", objectiD: " + msgid);
							foundMsg.refreshed = true;
						}
						else {
							GeneratedPlugin.DebugLogWarning("not found. gameid: " + msgid);
							
							foreach (GameMessage gMsg in InboxManager.instance.gamemessages) {
								GeneratedPlugin.DebugLog("   id: " + gMsg.objectId);	
							}
							
							// A new entry gets a random int in [int.MinValue, int.MaxValue);
							// Range's int overload excludes the upper bound.
							int newId = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
							InboxManager.instance.AddParseInboxMessage(QueriedParseMessages[i], newId);
						}
					}
					else {
						GeneratedPlugin.DebugLog("not adding deleted message: " + msgid);
					}
				}
			}			
		}
		
		public void RemoveMissingIdsFromDeletedList()
		{
			List<string> allLocalMessageIds = new List<string>();
			
			List<string> messagesToRemove = new List<string>();
			
			foreach (ParseInboxMessage iParseMessage in QueriedParseMessages) {
				allLocalMessageIds.Add(iParseMessage.objectId);
			}
	        
	        // System message ids count too, so this expects LoginParseSystemMessages to have
	        // already filled its list.
	        foreach (ParseInboxMessage sysParseMessage in LoginParseSystemMessages.instance.QueriedParseMessages) {
	            allLocalMessageIds.Add(sysParseMessage.objectId);
	        }
			
			// Any deleted id that is not among the returned friend or system messages is dropped,
			// for example one older than the 50 newest friend messages. Candidates are gathered
			// first and removed afterwards, so this index loop stays valid.
			for (int i = 0; i < InboxManager.instance.deletedfriendmessages.Count; i ++) {
				
				bool foundMsg = false;
					for (int j = 0; j < allLocalMessageIds.Count && foundMsg == false; j ++) {
					string messageId = allLocalMessageIds[j];
					
					if (messageId == InboxManager.instance.deletedfriendmessages[i]) {
						foundMsg = true;
						break;
					}
				}
				
				
				if (foundMsg == false) {
					messagesToRemove.Add(InboxManager.instance.deletedfriendmessages[i]);
				}
			}
			
			foreach (string instanceId in messagesToRemove) {
				InboxManager.instance.deletedfriendmessages.Remove(instanceId);
				GeneratedPlugin.DebugLog("taking out " + instanceId + " from deletedfriendmessages");
			}
			
			SaveDataInterface.Save();
			
		}
}
