using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor-side data for snowboard tricks. OnSave rejects duplicate trick inputs so that each input
/// maps to at most one entry.
/// </summary>
[Serializable]
public class TrickSnowboardData
{
    //Variables in the inspector
    public TrickSnowboardEntry[] entries;

    /// <summary>
    /// Empty or null entries are left untouched. The first entry to claim an input keeps it, and
    /// every later duplicate is reset to None.
    /// </summary>
    public void OnSave()
    {
        //make sure the values are valid
        if (entries == null || entries.Length == 0)
            return;

        //set up our error checking
        List<TrickInput> keysUsed = new List<TrickInput>();
        // Kept in step with keysUsed, so the same index gives the entry that first claimed that
        // input, which is used in the error message.
        List<TrickEntry> entryUsed = new List<TrickEntry>();

        //run through each entry
        for (int i = 0; i < entries.Length; i++)
        {
            //if its set to non, we don't care about checking it
            if (entries[i].input == TrickInput.None)
                continue;

            //check if we already found this key
            if (keysUsed.Contains(entries[i].input))
            {
                //Show us which entries had the duplicate input
                int index = keysUsed.IndexOf(entries[i].input);
                GeneratedPlugin.DebugLogError(this.GetType().ToString() + 
                    ": Duplicate input usage detected. Input \"" + 
                    entries[i].input + "\" is used by \"" + 
                    entries[i].displayName + "\" and \"" + 
                    entryUsed[index].displayName + "\"");

                //set the current one to 0
                entries[i].input = TrickInput.None;
            }
            else
            {
                //add this one to our records
                keysUsed.Add(entries[i].input);
                entryUsed.Add(entries[i]);
            }
        }
    }
}
