using System;

/// <summary>
/// An ordered list of entries.
/// </summary>
[Serializable]
public class ListData
{
	public ManagedEntryRef[] entries;
}
