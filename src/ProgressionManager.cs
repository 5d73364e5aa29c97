/*
 * Builds the ordered list of levels from JSON data and tracks their scores, medals and goal
 * completion. Init fills a static list once, creating a fresh goal object for each listed goal or
 * a null placeholder, so goalEntries and goalsCompleted stay aligned with goals by index. Lookups,
 * unlocking and score totals read that list; Save, Load and AddDefaults map each level to keys
 * made of its id, and its id plus "_goal" and the goal index, and Save also reports completion
 * challenges. Init must run before the saveable methods, which index goalEntries by goal position.
 */
using UnityEngine;
using System.Collections.Generic;


public class ProgressionManager : Saveable 
{	
	private const string SAVE_DATA_KEY = "ProgressionData";
	
	[RequireType(typeof(ListDataWrapper))]
	public RemoteSyncFolderRef progressionListPath;
	public static ProgressionManager instance
	{
		get { return Singleton<ProgressionManager>.instance; }
	}
	
	/// <summary>
	/// Static, so the list and flag are shared by every instance; Init runs its body only once.
	/// </summary>
	private static bool isInitialized = false;
	private static List<ProgressionEntry> progressionList = new List<ProgressionEntry>();

	public override void Init()
	{
		if (isInitialized)
			return;

		// Level order comes from the list data; an id with no matching managed entry is skipped,
		// so positions in progressionList can differ from positions in the data.
		ListData progressionListData = (ListData)JsonManager.JsonData[progressionListPath];
		
		progressionList.Clear();
		Dictionary<int, ManagedEntry> goalDictionary = JsonManager.ManagedEntriesDictionary[typeof(GoalEntry)];

		for (int i = 0; i < progressionListData.entries.Length; i++)
		{
			int progressionId = progressionListData.entries[i].id;
			Dictionary<int, ManagedEntry> progressionDictionary = JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)];

