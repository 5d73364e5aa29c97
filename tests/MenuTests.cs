/*
 * Checks menu navigation as a player meets it. Taps through Harness and raw presses through the
 * mouse input move between screens, the persistent header's back button returns, and the level
 * list is swiped page by page. Press feeds a button-down, a move and a release over separate
 * frames, and Swipe starts from the list collider's screen centre; the rider and gear tests reuse
 * Swipe. Screens are judged by the active state of their singletons and by the header's title
 * text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void J9_TapsMoveBetweenScreensAndTheHeaderBackButtonReturns()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		Assert.True(GUIMainMenuScreen.instance.gameObject.activeSelf);
		Assert.False(GUILandingScreen.instance.gameObject.activeSelf);
		// The header back button shows only away from the landing screen.
		Assert.True(GUIPersistentScreen.instance.button_back.gameObject.activeSelf);
		Harness.Tap(GUIPersistentScreen.instance.button_back);
		Assert.False(GUIMainMenuScreen.instance.gameObject.activeSelf);
		Assert.True(GUILandingScreen.instance.gameObject.activeSelf);
		Assert.False(GUIPersistentScreen.instance.button_back.gameObject.activeSelf);
	}

	[Fact]
	public void J9_HeaderBackClosesTheStoreAndInboxOverTheScreenBelow()
	{
		Harness.BootToMenu();
		GUIPersistentScreen header = GUIPersistentScreen.instance;
		Harness.Tap(GUILandingScreen.instance.button_play);
		// Main menu title, compared again after each overlay closes.
		string title = header.text_title.text;
		foreach (MUIButton open in new[] { header.button_cash, header.button_inbox })
		{
			Harness.Tap(open);
			Assert.False(GUIMainMenuScreen.instance.gameObject.activeSelf);
			// Either overlay may be the one shown, so one check serves both passes of the loop.
			Assert.True(GUIRealCurrencyStoreScreen.instance.gameObject.activeSelf || GUIInboxScreen.instance.gameObject.activeSelf);
			Assert.NotEqual(title, header.text_title.text);
			Harness.Tap(header.button_back);
			Assert.True(GUIMainMenuScreen.instance.gameObject.activeSelf);
			Assert.False(GUIRealCurrencyStoreScreen.instance.gameObject.activeSelf || GUIInboxScreen.instance.gameObject.activeSelf);
			Assert.Equal(title, header.text_title.text);
		}
	}

	[Fact]
	public void J9_APressCountsOnlyWhenReleasedOnTheSameButton()
	{
		Harness.BootToMenu();
		Vector3 play = MUISystem.instance.camera.WorldToScreenPoint(GUILandingScreen.instance.button_play.transform.position);
		// A point near the screen corner with no button on it.
		Vector3 empty = new Vector3(5f, 5f, 0f);
		// Pressing on Play and releasing off it, and the reverse, must both leave the landing
		// screen up.
		Press(play, empty);
		Press(empty, play);
		Assert.True(GUILandingScreen.instance.gameObject.activeSelf);
		Press(play, play);
		Assert.True(GUIMainMenuScreen.instance.gameObject.activeSelf);
	}

	[Fact]
	public void J9_ATapPlaysTheSelectSoundOfTheUIOptions()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		// Some AudioSource must be playing the options' select clip.
		Assert.Contains(Object.FindObjectsOfType(typeof(AudioSource)), s => ((AudioSource)s).isPlaying && ((AudioSource)s).clip == MUISystemOptions.instance.uiSelect);
		Assert.Equal("UI_Select", MUISystemOptions.instance.uiSelect.name);
		Harness.Tap(GUIMainMenuScreen.instance.button_character);
		Assert.True(GUICharacterSelectScreen.instance.gameObject.activeSelf);
	}

	/// <summary>A press at down, moved to up in the next frame and released there.</summary>
	static void Press(Vector3 down, Vector3 up)
	{
		// The screen depth is dropped; only x and y reach the input.
		Input.SetMousePosition(new Vector3(down.x, down.y, 0f));
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Input.SetMousePosition(new Vector3(up.x, up.y, 0f));
		// The move and the release fall in separate frames, so the button sees where the pointer
		// is before it is released.
		PlayerLoop.Frame();
		Input.SetMouseButton(0, false);
		// Two frames for the release to be handled.
		PlayerLoop.Run(2);
	}

	[Fact]
	public void J10_SwipingToALevelPicksItOnlyOnceUnlocked()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(Child<MUIButton>(GUIMainMenuScreen.instance.levelSelectElement, "button"));
		GUILevelSelectScreen screen = GUILevelSelectScreen.instance;
		Assert.True(screen.gameObject.activeSelf);
		// Entry 11 sits on the list's next page and starts locked.
		ProgressionEntry first = GameManager.activeLevel, second = JsonManager.GetItem<ProgressionEntry>(11);
		Assert.False(ProgressionManager.instance.IsUnlocked(second));
		// The locked level's overlay takes a tap on its row's button.
		Harness.Tap(screen.theList.GetComponentsInChildren<MUIButton>(true).First(b => b.name == "button" && b.customData == second));
		// Tapping the locked row leaves the screen and the active level as they were.
		Assert.True(screen.gameObject.activeSelf);
		Assert.Same(first, GameManager.activeLevel);
		Swipe(screen.theList, -100f);
		// Swiping to a locked level's page turns the list but does not select that level.
		Assert.Equal(1, screen.theList.page);
		Assert.Same(first, GameManager.activeLevel);
		Swipe(screen.theList, 100f);
		// A bronze score on the first level unlocks the second; a blank entry stays locked.
		first.SetScore(first.medal_bronzeThreshold);
		Assert.True(ProgressionManager.instance.IsUnlocked(second));
		Assert.False(ProgressionManager.instance.IsUnlocked(new ProgressionEntry()));
		Swipe(screen.theList, -100f);
		// Once the level is unlocked, landing on its page selects it.
		Assert.Same(second, GameManager.activeLevel);
		Harness.Tap(GUIPersistentScreen.instance.button_back);
		Assert.True(GUIMainMenuScreen.instance.gameObject.activeSelf);
		Assert.Equal(second.GetName(), Child<BitmapTextRenderer>(GUIMainMenuScreen.instance.levelSelectElement, "heading").text);
	}

	static T Child<T>(Transform t, string name) where T : Component
	{
		// Includes inactive children; returns the first component with the name, or null.
		foreach (T b in t.GetComponentsInChildren<T>(true))
			if (b.name == name)
				return b;
		return null;
	}

	/// <summary>A player's swipe along the list (its rows run down the screen) by d pixels: negative brings the next page.</summary>
	internal static void Swipe(Component element, float d)
	{
		// Starts at the centre of the element's collider, so the element must have one.
		Vector3 p = MUISystem.instance.camera.WorldToScreenPoint(element.GetComponent<Collider>().bounds.center);
		// Screen y grows upward, so a negative d moves the finger up the screen.
		Press(p, p - new Vector3(0f, d, 0f));
	}
}
