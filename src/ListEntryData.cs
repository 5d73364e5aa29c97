using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A data entry shown as a row of a MUIList: CreateIfValid makes the row (null for none) and
/// Refresh fills it.
/// </summary>
[Serializable]
public class ListEntryData : ManagedEntry
{
	static List<KeyValuePair<ListEntryData, Transform>> rows = new List<KeyValuePair<ListEntryData, Transform>>();

	/// <summary>
	/// The entry's name; a localized string ref names it in the current language.
	/// </summary>
	public string displayName
	{
		get
		{
			object name = defaultName;
			ManagedEntryRef r = name as ManagedEntryRef;
			if ((object)r == null)
			{
				return (name == null) ? null : name.ToString();
			}
			LocalizedStringEntry s = r.entry as LocalizedStringEntry;
			return (s == null) ? null : s.GetLocalizedString();
		}
	}

	protected virtual Transform CreateIfValid()
	{
		return null;
	}

	public virtual void Refresh(Transform t)
	{
	}

	/// <summary>
	/// Adds to list the filled rows of the entries refs names, in order, and keeps refs as the
	/// list's customData.
	/// </summary>
	public static void CreateEntries(MUIList list, ManagedEntryRef[] refs)
	{
		list.SetCustomData(refs);
		foreach (ManagedEntryRef r in refs)
		{
			ListEntryData entry = r.entry as ListEntryData;
			Transform t = (entry == null) ? null : entry.CreateIfValid();
			if (t != null)
			{
				rows.Add(new KeyValuePair<ListEntryData, Transform>(entry, t));
				entry.Refresh(t);
				list.AddListElement(t.gameObject);
			}
		}
	}

	/// <summary>
	/// Refreshes every row beside the row that holds element.
	/// </summary>
	public static void RefreshEntries(Component element)
	{
		rows.RemoveAll(r => r.Value == null);
		Transform row = element.transform;
		while (row != null && !rows.Exists(r => r.Value == row))
		{
			row = row.parent;
		}
		if (row == null)
		{
			return;
		}
		foreach (KeyValuePair<ListEntryData, Transform> r in rows)
		{
			if (r.Value.parent == row.parent)
			{
				r.Key.Refresh(r.Value);
			}
		}
	}
}
