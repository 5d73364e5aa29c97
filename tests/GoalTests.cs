/*
 * Tests for level goals, challenges and the tutorial during a run. Goal events go to `GoalEntry`'s
 * static methods, and per-goal flags are read in order through `Done`. Progress is checked both in
 * memory and after a fresh start that reuses the same save folder. Runs are started and ended
 * through `RunTests`. Challenge completion is checked through the saved multiplier and the texts
 * that show it.
 */
using UnityEngine;
using Xunit;

public class GoalTests
{
	/// <summary>
	/// Each goal's newly-completed flag, in goal order.
	/// </summary>
	static bool[] Done(ProgressionEntry level)
	{
		return level.goalEntries.ConvertAll(g => g.isNewlyCompleted).ToArray();
	}

	[Fact]
	public void J47_GoalsMetInARunAreSavedForTheLevel()
	{
		RunTests.Play();
		RunTests.Ride();
		ProgressionEntry level = GameManager.activeLevel;
		GameManager.instance.AddScore(5000f, GoalTrickLimitation.NoLimitation);
		for (int i = 0; i < 5; i++)
		{
			GoalEntry.GateHit(GateType.Points);
			GoalEntry.GateHit(GateType.Cash);
		}
		GoalEntry.ObjectHit(GoalTrickObjectType.Jumps);
		GoalEntry.ObjectHit(GoalTrickObjectType.Jumps);
		// Score, gates and jumps complete the first two goals; two jumps leave the third undone.
		Assert.Equal(new[] { true, true, false }, Done(level));
		RunTests.Finish(5000, 0);
		// Finishing the run copies the flags into the saved `goalsCompleted`.
		Assert.Equal(new[] { true, true, false }, level.goalsCompleted.ToArray());

		// Reusing the save folder after `Fresh` lets the restart load this run's progress.
		string save = PlayerLoop.persistentDataPath;
		Harness.Fresh();
		PlayerLoop.persistentDataPath = save;
		Harness.Start();
		int id = level.id;
		Assert.True(Harness.RunUntil(() => (level = JsonManager.GetItem<ProgressionEntry>(id)) != null && level.goalsCompleted.Contains(true), 300), "loaded");
		Assert.Equal(new[] { true, true, false }, level.goalsCompleted.ToArray());
	}

	[Fact]
	public void TheOtherGoalKindsCountTheirOwnEvents()
	{
		RunTests.Play();
		RunTests.Ride();
		ProgressionEntry two = JsonManager.GetItem<ProgressionEntry>(11);
		GameManager.activeLevel = two;
		for (int i = 0; i < 3; i++)
			GoalEntry.ObjectHit(GoalTrickObjectType.Jumps);
		GoalEntry.TrickNailed();
		GoalEntry.GotCombo(3, true);
		GoalEntry.GotCombo(2, false);
		// None of these events completes a goal of level 11.
		Assert.Equal(new[] { false, false, false }, Done(two));
		GoalEntry.ObjectHit(GoalTrickObjectType.Rails);
		GoalEntry.TrickNailed();
		GoalEntry.GotCombo(1, false);
		// One more rail, trick and combo completes all three.
		Assert.Equal(new[] { true, true, true }, Done(two));
	}

	[Fact]
	public void J48_EachCompletedChallengeAddsHalfToThePermanentMultiplier()
	{
		Harness.BootToMenu();
		ChallengeManager.instance.SetScore(917883177, 5);
		ChallengeManager.instance.AddScore(917883177, 1);
		Assert.Equal(1, ChallengeManager.instance.GetNumberCompleted());
		// One completed challenge adds 0.5 to 1.0, giving 1.5.
		Assert.Equal(1.5f, (float)SaveDataInterface.Get("Multiplier"));
		Assert.Equal("1.5x", StatManager.GetStatDetails(Stat.Multiplier));

		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
		RunTests.Ride();
		// Run score is scaled by the multiplier: 100 × 1.5 = 150.
		Assert.Equal(150f, GameManager.instance.AddScore(100f, GoalTrickLimitation.NoLimitation));
		// A run with no gates hit completes the gate challenge: two challenges, 2.0x.
		RunTests.Finish(0, 0);
		Assert.Equal(2.0f, (float)SaveDataInterface.Get("Multiplier"));
		Assert.Equal("2.0x", GUIResultsScreen.instance.text_multiplier.text);
	}

	static void Carve(float x)
	{
		// Holds the mouse at x for 12 frames, then releases for 2. Alternating sides below makes a
		// carve.
		Input.SetMousePosition(new Vector3(x, 300f, 0f));
		Input.SetMouseButton(0, true);
		PlayerLoop.Run(12);
		Input.SetMouseButton(0, false);
		PlayerLoop.Run(2);
	}

	[Fact]
	public void J49_TheTutorialTeachesCarveSpinTrickAndRevertThenTurnsItselfOff()
	{
		RunTests.Play();
		Skater s = RunTests.Ride();
		Assert.True(Harness.RunUntil(() => TutorialManager.IsTutorialStageActive(TutorialStage.Carving), 120), "carving");
		PlayerLoop.Run(2);
		Assert.True(GUIHudScreen.instance.tutorialScreen.activeSelf);
		// At most four left–right pairs, stopping once the stage ends.
		for (int i = 0; i < 4 && TutorialManager.IsTutorialStageActive(TutorialStage.Carving); i++)
		{
			Carve(200f);
			Carve(1080f);
		}
		Assert.False(TutorialManager.IsTutorialStageActive(TutorialStage.Carving));
		Assert.False(GUIHudScreen.instance.tutorialScreen.activeSelf);

		PlayerLoop.Run(190);
		Jump jump = (Jump)Object.FindObjectOfType(typeof(Jump));
		s.Teleport(new Vector3(0f, 200f, jump.transform.position.z - 20f), Quaternion.identity, 12f);
		Assert.True(Harness.RunUntil(() => TutorialManager.IsTutorialStageActive(TutorialStage.Spinning), 120), "spinning at the jump");
		// The spinning stage pauses the game until it is marked done.
		Assert.True(GameManager.instance.IsPaused());
		TutorialManager.StageDone(TutorialStage.Spinning);
		Assert.False(GameManager.instance.IsPaused());

		PlayerLoop.Run(190);
		TutorialManager.ActivateStage(TutorialStage.Tricks);
		PlayerLoop.Run(2);
		Assert.True(TutorialManager.IsTutorialStageActive(TutorialStage.Tricks));
		TutorialManager.StageDone(TutorialStage.Tricks);
		Assert.True(Harness.RunUntil(() => TutorialManager.IsTutorialStageActive(TutorialStage.Revert), 200), "revert");
		TutorialManager.StageDone(TutorialStage.Revert);
		Assert.False(TutorialManager.IsTutorialActive());
		// Finishing the last stage turns the tutorial off in the save data, and Toggle(true) turns
		// it back on.
		Assert.False((bool)SaveDataInterface.Get("TutorialManager_isTutorialActive"));
		TutorialManager.instance.Toggle(true);
		Assert.True(TutorialManager.IsTutorialActive());
	}
}
