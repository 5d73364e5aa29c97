using System.Linq;
using UnityEngine;
using Xunit;

// A run as a player plays it: Play on the landing screen and the main menu, then the warm-up, the ride and the finish.
public class RunTests
{
	/// <summary>Boots (a debug build if asked) and taps Play twice; the run is then loading.</summary>
	internal static void Play(bool debugBuild = false)
	{
		// The debug build is set after Fresh, which resets the game's static fields, and before
		// Start boots the game, so the boot runs as a debug build.
		Harness.Fresh();
		if (debugBuild)
			GeneratedBuildData.instance.type = BuildMode.debug;
		Harness.Start();
		Assert.True(Harness.RunUntil(() => Object.FindObjectOfType(typeof(GUILandingScreen)) != null && GUIManager.areScreensInitialized, 3000), "boot");
		PlayerLoop.Run(5);
		// No wait between the two taps: this relies on the main menu being up after the frames
		// that Tap runs, unlike Run.Start, which waits for it.
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
	}

	/// <summary>
	/// The field is private and static, so it is read by reflection on each call; its ToString
	/// text, such as "GameplayWarmup" or "Menu", is what the checks compare.
	/// </summary>
	internal static string State { get { return typeof(GameManager).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null).ToString(); } }

	internal static bool WarmingUp { get { return State == "GameplayWarmup"; } }

	/// <summary>Waits for the warm-up and taps it away.</summary>
	internal static Skater Ride()
	{
		Assert.True(Harness.RunUntil(() => WarmingUp, 600), "warm-up");
		// A one-frame press and release ends the warm-up; gameplay must follow within five frames.
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Input.SetMouseButton(0, false);
		Assert.True(Harness.RunUntil(() => GameManager.instance.IsGameplay(), 5), "gameplay");
		return GameManager.skater;
	}

	/// <summary>With the given score and cash, puts the rider just above the finish and lets it ride into it.</summary>
	internal static void Finish(int score, int coins)
	{
		Transform end = ((EndOfRun)Object.FindObjectOfType(typeof(EndOfRun))).transform;
		// 12 units before the finish on z at a speed of 12, so the rider rides into it by itself.
		GameManager.skater.Teleport(end.position - new Vector3(0f, 0f, 12f), Quaternion.identity, 12f);
		GameManager.instance.score = score;
		GameManager.instance.coins = coins;
		// Several physics steps a frame, as on a slow device: the finish trigger is met more than once before the state changes.
		Time.fixedDeltaTime = PlayerLoop.frameTime / 4f;
		Assert.True(Harness.RunUntil(() => GUIResultsScreen.instance.gameObject.activeInHierarchy, 300), "results");
		// Set back to 0.02 so later frames of the test step physics normally.
		Time.fixedDeltaTime = 0.02f;
	}

	/// <summary>A tap on the named button of the dialog on screen.</summary>
	internal static void DialogTap(string key)
	{
		// Single throws unless exactly one button with this key sits under a root whose name
		// contains "Dialog".
		Harness.Tap(Object.FindObjectsOfType(typeof(MUIButton)).Cast<MUIButton>().Single(b => b.replacementKey == key && b.transform.root.name.Contains("Dialog")));
	}

	/// <summary>After an exit: the main menu still shows some frames later, and its Play starts the next run.</summary>
	static void BackAtTheMenuPlayAgain()
	{
		// After an exit the rider is gone and, 30 frames on, the shell scene and main menu are
		// still shown, so a new Play starts a fresh run.
		Assert.True(Harness.RunUntil(() => State == "Menu", 600), "menu");
		Assert.True(GameManager.skater == null);
		PlayerLoop.Run(30);
		Assert.Equal("UI_Shell", Application.loadedLevelName);
		Assert.True(GUIMainMenuScreen.instance.gameObject.activeInHierarchy, "main menu shown");
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
		Ride();
	}

	[Fact]
	public void J36_PlayLoadsTheLevelAndRiderAndTheWarmupEndsAfterFiveSeconds()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		ProgressionEntry level = GameManager.activeLevel;
		// The heading shows the level's number and localized name, here "1. " for the first level.
		BitmapTextRenderer heading = GUIMainMenuScreen.instance.levelSelectElement.GetComponentsInChildren<BitmapTextRenderer>().First(t => t.name == "heading");
		Assert.Equal("1. " + Util.GetLocalizedString(level.nameEntry), heading.text);
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
		Assert.True(Harness.RunUntil(() => WarmingUp, 600), "warm-up");
		Assert.NotNull(Object.FindObjectOfType(typeof(CustomProgressionSpawner)));
		Skater s = GameManager.skater;
		// The rider is set up at the start point but not yet free to ride during the warm-up.
		Assert.True(s.isInitialized && !s.ready);
		Assert.Equal("Level_01", level.scene);
		Assert.True(Vector3.Distance(level.GetStartingSpawnPoint(true).position, s.transform.position) < 1f);
		Assert.Equal(Util.GetLocalizedString(level.nameEntry), GUIWarmupScreen.instance.text_title.text);
		// Still warming up after 140 frames and in gameplay within 15 more: frames 140 to 155
		// bracket the five-second warm-up.
		PlayerLoop.Run(140);
		Assert.True(WarmingUp);
		Assert.True(Harness.RunUntil(() => GameManager.instance.IsGameplay(), 15), "gameplay after 5 s");
		Assert.True(s.ready);
		Assert.True(GUIHudScreen.instance.gameObject.activeInHierarchy);
		// The screen is kept awake in gameplay; after the finish it goes back to the system
		// setting.
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		float z = s.transform.position.z;
		PlayerLoop.Run(30);
		Assert.True(s.transform.position.z > z + 1f, "rides down the slope");
	}

	[Fact]
	public void J50_PauseResumesRestartsAndQuitsToTheMenu()
	{
		Play();
		Skater s = Ride();
		PlayerLoop.Run(30);
		float time = GameManager.instance.time;
		GameManager.instance.AddScore(100f, GoalTrickLimitation.NoLimitation);
		Harness.Tap(GUIHudScreen.instance.button_pause);
		Assert.True(GUIPauseScreen.instance.gameObject.activeInHierarchy);
		Assert.True(GameManager.instance.IsPaused());
		Assert.Equal("100", GUIPauseScreen.instance.scoreText.text);
		Vector3 at = s.transform.position;
		PlayerLoop.Run(10);
		// The rider does not move while paused.
		Assert.Equal(at, s.transform.position);
		Harness.Tap(GUIPauseScreen.instance.button_resume);
		// Resume does not unpause at once: the game is still paused after the tap's frames and
		// back in gameplay two frames later.
		Assert.True(GameManager.instance.IsPaused(), "resuming");
		PlayerLoop.Run(2);
		Assert.True(GameManager.instance.IsGameplay());
		Assert.False(GUIPauseScreen.instance.gameObject.activeInHierarchy);
		Assert.True(GameManager.instance.time > time, "the run's time goes on after the pause");

		Harness.Tap(GUIHudScreen.instance.button_pause);
		// Retry asks for confirmation; after it the score is 0 and the rider is back within 3
		// units of the start.
		Harness.Tap(GUIPauseScreen.instance.button_retry);
		DialogTap("ok_button");
		s = Ride();
		Assert.Equal(0f, GameManager.instance.score);
		Assert.True(Vector3.Distance(GameManager.activeLevel.GetStartingSpawnPoint(true).position, s.transform.position) < 3f);

		Harness.Tap(GUIHudScreen.instance.button_pause);
		Harness.Tap(GUIPauseScreen.instance.button_exit);
		DialogTap("ok_button");
		BackAtTheMenuPlayAgain();
	}

	[Fact]
	public void J51_TheFinishPaysThisRunsMedalOnceSavesAndShowsTheResults()
	{
		Play();
		Ride();
		ProgressionEntry level = GameManager.activeLevel;
		int cash = InventoryManager.instance.baseCurrency;
		// A score at the silver threshold with 50 coins: cash grows by the 50 coins plus the 500
		// silver bonus.
		Finish(level.medal_silverThreshold, 50);
		PlayerLoop.Run(5);
		Assert.Equal(cash + 50 + 500, InventoryManager.instance.baseCurrency);
		Assert.Equal(Medal.Silver, level.medal);
		Assert.Equal(1, PlayerPrefs.GetInt("TotalGames"));
		Assert.Equal(level.medal_silverThreshold, PlayerPrefs.GetInt("HighScore"));
		// The level's best score is kept under "ProgressionManager_" followed by the level id.
		Assert.Equal(level.medal_silverThreshold, PlayerPrefs.GetInt("ProgressionManager_" + level.id));
		Assert.True(GUIResultsScreen.instance.image_silverMedal.gameObject.activeSelf);
		Assert.False(GUIResultsScreen.instance.image_goldMedal.gameObject.activeSelf);
		Assert.Equal(level.medal_silverThreshold.ToString("N0"), GUIResultsScreen.instance.text_score.text);
		Assert.True(GUIResultsScreen.instance.text_highscore.gameObject.activeSelf);
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

		// Retry: a bronze run after the silver one pays the bronze bonus, not the best-ever medal's.
		cash = InventoryManager.instance.baseCurrency;
		Harness.Tap(GUIResultsScreen.instance.button_retry);
		Ride();
		Finish(level.medal_bronzeThreshold, 0);
		PlayerLoop.Run(5);
		// The bronze run pays only the 100 bronze bonus, while the level keeps its silver medal
		// and no new high score is shown.
		Assert.Equal(cash + 100, InventoryManager.instance.baseCurrency);
		Assert.Equal(Medal.Silver, level.medal);
		Assert.True(GUIResultsScreen.instance.image_bronzeMedal.gameObject.activeSelf);
		Assert.False(GUIResultsScreen.instance.text_highscore.gameObject.activeSelf);
		Assert.Equal(2, PlayerPrefs.GetInt("TotalGames"));

		Harness.Tap(GUIResultsScreen.instance.button_exit);
		BackAtTheMenuPlayAgain();
	}

	[Fact]
	public void J51_NextLevelRidesTheFollowingLevelFromItsDownloadedBundle()
	{
		Play();
		Ride();
		Finish(GameManager.activeLevel.medal_bronzeThreshold, 0);
		// Next loads Level_02 and rides it through the same warm-up.
		Harness.Tap(GUIResultsScreen.instance.button_next);
		Ride();
		Assert.Equal("Level_02", GameManager.activeLevel.scene);
		Assert.Equal("Level_02", Application.loadedLevelName);
	}

	/// <summary>
	/// Finds the debug entry by its label text, including inactive objects, and returns the
	/// callback button beside the label; First throws if either is missing.
	/// </summary>
	static MUIButton DebugEntry(string name)
	{
		BitmapTextRenderer label = DebugMenu.instance.GetComponentsInChildren<BitmapTextRenderer>(true).First(t => t.text == name);
		return label.transform.parent.GetComponentsInChildren<MUIButton>(true).First(b => b.replacementKey == "buttonCallback");
	}

	[Fact]
	public void J52_TheDebugMenuStartsATwoPlayerSplitScreenRun()
	{
		Harness.Fresh();
		GeneratedBuildData.instance.type = BuildMode.debug;
		Harness.Start();
		Assert.True(Harness.RunUntil(() => Object.FindObjectOfType(typeof(GUILandingScreen)) != null && GUIManager.areScreensInitialized, 3000), "boot");
		PlayerLoop.Run(5);
		// The menu's first button opens it.
		MUIButton open = DebugMenu.instance.GetComponentsInChildren<MUIButton>(true)[0];
		Harness.Tap(open);
		Harness.Tap(DebugEntry("Start Two Player Game"));
		Ride();
		Skater p1 = GameManager.skater, p2 = GameManager.skaterP2;
		Assert.NotNull(p2);
		Assert.NotSame(p1, p2);
		// Player two has skaterIndex 2, its own camera target, a half-height viewport and the
		// second start point (false).
		Assert.Equal(2, p2.skaterIndex);
		Assert.True(p1.ready && p2.ready);
		Assert.Equal(p1.transform, GameManager.cameraPlayer1.GetComponent<SkaterCam>().target);
		Assert.Equal(p2.transform, GameManager.cameraPlayer2.GetComponent<SkaterCam>().target);
		Assert.Equal(0.5f, GameManager.cameraPlayer2.GetComponent<Camera>().rect.height);
		Assert.True(Vector3.Distance(GameManager.activeLevel.GetStartingSpawnPoint(false).position, p2.transform.position) < 3f);
	}

	[Fact]
	public void DeletingTheSaveDataFromTheDebugMenuClearsTheLevelsBestScore()
	{
		Play(true);
		Ride();
		ProgressionEntry level = GameManager.activeLevel;
		// Scored through AddScore as well as set by Finish; the test then expects a silver medal
		// and the first goal completed.
		GameManager.instance.AddScore(5000f, GoalTrickLimitation.NoLimitation);
		Finish(5000, 0);
		Assert.Equal(Medal.Silver, level.medal);
		Assert.True(level.goalsCompleted[0]);
		Harness.Tap(GUIResultsScreen.instance.button_exit);
		Assert.True(Harness.RunUntil(() => GUIMainMenuScreen.instance != null && GUIMainMenuScreen.instance.gameObject.activeInHierarchy, 600), "main menu");
		Harness.Tap(DebugMenu.instance.GetComponentsInChildren<MUIButton>(true)[0]);
		Harness.Tap(DebugEntry("Delete Save Data"));
		// Deleting the save clears the medal, sets the best score to -1 and clears the goal.
		Assert.Equal(Medal.None, level.medal);
		Assert.Equal(-1, level.score);
		Assert.False(level.goalsCompleted[0]);
	}
}
