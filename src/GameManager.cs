/*
 * Drives the game's top-level flow as a state machine that Update advances once per frame. Request
 * methods such as StartGame, PauseGame and RunComplete only set nextState. On the next frame
 * Update calls ExitState on the old state, records it in lastState and calls EnterState on the new
 * one. During a run the class keeps score, coins, multipliers, hang and rail time and the
 * quick-combo window, and pushes each change to the HUD. Static properties resolve the active
 * level, character and equipment on demand, and coroutines load character scenes additively to
 * spawn the player, a second player and a replay ghost. At run end CollateStats adds the run to
 * the saved totals, and UpdateStats republishes those totals to the stat display.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Reached through the static instance property. EnterState(Startup) marks this object
/// DontDestroyOnLoad, so its fields survive the scene replacements that the loading states trigger.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Keys into EquipmentManager.instance.equipmentSlots, read by the activeCharacter,
	/// activeSnowboard and activeSkis getters to find the equipped item id.
	/// </summary>
	public const int slot_Character = 1377098319; //stringtoint("Character"));
	public const int slot_Snowboard = 922063207; //stringtoint("Snowboard"));
	public const int slot_Skis = 944263104; //stringtoint("Skis"));
	public const int id_SammyCarlson = 1413221124;
	public bool DEBUG_enableAllTricks = false;
	public bool DEBUG_unlockAllLevels = false;
	/// <summary>
	/// Makes the carving tutorial fire at most once per run: Gameplay sets it on the first coasting
	/// frame, and leaving GameplayWarmup clears it.
	/// </summary>
	private bool checkedTutorial = false;
	/// <summary>
	/// Both counters restart at zero on every state change in Update, so each one measures time or
	/// frames since entering the current state; GameplayWarmup uses stateTimer for its five-second
	/// limit.
	/// </summary>
	private float stateTimer;
	private int stateFrames;
	/// <summary>
	/// Accumulates the already-multiplied values from AddScore as a float; the HUD, medal lookup
	/// and saved stats each round it with Mathf.RoundToInt.
	/// </summary>
	internal float score;
	internal int coins;
	internal float hangTime;
	internal float railTime;
	internal float time;
	internal int totalTricks = 0;
	internal int totalBails = 0;
	internal int cashGatesHit = 0;
	internal int multiplierGatesHit = 0;
	internal int comboGatesHit = 0;
	internal int pointGatesHit = 0;
	/// <summary>
	/// Each of these two counters is 0 or 1, as returned by UseBoost at run start, and is applied
	/// as a factor of (1 + n): 1 doubles every score or coin award for the run.
	/// </summary>
	internal int boostDoublePointsUsed = 0;
	internal int boostDoubleCashUsed = 0;
	/// <summary>
	/// Snapshot taken by SpawnPointTriggerReached and restored by Respawning; ResetGameplay zeroes
	/// it at run start.
	/// </summary>
	private float saved_multiplier;
	private float saved_score;
	private int saved_coins;
	/// <summary>
	/// Per-run bonus that starts at zero and is raised by quick combos; Multiplier adds it to
	/// permanentMultiplier only while it is positive.
	/// </summary>
	private float scoreMultiplier;
	/// <summary>
	/// Run-independent multiplier loaded from the saved "Multiplier" value in ResetGameplay and
	/// recomputed whenever a challenge completes.
	/// </summary>
	private float permanentMultiplier = 1.0f;
	private AsyncOperation asyncLoad;
	private AssetBundle assetBundle;
	private BundleDescription bundleDescription;
	private WWW downloader;
	private bool refreshScores;
	/// <summary>
	/// Quick-combo state: Started is true between StartComboEvent and EndComboEvent. Active marks
	/// an open window after a finished combo, which Update counts down from quickComboTimer. Count
	/// is the number of combos chained inside windows.
	/// </summary>
	private bool isQuickComboStarted;
	private bool isQuickComboActive;
	private float quickComboTimer;
	private int quickComboCount;
	public bool isTutorialPaused;
	/// <summary>
	/// Used in 1 place (this file).
	/// </summary>
	public List<AnimationSet> skierAnimSets = new List<AnimationSet>();
	public List<AnimationSet> snowboardAnimSets = new List<AnimationSet>();
	/// <summary>
	/// Id of the loading dialog currently shown by the state machine; -1 until the first one opens,
	/// and each loading state closes the previous dialog before opening a new one.
	/// </summary>
	private int loadingDialogId = -1;
	/// <summary>
	/// Static, so the flow survives scene loads. nextState begins at Startup, so the first Update
	/// moves Invalid to Startup; ExitState has no Invalid case, so that first transition only runs
	/// EnterState(Startup).
	/// </summary>
	private static GameState state = GameState.Invalid;
	private static GameState nextState = GameState.Startup;
	private static GameState lastState = GameState.Invalid;
	/// <summary>
	/// LoadPlayerScene fills the player fields, LoadPlayer2Scene the P2 fields and SpawnGhost
	/// replaySkater. CleanupSkaters destroys their objects on Restart and ExitGameplay.
	/// </summary>
	internal static Skater skater = null;
	internal static ActorBase skaterActorBase = null;
	internal static ActorStats skaterActorStats = null;
	internal static bool isTwoPlayerMode = false;
	internal static Skater skaterP2 = null;
	internal static ActorBase skaterP2ActorBase = null;
	internal static ActorStats skaterP2ActorStats = null;
	internal static Transform cameraPlayer1 = null;
	internal static Transform cameraPlayer2 = null;
	internal static Skater replaySkater = null;
	/// <summary>
	/// Replay-challenge inputs set by FetchReplayData and consumed by SpawnGhost. isReplayChallenge
	/// is cleared when leaving the results screen, after gameplay unloads and on ExitGameplay.
	/// </summary>
	internal static bool isReplayChallenge = false;
	internal static byte[] replayBytes = null;
	internal static string replayCharacterScene = string.Empty;
	internal static int replayStartingSpot = -1;
	internal static int replayScore = -1;
	internal static string replayFacebookId = string.Empty;
	/// <summary>
	/// Zero means the player spawns at GetStartingSpawnPoint(true). Leaving the results screen
	/// resets it to zero, and only a fetched replay sets it otherwise.
	/// </summary>
	internal static int startingSpot = 0;
	private static ProgressionEntry _activeLevel = new ProgressionEntry();
	private static CharacterEntry _activeCharacter = new CharacterEntry();
	private static EquippableEntry _activeSnowboard = new EquippableEntry();
	private static EquippableEntry _activeSkis = new EquippableEntry();
	
	/// <summary>
	/// Lazily resolved: an entry that is null or has an id of zero or below counts as unset, and
	/// the getter replaces it with ProgressionManager's GetNextLevel(true). The result is cached
	/// until a setter overwrites it.
	/// </summary>
	internal static ProgressionEntry activeLevel
	{
		get
		{
			if (_activeLevel == null || _activeLevel.id <= 0)
				_activeLevel = ProgressionManager.instance.GetNextLevel(true);

			return _activeLevel;
		}
		set
		{
			_activeLevel = value;
		}
	}
	
	/// <summary>
	/// When unset, reads the item id in the character slot. It first checks that this id is a known
	/// managed entry, then scans every CharacterEntry for one whose item id matches. If nothing
	/// matches, the placeholder stays and the lookup repeats on the next get.
	/// </summary>
	internal static CharacterEntry activeCharacter
	{
		get
		{
			if (_activeCharacter == null || _activeCharacter.id <= 0)
			{
				int itemId = EquipmentManager.instance.equipmentSlots[slot_Character];
				Dictionary<int, ManagedEntry> managedEntryDict = JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)];
				if (managedEntryDict.ContainsKey(itemId))
				{
					foreach (KeyValuePair<int, ManagedEntry> kvp in JsonManager.ManagedEntriesDictionary[typeof(CharacterEntry)])
					{
						CharacterEntry entry = kvp.Value as CharacterEntry;
						if (entry.item.id == itemId)
						{
							_activeCharacter = entry;
							break;
						}
					}
				}
			}
			return _activeCharacter;
		}
		set
		{
			_activeCharacter = value;
		}
	}
	
	/// <summary>
	/// Routes both reads and writes by the active character's type: a Skis character uses
	/// activeSkis, and any other type uses activeSnowboard. Changing the character therefore
	/// changes which equipment this property refers to.
	/// </summary>
	internal static EquippableEntry activeEquipment
	{
		get
		{
			if (activeCharacter.type == EquipmentType.Skis)
				return activeSkis;
			else
				return activeSnowboard;
		}
		set
		{
			if (activeCharacter.type == EquipmentType.Skis)
				activeSkis = value;
			else
				activeSnowboard = value;
		}
	}
	
	/// <summary>
	/// Same lazy lookup as activeCharacter, but it uses the snowboard slot and scans
	/// EquippableEntry values.
	/// </summary>
	internal static EquippableEntry activeSnowboard
	{
		get
		{
			if (_activeSnowboard == null || _activeSnowboard.id <= 0)
			{
				int itemId = EquipmentManager.instance.equipmentSlots[slot_Snowboard];
				Dictionary<int, ManagedEntry> managedEntryDict = JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)];
				if (managedEntryDict.ContainsKey(itemId))
				{
					foreach (KeyValuePair<int, ManagedEntry> kvp in JsonManager.ManagedEntriesDictionary[typeof(EquippableEntry)])
					{
						EquippableEntry entry = kvp.Value as EquippableEntry;
						if (entry.item.id == itemId)
						{
							_activeSnowboard = entry;
							break;
						}
					}
				}
			}
			return _activeSnowboard;
		}
		set
		{
			_activeSnowboard = value;
		}
	}
	
	/// <summary>
	/// Same lazy lookup as activeSnowboard, but it reads the skis slot; both properties scan the
	/// same EquippableEntry dictionary.
	/// </summary>
	internal static EquippableEntry activeSkis
	{
		get
		{
			if (_activeSkis == null || _activeSkis.id <= 0)
			{
				int itemId = EquipmentManager.instance.equipmentSlots[slot_Skis];
				Dictionary<int, ManagedEntry> managedEntryDict = JsonManager.ManagedEntriesDictionary[typeof(ManagedEntry)];
				if (managedEntryDict.ContainsKey(itemId))
				{
					foreach (KeyValuePair<int, ManagedEntry> kvp in JsonManager.ManagedEntriesDictionary[typeof(EquippableEntry)])
					{
						EquippableEntry entry = kvp.Value as EquippableEntry;
						if (entry.item.id == itemId)
						{
							_activeSkis = entry;
							break;
						}
					}
				}
			}
			return _activeSkis;
		}
		set
		{
			_activeSkis = value;
		}
	}
	
	public static GameManager instance { get { return Singleton<GameManager>.instance; } }
	
	/// <summary>
	/// Drops any combo in progress and any open window without the lost-combo sound that the Update
	/// countdown plays on expiry.
	/// </summary>
	public void ClearCombo()
	{
		isQuickComboStarted = false;
		isQuickComboActive = false;
		quickComboTimer = 0f;
		quickComboCount = 0;
		GUIHudScreen.instance.DeactivateComboTimer();
	}
	
	/// <summary>
	/// Only a combo opened by StartComboEvent counts. Ending it opens a five-second window in which
	/// the next StartComboEvent chains, and Gameplay's Update counts that window down.
	/// </summary>
	public void EndComboEvent()
	{
		if (isQuickComboStarted)
		{
			isQuickComboStarted = false;
			isQuickComboActive = true;
			quickComboTimer = 5f;
			UpdateComboTimerText();
			GUIHudScreen.instance.ActivateComboTimer();
		}
	}
	
	private void UpdateComboTimerText()
	{
		GUIHudScreen.instance.comboTimerText.SetText(quickComboTimer.ToString("N1"));
	}
	
	/// <summary>
	/// The guard ignores repeated starts while a combo is in progress. A start outside a window
	/// only marks the combo as started. Inside a window the chain count rises and adds 0.25 per
	/// count to scoreMultiplier: the third chained combo adds 0.75, bringing the run total to
	/// 0.25+0.5+0.75 = 1.5.
	/// </summary>
	public void StartComboEvent()
	{
		if (isQuickComboStarted) return;
		isQuickComboStarted = true;
		if (isQuickComboActive)
		{
			GameSounds.PlayClip(GameSounds.instance.quickComboHit);
			quickComboCount++;
			// Reported only on the exact fifth chained combo; later counts do not report it again.
			if (quickComboCount == 5)
			{
				ChallengeManager.instance.SetScore(2103204038/*stringtoint("UNLOCK_QUICK_COMBO_5")*/, 1);
			}
			float delta = 0.25f * quickComboCount;
			AddScoreMultiplier(delta);
			GUIHudScreen.instance.ActivateQuickCombo(quickComboCount, delta);
			GUIHudScreen.instance.DeactivateComboTimer();
			// Goals receive two reports: a plain combo of 1, and the current chain length flagged
			// as a quick combo.
			GoalEntry.GotCombo(1, false);
			GoalEntry.GotCombo(quickComboCount, true);
		}
	}
	
	/// <summary>
	/// Before any spawn trigger is reached, the snapshot still holds the zeros set by
	/// ResetGameplay, so a respawn then resets score, coins and the run multiplier to zero.
	/// </summary>
	public void Respawning()
	{
		// restore to last spawn point if we have a valid one
		if (saved_coins >= 0)
		{
			coins = saved_coins;
			score = saved_score;
			scoreMultiplier = saved_multiplier;
			UpdateCoinsText();
			UpdateScoreText();
			UpdateMultiplierText();
		}
	}
	
	/// <summary>
	/// Only score, coins and the run multiplier are captured. Time, hang time, rail time, tricks,
	/// bails and gate counts keep accumulating across respawns.
	/// </summary>
	public void SpawnPointTriggerReached()
	{
		// save state at last spawn point
		saved_score = score;
		saved_coins = coins;
		saved_multiplier = scoreMultiplier;
	}
	
	public void SetScoreMultiplier(float val)
	{
		scoreMultiplier = val;
		UpdateMultiplierText();
	}
	
	public void AddScoreMultiplier(float val)
	{
		SetScoreMultiplier(scoreMultiplier + val);
		UpdateMultiplierText();
	}
	
	/// <summary>
	/// Example: with two challenges completed, permanentMultiplier is 2.0, and a run multiplier of
	/// 0.75 gives 2.75. A run multiplier of zero or below is ignored rather than subtracted.
	/// </summary>
	public float Multiplier
	{
		get
		{
			float value = permanentMultiplier;
			if (scoreMultiplier > 0f) value += scoreMultiplier;
			return value;
		}
	}
	
	private void UpdateMultiplierText()
	{
		GUIHudScreen.instance.multiplierText.SetText(Multiplier.ToString("N1") + "x");
	}
	
	/// <summary>
	/// Example: 10 coins with the double-cash boost used add 10 × (1 + 1) = 20.
	/// </summary>
	public void AddCoins(int number)
	{
		coins += number * (1 + boostDoubleCashUsed);
		UpdateCoinsText();
	}
	
	private void UpdateCoinsText()
	{
		GUIHudScreen.instance.coinsText.SetText("$" + coins.ToString("N0"));
	}
	
	/// <summary>
	/// Example: s = 100 with Multiplier 1.75 and the double-points boost gives 100 × 1.75 × 2 =
	/// 350. Goals are credited with the rounded value, and the unrounded value is returned to the
	/// caller.
	/// </summary>
	public float AddScore(float s, GoalTrickLimitation limitation)
	{
		float value = s * Multiplier * (1 + boostDoublePointsUsed);
		score += value;
		GoalEntry.GotPoints(Mathf.RoundToInt(value), limitation);
		UpdateScoreText();
		return value;
	}
	
	private void UpdateScoreText()
	{
		GUIHudScreen.instance.scoreText.SetText(Mathf.RoundToInt(score).ToString("N0"));
	}
	
	/// <summary>
	/// Runs on every entry to InitializeGameplay, whether after a level load or after Restart, so
	/// it must leave the class describing a fresh run. It also spends one of each held boost for
	/// that run.
	/// </summary>
	private void ResetGameplay()
	{
		score = 0f;
		time = 0f;
		coins = 0;
		scoreMultiplier = 0f;
		hangTime = 0f;
		railTime = 0f;
		totalTricks = 0;
		totalBails = 0;
		cashGatesHit = 0;
		multiplierGatesHit = 0;
		comboGatesHit = 0;
		pointGatesHit = 0;
		saved_coins = 0;
		saved_score = 0f;
		saved_multiplier = 0f;
		// A run that starts with a boost held uses one: the boosts data lists double points, then double cash.
		PurchasableCountEntry[] boosts = ((PurchasableCountEntryData)JsonManager.GetJsonData(typeof(PurchasableCountEntryData))).entries;
		boostDoublePointsUsed = UseBoost(boosts[0].item.id);
		boostDoubleCashUsed = UseBoost(boosts[1].item.id);
		isQuickComboActive = false;
		quickComboTimer = 0f;
		quickComboCount = 0;
		
		// The HUD may not exist yet, so it is guarded here; the Update*Text calls below use
		// GUIHudScreen.instance without a check.
		if (GUIHudScreen.instance != null)
			GUIHudScreen.instance.Reset();
		
		activeLevel.isNewHighScore = false;
		// Reloaded from save on each run, so a permanentMultiplier changed by a challenge
		// completed earlier carries into the next run.
		permanentMultiplier = (float)SaveDataInterface.Get("Multiplier");
		
		Gate.Reset();
		Destructable.Reset();
		Jump.Reset();
		SpawnPointTrigger.Reset();
		
		UpdateCoinsText();
		UpdateScoreText();
		UpdateMultiplierText();
	}
	
	/// <summary>
	/// Takes one of the boost item if one is held: 1 if one was used, else 0.
	/// </summary>
	private int UseBoost(int item)
	{
		int count = InventoryManager.instance.GetItemCount(item);
		if (count > 0)
			InventoryManager.instance.SetItemCount(item, count - 1);
		return Math.Min(count, 1);
	}
	
	/// <summary>
	/// Sets the permanent multiplier to 1 plus 0.5 per completed challenge: 4 completed gives 3.0.
	/// The change applies to Multiplier at once, even mid-run.
	/// </summary>
	private void ChallengeCompleted(ChallengeEntry entry)
	{
		int numberCompleted = ChallengeManager.instance.GetNumberCompleted();
		AnalyticsManager.GlobalEvent("Achievement", Util.GetEnglishString(entry.headingEntry));
		AnalyticsManager.LevelAndSessionEvent("Achievement", Util.GetEnglishString(entry.headingEntry));
		AnalyticsManager.LevelAndSessionCounter("Achievements");
		
		permanentMultiplier = 1.0f + (numberCompleted * 0.5f);
		GeneratedPlugin.DebugLog((object)("Challenge completed: " + entry.displayName + ", numberCompleted: " + numberCompleted + ", permMult: " + permanentMultiplier.ToString("N1") + "x"));
		SaveDataInterface.Set("Multiplier", permanentMultiplier);
		// During gameplay the stat refresh and save are left to RunComplete, which saves at the
		// end of the run.
		if (!IsGameplay())
		{
			UpdateStats();
			SaveDataInterface.Save();
		}
	}
	
	private void ChallengeUpdated(ChallengeEntry entry, int score)
	{
	}
	
	private void PlayerAuthenticated()
	{
		refreshScores = true;
	}
	
	private void CurrencyUpdated()
	{
		UpdateStats();
	}
	
	/// <summary>
	/// Destroys the player, the replay ghost together with its floating name object, and the second
	/// player. It runs on entry to Restart and to ExitGameplay.
	/// </summary>
	private void CleanupSkaters()
	{
		if (skater != null) Destroy(skater.gameObject);
		if (replaySkater != null)
		{
			Destroy(replaySkater.gameObject);
			if (replaySkater.replay.replayerNameObject != null) Destroy(replaySkater.replay.replayerNameObject.gameObject);
		}
		if (skaterP2 != null) Destroy(skaterP2.gameObject);
	}
	
	/// <summary>
	/// Runs once, on the frame the state changes; per-frame waiting for each state lives in Update.
	/// </summary>
	private void EnterState()
	{
		switch (state)
		{
			case GameState.Startup:
			{
				// Startup is entered only through the initial value of nextState, so these event
				// subscriptions are made once.
				Input.multiTouchEnabled = false;
				SimpleInventoryManager.CurrencyUpdated += CurrencyUpdated;
				
				ChallengeManager.challengeCompleted += ChallengeCompleted;
				ChallengeManager.challengeUpdated += ChallengeUpdated;
				
				// Needed because the loading states call Application.LoadLevel, which replaces the
				// loaded scenes; without it this manager and its per-run fields would be
				// destroyed.
				DontDestroyOnLoad(this);
			}break;
			case GameState.ToMenu:
			{
				// Closes any dialog left by an earlier loading step before opening a new one, so
				// only one loading dialog is tracked in loadingDialogId.
				DialogManager.instance.CloseDialog(loadingDialogId);
				loadingDialogId = DialogManager.instance.DoLoadingDialog(Util.GetLocalizedString(/*"Loading"*/(ManagedEntryRef)1865194527) + " . . .");
				
				GUIManager.instance.LoadShellUI(loadingDialogId);
			} break;
			
			case GameState.Menu:
			{
				MusicManager.Play("menu", 1.0f);
				
				// Returning from gameplay reaches Menu through Loading and must re-enable the
				// shell screens and fade the white overlay out. The first arrival from ToMenu gets
				// its screens from ExitState(ToMenu) instead.
				if (lastState == GameState.Loading)
				{
					if (!GUIPersistentScreen.instance.gameObject.active)
						GUIPersistentScreen.instance.SetEnabled(true);
					GUIMainMenuScreen.instance.SetEnabled(true);
					GUILoadingScreen.instance.ActivateWhiteFade(false, 1f, false); //don't shrink screen
				}
			} break;
			case GameState.MenuToLoading:
			{
				// Starts the white fade with the character's loading icon; Update waits for
				// GUILoadingScreen.IsDone before unloading the menu.
				GUILoadingScreen.instance.SetLoadingIcon(activeCharacter.loadingIcon);
				string activeString = Util.GetLocalizedString(activeLevel.nameEntry) + " " + Util.GetLocalizedString(activeLevel.descriptionEntry);
				
				Analytics.Screen(activeString);
				
				GUILoadingScreen.instance.ActivateWhiteFade(true, 0.3f, true); //shrink loading screen
			} break;
			// Stops the music and starts the fade; Update waits for the fade before unloading the
			// level.
			case GameState.GameplayToLoading:
			{
				MusicManager.Stop(0.3f);
				
				GUILoadingScreen.instance.ActivateWhiteFade(true, 0.3f, true); //shrink loading screen
			} break;
			// Removes the current skaters and fades to white without shrinking. Update waits for a
			// fully opaque fade before respawning, so the swap happens behind the overlay.
			case GameState.Restart:
			{
				CleanupSkaters();
				
				GUILoadingScreen.instance.ActivateWhiteFade(true, 0.3f, false); //don't shrink loading screen
			} break;
			// The reset must come before SpawnPlayer so the new skater starts with zeroed
			// counters. Update then waits for the coroutine to assign and initialize the skater.
			case GameState.InitializeGameplay:
			{
				ResetGameplay();
				SpawnPlayer(false);
			} break;
			case GameState.GameplayWarmup:
			{
				MusicManager.Play("gameplay", 2.0f);
				// Every goal of the level is reset so progress from a previous attempt does not
				// carry into this run.
				for (int i = 0; i < activeLevel.goalEntries.Count; i++)
				{
					activeLevel.goalEntries[i].Reset();
				}
				
				GUIWarmupScreen.instance.SetEnabled(true);
				isTutorialPaused = false;
			} break;
			case GameState.Gameplay:
			{
				// Keeps the screen awake only while in Gameplay; ExitState(Gameplay) returns it to
				// the system setting.
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				// Coming back from a pause goes on with the same run.
				if (lastState != GameState.Resuming)
				{
					time = 0f;
					GameSounds.PlayClip(GameSounds.instance.runStart);
					AnalyticsManager.LevelStart();
					AnalyticsManager.SessionEvent("Run", Util.GetEnglishString(activeLevel.nameEntry));
					AnalyticsManager.LevelEvent("Run", Util.GetEnglishString(activeLevel.nameEntry));
				}
				// Skaters stay frozen until marked ready here, so the player, the ghost and the
				// second player all start on the same frame.
				skater.ready = true;
				if (isReplayChallenge && replaySkater != null) replaySkater.ready = true;
				if (isTwoPlayerMode && skaterP2 != null) skaterP2.ready = true;
				// Trail renderers are left untouched on low-end devices; elsewhere only the trails
				// matching the equipment type are enabled.
				if (!SystemIdentifier.instance.IsLowEndGraphicsDevice())
				{
					bool isSkis = activeEquipment.type == EquipmentType.Skis;
					skater.skiLeftTrailRenderer.enabled = isSkis;
					skater.skiRightTrailRenderer.enabled = isSkis;
					skater.snowboardTrailRenderer.enabled = !isSkis;
				}
			} break;
			case GameState.Paused:
			{
				UpdateStats();
				GUIHudScreen.instance.Pause();
				GUIPauseScreen.instance.SetEnabled(true);
			} break;
			case GameState.Resuming:
			{
			} break;
			case GameState.ResultsScreen:
			{
				// The rounded score picks the medal. The matching flag is set on the skater, and a
				// score with no medal falls to the default branch and sets the fail flag.
				switch (activeLevel.GetMedalForScore(Mathf.RoundToInt(score)))
				{
					case Medal.Gold:
					{
						skater.iGold = true;
						GameSounds.PlayClip(GameSounds.instance.runCompleteGold);
					} break;
					case Medal.Silver:
					{
						skater.iSilver = true;
						GameSounds.PlayClip(GameSounds.instance.runCompleteSilver);
					} break;
					case Medal.Bronze:
					{
						skater.iBronze = true;
						GameSounds.PlayClip(GameSounds.instance.runCompleteBronze);
					} break;
					default:
					{
						skater.iFail = true;
						GameSounds.PlayClip(GameSounds.instance.runCompleteBronze);
					} break;
				}
				
				GUIHudScreen.instance.SetEnabled(false);
				GUIResultsScreen.instance.SetEnabled(true);
			} break;
			case GameState.ExitGameplay:
			{
				isReplayChallenge = false;
				CleanupSkaters();
			} break;
		}
	}
	
	/// <summary>
	/// Runs while state still holds the state being left and before lastState is updated, so
	/// lastState here is the state before that one.
	/// </summary>
	private void ExitState()
	{
		switch (state)
		{
			case GameState.Startup:
			{
				// Upgrade values and stats are computed only once Startup is done, since Startup
				// waits for MasterObject.initialized.
				Upgrades.UpdateUpgradeValues();
				
				UpdateStats();
			} break;
			case GameState.ToMenu:
			{
				refreshScores = true;
				
				// Example: on first launch the flow goes Startup, ToMenu, Menu. When ToMenu exits,
				// lastState is Startup, so the landing screen opens instead of the main menu.
				if (lastState == GameState.Startup)
				{
					GUILandingScreen.instance.SetEnabled(true);
				}
				else
				{
					GUIMainMenuScreen.instance.SetEnabled(true);
				}
				
				GUIPersistentScreen.instance.SetEnabled(true);
				DialogManager.instance.CloseDialog(loadingDialogId);
			} break;
			case GameState.Paused:
			{
				GUIPauseScreen.instance.SetEnabled(false);
			} break;
			// Resuming lasts only until its first handled frame, and the HUD is unpaused as it
			// exits, just before Gameplay is entered.
			case GameState.Resuming:
			{
				GUIHudScreen.instance.UnPause();
			} break;
			case GameState.Menu:
			{
				MusicManager.Stop(0.3f);
				GUIPersistentScreen.instance.SetEnabled(false);
			} break;
			case GameState.Gameplay:
			{
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
			} break;
			// The white overlay fades out once the skater is ready and warmup begins.
			case GameState.InitializeGameplay:
            {
                GUILoadingScreen.instance.ActivateWhiteFade(false, 1f, true);
            } break;
            // The HUD appears only when warmup ends. Clearing checkedTutorial here lets the
            // carving tutorial fire once in the run that follows.
            case GameState.GameplayWarmup:
			{
				GUIHudScreen.instance.SetEnabled(true);
				checkedTutorial = false;
			} break;
			// Resets the spawn spot and the replay flag. The next run then uses the default start
			// unless a fetched replay sets them again.
			case GameState.ResultsScreen:
			{
				GUIResultsScreen.instance.SetEnabled(false);
				
				isReplayChallenge = false;
				startingSpot = 0;
			} break;
		}
	}
	
	/// <summary>
	/// A transition frame does no per-state work; the handlers below run only on frames with no
	/// pending change. A handler that sets nextState takes effect one frame later. For example,
	/// Resuming is entered on frame N, its handler sets Gameplay on frame N+1, and the switch
	/// happens on frame N+2.
	/// </summary>
	private void Update()
	{
		if (state != nextState)
		{
			GeneratedPlugin.DebugLog((object)("GameState: " + state + " => " + nextState));
			ExitState();
			lastState = state;
			state = nextState;
			stateTimer = 0f;
			stateFrames = 0;
			EnterState();
		}
		else
		{
			stateFrames++;
			stateTimer += Time.deltaTime;
			switch (state)
			{
				case GameState.Startup:
				{
					// Leaves Startup only after the master object has initialized and any
					// progression spawner has finished; with no spawner present, the wait is on
					// the master object alone.
					if (MasterObject.initialized)
					{
						if (ProgressionSpawner.instance == null || ProgressionSpawner.instance.finishedSpawning)
						{
							AnalyticsManager.SessionStart();
							nextState = GameState.ToMenu;
						}
					}
				} break;
				case GameState.ToMenu:
				{
					// Waits for both the UI screens and bundle loading, then deactivates the
					// postloader and may show an interstitial before entering Menu.
					if (GUIManager.areScreensInitialized && SimpleBundleManager.instance.IsDoneLoading())
					{
						if (Postloader.instance != null)
							Postloader.instance.Deactivate();
						
						if (InterstitialManager.instance != null && InterstitialManager.instance.CanShowInterstitial())
						{
							InterstitialManager.instance.ShowInterstitial();
						}
						nextState = GameState.Menu;
					}
				} break;
				case GameState.Menu:
				{
				} break;
				case GameState.MenuToLoading:
				{
					// After the fade, loads the "Unloader" scene to replace the menu, then reopens
					// the loading dialog showing the level name and description.
					if (GUILoadingScreen.instance.IsDone())
					{
						Unloader.Reset();
						Application.LoadLevel("Unloader");
						DialogManager.instance.CloseDialog(loadingDialogId);
						loadingDialogId = DialogManager.instance.DoLoadingDialog(Util.GetLocalizedString(activeLevel.nameEntry) + " " + Util.GetLocalizedString(activeLevel.descriptionEntry) + " . . .");
						nextState = GameState.MenuUnLoading;
					}
				} break;
				case GameState.MenuUnLoading:
				{
					if (Unloader.isDone)
					{
						// Low-end devices load the level scene with the "_3gs" suffix. The level
						// and the in-game UI load together under the same loading dialog.
						string scene = activeLevel.scene;
						if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) scene += "_3gs";
						SimpleBundleManager.instance.LoadLevelAsync(scene);
						GUIManager.instance.LoadInGameUI(loadingDialogId);
						nextState = GameState.MenuLoadingScene;
					}
				} break;
				case GameState.MenuLoadingScene:
				{
					// Feeds bundle progress to the loading bar on every frame until the level
					// finishes loading.
					DialogManager.instance.UpdateLoadingBar(loadingDialogId, SimpleBundleManager.instance.GetLoadProgress());
					if (SimpleBundleManager.instance.IsDoneLoading())
					{
						nextState = GameState.Loading;
					}
				} break;
				// Mirrors MenuToLoading for leaving a level, but shows a generic loading label and
				// continues to GameplayUnLoading.
				case GameState.GameplayToLoading:
				{
					if (GUILoadingScreen.instance.IsDone())
					{
						Unloader.Reset();
						Application.LoadLevel("Unloader");
						DialogManager.instance.CloseDialog(loadingDialogId);
						loadingDialogId = DialogManager.instance.DoLoadingDialog(Util.GetLocalizedString(/*"Loading"*/(ManagedEntryRef)1865194527) + " . . .");
						nextState = GameState.GameplayUnLoading;
					}
				} break;
				case GameState.GameplayUnLoading:
				{
					if (Unloader.isDone)
					{
						// After the level is unloaded, the shell UI is loaded and the replay flag
						// is cleared, so a finished challenge does not affect the next run.
						nextState = GameState.Loading;
						GUIManager.instance.LoadShellUI(loadingDialogId);
						isReplayChallenge = false;
					}
				} break;
				// Once screens, spawner and bundles are ready, the route depends on lastState.
				// MenuLoadingScene, or MenuToLoading via DebugAlreadyLoadedIntoLevel, goes on to
				// InitializeGameplay, and GameplayUnLoading goes to Menu. Any other lastState
				// leaves the machine waiting here.
				case GameState.Loading:
				{
					if (GUIManager.areScreensInitialized)
						{
							if (ProgressionSpawner.instance == null || ProgressionSpawner.instance.finishedSpawning)
							{
								if (SimpleBundleManager.instance.IsDoneLoading())
								{
									DialogManager.instance.CloseDialog(loadingDialogId);
									if (lastState == GameState.MenuLoadingScene || lastState == GameState.MenuToLoading)
										nextState = GameState.InitializeGameplay;
									else if (lastState == GameState.GameplayUnLoading)
										nextState = GameState.Menu;
								}
							}
						}
				} break;
				case GameState.InitializeGameplay:
				{
					// skater is assigned by the LoadPlayerScene coroutine only after its scene
					// finishes loading. Warmup starts once the skater is initialized and its first
					// ragdoll exists.
					if (skater != null)
					{
						if (skater.isInitialized)
						{
							if (skater.bailing.firstDollCreated)
							{
								nextState = GameState.GameplayWarmup;
							}
						}
					}
				} break;
				case GameState.GameplayWarmup:
				{
					// Warmup ends after five seconds in the state, or earlier on a tap.
					bool isTap = InputEx.GetMouseButtonDown(0);
					if ((stateTimer > 5f || isTap))
                    {
						GUIWarmupScreen.instance.SetEnabled(false);
						nextState = GameState.Gameplay;
					}

				} break;
				case GameState.Restart:
				{
					// Waits until the white overlay is fully opaque, then resets the spawner.
					// Entering InitializeGameplay afterwards runs ResetGameplay and SpawnPlayer
					// again.
					if (GUILoadingScreen.instance.GetAlpha() == 1)
					{
						if (ProgressionSpawner.instance != null)
						{
							ProgressionSpawner.instance.Reset();
						}
						nextState = GameState.InitializeGameplay;
					}
				} break;
				// A one-frame pass-through: ExitState(Resuming) unpauses the HUD, and
				// EnterState(Gameplay) sees lastState == Resuming and skips the run-start sound
				// and analytics.
				case GameState.Resuming:
				{
					nextState = GameState.Gameplay;
				} break;
				case GameState.Gameplay:
				{
					time += Time.deltaTime;
					
					// Air is checked first, so a frame counts toward hang time or rail time but
					// never both.
					if (skater.AirState(skater.lState))
					{
						hangTime += Time.deltaTime;
					}
					else if (skater.IsGrinding(skater.lState))
					{
						railTime += Time.deltaTime;
					}
					
					// The window counts down only while no new combo is in progress. After
					// EndComboEvent sets five seconds, at 60 frames per second it runs out after
					// about 300 frames, playing the lost sound and resetting the chain to zero.
					if (isQuickComboActive && !isQuickComboStarted)
					{
						quickComboTimer -= Time.deltaTime;
						if (quickComboTimer <= 0)
						{
							GameSounds.PlayClip(GameSounds.instance.quickComboLost);
							isQuickComboActive = false;
							quickComboCount = 0;
							GUIHudScreen.instance.DeactivateComboTimer();
						}
						else
						{
							UpdateComboTimerText();
						}
					}
					if (!checkedTutorial && skater.lState == Skater.Loco.Coasting)
					{
						TutorialManager.ActivateStage(TutorialStage.Carving);
						checkedTutorial = true;
					}
				} break;
			}
		}
	}
	
	/// <summary>
	/// Asks Unity to unload assets no longer referenced and forces a garbage collection before
	/// logging the warning.
	/// </summary>
	public void ReceivedMemoryWarning(string message)
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		GeneratedPlugin.DebugLogWarning((object)("Got Memory Warning: " + message));
	}
	
	public bool IsGameplay()
	{
		return state == GameState.Gameplay;
	}
	
	public bool IsResultsScreen()
	{
		return state == GameState.ResultsScreen;
	}
	
	/// <summary>
	/// Gameplay code should treat resuming, restart, tutorial pauses and leaving gameplay as paused, not just
	/// the Paused state.
	/// </summary>
	public bool IsPaused()
	{
		return state == GameState.Paused || state == GameState.Resuming || state == GameState.Restart ||
			(state == GameState.Gameplay && isTutorialPaused) || state == GameState.GameplayToLoading;
	}
	
	public bool IsPlayback()
	{
		return state == GameState.Playback;
	}
	
	public bool IsPausedPlayback()
	{
		return state == GameState.PausedPlayback;
	}
	
	/// <summary>
	/// Jumps into the flow as if a level were already loading. Setting state to MenuToLoading and
	/// nextState to Loading makes the next Update record lastState as MenuToLoading, which the
	/// Loading handler routes to InitializeGameplay; ExitState has no MenuToLoading case, so
	/// nothing runs on the way out.
	/// </summary>
	public void DebugAlreadyLoadedIntoLevel()
	{
		state = GameState.MenuToLoading;
		nextState = GameState.Loading;
	}
	
	/// <summary>
	/// Each request method below only sets nextState, and only from the listed states; a call in
	/// any other state is ignored. The change takes effect on the next Update.
	/// </summary>
	public void StartGame()
	{
		if (state == GameState.Menu)
			nextState = GameState.MenuToLoading;
	}
	
	public void PauseGame()
	{
		// Pausing is also accepted during Restart, which IsPaused already reports as paused.
		if (state == GameState.Gameplay || state == GameState.Restart)
			nextState = GameState.Paused;
	}
	
	public void UnPauseGame()
	{
		if (state == GameState.Paused)
			nextState = GameState.Resuming;
	}
	
	public void ResumeGame()
	{
		if (state == GameState.Paused)
			nextState = GameState.Resuming;
	}
	
	public void RestartGame()
	{
		if (state == GameState.ResultsScreen || state == GameState.Paused)
			nextState = GameState.Restart;
	}
	
	public void SkipIntroCamera()
	{
		if (state == GameState.GameplayIntroCamera)
			nextState = GameState.GameplayWarmup;
	}
	
	/// <summary>
	/// From results, the level advances before leaving so the menu offers the next level; from
	/// pause, the current level stays active.
	/// </summary>
	public void GotoMainMenu()
	{
		if (state == GameState.ResultsScreen || state == GameState.Paused)
		{
			if (state == GameState.ResultsScreen)
			{
				activeLevel = ProgressionManager.instance.GetNextLevel();
			}
			nextState = GameState.GameplayToLoading;
		}
	}
	
	/// <summary>
	/// Goes straight to MenuToLoading, which loads the Unloader scene and then the next level's
	/// scene without stopping at the menu.
	/// </summary>
	public void GotoNextLevel()
	{
		if (state == GameState.ResultsScreen)
		{
			activeLevel = ProgressionManager.instance.GetNextLevel();
			nextState = GameState.MenuToLoading;
		}
	}
	
	/// <summary>
	/// Destroys any previous player before the coroutine loads a new one; the coroutine then
	/// reassigns skater once the character scene has loaded.
	/// </summary>
	private void SpawnPlayer(bool inputDisabled)
	{
		if (skater != null)
		{
			GeneratedPlugin.DebugLog((object)("destroy old player"));
			Destroy(skater.gameObject);
		}
		StartCoroutine(LoadPlayerScene(activeCharacter.scene, inputDisabled));
	}
	
	/// <summary>
	/// Loads the character scene additively and waits for it to finish. It takes the first Skater
	/// found as the player, initializes it and places it at the start chosen by startingSpot. It
	/// then targets the camera, loads equipment skins, and finally spawns the ghost and then the
	/// second player, in that order.
	/// </summary>
	private IEnumerator LoadPlayerScene(string scene, bool inputDisabled)
	{
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) scene += "_3gs";
		
		SimpleBundleManager.instance.LoadLevelAdditiveAsync(scene);
		while (!SimpleBundleManager.instance.IsDoneLoading()) yield return 0;
		
		skater = FindObjectOfType(typeof(Skater)) as Skater;
		skater.Init();
		skater.Teleport(activeLevel.GetStartingSpawnPoint(startingSpot == 0));
		
		// For a character whose type is the enum's default value, fakey is taken from the
		// character's isGoofy setting.
		if (activeCharacter.type == default(EquipmentType)) skater.fakey = activeCharacter.isGoofy;
		Transform root = skater.transform;
		
		if (isTwoPlayerMode)
		{
			//destroy player's cameras because a new camera prefab is going to be instantiated for player 1
			Util.SetActive(Camera.main.gameObject, false);
			Transform mc = Instantiate(Resources.Load("Prefabs/MainCameraPlayer1")) as Transform;
			// cameraPlayer1 is read only after a one-frame yield; if it is still unset by then, an
			// error is logged and the camera gets no target.
			yield return 0;
			if (cameraPlayer1 != null)
			{
				// One culling distance per Unity layer: layer 0 is culled beyond 200 units, while
				// a distance of 0 leaves the other layers at the camera's far plane.
				float[] cullDistances = new float[32];
				cullDistances[0] = 200.0f;
				cameraPlayer1.SendMessage("SetTarget", root);
				(cameraPlayer1.GetComponent(typeof(Camera)) as Camera).layerCullDistances = cullDistances;
			}
			else
			{
				GeneratedPlugin.DebugLogError((object)"cameraPlayer1 is null");
			}
		}
		else
		{
			Camera.main.SendMessage("SetTarget", root);
		}
		skaterActorBase = root.gameObject.GetComponent<ActorBase>();
		skaterActorStats = root.gameObject.GetComponent<ActorStats>();
		if (skaterActorStats != null)
		{
			AnalyticsManager.SessionEvent("Character", activeCharacter.displayName);
			AnalyticsManager.LevelEvent("Character", activeCharacter.displayName);
			
			bool isSkier = activeEquipment.type == EquipmentType.Skis;
			skater.isSkier = isSkier;
			string equipEventHeading = "Equipment." + (isSkier ? "Skis" : "Snowboard");
			AnalyticsManager.SessionEvent(equipEventHeading, activeEquipment.displayName);
			AnalyticsManager.LevelEvent(equipEventHeading, activeEquipment.displayName);
			
			// The equipment's item id is looked up among equippable items. When found, it becomes
			// the only entry in the list of additional items.
			int equipmentItemId = (int)activeEquipment.item;
			Dictionary<int, ManagedEntry> itemDict = JsonManager.ManagedEntriesDictionary[typeof(EquippableItem)];
			List<EquippableItem> additionalItems = new List<EquippableItem>();
			if (itemDict.ContainsKey(equipmentItemId))
				additionalItems.Add(itemDict[equipmentItemId] as EquippableSkin);
			
			skaterActorStats.LoadAdditionalItems(additionalItems);
			// The same items go onto the ragdoll used for bails, so the ragdoll matches the
			// skater's look.
			if (skater.bailing != null && skater.bailing.dollInstance != null)
			{
				ActorStats dollstats = skater.bailing.dollInstance.GetComponent<ActorStats>();
				if (dollstats != null)
					dollstats.LoadAdditionalItems(additionalItems);
			}
		}
		
		if (inputDisabled) skaterActorBase.GetComponent<PlayerInput>().DecreaseInputEnable();
		
		// Each of these coroutines finds its new skater as the one not yet initialized. This works
		// only because the player was initialized above and each load finishes before the next
		// starts.
		if (isReplayChallenge && replayBytes != null)
		{
			yield return StartCoroutine(SpawnGhost(replayBytes));
		}
		
		if (isTwoPlayerMode)
		{
			yield return StartCoroutine(LoadPlayer2Scene(scene, inputDisabled));
		}
	}
	
	/// <summary>
	/// Receives the scene name that LoadPlayerScene has already suffixed for low-end devices, so no
	/// suffix is added here. The second player is the uninitialized Skater found after the load; if
	/// several exist, the last one iterated wins.
	/// </summary>
	private IEnumerator LoadPlayer2Scene(string scene, bool inputDisabled)
	{
		SimpleBundleManager.instance.LoadLevelAdditiveAsync(scene);
		while (!SimpleBundleManager.instance.IsDoneLoading()) yield return 0;
		Skater[] skaters = FindObjectsOfType(typeof(Skater)) as Skater[];
		foreach(Skater skaterguy in skaters)
		{
			if(!skaterguy.isInitialized)
			{
				GeneratedPlugin.DebugLog((object)"setting replay skater to uninitialized skater.");
				skaterP2 = skaterguy;
			}
			else
			{
				GeneratedPlugin.DebugLog((object)"Skipping already initialized skater.");
			}
		}
		
		skaterP2.Init();
		// The second player always spawns at GetStartingSpawnPoint(false) and is tagged with
		// skaterIndex 2.
		skaterP2.Teleport(activeLevel.GetStartingSpawnPoint(false));
		skaterP2.skaterIndex = 2;
		Transform root = skaterP2.transform;
		
		if (isTwoPlayerMode)
		{
			Transform mc = Instantiate(Resources.Load("Prefabs/MainCameraPlayer2")) as Transform;
			yield return 0;
			if (cameraPlayer2 != null)
			{
				float[] cullDistances = new float[32];
				cullDistances[0] = 200.0f;
				cameraPlayer2.SendMessage("SetTarget", root);
				(cameraPlayer2.GetComponent(typeof(Camera)) as Camera).layerCullDistances = cullDistances;
			}
			else
			{
				GeneratedPlugin.DebugLogError((object)"cameraPlayer2 is null");
			}
		}
		skaterP2ActorBase = root.gameObject.GetComponent<ActorBase>();
		skaterP2ActorStats = root.gameObject.GetComponent<ActorStats>();
		if (skaterP2ActorStats != null)
		{
			bool isSkier = activeEquipment.type == EquipmentType.Skis;
			string equipEventHeading = "Equipment." + (isSkier ? "Skis" : "Snowboard");
			AnalyticsManager.SessionEvent(equipEventHeading, activeEquipment.displayName);
			AnalyticsManager.LevelEvent(equipEventHeading, activeEquipment.displayName);
			
			int equipmentItemId = (int)activeEquipment.item;
			Dictionary<int, ManagedEntry> itemDict = JsonManager.ManagedEntriesDictionary[typeof(EquippableItem)];
			List<EquippableItem> additionalItems = new List<EquippableItem>();
			if (itemDict.ContainsKey(equipmentItemId))
				additionalItems.Add(itemDict[equipmentItemId] as EquippableSkin);
			
			skaterP2ActorStats.LoadAdditionalItems(additionalItems);
			if (skaterP2.bailing != null && skaterP2.bailing.dollInstance != null)
			{
				ActorStats dollstats = skaterP2.bailing.dollInstance.GetComponent<ActorStats>();
				if (dollstats != null)
					dollstats.LoadAdditionalItems(additionalItems);
			}
		}
		
		if (inputDisabled) skaterP2ActorBase.GetComponent<PlayerInput>().DecreaseInputEnable();
	}
	
	/// <summary>
	/// Loads a ghost skater driven by replay data. The replay's own character scene replaces the
	/// active character when present, and the ghost spawns at the point chosen by
	/// replayStartingSpot.
	/// </summary>
	private IEnumerator SpawnGhost(byte[] byte_buffer)
	{
		if (replaySkater != null)
		{
			GeneratedPlugin.DebugLog((object)"destroy old replayer");
			Destroy(replaySkater.gameObject);
		}
		
		string scene = activeCharacter.scene;
		if(!string.IsNullOrEmpty(replayCharacterScene))
		{
			scene = replayCharacterScene; //override the default character supplied with a replay character we download
			
		}
		if (SystemIdentifier.instance.IsLowEndGraphicsDevice()) scene += "_3gs";
		GeneratedPlugin.DebugLog((object)("character scene is :" + scene));
		SimpleBundleManager.instance.LoadLevelAdditiveAsync(scene);
		while (!SimpleBundleManager.instance.IsDoneLoading()) yield return 0;
		Transform spawnPoint = activeLevel.GetStartingSpawnPoint(replayStartingSpot == 0);
		//have to find skater by looking for uninitialized one since the camera references to the spawnpoint in the loading level cause null references to show up
		Skater[] skaters2 = FindObjectsOfType(typeof(Skater)) as Skater[];
		foreach(Skater skaterguy in skaters2)
		{
			if(!skaterguy.isInitialized)
			{
				GeneratedPlugin.DebugLog((object)"setting replay skater to uninitialized skater.");
				replaySkater = skaterguy;
			}
			else
			{
				GeneratedPlugin.DebugLog((object)"Skipping already initialized skater.");
			}
		}
		
		replaySkater.Init();
		replaySkater.replay.runningFromReplay = true;
		// The replay data is loaded under the level's English name, and the ghost's skier flag
		// comes from that data rather than from the local character.
		replaySkater.replay.LoadReplayData(Util.GetEnglishString(activeLevel.nameEntry), byte_buffer);
		replaySkater.isSkier = replaySkater.replay.replayData.isSkier == 1;
		replaySkater.replay.MakeReplayName();
		replaySkater.Teleport(spawnPoint);
		Transform root = replaySkater.transform;
		ActorStats replaySkaterActorStats = root.gameObject.GetComponent<ActorStats>();
		if (replaySkaterActorStats != null)
		{
			bool isSkier = activeEquipment.type == EquipmentType.Skis;
			string equipEventHeading = "Equipment." + (isSkier ? "Skis" : "Snowboard");
			int equipmentItemId = (int)activeEquipment.item;
			Dictionary<int, ManagedEntry> itemDict = JsonManager.ManagedEntriesDictionary[typeof(EquippableItem)];
			List<EquippableItem> additionalItems = new List<EquippableItem>();
			if (itemDict.ContainsKey(equipmentItemId))
				additionalItems.Add(itemDict[equipmentItemId] as EquippableSkin);
			
			replaySkaterActorStats.LoadAdditionalItems(additionalItems);
			if (replaySkater.bailing != null && replaySkater.bailing.dollInstance != null)
			{
				ActorStats dollstats = replaySkater.bailing.dollInstance.GetComponent<ActorStats>();
				if (dollstats != null)
					dollstats.LoadAdditionalItems(additionalItems);
			}
		}
		
		// Input is turned down on the ghost so that only the replay moves it.
		replaySkater.GetComponent<PlayerInput>().DecreaseInputEnable();
		
		if (replaySkater.replay.replayerNameObject != null)
			GeneratedPlugin.DebugLog((object)("replay name end of spawn " + replaySkater.replay.replayerNameObject.transform.position));
		
		yield return 0;
	}

	/// <summary>
	/// Both checks are needed: a second call in the same frame, or one made while another
	/// transition is pending, is ignored. The run's coins plus a medal bonus go to the player's
	/// currency, so 250 coins with silver adds 750.
	/// </summary>
	public void RunComplete()
	{
		if (state != GameState.Gameplay || nextState != GameState.Gameplay) return;
		int coinsEarnedThisRun = coins;
		activeLevel.SetScore(Mathf.RoundToInt(score));
		Medal medal = activeLevel.GetMedalForScore(Mathf.RoundToInt(score));
		
		switch (medal)
		{
			case Medal.Bronze:
			{
				coinsEarnedThisRun += 100;
			}break;
			
			case Medal.Silver:
			{
				coinsEarnedThisRun += 500;
			}break;
				
			case Medal.Gold:
			{
				coinsEarnedThisRun += 1000;
			}break;
		}
		
		InventoryManager.instance.baseCurrency += coinsEarnedThisRun;
		
		// Only goals newly completed in this run are recorded in the level's completion flags;
		// earlier flags are left as they are.
		for (int i = 0; i < activeLevel.goalEntries.Count; i++)
		{
			if (activeLevel.goalEntries[i].isNewlyCompleted)
			{
				activeLevel.goalsCompleted[i] = true;
			}
		}
		
		// The gate challenge counts only when no gate of any of the four kinds was hit.
		if (cashGatesHit == 0 && pointGatesHit == 0 && multiplierGatesHit == 0 && comboGatesHit == 0)
		{
			ChallengeManager.instance.SetScore(2074897120/*stringtoint("SKIP_ALL_GATES")*/, 1);
		}
		if (totalBails == 0)
		{
			ChallengeManager.instance.SetScore(917883177/*stringtoint("NO_BAILS")*/, 1);
		}
		// Stats are collated before the save so the saved totals include this run.
		CollateStats();
		
		SaveDataInterface.Save();
		
		nextState = GameState.ResultsScreen;
	}
	
	private void CollateStats()
	{
		//high and low vertical meter metrics
		float previousVerticalMetersSkied = (float)SaveDataInterface.Get("VerticalMeters");
		// Descent is the start spawn's height minus the skater's final height, halved: from 500
		// down to 100 this adds 200 to the saved total.
		float sessionVerticalMetersSkied = ((activeLevel.startSpawnPoint.transform.position.y - skater.transform.position.y) / 2.0f);
		float currentVerticalMetersSkied = previousVerticalMetersSkied + sessionVerticalMetersSkied;
		SaveDataInterface.Set("VerticalMeters", currentVerticalMetersSkied);
		
		// Only the higher threshold reached is reported in a given call.
		if(currentVerticalMetersSkied > 8848f) // height of mt everest in meters
		{
			ChallengeManager.instance.SetScore(1810590623/*stringtoint("VERTICAL_METRES_EVEREST")*/, 1);
		}
		else if(currentVerticalMetersSkied > 1609.34) // height of 1 mile in meters
		{
			ChallengeManager.instance.SetScore(1750237217/*stringtoint("VERTICAL_METRES_MILE")*/, 1);
		}
		
		int scoreInt = Mathf.RoundToInt(score);
		int oldScore = (int)SaveDataInterface.Get("HighScore");
		activeLevel.isNewHighScore = false;
		// A new high score must beat the saved best and be above zero; isNewHighScore is cleared
		// first, so it reflects only this run.
		if (scoreInt > oldScore && scoreInt > 0)
		{
			activeLevel.isNewHighScore = true;
			SaveDataInterface.Set("HighScore", scoreInt);
		}
		
		int oldCoins = (int)SaveDataInterface.Get("HighCoins");
		if (coins > oldCoins)
		{
			SaveDataInterface.Set("HighCoins", coins);
		}
		
		float oldHangTime = (float)SaveDataInterface.Get("HighHangTime");
		if (hangTime > oldHangTime)
		{
			SaveDataInterface.Set("HighHangTime", hangTime);
		}
		
		float oldRailTime = (float)SaveDataInterface.Get("HighRailTime");
		if (railTime > oldRailTime)
		{
			SaveDataInterface.Set("HighRailTime", railTime);
		}
		
		Medal medal = activeLevel.GetMedalForScore(scoreInt);
		
		StatManager.UpdateStat(Stat.LastRun_Score, scoreInt.ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_Coins, coins.ToString("N0"));
		StatManager.UpdateStat(Stat.LastRun_Medal, medal.ToString());
		StatManager.UpdateStat(Stat.LastRun_HangTime, hangTime.ToString());
		StatManager.UpdateStat(Stat.LastRun_RailTime, railTime.ToString());
		
		SaveDataInterface.Set("TotalScore", (int)SaveDataInterface.Get("TotalScore") + scoreInt);
		SaveDataInterface.Set("TotalGames", (int)SaveDataInterface.Get("TotalGames") + 1);
		SaveDataInterface.Set("TotalCoins", (int)SaveDataInterface.Get("TotalCoins") + coins);
		SaveDataInterface.Set("TotalHangTime", (float)SaveDataInterface.Get("TotalHangTime") + hangTime);
		SaveDataInterface.Set("TotalRailTime", (float)SaveDataInterface.Get("TotalRailTime") + railTime);
		SaveDataInterface.Set("TotalTime", (float)SaveDataInterface.Get("TotalTime") + time);
		
		// Tricks and bails are added to separate ski and snowboard totals according to the active
		// character's type; UpdateStats adds the two back together for the overall figures.
		if (activeCharacter.type == EquipmentType.Skis)
		{
			SaveDataInterface.Set("TotalSkiTricks", (int)SaveDataInterface.Get("TotalSkiTricks") + totalTricks);
		}
		else
		{
			SaveDataInterface.Set("TotalSnowboardTricks", (int)SaveDataInterface.Get("TotalSnowboardTricks") + totalTricks);
		}
		
		if (activeCharacter.type == EquipmentType.Skis)
		{
			SaveDataInterface.Set("TotalSkiBails", (int)SaveDataInterface.Get("TotalSkiBails") + totalBails);
		}
		else
		{
			SaveDataInterface.Set("TotalSnowboardBails", (int)SaveDataInterface.Get("TotalSnowboardBails") + totalBails);
		}
		
		SaveDataInterface.Set("TotalBoostDoublePoints", (int)SaveDataInterface.Get("TotalBoostDoublePoints") + boostDoublePointsUsed);
		SaveDataInterface.Set("TotalBoostDoubleCash", (int)SaveDataInterface.Get("TotalBoostDoubleCash") + boostDoubleCashUsed);
		
		switch (medal)
		{
			case Medal.Gold: SaveDataInterface.Set("TotalGoldMedals", (int)SaveDataInterface.Get("TotalGoldMedals") + 1); break;
			case Medal.Silver: SaveDataInterface.Set("TotalSilverMedals", (int)SaveDataInterface.Get("TotalSilverMedals") + 1); break;
			case Medal.Bronze: SaveDataInterface.Set("TotalBronzeMedals", (int)SaveDataInterface.Get("TotalBronzeMedals") + 1); break;
		}
		
		if (activeLevel.isNewHighScore)
			GeneratedPlugin.DebugLog((object)("End of Run: New High Score " + scoreInt + " (was: " + oldScore + ")"));
		else
			GeneratedPlugin.DebugLog((object)("End of Run: Failed to improve"));
		
		UpdateStats();
		
		AnalyticsManager.LevelCounter("Level", scoreInt);
		AnalyticsManager.LevelAndSessionCounter("Score", scoreInt);
		AnalyticsManager.LevelAndSessionCounter("Cash", coins);
		AnalyticsManager.LevelAndSessionCounter("Multiplier", Mathf.RoundToInt((float)SaveDataInterface.Get("Multiplier")));
		AnalyticsManager.LevelAndSessionCounter("Gates.Cash", cashGatesHit);
		AnalyticsManager.LevelAndSessionCounter("Gates.Multiplier", multiplierGatesHit);
		AnalyticsManager.LevelAndSessionCounter("Gates.Combo", comboGatesHit);
		AnalyticsManager.LevelAndSessionCounter("Gates.Points", pointGatesHit);
		AnalyticsManager.LevelAndSessionEvent("Medal", medal.ToString());
		AnalyticsManager.LevelAndSessionEvent("PowerupsUsed.DoublePoints", boostDoublePointsUsed.ToString());
		AnalyticsManager.LevelAndSessionEvent("PowerupsUsed.DoubleCash", boostDoubleCashUsed.ToString());
	}
	
	/// <summary>
	/// Rebuilds every displayed stat from saved values and current currency, so it can run at any
	/// time, such as after a currency change or at the end of a run.
	/// </summary>
	public void UpdateStats()
	{
		int baseCurrency = InventoryManager.instance.baseCurrency;
		float multiplier = (float)SaveDataInterface.Get("Multiplier");
		
		int oldScore = (int)SaveDataInterface.Get("HighScore");
		int oldCoins = (int)SaveDataInterface.Get("HighCoins");
		float oldHangTime = (float)SaveDataInterface.Get("HighHangTime");
		float oldRailTime = (float)SaveDataInterface.Get("HighRailTime");
		
		int totalGames = (int)SaveDataInterface.Get("TotalGames");
		int totalScore = (int)SaveDataInterface.Get("TotalScore");
		int totalCoins = (int)SaveDataInterface.Get("TotalCoins");
		float totalHangTime = (float)SaveDataInterface.Get("TotalHangTime");
		float totalRailTime = (float)SaveDataInterface.Get("TotalRailTime");
		float totalTime = (float)SaveDataInterface.Get("TotalTime");
		int totalSkiTricks = (int)SaveDataInterface.Get("TotalSkiTricks");
		int totalSnowboardTricks = (int)SaveDataInterface.Get("TotalSnowboardTricks");
		int totalTricks = totalSkiTricks + totalSnowboardTricks;
		int totalSkiBails = (int)SaveDataInterface.Get("TotalSkiBails");
		int totalSnowboardBails = (int)SaveDataInterface.Get("TotalSnowboardBails");
		int totalBails = totalSkiBails + totalSnowboardBails;
		int totalBoostDoublePoints = (int)SaveDataInterface.Get("TotalBoostDoublePoints");
		int totalBoostDoubleCash = (int)SaveDataInterface.Get("TotalBoostDoubleCash");
		int totalGoldMedals = (int)SaveDataInterface.Get("TotalGoldMedals");
		int totalSilverMedals = (int)SaveDataInterface.Get("TotalSilverMedals");
		int totalBronzeMedals = (int)SaveDataInterface.Get("TotalBronzeMedals");
		int totalMedals = totalGoldMedals + totalSilverMedals + totalBronzeMedals;
		
		// Gold is weighted 3, silver 2 and bronze 1. For example, 2 gold and 1 bronze over 4 games
		// weigh 7, and 7/4 = 1.75 rounds to 2 before the cast to Medal.
		float totalMedalWeighted = (3f * totalGoldMedals + 2f * totalSilverMedals + totalBronzeMedals);
		int averageMedal = totalGames > 0 ? Mathf.RoundToInt(totalMedalWeighted / (float)totalGames) : 0;
		// Integer averages truncate: a total score of 10001 over 4 games shows 2500. With no
		// games, every average is zero rather than a division by zero.
		int averageScore = totalGames > 0 ? totalScore / totalGames : 0;
		int averageCoins = totalGames > 0 ? totalCoins / totalGames : 0;
		float averageHangTime = totalGames > 0 ? totalHangTime / (float)totalGames : 0;
		float averageRailTime = totalGames > 0 ? totalRailTime / (float)totalGames : 0;
		
		Medal averageMedal2 = (Medal)averageMedal;
		int averageBails = totalGames > 0 ? totalBails / totalGames : 0;
		int averageTricks = totalGames > 0 ? totalTricks / totalGames : 0;
		
		string prettyTotalTime = PrettifyTime(totalTime);
		string prettyTotalHangTime = PrettifyTime(totalHangTime);
		string prettyTotalRailTime = PrettifyTime(totalRailTime);
		
		string prettyBestHangTime = PrettifyTime(oldHangTime);
		string prettyBestRailTime = PrettifyTime(oldRailTime);
		string prettyAvgHangTime = PrettifyTime(averageHangTime);
		string prettyAvgRailTime = PrettifyTime(averageRailTime);
		
		StatManager.UpdateStat(Stat.Coins, "$" + baseCurrency.ToString("N0"));
		StatManager.UpdateStat(Stat.Multiplier, multiplier.ToString("N1") + "x");
		StatManager.UpdateStat(Stat.Version, GeneratedBuildData.instance.svnRevision.ToString());
		
		StatManager.UpdateStat(Stat.BestRun_Score, oldScore.ToString("N0"));
		StatManager.UpdateStat(Stat.BestRun_Coins, "$" + oldCoins.ToString("N0"));
		StatManager.UpdateStat(Stat.BestRun_HangTime, prettyBestHangTime);
		StatManager.UpdateStat(Stat.BestRun_HangTime, prettyBestHangTime);
		StatManager.UpdateStat(Stat.BestRun_RailTime, prettyBestRailTime);
		
		StatManager.UpdateStat(Stat.Total_Games, totalGames.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_Coins, "$" + totalCoins.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_HangTime, prettyTotalHangTime);
		StatManager.UpdateStat(Stat.Total_RailTime, prettyTotalRailTime);
		StatManager.UpdateStat(Stat.Total_Time, prettyTotalTime);
		StatManager.UpdateStat(Stat.Total_Tricks, totalTricks.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_SkiTricks, totalSkiTricks.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_SnowboardTricks, totalSnowboardTricks.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_Bails, totalBails.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_SkiBails, totalSkiBails.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_SnowboardBails, totalSnowboardBails.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_Medals, totalMedals.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_GoldMedals, totalGoldMedals.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_SilverMedals, totalSilverMedals.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_BronzeMedals, totalBronzeMedals.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_BoostDoubleCash, totalBoostDoubleCash.ToString("N0"));
		StatManager.UpdateStat(Stat.Total_BoostDoublePoints, totalBoostDoublePoints.ToString("N0"));
		
		StatManager.UpdateStat(Stat.Average_Score, averageScore.ToString("N0"));
		StatManager.UpdateStat(Stat.Average_Coins, "$" + averageCoins.ToString("N0"));
		StatManager.UpdateStat(Stat.Average_Medal, averageMedal2.ToString());
		StatManager.UpdateStat(Stat.Average_HangTime, prettyAvgHangTime);
		StatManager.UpdateStat(Stat.Average_RailTime, prettyAvgRailTime);
		StatManager.UpdateStat(Stat.Average_Bails, averageBails.ToString("N0"));
		StatManager.UpdateStat(Stat.Average_Tricks, averageTricks.ToString("N0"));
	}
	
	/// <summary>
	/// Example: 90 seconds gives "1 min 30 sec", and 3725 seconds gives "1h 2m 5s". Past one day,
	/// seconds are dropped, so 90000 seconds gives "1d 1h 0m". Hours come from span.Hours, which
	/// excludes whole days.
	/// </summary>
	private string PrettifyTime(float time)
	{
		TimeSpan span = TimeSpan.FromSeconds(Convert.ToDouble(time));
		string sec = span.Seconds.ToString("N0");
		string min = span.Minutes.ToString("N0");
		string hr = span.Hours.ToString("N0");
		string dys = span.Days.ToString("N0");
		string rtn = string.Empty;
		if (span.TotalHours > 1d)
		{
			rtn = hr + "h " + min + "m " + sec + "s";
			if (span.TotalDays > 1d)
				rtn = dys + "d " + hr + "h " + min + "m";
		}
		else
		{
			rtn = min + " min " + sec + " sec";
		}
		return rtn;
	}
	
	/// <summary>
	/// The completion event depends on the state at quit. A pause or a pending resume, and the
	/// results screen, are logged at level and session level; any other state logs only a session
	/// event.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (state == GameState.Resuming || state == GameState.Paused)
		{
			AnalyticsManager.LevelAndSessionEvent("Completion", "Pause, Application Quit");
		}
		else if (state == GameState.ResultsScreen)
		{
			AnalyticsManager.LevelAndSessionEvent("Completion", "End of Run, Application Quit");
		}
		else
		{
			AnalyticsManager.SessionEvent("Completion", "Application Quit");
		}
	}
	
	private void OnApplicationPause(bool paused)
	{
	}
	
	private IEnumerator UploadReplay()
	{
		yield return 0;
	}
	
	/// <summary>
	/// Returns the response object at once; the coroutine fills it in later, and callers poll its
	/// ready flag.
	/// </summary>
	internal CreateResponse UploadReplayAndMessage(Skater skater, string level, int score, string targetId)
	{
		CreateResponse createResponse = new CreateResponse();
		StartCoroutine(UploadReplayAndMessage(skater, level, score, targetId, createResponse));
		return createResponse;
	}
	
	/// <summary>
	/// Works in two steps, each awaited by polling ready. The first uploads the encoded replay as
	/// an object. The second sends an inbox message to targetId, carrying that object's id and a
	/// localized challenge text serialized to bytes.
	/// </summary>
	private IEnumerator UploadReplayAndMessage(Skater skater, string level, int score, string targetId, CreateResponse response)
	{
		ActorReplayObject replay_object = new ActorReplayObject();
		int is_skier = skater.isSkier ? 1 : 0;
		replay_object.messageData = ParseInboxMessageInterface.instance.CreateBinaryHash(skater.replay.ConvertReplayData(level, score, is_skier));
		
		CreateResponse upload_replay_response = ParseInterface.instance.Create(replay_object);
		while (!upload_replay_response.ready)
			yield return 0;
		
		if (upload_replay_response.success)
		{
			ReplayPointerMessageData rpmd = (ReplayPointerMessageData)Activator.CreateInstance(typeof(ReplayPointerMessageData));
			rpmd.replayObjectId = upload_replay_response.id;
			rpmd.bodyText = Util.GetLocalizedString(/*"I got"*/(ManagedEntryRef)777162603) + " " + score.ToString("N0") + " " + Util.GetLocalizedString(/*"on"*/(ManagedEntryRef)952267832) + " " + Util.GetLocalizedString(activeLevel.nameEntry) + " " + Util.GetLocalizedString(activeLevel.descriptionEntry) + ". " + Util.GetLocalizedString(/*"Can you beat it?"*/(ManagedEntryRef)1275278669);
			
			Debug.Log("Set replay object id: " + rpmd.replayObjectId);
			MySerializer serializer = new MySerializer();
			MemoryStream stream = new MemoryStream();
			serializer.Serialize(stream, rpmd);
			Debug.Log("stream.Length: " + stream.Length);
			byte[] bytes = stream.ToArray();
			Debug.Log("bytes.Length: " + bytes.Length);
			stream.Close();
			
			CreateResponse message_response = ParseInboxMessageInterface.instance.SendParseMessage(String.Empty
			                                                                                       , LoginFacebookMe.myFacebookEntry.name, LoginFacebookMe.myFacebookEntry.id
			                                                                                       , targetId
			                                                                                       , "You've been challenged by " + LoginFacebookMe.myFacebookEntry.name + "!"
			                                                                                       , bytes
			                                                                                       , "InboxReplayElement");
			while (!message_response.ready)
				yield return 0;
			
			// ready is set before success and id, but no yield separates these assignments, so a
			// coroutine polling ready sees the final outcome.
			response.ready = true;
			
			if (message_response.success)
			{
				response.success = true;
				response.id = message_response.id;
			}
			else
			{
				response.errorMessage = message_response.errorMessage;
			}
		}
		else
		{
			GeneratedPlugin.DebugLogError((object)("Failed to save replay data: " + upload_replay_response.errorMessage));
			// On upload failure, no message is sent; the error is copied into the response before
			// ready is raised.
			response.errorMessage = "Failed to save replay data: " + upload_replay_response.errorMessage;
			response.success = false;
			response.ready = true;
		}
		
		yield return 0;
	}
	
	internal void GetReplayDataAndStartGame(int message_index, string objectId)
	{
		StartCoroutine(FetchReplayData(message_index, objectId));
	}
	
	/// <summary>
	/// Status dialog for the replay download, kept apart from loadingDialogId, which the state
	/// machine uses.
	/// </summary>
	int activeDialogId;
	
	/// <summary>
	/// Looks up the replay object by objectId (at most one result) and decodes its data. It then
	/// reads the level name and finds the matching progression entry, and only then arms the replay
	/// challenge and requests a game start. Any failure along the way leaves gotReplayData false
	/// and offers a retry.
	/// </summary>
	private IEnumerator FetchReplayData(int message_index, string objectId)
	{
		bool gotReplayData = false;
		TutorialManager.instance.Toggle(false);
		activeDialogId = DialogManager.instance.DoStatusDialog(Util.GetLocalizedString(/*"Downloading"*/(ManagedEntryRef)2059388274));
		
		if (!string.IsNullOrEmpty(objectId))
		{
			byte[] replayData = null;
			ParseQuery query = new ParseQuery();
			GeneratedPlugin.DebugLog((object)("looking up replay data for objectId: " + objectId));
			query.AddConstraint("objectId", ParseQueryComparison.Equal, objectId);
			query.limit = 1;
			query.order = "-createdAt";
			query.count = true;
			QueryResponse queryResponse = ParseInterface.instance.Query("ActorReplayObject", query);
			while (!queryResponse.ready)
				yield return 0;
			if (queryResponse.success)
			{
				if (queryResponse.results != null)
				{
					GeneratedPlugin.DebugLog((object)"query succeeded with results!");
					List<ActorReplayObject> aroList = ParseInterface.ConvertArrayListToObjectList<ActorReplayObject>(queryResponse.results);
					if (aroList != null && aroList.Count > 0)
					{
						GeneratedPlugin.DebugLog((object)("aroList is not null, " + aroList.Count + " messages found"));
						replayData = ParseInboxMessageInterface.instance.FromHash(aroList[0].messageData);
					} else {
						GeneratedPlugin.DebugLog((object)"aroList is null or empty, no messages found");
					}
				} else {
					GeneratedPlugin.DebugLogError((object)"query succeeded but there is no results");
				}
			} else {
				GeneratedPlugin.DebugLogWarning((object)"query failed");
			}
			
			if (replayData != null)
			{
				replayBytes = replayData;
				string level_name = InboxReplayElement.GetReplayLevel(replayData);
				if (!string.IsNullOrEmpty(level_name))
				{
					GeneratedPlugin.DebugLog((object)("Attempting to get ProgressionEntry for level: " + level_name));
					ProgressionEntry entry = ProgressionManager.instance.GetProgressionEntryForLevel(level_name);
					if (entry != null)
					{
						// Reported only once the replay's level resolves, just before the
						// challenge state is set up.
						ChallengeManager.instance.SetScore(306556357/*stringtoint("MATCH_PUSH_NOTIFICATION")*/, 1);
						
						replayCharacterScene = InboxReplayElement.GetReplayCharacter(replayData);
						
						GeneratedPlugin.DebugLog((object)("GameManager.replayCharacterScene: " + replayCharacterScene));
						isReplayChallenge = true;
						activeLevel = entry;
						replayStartingSpot = InboxReplayElement.GetReplayStartingSpot(replayData);
						replayScore = InboxReplayElement.GetReplayScore(replayData);
						
						// The player takes the other spawn point from the ghost. If the replay
						// started at spot 1, the player gets spot 0 and
						// GetStartingSpawnPoint(true), while the ghost is passed false; for any
						// other replay spot the two are reversed.
						startingSpot = replayStartingSpot == 1 ? 0 : 1;
						gotReplayData = true;
						// StartGame acts only while the state is Menu.
						GameManager.instance.StartGame();
					}
					else
					{
						GeneratedPlugin.DebugLogError((object)("Could not find ProgressionEntry for level: " + level_name));
					}
				} else {
					GeneratedPlugin.DebugLogError((object)"Could not find level name in replay data");
				}
			}
		} else {
			GeneratedPlugin.DebugLogError((object)"Could not fetch replay data, object id is null");
		}
		
		DialogManager.instance.CloseDialog(activeDialogId);
		if(gotReplayData)
		{
			// On success, the inbox message is removed and the inbox screen is closed.
			InboxManager.instance.DeleteMessage(message_index);
			GUIInboxScreen.instance.SetEnabled(false);
		}
		else
		{
			// The failed arguments are stored so the Try Again button can repeat the whole fetch
			// with the same message and object id.
			retry_index = message_index;
			retry_objectId = objectId;
			DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(/*"Something went wrong"*/(ManagedEntryRef)870521299),
			                                         Util.GetLocalizedString(/*"Try Again?"*/(ManagedEntryRef)1624863625),
			                                         DownLoadTryAgain);
		}
	}
	
	int retry_index;
	string retry_objectId;
	
	/// <summary>
	/// Restarts the download from the beginning with the stored message index and object id.
	/// </summary>
	void DownLoadTryAgain(MUIElement elem)
	{
		GetReplayDataAndStartGame(retry_index, retry_objectId);
	}
}
