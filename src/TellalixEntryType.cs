/// <summary>
/// Kinds of link entries.
/// </summary>
public enum TellalixEntryType
{
	WebLink,
	VideoLink
}
