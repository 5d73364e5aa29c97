/*
 * Keeps a static map from Stat to display text: a localized heading loaded once from stats data,
 * and a details string set at run time. UpdateStat, RefreshStat and GetStatDetails each call Init
 * first, so the data loads on first use. RefreshStat writes heading and details into text under a
 * transform through named replacements.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatDisplayData
{
	public string heading = string.Empty;
	public string details = string.Empty;
}

public class StatManager : MonoBehaviour
{
	public static Dictionary<Stat, StatDisplayData> stats = new Dictionary<Stat, StatDisplayData>();

	private static bool isInitialized = false;

	public static void Init()
	{
		if (isInitialized)
		{
			return;
		}

		StatsData statsData = (StatsData)JsonManager.GetJsonData(typeof(StatsData));

		// On missing data Init returns without setting the flag, so later calls try again.
		if (statsData == null)
		{
			GeneratedPlugin.DebugLogError("unable to get StatsData");
			return;
		}
		
		for (int i = 0; i < statsData.entries.Length; i++)
		{
			// If a stat appears twice in the data, the first entry's heading is kept.
			if (!stats.ContainsKey(statsData.entries[i].stat))
			{
				StatDisplayData newData = new StatDisplayData();
				newData.heading = Util.GetLocalizedString(statsData.entries[i].headingEntry);
				stats.Add(statsData.entries[i].stat, newData);
			}
		}
		
		isInitialized = true;
	}
	
	public static void SaveDataDeleted()
	{
		GeneratedPlugin.DebugLog("StatManager: delete");
		foreach (KeyValuePair<Stat, StatDisplayData> kvp in stats)
		{
			kvp.Value.details = string.Empty;
		}
	}
	
	public static void UpdateStat(Stat stat, string details)
	{
		Init();
		
		if (!stats.ContainsKey(stat))
		{
			// hopefully we didn't get a bad enum value, but as precaution add a new stat
			stats.Add(stat, new StatDisplayData());
		}

		stats[stat].details = details;
	}
	
	public static void RefreshStat(Stat s, Transform t)
	{
		RefreshStat(s, t, null);
	}
	
	public static void RefreshStat(Stat s, Transform t, string detailsPrefix)
	{
		Init();
		if (!stats.ContainsKey(s))
		{
			GeneratedPlugin.DebugLog("Could not find stat " + s);
			return;
		}
		
		// Literal backslash-t sequences in headings become eight spaces before display.
		string heading = stats[s].heading.Replace("\\t", "        ");
		Util.DoReplacements(t, "heading", heading);
		string details = stats[s].details;
		if (detailsPrefix != null)
			details = detailsPrefix + details;
		Util.DoReplacements(t, "details", details);
	}
	
	public static string GetStatDetails(Stat s)
	{
		return GetStatDetails(s, null);
	}
	
	public static string GetStatDetails(Stat s, string detailsPrefix)
	{
		Init();
		if (!stats.ContainsKey(s))
		{
			GeneratedPlugin.DebugLog("Could not find stat " + s);
			// An unknown stat reads as "0" rather than an empty string.
			return "0";
		}

		string details = stats[s].details;
		if (detailsPrefix != null)
			details = detailsPrefix + details;

		return details;
	}
}
