/*
 * Hint entries hold a localized hint reference but build no list row, because CreateIfValid
 * returns null and Refresh does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class HintEntry : ListEntryData {
	[RequireType(typeof(LocalizedStringEntry))]
	[DefaultNameField]
	public ManagedEntryRef hint;
	
	protected override Transform CreateIfValid () {
		return null;
	}
	
	public override void Refresh(Transform t) {}
}

[Serializable]
public class HintData {
	public HintEntry[] entries;
}
