using System;
using System.Collections.Generic;

/// <summary>
/// Reference to a managed entry by id; id 0 refers to nothing, and compares equal to null.
/// </summary>
[Serializable]
public class ManagedEntryRef
{
	public int id;

	/// <summary>
	/// The entry with this id, or null.
	/// </summary>
	internal ManagedEntry entry
	{
		get
		{
			Dictionary<int, ManagedEntry> all;
			ManagedEntry e = null;
			if (JsonManager.ManagedEntriesDictionary.TryGetValue(typeof(ManagedEntry), out all))
			{
				all.TryGetValue(id, out e);
			}
			return e;
		}
	}

	public static implicit operator int(ManagedEntryRef r)
	{
		return ((object)r == null) ? 0 : r.id;
	}

	public static explicit operator ManagedEntryRef(int id)
	{
		ManagedEntryRef r = new ManagedEntryRef();
		r.id = id;
		return r;
	}

	/// <summary>
	/// Refers to the entry whose [DefaultNameField] string equals name (entries named through a
	/// ref are not matched); id 0 when there is none.
	/// </summary>
	public static explicit operator ManagedEntryRef(string name)
	{
		Dictionary<int, ManagedEntry> all;
		if (JsonManager.ManagedEntriesDictionary.TryGetValue(typeof(ManagedEntry), out all))
		{
			foreach (ManagedEntry e in all.Values)
			{
				if (name == e.defaultName as string)
				{
					return (ManagedEntryRef)e.id;
				}
			}
		}
		GeneratedPlugin.DebugLogError("no entry named " + name);
		return new ManagedEntryRef();
	}

	public static bool operator ==(ManagedEntryRef a, ManagedEntryRef b)
	{
		return (int)a == (int)b;
	}

	public static bool operator !=(ManagedEntryRef a, ManagedEntryRef b)
	{
		return (int)a != (int)b;
	}

	public override string ToString()
	{
		return id.ToString();
	}
}
