using System.Collections.Generic;
using System.Collections;

#if UNITY_IOS  || UNITY_XBOX360
using System;
#endif

public class SaveGameDefaults
{
	// defaults dictionary
	static public Dictionary<string, object> defaultDictionary;
	static public Dictionary<string, object> dictionary;
	
	static SaveGameDefaults()
	{
		Dictionary<string, object> defaults = new Dictionary<string, object>();

		defaults.Add("PausedDateTime", string.Empty);
		defaults.Add("IsTutorialActive", true);
		defaults.Add("TutorialCheckPoint", 0);
		defaults.Add("Multiplier", 1.0f);
		defaults.Add("VerticalMeters", 0.0f);
		defaults.Add("HighScore", 0);
		defaults.Add("HighCoins", 0);
		defaults.Add("HighHangTime", 0.0f);
		defaults.Add("HighRailTime", 0.0f);
		defaults.Add("TotalScore", 0);
		defaults.Add("TotalGames", 0);
		defaults.Add("TotalCoins", 0);
		defaults.Add("TotalHangTime", 0.0f);
		defaults.Add("TotalRailTime", 0.0f);
		defaults.Add("TotalTime", 0.0f);
		defaults.Add("TotalSkiTricks", 0);
		defaults.Add("TotalSnowboardTricks", 0);
		defaults.Add("TotalSkiBails", 0);
		defaults.Add("TotalSnowboardBails", 0);
		defaults.Add("TotalGoldMedals", 0);
		defaults.Add("TotalSilverMedals", 0);
		defaults.Add("TotalBronzeMedals", 0);
		defaults.Add("TotalBoostDoublePoints", 0);
		defaults.Add("TotalBoostDoubleCash", 0);
		defaults.Add("HasLikedApp", false);
		defaults.Add("HasSharedApp", false);
		defaults.Add("HasReviewedApp", false);
		defaults.Add("HasTweetedApp", false);

		defaultDictionary = defaults;
		dictionary = new Dictionary<string, object>(defaultDictionary);
	}

	// this is needed for the save managers Add method so that it can use a hashtable as an argument
    public static Hashtable HashtableInitializer(System.Object key, System.Object value)
    {
        Hashtable defaults = new Hashtable();
        defaults.Add(key, value);
        return defaults;
    }
	
	public static void Add(string key, object value)
	{
		if (dictionary.ContainsKey(key))
		{
			GeneratedPlugin.DebugLogError("You must have unique keys.  Check saveable classes and SaveGameDefaults dictionary for existing values");
		}
		else
		{
			dictionary[key] = value;
		}
	}
}
