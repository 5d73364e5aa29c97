/*
 * Tracks when the player last played and how many calendar days in a row they have come back, and
 * keeps both in the Saveable dictionary. Init records the current visit time once. Load then reads
 * the stored last-visit string and the streak, compares calendar dates against that visit to set
 * firstTimeToday and to extend or reset consecutiveDays, and Save writes both back. Init has to
 * run before Load, because Load measures from thisVisit. MarkVisit clears the first-visit flags
 * and saves.
 */
using UnityEngine;
using System;

public class DayCounter : Saveable
{
	/// <summary>
	/// After Load this holds thisVisit, so the next Save records the current visit rather than the
	/// one read from the save.
	/// </summary>
	private System.DateTime lastVisit = new DateTime();
	private System.DateTime thisVisit = new DateTime();
	public TimeSpan timeSinceLastVisit;
	public bool firstTimeToday = false;
	public bool firstTime = false;
	public int consecutiveDays = 0;
	/// <summary>
	/// The two override strings are read with DateTime.Parse, and an empty value means the real
	/// clock is used.
	/// </summary>
	public string debugOverrideLastVisit;
	public string debugOverrideNow;

	private bool initialized = false;

	public static DayCounter instance
	{
		get
		{
			return Singleton<DayCounter>.instance;
		}
	}

	/// <summary>
	/// A non-empty override that is not a valid date makes DateTime.Parse throw.
	/// </summary>
	public DateTime GetCurrentTime()
	{
		if (!string.IsNullOrEmpty(debugOverrideNow))
		{
			return DateTime.Parse(debugOverrideNow);
		}

		return DateTime.Now;
	}

	public override void Init()
	{
		// The guard keeps the first timestamp when Init is called more than once.
		if (initialized == true)
		{
			return;
		}

		initialized = true;

		// firstTime stays true until Load finds a stored date.
		firstTime = true;
		firstTimeToday = false;

		if (!string.IsNullOrEmpty(debugOverrideLastVisit))
		{
			lastVisit = DateTime.Parse(debugOverrideLastVisit);
		}
		else
		{
			lastVisit = DateTime.Now;
		}
		thisVisit = GetCurrentTime();
		timeSinceLastVisit = new TimeSpan(0);

		GeneratedPlugin.DebugLog("visiting at " + thisVisit.ToString());
	}

	public override void AddDefaults()
	{
		base.AddDefaults();
		string noDate = "X";
		// "X" denotes a brand new save
		AddDictionaryValue("lastVisit", noDate);
		AddDictionaryValue("consecutiveDays", consecutiveDays);
	}

	public override void Save()
	{
		base.Save(); 
		GeneratedPlugin.DebugLog("Should be storing lastVisit with " + lastVisit.ToString());
		// The string written here is read back with DateTime.TryParse in Load.
		SetDictionaryValue("lastVisit", lastVisit.ToString());
		SetDictionaryValue("consecutiveDays", consecutiveDays);
	}

	public override void Load()
	{
		base.Load();

		consecutiveDays = (int)GetDictionaryValue("consecutiveDays");

		string lastSave = (string)GetDictionaryValue("lastVisit");

		// If debug overriding is enabled (and set up in the unity editor inspector), use that instead
		if (!string.IsNullOrEmpty(debugOverrideLastVisit))
		{
			lastSave = debugOverrideLastVisit;
		}

  		// A new save counts as the first launch. It sends the Launch_1 event and leaves the streak
  		// unchanged.
  		if (lastSave == "X")
		{
			lastVisit = thisVisit;
			firstTime = true;
			AnalyticsManager.GlobalEvent("Launch_1");
			firstTimeToday = false;
		}
		else
		{
			// If the date cannot be parsed, lastVisit falls back to thisVisit. The dates then
			// match, so the streak is kept as it is.
			if (!DateTime.TryParse(lastSave, out lastVisit))
			{
				lastVisit = thisVisit;
			}
			firstTime = false;
		}


		timeSinceLastVisit = thisVisit - lastVisit;
		GeneratedPlugin.DebugLog(thisVisit.Date.ToString() + ", " + lastVisit.Date.ToString());
		// Only the date parts are compared. For example, 23:50 and then 00:10 the next day gives
		// days = 1 and adds to the streak. Monday and then Wednesday gives days = 2, and so does a
		// negative gap, which resets the streak to 0.
		if (lastVisit.Date != thisVisit.Date)
		{
			firstTimeToday = true;
			int days = (thisVisit.Date - lastVisit.Date).Days;


			GeneratedPlugin.DebugLog("you have been away for " + days + " days");
			if (days == 1)
			{
				consecutiveDays++;
				GeneratedPlugin.DebugLog("consecutive days bonus! " + consecutiveDays);
			}
			else
			{
				consecutiveDays = 0;
			}
		}
		lastVisit = thisVisit;
	}

	public void MarkVisit()
	{
		firstTime = false;
		firstTimeToday = false;
		lastVisit = DateTime.Now;
		thisVisit = DateTime.Now;
		timeSinceLastVisit = new TimeSpan(0);
		SaveDataInterface.Save();
		GeneratedPlugin.DebugLog("Marking visit, " + lastVisit.Date.ToString());
	}
}
