/*
 * Creates and queries inbox message records through ParseInterface and wraps binary data as a
 * Hashtable tagged "Bytes" with a base64 string. QueryData returns a response at once and fills it
 * from a coroutine. That coroutine sets ready last, so callers poll ready before reading success
 * and the message list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParseInboxMessageInterface : MonoBehaviour
{
    public static ParseInboxMessageInterface instance
    {
        get
        {
            return Singleton<ParseInboxMessageInterface>.instance;
        }
    }

    /// <summary>
    /// Fills a new record from the arguments and returns the response from ParseInterface.Create.
    /// </summary>
    public CreateResponse SendParseMessage(string objectId, string fromName, string fromId,
        string targetId,
        string message, byte[] data, string message_type)
    {
        ParseInboxMessage pim = new ParseInboxMessage();
        pim.fromPlayer = fromName;
        pim.fromPlayerId = fromId;
        pim.targetId = targetId;
        pim.message = message;
        pim.messageType = message_type;
        pim.messageData = CreateBinaryHash(data);

        return ParseInterface.instance.Create(pim);
    }

    public ParseMessageQueryResponse QueryData(ParseQuery query)
    {
        ParseMessageQueryResponse pmqr = new ParseMessageQueryResponse();

        StartCoroutine(ParseInboxMessageQueryDataCoroutine(pmqr, query));

        return pmqr;
    }


    public IEnumerator ParseInboxMessageQueryDataCoroutine(ParseMessageQueryResponse response, ParseQuery query)
    {
        // Queries the "ParseInboxMessage" class and yields once per frame until that inner
        // response is ready.
        QueryResponse queryResponse = ParseInterface.instance.Query("ParseInboxMessage", query);
        while (queryResponse.ready == false)
        { 
            yield return 0;
        }

        if (queryResponse.success == true)
        {
            // A successful query with null results, or a null converted list, leaves success false
            // and errorMessage at its default.
            if (queryResponse.results != null)
            {
                GeneratedPlugin.DebugLog("query succeeded with results!");
                List<ParseInboxMessage> pimList = ParseInterface.ConvertArrayListToObjectList<ParseInboxMessage>(queryResponse.results);
                if (pimList != null)
                {
                    response.success = true;
                    response.retreivedParseMessages = pimList;
                    
                    GeneratedPlugin.DebugLog("pimList is not null, " + pimList.Count + " messages found");
                }
                else 
                {
                    GeneratedPlugin.DebugLog("pimList is null, no messages found");
                }
            }  else 
            {
                GeneratedPlugin.DebugLogError("query succeeded but there is no results");
            }
        }
        else
        {
            GeneratedPlugin.DebugLogWarning("query failed");
            response.success = false;
        }

        // Set on every path and after the other fields, so a caller that sees ready can read them.
        response.ready = true;
    }




    public byte[] FromHash(Hashtable h)
    {
        // Expects a "base64" string entry; Convert.FromBase64String throws on text that is not
        // valid base64.
        return Convert.FromBase64String((string)h["base64"]);
    }

    public Hashtable CreateBinaryHash(byte[] data)
    {
        Hashtable hash = new Hashtable();
        hash["__type"] = "Bytes";
        // Convert.ToBase64String throws on null data.
        hash["base64"] = Convert.ToBase64String(data);
        return hash;
    }

    /// <summary>
    /// Returns the base64 text; StringToHash builds the matching Hashtable from it.
    /// </summary>
    public string HashToString(Hashtable h)
    {
        return (string)h["base64"];
    }

    public Hashtable StringToHash(string s)
    {
        Hashtable hash = new Hashtable();
        hash["__type"] = "Bytes";
        hash["base64"] = s;
        return hash;
    }
}
