/*
 * Drives the options screen and the back key through the test harness, checking both what the
 * screens show and the globals they change. Every test boots with Harness.BootToMenu except the
 * saved-quality case, which writes a preference between Harness.Fresh and Harness.Start so that
 * boot reads it. Taps, key presses and frames are synchronous harness calls, so each assert sees
 * the state the earlier calls left.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void J19_TheOptionsScreenTogglesTheTutorialAndSetsVolumesAndMouseSensitivity()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_settings);
		GUIOptionsScreen options = GUIOptionsScreen.instance;
		// The starting tutorial state is read rather than assumed, so the check is the same
		// whatever boot left; one tap must flip both the state and the check mark.
		bool tutorial = TutorialManager.IsTutorialActive();
		Assert.Equal(tutorial, options.tutorialCheckMark.gameObject.activeSelf);
		Harness.Tap(options.tutorialToggle);
		Assert.Equal(!tutorial, TutorialManager.IsTutorialActive());
		Assert.Equal(!tutorial, options.tutorialCheckMark.gameObject.activeSelf);

		// Music starts at full volume, and the asserts expect a tap on each slider to set its
		// volume to 0.5 within two decimals.
		Assert.Equal(1f, SliderMusic.volume);
		Harness.Tap(options.sliderMusic);
		Harness.Tap(options.sliderSFX);
		Assert.Equal(0.5f, SliderMusic.volume, 2);
		Assert.Equal(0.5f, SliderSFX.volume, 2);

		// The tap stores 0.55 under "Mouse Sensitivity"; the next two frames move the mouse 20
		// pixels right, giving a raw "Mouse X" value that InputEx must scale by 1.1.
		Harness.Tap(options.GetComponentInChildren<MouseSensitivity>());
		Assert.Equal(0.55f, PlayerPrefs.GetFloat("Mouse Sensitivity"), 2);
		Input.SetMousePosition(new Vector3(100f, 100f, 0f));
		PlayerLoop.Frame();
		Input.SetMousePosition(new Vector3(120f, 100f, 0f));
		PlayerLoop.Frame();
		Assert.Equal(Input.GetAxis("Mouse X") * 1.1f, InputEx.GetAxis("Mouse X"), 3);
	}

	[Fact]
	public void J4_QualityFollowsTheDeviceAndTheOptionsToggle()
	{
		Harness.BootToMenu();
		Assert.Equal("high", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Assert.Equal(int.MaxValue, Shader.globalMaximumLOD);
		GUIOptionsScreen options = GUIOptionsScreen.instance;
		GameObject low = GUILandingScreen.instance.lowEndOnlyElements[0], high = GUILandingScreen.instance.highEndOnlyElements[0];
		Assert.True(high.activeSelf && !low.activeSelf);
		Harness.Tap(GUILandingScreen.instance.button_settings);
		Assert.True(options.highEndGraphicsToggle.GetOn());

		// Turning the toggle off works at once: level "low" and shader LOD capped at 9000. The
		// landing screen's element swap is checked only after Back returns there.
		Harness.Tap(options.highEndGraphicsToggle);
		Assert.Equal("low", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Assert.Equal(9000, Shader.globalMaximumLOD);
		Assert.False(options.highEndGraphicsToggle.GetOn());
		Harness.Tap(GUIPersistentScreen.instance.button_back);
		Assert.True(low.activeSelf && !high.activeSelf);
		Harness.Tap(GUILandingScreen.instance.button_settings);

		// Turning it back on waits for the confirm dialog: quality stays "low" until OK, which
		// restores "high" and stores 1 as the override.
		Harness.Tap(options.highEndGraphicsToggle);
		Assert.Equal("low", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Harness.Tap(ShopTests.DialogButton("ok_button"));
		Assert.Equal("high", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Assert.True(options.highEndGraphicsToggle.GetOn());
		Assert.Equal(1, PlayerPrefs.GetInt("HIGH_END_GRAPHICS_OVERRIDE"));
	}

	[Fact]
	public void J4_ASavedLowQualityChoiceHoldsAtTheNextStartAndRunsRideTheLowEndScenes()
	{
		Harness.Fresh();
		// Written before Start, so boot reads a saved low choice instead of picking the level from
		// the device.
		PlayerPrefs.SetInt("HIGH_END_GRAPHICS_OVERRIDE", 0);
		Harness.Start();
		Assert.True(Harness.RunUntil(() => Object.FindObjectOfType(typeof(GUILandingScreen)) != null && GUIManager.areScreensInitialized, 3000), "boot");
		Assert.Equal("low", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Assert.Equal(9000, Shader.globalMaximumLOD);
		PlayerLoop.Run(5);
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
		Assert.True(RunTests.Ride().isInitialized);
		Assert.Equal("Level_01_3gs", Application.loadedLevelName);
	}

	[Fact]
	public void J20_TheBackKeyAsksBeforeQuitting()
	{
		Harness.BootToMenu();
		Back();
		Harness.Tap(ShopTests.DialogButton("cancel_button"));
		Assert.False(DialogManager.instance.DialogActive());
		Assert.False(Application.quitRequested);
		// DialogButton uses Single, so the second press must not leave a second OK button on show.
		Back();
		Back();
		Harness.Tap(ShopTests.DialogButton("ok_button"));
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void J20_TheBackKeyPausesARunBehindTheQuitQuestion()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
		Assert.True(Harness.RunUntil(() => GameManager.instance.IsGameplay(), 600), "gameplay");
		// During a run, Back both pauses the game and raises the quit question; cancelling leaves
		// the pause screen up instead of resuming.
		Back();
		Assert.True(GameManager.instance.IsPaused());
		Harness.Tap(ShopTests.DialogButton("cancel_button"));
		Assert.True(GUIPauseScreen.instance.gameObject.activeInHierarchy);
		Assert.False(Application.quitRequested);
		Back();
		Harness.Tap(ShopTests.DialogButton("ok_button"));
		Assert.True(Application.quitRequested);
		PlayerLoop.Quit();
		Assert.True(InventoryTests.Hit("event", "Level.Completion", "Pause, Application Quit"));
	}

	/// <summary>
	/// Holds escape for exactly one frame, so it reads as a single press, then runs two more frames
	/// for the screens to react before the caller asserts.
	/// </summary>
	static void Back()
	{
		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Frame();
		Input.SetKey(KeyCode.Escape, false);
		PlayerLoop.Run(2);
	}
}
