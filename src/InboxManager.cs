/*
 * Keeps the player's inbox, which mixes two kinds of message. One kind is static messages from
 * JSON data, filtered to a time window and released on schedule. The other is player-to-player
 * game messages, saved as pipe-delimited strings. Init splits the JSON entries into allmessages
 * (visible now) and futuremessages (due later), and Update moves due entries across from time to
 * time. Load rebuilds everything from saved dictionary values, then applies the saved read and
 * deleted id lists and drops ids that no longer match a message. Changes to the visible list raise
 * messagesChanged, and push requests are posted as hand-built JSON to the server's push endpoint.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class DataItem{
	public string Key;
	public string Value;

	public DataItem(string key, string value){
		Key = key;
		Value = value;
	}
}

// a parsed message. 
public class GameMessage
{
	public string fromPlayer;
	public string fromPlayerId;
	public string type;
	public string objectId;
	public string message;
	public DateTime created;
	public DateTime expires;
	public bool unread;
	public Hashtable messageData;

	internal bool refreshed = false;

	/// <summary>
	/// Writes the fields in the order Parse reads them, separated by pipes, with messageData turned
	/// into a string in the last position.
	/// </summary>
	public override string ToString()
	{
		string messageDataString = ParseInboxMessageInterface.instance.HashToString(messageData);
		
		return fromPlayer + "|" + fromPlayerId + "|" + type + "|" + objectId + "|" + created.ToString() + "|" + expires.ToString() + "|" + unread + "|" + message + "|" + messageDataString;
	}
	
	public InboxMessage ToInboxMessage()
	{
		InboxMessage o = new InboxMessage();
		o.author = fromPlayer;
		o.deleted = false;
		o.parsedtime = created;
		o.type = type;
		o.unread = unread;
		o.srcGameMessage = this;
		o.message = message;
		// The display name is the text before the first space, so a fromPlayer of "First Last"
		// shows as "First".
		o.displayName = fromPlayer.Split(' ')[0];
		o.fromId = fromPlayerId;
		
		// The type field names an InboxElement subclass. When it resolves and messageData exists,
		// an element is created and initialized from the data; otherwise element stays unset but
		// the message is still returned.
		Type infoMessageType = System.Type.GetType(type);
		if(infoMessageType != null && messageData != null){
			GeneratedPlugin.DebugLog("type is: " + infoMessageType.ToString());
			InboxElement infoElement = (InboxElement)Activator.CreateInstance(infoMessageType);
			infoElement.Initialize(messageData);
			o.element = infoElement;
		}
		else{
			GeneratedPlugin.DebugLogError("Unable to find message type: " + type + ", not adding it to inbox.");
		}
		return o;
	}

	/// <summary>
	/// Reverses ToString. Fields 0 to 6 are fixed and the last field is the message data;
	/// everything in between is rejoined with pipes, so a message body may contain '|'. For
	/// example, ten fields give a count of 10 - 8 = 2, so the message is fields 7 and 8 joined.
	/// </summary>
	public static GameMessage Parse(string s)
	{
		string[] sp = s.Split('|');
		return new GameMessage(){fromPlayer = sp[0], fromPlayerId = sp[1], type = sp[2], objectId = sp[3], created = DateTime.Parse(sp[4]), expires = DateTime.Parse(sp[5]), unread = Boolean.Parse(sp[6]), message = string.Join("|", sp, 7, sp.Length - 8), messageData = ParseInboxMessageInterface.instance.StringToHash(sp[sp.Length - 1])};
	}
}

public class InboxManager : LoginObject
{
	// someone clicked on a new message
	public event Action messagesChanged;
	public bool useUrbanAirship = true;

	public float numberOfHoursToKeepMessages = 24;
	private bool initialized = false;

	// saved data
	public int numgameshares;
	public List<int> readmessages; //readmessages is a list of ids
	public List<int> deletedmessages; //deletedmessages is a list of ids
	public List<string> deletedfriendmessages; //deletedfriendmessages is a list of object ids
	public List<GameMessage> gamemessages;

	// non saved data

	// maintain lists to keep it fast
	public List<InboxMessage> allmessages;
	/// <summary>
	/// Earliest parsedtime among futuremessages, or DateTime.MaxValue when nothing is pending;
	/// Update does no work until the clock reaches it.
	/// </summary>
	internal DateTime nextMessageTime;
	internal List<InboxMessage> futuremessages;

	public IList<InboxMessage> jsonmessages;

	/// <summary>
	/// Countdown that Update uses to throttle its clock check.
	/// </summary>
	int count = 50;

	public InboxManager(){}

	private bool pushRegistered = false;
	
	public static InboxManager instance{
		get{
			return Singleton<InboxManager>.instance;
		}
	}
	
	/// <summary>
	/// Returns 50, against 10, 20 and 30 for the Facebook login objects.
	/// </summary>
	public override int GetPriority(){ // Inbox manager is a later login thing.
		return 50;
	}

	internal bool hasNewNotification = false;

	/// <summary>
	/// Shows a status dialog, marks push as registered, waits one frame and then reports itself
	/// initialized.
	/// </summary>
	protected override System.Collections.IEnumerator LoginCoroutine()
	{
		LoginMasterObject.instance.DoStatusDialog(Util.GetLocalizedString("6027")); // - getting new messages...
		RegisterPush();
		yield return 0;

		loginInitialized = true;
	}

	/// <summary>
	/// Runs only once until Load clears initialized. JSON entries are sorted by their timestamp
	/// against the DayCounter clock.
	/// </summary>
	public override void Init(){
		if(initialized){
			return;
		}
		initialized = true;

		InboxMessageData json = (InboxMessageData)JsonManager.GetJsonData(typeof(InboxMessageData));
		jsonmessages = json.entries;

		allmessages = new List<InboxMessage>();
		futuremessages = new List<InboxMessage>();

		DayCounter.instance.Init();
		DateTime currentTime = DayCounter.instance.GetCurrentTime();
		// The keep window is converted to whole seconds. The default 24 hours gives 86400 seconds,
		// so only entries newer than one day ago are kept.
		DateTime earliestTime = currentTime - new TimeSpan(0,0, (int)(3600*numberOfHoursToKeepMessages));
		nextMessageTime = DateTime.MaxValue;
		
		for(int i = 0; i < jsonmessages.Count; i++){
			// if time parse fails, then treat message as current
			DateTime time = currentTime;
			// An empty timestamp keeps the current time, so such an entry is visible at once.
			if(jsonmessages[i].timestamp != string.Empty) {
				time = DateTime.Parse(jsonmessages[i].timestamp);
			}
			jsonmessages[i].parsedtime = time;
			
			// only Add messages younger than numberOfHoursToKeepMessages
			if(time > earliestTime){
				// Entries already due go to allmessages. Later ones wait in futuremessages, and
				// nextMessageTime tracks the soonest of them.
				if(time <= currentTime){
					allmessages.Add(jsonmessages[i]);
				}
				else{
					if(time < nextMessageTime){
						nextMessageTime = time;
					}
					futuremessages.Add(jsonmessages[i]);
				}
			}
		}
	}

	/// <summary>
	/// Only sets a flag; a repeat call logs a message and returns with no other effect.
	/// </summary>
	public void RegisterPush()
	{
		if(pushRegistered){
			GeneratedPlugin.DebugLog("registering push twice!");
			return;
		}
		
		pushRegistered = true;
	}

	public List<InboxMessage> GetMessages()
	{
		return allmessages;
	}

	// these are legacy, should use jsonmessages.Count and just access jsonmessages directly
	public int GetMessageCount()
	{
		return allmessages.Count;
	}

	/// <summary>
	/// index is a position in allmessages, not a message id. An id of 0 is never stored in
	/// readmessages. messagesChanged fires only when the unread flag or the read list actually
	/// changed.
	/// </summary>
	public void ReadMessage(int index)
	{
		bool changed  = false;
		InboxMessage msg = allmessages[index];
		
		int msgid = msg.id;
		
		// remove unread marker
		if(allmessages[index].unread){
			allmessages[index].unread = false;
			// The source game message is updated too, so its unread state is kept by the next
			// Save.
			if(msg.srcGameMessage != null) msg.srcGameMessage.unread = false;
			changed = true;
		}
		
		if(msgid != 0 && !readmessages.Contains(msgid)){
			readmessages.Add(msgid);
			changed = true;
		}
		
		if(changed && messagesChanged != null){
			messagesChanged();
		}

		// The analytics event is sent on every call, even when nothing changed, using the message
		// type as the event name.
		string notifyType = msg.type;
		AnalyticsManager.GlobalEvent(notifyType);

	}
	
	/// <summary>
	/// Deleted messages are skipped here and in unreadMessageCount, although DeleteMessage also
	/// removes them from allmessages.
	/// </summary>
	public bool hasNewMessages{
		get{
			for(int i = 0; i < allmessages.Count; i++){
				if(allmessages[i].unread && !allmessages[i].deleted){
					return true;
				}
			}
			return false;
		}
	}
	
	public int unreadMessageCount {
		get {
			int count = 0;
			for (int i = 0; i < allmessages.Count; i++){
				if(allmessages[i].unread && !allmessages[i].deleted){
					count++;
				}
			}
			return count;
		}
	}

	// delayed process, only processes once every 50 calls
	public void Update(){
		if(!initialized){
			// sometimes this update is called before game login is done and futuremessages is not ready yet
			return;
		}
		// Starting from 50, count reaches -1 on the 51st call; it is then reset and the clock is
		// checked.
		count--;
		
		if(count<0){
			count = 50;
			DateTime now = DayCounter.instance.GetCurrentTime();
			if(now >= nextMessageTime){
				bool changed = false;
				// nextMessageTime is rebuilt from the entries still in the future, while due
				// entries are copied to allmessages.
				nextMessageTime = DateTime.MaxValue;
				for(int i = 0; i < futuremessages.Count; i++){
					DateTime time = futuremessages[i].parsedtime;
					if(time <= now){
						allmessages.Add(futuremessages[i]);
						changed = true;
					}
					else{
						if(time < nextMessageTime){
							nextMessageTime = time;
						}
					}
				}
				// Removal uses the same time test as the copy above, so every entry that was moved
				// also leaves futuremessages.
				futuremessages.RemoveAll(m => m.parsedtime <= now);
				if(changed && messagesChanged != null)messagesChanged();
			}
		}
	}
	
	public void DeleteMessage(int index)
	{
		bool changed = false;

		InboxMessage msg = allmessages[index];

		// Any type other than JsonSystemMessage is treated as a game message, which requires
		// srcGameMessage to be set. Its objectId is recorded in deletedfriendmessages and it is
		// removed from both lists.
		if(msg.type != "JsonSystemMessage"){
			// this is a parse server message, so use different deleting system
			if(!deletedfriendmessages.Contains(msg.srcGameMessage.objectId)){
				deletedfriendmessages.Add(msg.srcGameMessage.objectId);
			}
			allmessages.RemoveAt(index);
			gamemessages.Remove(msg.srcGameMessage);
			changed = true;
		}
		else{
			// A JSON message is flagged as deleted and removed, and its nonzero id is recorded so
			// that Load hides it again.
			int msgid = allmessages[index].id;
			if(!allmessages[index].deleted){
				allmessages[index].deleted = true;
				allmessages.RemoveAt(index);
				changed = true;
			}
			if(msgid != 0 && !deletedmessages.Contains(msgid)){
				deletedmessages.Add(msgid);
				changed = true;
			}
		}

		if(changed){
			if(messagesChanged != null){
				messagesChanged();
			}
			// Any change is saved at once through SaveDataInterface.
			SaveDataInterface.Save();
		}
	}

	/// <summary>
	/// Registers default save values. The id lists are stored as colon-separated strings, game
	/// messages as a Hashtable, and numgameshares under numsavegames.
	/// </summary>
	public override void AddDefaults()
	{
		AddDictionaryValue("numsavegames", 0);
		AddDictionaryValue("readmessages", string.Empty);
		AddDictionaryValue("deletedmessages", string.Empty);
		AddDictionaryValue("deletedfriendmessages", string.Empty);
		AddDictionaryValue("gamemessages", new Hashtable());
	}
	
	/// <summary>
	/// Empty segments are dropped, so "3:7::12" yields 3, 7, 12 and an empty string yields an empty
	/// list. A non-numeric segment makes int.Parse throw.
	/// </summary>
	public static List<int> StringToIntList(string text)
	{
		string[] sp = text.Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);
		List <int> intlist = new List<int>();

		foreach(string s in sp){
			intlist.Add(int.Parse(s));
		}
		return intlist;
	}

	/// <summary>
	/// Inverse of StringToIntList: 3, 7, 12 becomes "3:7:12", and an empty list becomes an empty
	/// string.
	/// </summary>
	public static string IntListToString(List<int> list)
	{
		string members = string.Empty;
		if(list.Count > 0){
			for(int i = 0; i < list.Count-1; i++){
				members += list[i] + ":";
			}
			members += list[list.Count-1].ToString();
		}
		return members;
	}
	
	
	/// <summary>
	/// Splits the same way as StringToIntList but does not parse, so stored strings must not
	/// contain ':' if they are to round-trip through StringListToString.
	/// </summary>
	public static List<string> StringToStringList(string text)
	{
		string[] sp = text.Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);
		List <string> intlist = new List<string>();

		foreach(string s in sp){
			intlist.Add(s);
		}
		return intlist;
	}
	
	public static string StringListToString(List<string> list)
	{
		string members = string.Empty;
		if(list.Count > 0){
			for(int i = 0; i < list.Count-1; i++){
				members += list[i] + ":";
			}
			members += list[list.Count-1].ToString();
		}
		return members;
	}

	// this is from parse.com
	public void AddParseInboxMessage(ParseInboxMessage pmi_message, int msg_id){
		// Builds a game message from a server inbox message. It expires 30 minutes after creation,
		// measured by the device clock rather than DayCounter.
		GameMessage message = new GameMessage();
		message.fromPlayer = pmi_message.fromPlayer;
		message.fromPlayerId = pmi_message.fromPlayerId;
		message.type = pmi_message.messageType;
		message.objectId = pmi_message.objectId;
		message.created = DateTime.Now;
		message.expires = DateTime.Now + new TimeSpan(0,30,0);
		message.unread = true;
		message.refreshed = true;
		
		message.message = pmi_message.message;
		message.messageData = pmi_message.messageData;

		// Add the new thing into the master data list
		gamemessages.Add(message);

		InboxMessage o = new InboxMessage();
		o.author = pmi_message.fromPlayer;
		o.fromId = pmi_message.fromPlayerId;
		o.deleted = false;
		o.parsedtime = message.created;
		o.type = message.type;
		o.unread = true;
		o.srcGameMessage = message;
		o.message = pmi_message.message;
		o.id = msg_id;
			// The message always goes into gamemessages and is saved. It reaches allmessages only
			// when its type resolves through Util.GetType, but messagesChanged fires either way.
			Type infoMessageType = Util.GetType(pmi_message.messageType);
			if(infoMessageType != null){
				GeneratedPlugin.DebugLog("type is: " + infoMessageType.ToString());
				InboxElement infoElement = (InboxElement)Activator.CreateInstance(infoMessageType);
				infoElement.Initialize(pmi_message.messageData);
				o.element = infoElement;
				allmessages.Add(o);
			}
			else{
				GeneratedPlugin.DebugLogError("Unable to find message type: " + pmi_message.messageType + ", not adding it to inbox.");
			}

		if(messagesChanged != null){
			messagesChanged();
		}
	}

	/// <summary>
	/// Creates a message with the fixed type HelpFriendRequest. ToInboxMessage resolves the
	/// element, and the message is shown even if that fails.
	/// </summary>
	public void AddHelpFriendMessage(string fromPlayer, string fromId, string gameId, int msg_id){
		GameMessage message = new GameMessage();
		message.fromPlayer = fromPlayer;
		message.fromPlayerId =fromId;
		message.type = "HelpFriendRequest";
		message.objectId = gameId;
		message.created = DateTime.Now;
		message.expires = DateTime.Now + new TimeSpan(0,30,0);
		message.unread = true;
		message.refreshed = true;
		
		// Add the new thing into the master data list
		gamemessages.Add(message);

		InboxMessage o = message.ToInboxMessage();
		o.id = msg_id;
		allmessages.Add(o);

		if(messagesChanged != null){
			messagesChanged();
		}
	}
	
	/// <summary>
	/// Same flow as AddHelpFriendMessage, using the type HelpFriendReward and the given objectId.
	/// </summary>
	public void AddFriendHelpedMessage(string fromPlayer, string fromId, string objectId, int msg_id){
		GameMessage message = new GameMessage();
		message.fromPlayer = fromPlayer;
		message.fromPlayerId = fromId;
		message.type = "HelpFriendReward";
		message.objectId = objectId;
		message.created = DateTime.Now;
		message.expires = DateTime.Now + new TimeSpan(0,30,0);
		message.unread = true;
		message.refreshed = true;
		
		// Add the new thing into the master data list
		gamemessages.Add(message);

		InboxMessage o = message.ToInboxMessage();
		o.id = msg_id;
		allmessages.Add(o);

		if(messagesChanged != null){
			messagesChanged();
		}
	}
	
	public void NotifyChanged()
	{
		if(messagesChanged != null){
			messagesChanged();
		}
	}

	/// <summary>
	/// Order matters here. Init rebuilds allmessages from JSON before saved game messages are
	/// appended, and the read and deleted lists are applied only after both are in place.
	/// </summary>
	public override void Load()
	{
		// a second load (the cloud save) starts again from the data's messages
		initialized = false;
		Init();
		numgameshares = (int)GetDictionaryValue("numsavegames");
		
		string readmessagestext = (string)GetDictionaryValue("readmessages");
		readmessages = StringToIntList(readmessagestext);

		string deletedmessagestext = (string)GetDictionaryValue("deletedmessages");
		deletedmessages = StringToIntList(deletedmessagestext);

		string deletedfriendmessagestext = (string)GetDictionaryValue("deletedfriendmessages");
		GeneratedPlugin.DebugLog("deletedfriendmessagestext: " + deletedfriendmessagestext);
		deletedfriendmessages = StringToStringList(deletedfriendmessagestext);

		// game messages
		int i = 0;
		gamemessages = new List<GameMessage>();
		Hashtable gamemessagelist = (Hashtable)GetDictionaryValue("gamemessages");
		// Game messages are stored under the keys "0", "1" and so on, and reading stops at the
		// first missing key.
		while(gamemessagelist.ContainsKey(i.ToString())){
			string json = (string)gamemessagelist[i.ToString()];
			GameMessage gm = GameMessage.Parse(json);
			gamemessages.Add(gm);
			i++;
			// Expired messages stay in gamemessages, so Save writes them back, but they are not
			// shown.
			if(gm.expires >= DateTime.Now){
				allmessages.Add(gm.ToInboxMessage());
			}
		}

		// Each saved deleted id marks the matching messages. An id that matches none is removed
		// from the list, and i-- rechecks the entry that shifted into its slot.
		for(i = 0; i < deletedmessages.Count; i++){
			bool found = false;
			for(int j = 0; j < allmessages.Count; j++){
				if(allmessages[j].id == deletedmessages[i]){
					allmessages[j].deleted = true;
					found = true;
				}
			}
			if(!found){
				deletedmessages.RemoveAt(i);
				i--;
			}
		}
		allmessages.RemoveAll(m => m.deleted);

		// Read ids are applied and pruned the same way. Because deleted messages are already gone,
		// a read id that belongs to a deleted message is pruned too.
		for(i = 0; i < readmessages.Count; i++){
			bool found = false;
			for(int j = 0; j < allmessages.Count; j++){
				if(allmessages[j].id == readmessages[i]){
					allmessages[j].unread = false;
					found = true;
				}
			}
			if(!found){
				readmessages.RemoveAt(i);
				i--;
			}
		}
	}
	
	/// <summary>
	/// Writes the same keys Load reads. Game messages are keyed by list position, so Load's loop
	/// over consecutive keys finds them all.
	/// </summary>
	public override void Save()
	{
		SetDictionaryValue("numsavegames", numgameshares);
		SetDictionaryValue("readmessages", IntListToString(readmessages));
		SetDictionaryValue("deletedmessages", IntListToString(deletedmessages));
		GeneratedPlugin.DebugLog("saving deletedfriendmessages. count is " + deletedfriendmessages.Count);
		SetDictionaryValue("deletedfriendmessages", StringListToString(deletedfriendmessages));
		
		// now save it into the hashtable.
		Hashtable savelist = new Hashtable();
		for(int i = 0; i < gamemessages.Count; i++){
			savelist[i.ToString()] = gamemessages[i].ToString();
		}
		SetDictionaryValue("gamemessages", savelist);
	}

	/// <summary>
	/// Posts to the server URL plus /push with a Basic Authorization header, made from the app key
	/// and secret joined by ':' and Base64-encoded. targets is a JSON fragment built by the
	/// PushNotify methods.
	/// </summary>
	IEnumerator SendPushNotify(string targets, string alert, string badge){
		string url = ((ParseData)JsonManager.GetJsonData(typeof(ParseData))).serverURL + "/push";
		Hashtable headers = new Hashtable();
		
		string key = MasterObject.build.urbanAirShipAppKey + ":" + MasterObject.build.urbanAirShipAppSecret;
		string auth = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(key));

		headers["Authorization"] = "Basic " + auth;
		headers["Content-Type"] = "application/json";
		
		// A badge starting with + or - is sent as a JSON string such as "+1". Any other badge is
		// inserted as a raw value, so it must already be valid JSON, like 0.
		if(badge.StartsWith("+") || badge.StartsWith("-")){
			badge = "\"" + badge + "\"";
		}
		string message = "\"aps\": { \"badge\": " + badge + ", \"alert\": \"" + alert + "\"}";
		
		string json = "{" + message + ", " + targets + " }";
		byte[] postdata = System.Text.Encoding.UTF8.GetBytes(json);
		WWW dataload = new WWW(url, postdata, headers);

		// Polls once per frame; an error during loading is logged and ends the coroutine.
		while (!dataload.isDone){
			if (dataload.error != null){
				GeneratedPlugin.DebugLogError("WWW error: " + dataload.error);
				yield break;
			}
			yield return 0;
		}
		GeneratedPlugin.DebugLog("message successfully sent: " + json);
	}
	
	// Example: service.PushNotifyDevice("apid1", "hello world", "0"); 
	public void PushNotifyDevice(string token, string alert, string badge){
		string targets = "\"device_tokens\": [ \"" +token+ "\" ]";
		StartCoroutine(SendPushNotify(targets, alert, badge));
	}
	
	public void PushNotifyPlayer(string id, string alert, string badge){
		string targets = "\"aliases\": [ \"" +id+ "\" ]";
		StartCoroutine(SendPushNotify(targets, alert, badge));
	}
	
	/// <summary>
	/// Targets every key of LoginFacebookFriends.facebookEntries, so friends must be loaded first.
	/// Ids 1 and 2 give "aliases": [ "1", "2" ].
	/// </summary>
	public void PushNotifyAllFriends(string alert, string badge){
		string targets = string.Empty;

		bool first = true;
		foreach(string fbId in LoginFacebookFriends.facebookEntries.Keys){
			if(!first){
				targets += ", ";
			}
			first = false;
			targets += "\"" + fbId+ "\"";
		}
		targets = "\"aliases\": [ " + targets + " ]";
		StartCoroutine(SendPushNotify(targets, alert, badge));
	}

	/// <summary>
	/// Sets hasNewNotification and records an analytics event; the data argument is not read.
	/// </summary>
	private void ReceiveNotification(Hashtable data) {
		GeneratedPlugin.DebugLog("Got push notification!");
		if(data != null){
		}
		hasNewNotification = true;
		AnalyticsManager.GlobalEvent("PushNotifications");
	}

}
