using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class InboxLinkElement : InboxElement
{
	// Token: 0x0400130D RID: 4877
	private string url = string.Empty;

	// Token: 0x06001681 RID: 5761 RVA: 0x00076888 File Offset: 0x00074A88
	public override void Initialize(Hashtable messageHash)
	{
		this.messageData = ParseInboxMessageInterface.instance.FromHash(messageHash);
		MemoryStream stream = new MemoryStream(this.messageData);
		MySerializer mySerializer = new MySerializer();
		LinkMessageData linkMessageData = (LinkMessageData)mySerializer.Deserialize(stream, null, typeof(LinkMessageData));
		this.url = linkMessageData.url;
	}

	// Token: 0x06001682 RID: 5762 RVA: 0x000768D4 File Offset: 0x00074AD4
	public override void ClickCallback(int message_index)
	{
		base.ClickCallback(message_index);
		if (!string.IsNullOrEmpty(this.url))
		{
			Application.OpenURL(this.url);
		}
        InboxManager.instance.DeleteMessage(message_index);
	}

	// Token: 0x06001683 RID: 5763 RVA: 0x00076900 File Offset: 0x00074B00
	public static CreateResponse SendInboxLinkMessage(string url)
	{
		LinkMessageData linkMessageData = (LinkMessageData)Activator.CreateInstance(typeof(LinkMessageData));
		linkMessageData.url = url;
		MySerializer mySerializer = new MySerializer();
		MemoryStream memoryStream = new MemoryStream();
		mySerializer.Serialize(memoryStream, linkMessageData);
		byte[] bytes = memoryStream.ToArray();
		memoryStream.Close();

        CreateResponse r = ParseInboxMessageInterface.instance.SendParseMessage(string.Empty, "Tellalix Snow", "DALVERO", "DALVERO", "Check out our other games!", bytes, "InboxLinkElement");
        return r;
	}
}
