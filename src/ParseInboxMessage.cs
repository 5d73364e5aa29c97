using UnityEngine;
using System.Collections;

/***
 * This class is pretty much line for line a copy of InboxMessage, with the inclusion of the targetid field
 * 
 * */

public class ParseInboxMessage
{
    public string objectId;
    public string targetId;
	public string fromPlayer;
    public string fromPlayerId;
    public string messageType;
    public string message;
    /// <summary>
    /// Binary payload in the backend's bytes form: a "__type" of "Bytes" plus a "base64" string.
    /// </summary>
    public Hashtable messageData = null;

    public ParseInboxMessage()
    {
    }
}
