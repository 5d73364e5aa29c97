using ProtoBuf;

/// <summary>
/// Payload of an inbox link message.
/// </summary>
[ProtoContract]
public class LinkMessageData
{
	[ProtoMember(1)]
	public string url;
}