			if (progressionDictionary.ContainsKey(progressionId))
			{
				ProgressionEntry entry = progressionDictionary[progressionId] as ProgressionEntry;

				progressionList.Add(entry);

				entry.goalEntries.Clear();
				entry.goalsCompleted.Clear();
				for (int j = 0; j < entry.goals.Length; j++)
				{
					if (goalDictionary.ContainsKey(entry.goals[j].id))
					{
						GoalEntry goalEntry = goalDictionary[entry.goals[j].id] as GoalEntry;
						System.Type goalType = goalEntry.GetType();
						
						// Goal type is matched exactly, so any type not listed here leaves newGoal
						// null and is stored as a null slot, like a missing goal.
						GoalEntry newGoal = null;
						if (goalType == typeof(GoalGetXPoints))
						{
							newGoal = new GoalGetXPoints(goalEntry);
						}
						else if (goalType == typeof(GoalHitXGates))
						{
							newGoal = new GoalHitXGates(goalEntry);
						}
						else if (goalType == typeof(GoalHitXObjects))
						{
							newGoal = new GoalHitXObjects(goalEntry);
						}
						else if (goalType == typeof(GoalHitXYObjects))
						{
							newGoal = new GoalHitXYObjects(goalEntry);
						}
						else if (goalType == typeof(GoalNailTheTricks))
						{
							newGoal = new GoalNailTheTricks(goalEntry);
						}
						else if (goalType == typeof(GoalGetXCombos))
						{
							newGoal = new GoalGetXCombos(goalEntry);
						}
						entry.goalEntries.Add(newGoal);
					}
					else
					{
						// The null placeholder keeps goalEntries aligned with goals, so goal j
						// always maps to the save key suffix _goal plus j.
						entry.goalEntries.Add(null);
					}
					
					entry.goalsCompleted.Add(false);
				}
			}
		}

		isInitialized = true;
	}

	public string GetLevelName(ProgressionEntry entry)
	{
		string levelName = string.Empty;
		
		if (progressionList.Contains(entry))
		{
			// Example: the third level in the list gets "3. " plus its localized name; an entry
			// not in the list yields an empty string.
			levelName = (progressionList.IndexOf(entry) + 1).ToString() + ". " + Util.GetLocalizedString(entry.nameEntry);
		}
		
		return levelName;
	}
	
	public ProgressionEntry GetLoadedDebugLevel()
	{
		// Matches the currently loaded scene name against each level's scene; returns null if none
		// matches.
		string sceneName = Application.loadedLevelName;
		for (int i = 0; i < progressionList.Count; i++)
		{
			if (progressionList[i].scene == sceneName)
			{
				return progressionList[i];
			}
		}
		
		return null;
	}
	
	public ProgressionEntry GetProgressionEntryForLevel(string level_name)
	{
		for (int i = 0; i < progressionList.Count; i++)
		{
			if (progressionList[i].scene == level_name)
			{
				return progressionList[i];
			}
		}

		return null;
	}

	public ProgressionEntry GetNextLevel()
	{
		return GetNextLevel(false);
	}

	/// <summary>
	/// isInit returns the first level; otherwise this returns the level after the active one,
	/// wrapping to index 0 after the last. If the active level is not found, nextLevelIndex stays
	/// 0. Example: with 5 levels and the active level at index 4, index 5 wraps to 0.
	/// </summary>
	public ProgressionEntry GetNextLevel(bool isInit)
	{
		int nextLevelIndex = 0;

		if (progressionList.Count <= 0)
		{
			return null;
		}

		if (isInit)
		{
			return progressionList[0];
		}

		for (int i = 0; i < progressionList.Count; i++)
		{
			if (progressionList[i].id == GameManager.activeLevel.id)
			{
				nextLevelIndex = i + 1;
				break;
			}
		}

		if (nextLevelIndex >= progressionList.Count)
		{
			nextLevelIndex = 0;
		}
		
		return progressionList[nextLevelIndex];
	}

	public bool IsUnlocked(ProgressionEntry entry)
	{
		// In builds that are not final, the debug flag unlocks every level before the list checks
		// run.
		if (GeneratedBuildData.instance.type != BuildMode.final && GameManager.instance != null && GameManager.instance.DEBUG_unlockAllLevels)
		{
			return true;
		}
		
		// Example: index 2 unlocks once index 1 has any medal; entries not in the list stay
		// locked.
		if (progressionList.Contains(entry))
		{
			int progressionIndex = progressionList.IndexOf(entry);
			
			// first level is always unlocked
			if (progressionIndex == 0)
			{
				return true;
			}
			// levels are unlocked by getting at least a bronze medal on the previous level
			else if (progressionIndex > 0)
			{
				return progressionList[progressionIndex - 1].medal != Medal.None;
			}
		}
		return false;
	}
	
	public int GetCumulativeHighScore()
	{
		int cumulativeScore = 0;
		for (int i = 0; i < progressionList.Count; i++)
		{
			ProgressionEntry entry = progressionList[i];
			
			// Only positive scores are summed, so negative values never lower the total.
			if (entry.score > 0)
			{
				cumulativeScore += entry.score;	
			}
		}
		
		return cumulativeScore;
	}
	
	public override void AddDefaults()
	{
		for (int i = 0; i < progressionList.Count; i++)
		{
			ProgressionEntry entry = progressionList[i];
			string entryId = entry.id.ToString();
			// Score is reset first, so the stored default is the reset value.
			entry.ResetScore();
			AddDictionaryValue(entryId, entry.score);

			for (int j = 0; j < entry.goals.Length; j++)
			{
				if (entry.goalEntries[j] != null)
				{
					// Default keys exist only for goals that resolved to objects, matching the
					// keys Save and Load use.
					AddDictionaryValue(entryId + "_goal" + j, false);
				}
			}
		}
	}
	
	public override void Save()
	{
		// These counters drive the three challenges below; each challenge is set only when its
		// count is zero across all levels.
		int uncompletedGoalCount = 0;
		int notGoldCount = 0;
		int noScoreCount = 0;    
		for (int i = 0; i < progressionList.Count; i++)
		{
			ProgressionEntry entry = progressionList[i];
			string entryId = entry.id.ToString();

			SetDictionaryValue(entryId, entry.score);
            
			for (int j = 0; j < entry.goals.Length; j++)
			{
				if (entry.goalEntries[j] != null)
				{
					// keep track of how many goals are uncompleted
					if (!entry.goalsCompleted[j])
						uncompletedGoalCount++;

					SetDictionaryValue(entryId + "_goal" + j, entry.goalsCompleted[j]);
				}
			}
			
			// for platinum medal requirement
			if (entry.medal != Medal.Gold)
				notGoldCount++;
			
			if (entry.score <= 0)
				noScoreCount++;
		}
		
		// update the total progress challenge scores if the core managers are initialized
		if (MasterObject.initialized && ChallengeManager.instance != null)
		{
            // Challenge ids are used as given; each is set to score 1 when every level meets its
            // condition.
            if (notGoldCount == 0)
            	ChallengeManager.instance.SetScore(1384833649, 1);
			
			if (uncompletedGoalCount == 0)
            	ChallengeManager.instance.SetScore(872896574, 1);

			if (noScoreCount == 0)
            	ChallengeManager.instance.SetScore(511875865, 1);
		}
	}
	
	public override void Load()
	{
		for (int i = 0; i < progressionList.Count; i++)
		{
			ProgressionEntry entry = progressionList[i];
			string entryId = entry.id.ToString();
			// Values are read back as int and bool, the types AddDefaults and Save write.
			entry.SetScore((int)GetDictionaryValue(entryId));
            
			for (int j = 0; j < entry.goals.Length; j++)
			{
				if (entry.goalEntries[j] != null)
				{
					entry.goalsCompleted[j] = (bool)GetDictionaryValue(entryId + "_goal" + j);
				}
			}
		}
	}
}
