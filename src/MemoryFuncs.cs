/*
 * Writes managed heap, process working set and system memory to the debug log.
 */
using UnityEngine;

// Memory report for the debug menu.
public static class MemoryFuncs
{
	public static void MemoryCheckCurrentPlaform()
	{
		// Shifting right by 20 floors bytes to whole megabytes: 3,000,000 bytes gives 2.
		GeneratedPlugin.DebugLog("Memory (" + Application.platform + "): managed " + (System.GC.GetTotalMemory(false) >> 20) + " MB, process "
			+ (System.Environment.WorkingSet >> 20) + " MB, system " + SystemInfo.systemMemorySize + " MB");
	}
}
