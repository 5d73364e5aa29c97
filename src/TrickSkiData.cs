/*
 * Holds ski trick entries and, on save, makes sure no two of them share a trick input.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TrickSkiEntry : TrickEntry {}

[Serializable]
public class TrickSkiData {
	public TrickSkiEntry[] entries;

	public void OnSave () {
		if (entries == null || entries.Length == 0) return;
		
		List<TrickInput> foundInputs = new List<TrickInput>();
		List<TrickEntry> inputEntries = new List<TrickEntry>();
		
		// Entries are scanned in order, so the first one keeps its input and each later duplicate
		// is logged and reset to None. Entries already set to None are skipped.
		for (int i = 0; i < entries.Length; i++) {
			if (entries[i].input == TrickInput.None) continue;

			if (foundInputs.Contains(entries[i].input)) {
				int ind = foundInputs.IndexOf(entries[i].input);
				GeneratedPlugin.DebugLogError(GetType().ToString() + ": Duplicate input usage detected. Input \"" + entries[i].input + "\" is used by \"" + entries[i].displayName + "\" and \"" + inputEntries[ind].displayName + "\"");
				entries[i].input = TrickInput.None;
			} else {
				foundInputs.Add(entries[i].input);
				inputEntries.Add(entries[i]);
			}
		}
	}
}
