using System;

/// <summary>
/// One inbox entry: from the data file (system messages) or built from a backend message.
/// </summary>
[Serializable]
public class InboxMessage
{
	public int id;
	public string author = string.Empty;
	public string displayName = string.Empty;
	public string fromId = string.Empty;
	public string type = "JsonSystemMessage";
	public string message = string.Empty;
	public string timestamp = string.Empty;
	public bool unread = true;
	public bool deleted;

	[NonSerialized] public DateTime parsedtime;
	[NonSerialized] InboxElement _element;
	// Data-file messages have no element of their own; they get the plain one.
	public InboxElement element { get { return _element ?? (_element = new InboxElement()); } set { _element = value; } }
	[NonSerialized] public GameMessage srcGameMessage;
}
