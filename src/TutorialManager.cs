/*
 * Runs an in-game tutorial as a chain of stages, each from a TutorialEntry indexed by its stage
 * value. A stage starts only when ActivateStage names the current stage while Idle; Update then
 * checks the skater each frame, and StageDone moves to the next non-null entry, cools down for six
 * seconds and returns to Idle. The static enabled flag is the only saved value. State changes go
 * through nextState so that Update restarts stateTimer on the frame a change lands.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : Saveable
{
	private const string SAVE_DATA_KEY = "TutorialData";
	
	public static TutorialManager instance
	{
		get { return Singleton<TutorialManager>.instance; }
	}
	
	private static int stage;
	
	private static bool isTutorialEnabled = true;
	
	private Transform tutorialPrefab;
	private GameObject tutorialObject;
	private int carvingCount;
	private int carvingTotal = 3;
	private Skater.Loco lastCarveState;
	private TutorialState state;
	private TutorialState nextState;
	private float stateTimer;
	private TutorialStage lastStageDone = TutorialStage.Invalid;
	
	/// <summary>
	/// Four slots indexed by (int)entry.stage; stages without an entry stay null.
	/// </summary>
	private TutorialEntry[] tutorialEntries = new TutorialEntry[4];
	
	public override void Init()
	{
		Dictionary<int, ManagedEntry> tutorialDictionary = JsonManager.ManagedEntriesDictionary[typeof(TutorialEntry)];

		foreach (KeyValuePair<int, ManagedEntry> keyValPair in tutorialDictionary)
		{
			TutorialEntry entry = keyValPair.Value as TutorialEntry;

			// Entries with an Invalid stage are skipped; a repeated stage overwrites its slot with
			// whichever entry the dictionary yields later.
			if (entry != null && entry.stage != TutorialStage.Invalid)
				tutorialEntries[(int)entry.stage] = entry;
		}

		stage = 0;
	}

	public void Reset()
	{
		if (!isTutorialEnabled)
			return;

		if (tutorialObject != null)
			Pool.Destroy(tutorialObject, tutorialPrefab);
		tutorialObject = null;
		carvingCount = 0;
		state = TutorialState.Idle;
		nextState = state;
		
		GUIHudScreen.instance.DeactivateTutorial();
	}
	
	public void Update()
	{
		if (!isTutorialEnabled)
			return;
		
		if (GameManager.skater == null)
			return;
		
		// A pending change is applied here and resets the timer; otherwise the timer accumulates
		// time spent in the current state.
		if (state != nextState)
		{
			state = nextState;
			stateTimer = 0;
		}
		else
		{
			stateTimer += Time.deltaTime;
		}
		
		switch (state)
		{
		case TutorialState.Idle:
			// Once Tricks is done, Revert starts by itself from Idle without an outside trigger.
			if (lastStageDone == TutorialStage.Tricks)
			{
				ActivateStage_Internal(TutorialStage.Revert);
			}
			break;
		case TutorialState.Active:
			UpdateTutorialStage();
			break;
		case TutorialState.CoolingDown:
			// cooldown to let text fade out before it is replaced with the next stage text
			if (stateTimer > 6f)
			{
				nextState = TutorialState.Idle;
			}
			break;
		}
	}
	
	private void UpdateTutorialStage()
	{
		Skater skater = GameManager.skater;
		bool stage_done = false;
		switch (tutorialEntries[stage].stage)
		{
		case TutorialStage.Carving:
			// Counts switches between left and right carving, not frames, since lastCarveState
			// blocks repeats of the same side. Example: left, right, left reaches carvingTotal of
			// 3.
			if (skater.lState == Skater.Loco.CarvingLeft && lastCarveState != Skater.Loco.CarvingLeft)
			{
				carvingCount++;
				lastCarveState = skater.lState;
			}
			else if (skater.lState == Skater.Loco.CarvingRight && lastCarveState != Skater.Loco.CarvingRight)
			{
				carvingCount++;
				lastCarveState = skater.lState;
			}
			
			if (carvingCount >= carvingTotal)
			{
				stage_done = true;
			}
			break;
		// Spinning and Tricks finish only through an outside call to StageDone.
		case TutorialStage.Spinning:
			break;
		case TutorialStage.Tricks:
			break;
		case TutorialStage.Revert:
			if (skater.lState == Skater.Loco.Revert)
			{
				stage_done = true;
			}
			break;
		}
		
		if (stage_done)
		{
			StageDone(tutorialEntries[stage].stage);
		}
	}
	
	public static void StageDone(TutorialStage stageDone)
	{
		if (instance != null)
			instance.StageDone_Internal(stageDone);
	}
	
	private void StageDone_Internal(TutorialStage stageDone)
	{
		// Ignores completions that are not for the active current stage, so stray or repeated
		// calls do nothing.
		if (state != TutorialState.Active || stage != (int)stageDone || stage >= tutorialEntries.Length || tutorialEntries[stage] == null || stageDone != tutorialEntries[stage].stage)
			return;
		
		stage++;
		
		// find the next non-null tutorial
		while (stage <= tutorialEntries.Length)
		{
			// The loop stops at the first usable entry, or when stage equals the array length,
			// meaning no stages remain.
			if (stage == tutorialEntries.Length
			    || (tutorialEntries[stage] != null
			    && tutorialEntries[stage].stage != TutorialStage.Invalid
			    && tutorialEntries[stage].stage != TutorialStage.NUM_STAGES))
				break;
			
			stage++;
		}
		
		switch (stageDone)
		{
		case TutorialStage.Spinning:
		case TutorialStage.Tricks:
			// These stages paused gameplay on activation, so finishing them resumes it.
			GameManager.instance.isTutorialPaused = false;
			break;
		}
		
		if (stage >= tutorialEntries.Length)
		{
			// Past the last stage the tutorial disables itself and saves.
			Toggle(false);
		}
		
		if (tutorialObject != null)
			Pool.Destroy(tutorialObject, tutorialPrefab);
		tutorialObject = null;
		
		GUIHudScreen.instance.DeactivateTutorial();
		lastStageDone = stageDone;
		nextState = TutorialState.CoolingDown;
	}
	
	public static bool IsTutorialActive()
	{
		return isTutorialEnabled;
	}
	
	public static bool IsTutorialStageActive(TutorialStage tutorialStage)
	{
		if (instance == null)
			return false;
		
		return instance.IsTutorialStageActive_Internal(tutorialStage);
	}
	
	private bool IsTutorialStageActive_Internal(TutorialStage tutorialStage)
	{
		if (state == TutorialState.Active
		    && stage <= tutorialEntries.Length - 1
		    && tutorialEntries[stage] != null
		    && tutorialEntries[stage].stage == tutorialStage)
			return true;
		
		return false;
	}
	
	public TutorialEntry GetStageEntry()
	{
		if (state != TutorialState.Active)
			return null;
		
		return tutorialEntries[stage];
	}
	
	public static void ActivateStage(TutorialStage stageToActivate)
	{
		if (instance != null)
			instance.ActivateStage_Internal(stageToActivate);
	}
	
	private void ActivateStage_Internal(TutorialStage stageToActivate)
	{
		// A request for Tricks is turned into Revert when the current stage is Revert.
		if (stageToActivate == TutorialStage.Tricks
		    && stage >=0
		    && stage < tutorialEntries.Length
		    && tutorialEntries[stage] != null
		    && tutorialEntries[stage].stage == TutorialStage.Revert)
		{
			stageToActivate = TutorialStage.Revert;
		}
		
		// The nextState check stops a second activation in the same frame before Update applies
		// the first.
		if (isTutorialEnabled
		    && state == TutorialState.Idle
		    && tutorialEntries[stage] != null
		    && stageToActivate == tutorialEntries[stage].stage
		    && nextState != TutorialState.Active)
		{
			nextState = TutorialState.Active;
			switch (tutorialEntries[stage].stage)
			{
			case TutorialStage.Carving:
				lastCarveState = Skater.Loco.Idling;
				carvingCount = 0;
				break;
			case TutorialStage.Spinning:
			case TutorialStage.Tricks:
				GameManager.instance.isTutorialPaused = true;
				break;
			}
			AnalyticsManager.LevelAndSessionCounter("Tutorial." + stageToActivate);
			GUIHudScreen.instance.ActivateTutorial(Util.GetLocalizedString(tutorialEntries[stage].textEntry));

			tutorialPrefab = AssetManager.instance.GetAsset<Transform>(tutorialEntries[stage].prefab);

			// The prefab is optional; without it only the HUD text shows.
			if (tutorialPrefab != null)
				tutorialObject = Pool.Instantiate(tutorialPrefab, GUIHudScreen.instance.tutorialAnchor.position, GUIHudScreen.instance.tutorialAnchor.rotation).gameObject;
		}
	}
	
	public void Toggle(bool on)
	{
		// Enabling restarts at stage 0; both directions save only on an actual change.
		if (on && !isTutorialEnabled)
		{
			stage = 0;
			isTutorialEnabled = true;
			SaveDataInterface.Save();
		}
		else if (!on && isTutorialEnabled)
		{
			isTutorialEnabled = false;
			SaveDataInterface.Save();
		}
	}
	
	// clear out all the saved data
	public override void AddDefaults()
	{
		// The saved key is isTutorialActive, which Load reads back as a bool.
		AddDictionaryValue("isTutorialActive", true);
	}

	public override void Save()
	{
		SetDictionaryValue("isTutorialActive", isTutorialEnabled);
	}

	public override void Load()
	{
		isTutorialEnabled = (bool)GetDictionaryValue("isTutorialActive");
	}
}
