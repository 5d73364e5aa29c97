using System;

/// <summary>
/// The inbox messages shipped in the data file.
/// </summary>
[Serializable]
public class InboxMessageData
{
	public InboxMessage[] entries = new InboxMessage[0];
}
