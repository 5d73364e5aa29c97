using ProtoBuf;

/// <summary>
/// Payload of an inbox challenge message: the backend id of the replay and the text shown.
/// </summary>
[ProtoContract]
public class ReplayPointerMessageData
{
	[ProtoMember(1)]
	public string replayObjectId;

	[ProtoMember(2)]
	public string bodyText;
}
