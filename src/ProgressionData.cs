/*
 * Describes a level: its localized text, medal thresholds, scene, art, goals and link, plus
 * runtime state filled in while the level is played. The score starts at -1, only rises through
 * SetScore, and each change recomputes the medal from thresholds scaled by the medal requirement
 * upgrade. Refresh draws the level select row with lock, selection, medal and goal pips.
 * LevelSelectedCallback makes the level active, saves and returns to the main menu.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

#region Progression Data (Levels)
[Serializable]
public class ProgressionEntry : ListEntryData {
	[RequireType(typeof(LocalizedStringEntry))]
	[DefaultNameField]
	public ManagedEntryRef nameEntry;

	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef descriptionEntry;

	public int medal_goldThreshold;

	public int medal_silverThreshold;

	public int medal_bronzeThreshold;

	public string scene;

	public bool isDebugOnly;

	[RequireType(typeof(Texture2D))]
	public AssetManagerRef icon;
	
	[RequireType(typeof(Texture2D))]
	public AssetManagerRef logoRight;
	
	[RequireType(typeof(Texture2D))]
	public AssetManagerRef logoLeft;

	[RequireType(typeof(GoalEntry))]
	public ManagedEntryRef[] goals;

	[RequireType(typeof(TellalixEntry))]
	public ManagedEntryRef link;
	
	internal TerrainManager terrainManager;

	internal SpawnPoint startSpawnPoint;
	internal SpawnPoint startSpawnPointAlt;

	internal GoalEntry nextGoal;
	internal bool isNewHighScore;

	internal Medal medal;
	internal List<bool> goalsCompleted = new List<bool>();
	internal List<GoalEntry> goalEntries = new List<GoalEntry>();

	internal List<SnowSpline> splinePaths = new List<SnowSpline>();

	/// <summary>
	/// -1 means no score yet; the bronze check's non-negative guard keeps such a score from earning
	/// bronze.
	/// </summary>
	internal int score = -1;

	public void UpdateNextGoal () {
		nextGoal = null;
		for (int i = 0; i < goalEntries.Count; i++) {
			// The next goal is the first one that is not completed, not null and not newly
			// completed; if none qualify, nextGoal stays null. goalsCompleted needs at least as
			// many items as goalEntries.
			if (!goalsCompleted[i] && goalEntries[i] != null && !goalEntries[i].isNewlyCompleted) {
				nextGoal = goalEntries[i];
				break;
			}
		}
	}
	
	public Transform GetStartingSpawnPoint () {
		return GetStartingSpawnPoint(true);
	}
	
	public Transform GetStartingSpawnPoint (bool isPlayer1) {
		// Player one, or any player when there is no alternate spawn point, starts at the main
		// spawn point.
		if(isPlayer1 || startSpawnPointAlt == null) {
			return startSpawnPoint.transform;
		} else {
			return startSpawnPointAlt.transform;
		}	
	}

	public Transform GetRespawnPoint () {
		// A spawn point made active during play takes priority; otherwise the player respawns at
		// player one's start.
		if (SpawnPoint.activeSpawnPoint != null) {
			return SpawnPoint.activeSpawnPoint.transform;
		}
		return GetStartingSpawnPoint();
	}

	public void ResetScore () {
		score = -1;
		UpdateMedal();
	}

	public void SetScore (int newScore) {
		// Lower scores are ignored, so the stored score only grows; an equal score still
		// recomputes the medal.
		if (newScore >= score) {
			this.score = newScore;
			UpdateMedal();
		}
	}

	public void UpdateMedal () {
		medal = GetMedalForScore(score);
	}
	
	public Medal GetMedalForScore (int theScore) {
		Medal theMedal = Medal.None;

		float medalReq = Upgrades.GetUpgradeValue(UpgradeTypes.MedalRequirements);
		
		// Thresholds are checked from gold down, each scaled by the upgrade value. With gold 1000,
		// silver 600 and a value of 0.5, a score of 400 misses 500 but reaches 300, giving silver.
		if (theScore >= medal_goldThreshold * medalReq) {
			theMedal = Medal.Gold;
		} else if (theScore >= medal_silverThreshold * medalReq) {
			theMedal = Medal.Silver;
		} else if (theScore >= 0 && theScore >= medal_bronzeThreshold * medalReq) {
			theMedal = Medal.Bronze;
		}
		
		return theMedal;
	}

	public string GetName() {
		return ProgressionManager.instance.GetLevelName(this);	
	}
	
	protected override Transform CreateIfValid () {
		// Debug-only levels build no row in final builds.
		if (isDebugOnly && GeneratedBuildData.instance.type == BuildMode.final) return null;
		
		return (Transform) UnityEngine.Object.Instantiate(AssetManager.instance.GetAsset<Transform>("LevelSelectEntry"));
	}
	
	public override void Refresh(Transform t) {
		Refresh(t, true);
	}

	public void Refresh(Transform t, bool showSelectionStatus) {
		// The medal is recomputed before drawing so the medal icons match the current score and
		// upgrade value.
		UpdateMedal();
		bool unlocked = ProgressionManager.instance.IsUnlocked(this);

		Dictionary<string, object> replacements = new Dictionary<string, object>();
		replacements["heading"] = GetName();
		replacements["description"] = Util.GetLocalizedString(descriptionEntry);

		int numGoals = 0;
		// Only the number of completed goals is counted, not which ones, so filled pips always run
		// from the left.
		for (int i = 0; i < goalsCompleted.Count; i++) {
			if (goalsCompleted[i]) {
				numGoals++;
			}
		}
		
		replacements["button"] = new MUIButton.ButtonReplacementData(LevelSelectedCallback, this);

		replacements["lockedOverlay_toggle"] = !unlocked;
		replacements["selected_toggle"] = (showSelectionStatus && this == GameManager.activeLevel);

		replacements["buttonLink"] = new MUIButton.ButtonReplacementData(LinkClickedCallback, this);
		replacements["buttonLink_toggle"] = (showSelectionStatus && link.id > 0);

		replacements["bronzeMedal"] = (medal == Medal.Bronze) ? "mui_show" : "mui_hide";
		replacements["silverMedal"] = (medal == Medal.Silver) ? "mui_show" : "mui_hide";
		replacements["goldMedal"] = (medal == Medal.Gold) ? "mui_show" : "mui_hide";

		replacements["icon"] = icon;
		replacements["logo_left"] = logoLeft;
		replacements["logo_right"] = logoRight;

		// Eight pip pairs are set. The first numGoals show filled, the rest up to goals.Length
		// show empty, and higher ones hide both. With 3 of 5 goals done, pips 0 to 2 are filled, 3
		// to 4 are empty and 5 to 7 are hidden.
		for (int i = 0; i < 8; i++) {
			if (i < numGoals) {
				replacements["goal" + i] = "mui_show";
				replacements["goalEmpty" + i] = "mui_hide";
			} else if (i < goals.Length) {
				replacements["goal" + i] = "mui_hide";
				replacements["goalEmpty" + i] = "mui_show";
			} else {
				replacements["goal" + i] = "mui_hide";
				replacements["goalEmpty" + i] = "mui_hide";
			}
		}
		
		Util.DoReplacements(t, replacements);
	}
	
	public void LinkClickedCallback(MUIElement element) {
		// The level comes from the element's customData, and a link id not found among the loaded
		// entries opens nothing.
		ProgressionEntry progressionEntry = (ProgressionEntry) element.customData;
		Dictionary<int, ManagedEntry> dictionary = JsonManager.ManagedEntriesDictionary[typeof(TellalixEntry)];
		if (dictionary.ContainsKey(progressionEntry.link.id)) {
			TellalixEntry tellalixEntry = dictionary[progressionEntry.link.id] as TellalixEntry;
			TellalixEntry.OpenLink(tellalixEntry);
		}
	}

	public void LevelSelectedCallback(MUIElement element) {
		if (GameManager.activeLevel != this) {
			GameManager.activeLevel = this;
			GUIMainMenuScreen.instance.UpdateLevelData();
		}
		// Saves on every selection, even when the active level is unchanged.
		SaveDataInterface.Save();

		GUILevelSelectScreen.instance.SetEnabled(false);
		GUIMainMenuScreen.instance.SetEnabled(true);
	}
}

[Serializable]
public class ProgressionData {
	// Entries
	public ProgressionEntry[] entries;
}
#endregion

[Serializable]
public class ProgressionListData {
	// Entries
	[RequireType(typeof(ProgressionEntry))]
	public ManagedEntryRef[] entries;
}
