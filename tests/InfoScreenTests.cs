/*
 * Tests that the stats and challenges screens show current data. They open each screen from the
 * landing screen, then read a row's text found via its heading. After a change made while on the
 * landing screen, they reopen the screen to see it refreshed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InfoScreenTests
{
	/// <summary>The text under key in the row of screen whose heading reads heading.</summary>
	static string RowText(Component screen, string heading, string key)
	{
		// Finds the heading with that exact text, then the piece with the key in the same row via
		// `ShopTests.Part`.
		BitmapTextRenderer h = screen.GetComponentsInChildren<BitmapTextRenderer>().First(t => t.replacementKey == "heading" && t.text == heading);
		return ShopTests.Part<BitmapTextRenderer>(h, key).text;
	}

	[Fact]
	public void J17_TheStatsScreenShowsTheCurrentStats()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_stats);
		Assert.True(GUIStatsScreen.instance.gameObject.activeInHierarchy);
		Assert.Equal("Multiplier: 1.0x", GUIStatsScreen.instance.multiplierText.GetComponentsInChildren<BitmapTextRenderer>(true).First(t => t.replacementKey == "details").text);
		// The starting 1000 coins are shown with a thousands separator.
		Assert.Equal("$1,000", RowText(GUIStatsScreen.instance, "Coins", "details"));

		Harness.Tap(GUIPersistentScreen.instance.button_back);
		// Added while the screen is closed; reopening must show 1,500.
		InventoryManager.instance.AddBaseCurrency(500);
		Harness.Tap(GUILandingScreen.instance.button_stats);
		Assert.Equal("$1,500", RowText(GUIStatsScreen.instance, "Coins", "details"));
	}

	[Fact]
	public void J18_TheChallengesScreenMarksCompletedChallenges()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_achievements);
		Assert.True(GUIObjectivesScreen.instance.gameObject.activeInHierarchy);
		Assert.Equal("Not yet complete", RowText(GUIObjectivesScreen.instance, "Challenge 11966087", "description"));

		Harness.Tap(GUIPersistentScreen.instance.button_back);
		ChallengeManager.instance.AddScore(11966087, 5);
		// A negative score for challenge 102 must not complete it.
		ChallengeManager.instance.AddScore(102, -1);
		Harness.Tap(GUILandingScreen.instance.button_achievements);
		Assert.Equal("Complete", RowText(GUIObjectivesScreen.instance, "Challenge 11966087", "description"));
		BitmapTextRenderer heading = GUIObjectivesScreen.instance.GetComponentsInChildren<BitmapTextRenderer>().First(t => t.text == "Challenge 11966087");
		// A completed row also shows its complete toggle.
		Assert.True(ShopTests.Part<Replaceable>(heading, "complete_toggle").gameObject.activeSelf);
		Assert.Equal("Not yet complete", RowText(GUIObjectivesScreen.instance, "Challenge 102", "description"));
		// An unknown challenge id reads as not complete.
		Assert.False(ChallengeManager.instance.IsComplete(-1));
	}
}
