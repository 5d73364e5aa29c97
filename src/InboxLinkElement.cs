/*
 * Wraps an inbox message that carries a link. Initialize decodes the message's payload into
 * LinkMessageData and keeps the url; a click opens it and then deletes the message.
 * SendInboxLinkMessage builds the same payload and posts it as an "InboxLinkElement" message.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class InboxLinkElement : InboxElement
{
	private string url = string.Empty;

	public override void Initialize(Hashtable messageHash)
	{
		// The raw payload bytes are kept in messageData and then decoded with MySerializer as
		// LinkMessageData.
		this.messageData = ParseInboxMessageInterface.instance.FromHash(messageHash);
		MemoryStream stream = new MemoryStream(this.messageData);
		MySerializer mySerializer = new MySerializer();
		LinkMessageData linkMessageData = (LinkMessageData)mySerializer.Deserialize(stream, null, typeof(LinkMessageData));
		this.url = linkMessageData.url;
	}

	public override void ClickCallback(int message_index)
	{
		base.ClickCallback(message_index);
		// An empty or missing url skips opening the browser.
		if (!string.IsNullOrEmpty(this.url))
		{
			Application.OpenURL(this.url);
		}
        // The message is deleted after a click even when there is no link.
        InboxManager.instance.DeleteMessage(message_index);
	}

	public static CreateResponse SendInboxLinkMessage(string url)
	{
		LinkMessageData linkMessageData = (LinkMessageData)Activator.CreateInstance(typeof(LinkMessageData));
		linkMessageData.url = url;
		MySerializer mySerializer = new MySerializer();
		MemoryStream memoryStream = new MemoryStream();
		// The data is serialized into memory, and the bytes become the message payload.
		mySerializer.Serialize(memoryStream, linkMessageData);
		byte[] bytes = memoryStream.ToArray();
		memoryStream.Close();

        return ParseInboxMessageInterface.instance.SendParseMessage(string.Empty, "Tellalix Snow", "DALVERO", "DALVERO", "Check out our other games!", bytes, "InboxLinkElement");
	}
}
