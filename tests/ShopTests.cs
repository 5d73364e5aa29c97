/*
 * Tests the coin shops reached from the menus (tricks, upgrades, boosts and sponsor links) by
 * tapping list rows and checking coins, item counts, challenges and the values a run then reads.
 * Row finds a row's button by the ManagedEntry in its customData, Part reaches other parts under
 * the same row, and DialogButton finds a button of the one dialog on show; other test files call
 * these too. Boot leaves 1000 coins, so each price follows from the balance asserts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>The button of the row that shows the entry id, on an open screen.</summary>
	internal static MUIButton Row(Component screen, int id)
	{
		// First throws if no "button" carries that entry id, so a missing row fails the test at
		// the lookup.
		return screen.GetComponentsInChildren<MUIButton>().First(b => b.replacementKey == "button" && b.customData is ManagedEntry e && e.id == id);
	}

	/// <summary>The replaceable under the same row as the row button.</summary>
	internal static T Part<T>(Component row, string key) where T : Replaceable
	{
		// Searches from the row button's parent with inactive objects included, because toggled
		// parts such as the locked overlay may be hidden.
		return row.transform.parent.GetComponentsInChildren<T>(true).First(r => r.replacementKey == key);
	}

	/// <summary>A button of the dialog on show.</summary>
	internal static MUIButton DialogButton(string key)
	{
		Assert.True(DialogManager.instance.DialogActive(), "a dialog is shown");
		// Single throws unless exactly one active button with the key sits under a root whose name
		// contains "Dialog".
		return Object.FindObjectsOfType(typeof(MUIButton)).Cast<MUIButton>().Single(b => b.replacementKey == key && b.transform.root.name.Contains("Dialog"));
	}

	/// <summary>
	/// Taps in order, so each button must already exist on the screen the previous tap opened.
	/// </summary>
	static void Open(params MUIButton[] buttons)
	{
		foreach (MUIButton b in buttons)
			Harness.Tap(b);
	}

	[Fact]
	public void J13_BuyingATrickChargesCoinsUnlocksItAndCompletesTheAllTricksChallenge()
	{
		Harness.BootToMenu();
		Open(GUILandingScreen.instance.button_play, GUIMainMenuScreen.instance.button_tricks);
		Assert.True(GUISkiTrickSelectScreen.instance.gameObject.activeInHierarchy, "the skier's tricks");
		MUIButton buy = Row(GUISkiTrickSelectScreen.instance, 72);
		Assert.True(Part<Replaceable>(buy, "lockedOverlay_toggle").gameObject.activeSelf);

		// Entry 72 costs 200: coins go from 1000 to 800, item 40 reaches a count of one and the
		// locked overlay hides.
		Harness.Tap(buy);
		Assert.Equal(1, InventoryManager.instance.GetItemCount(40));
		Assert.Equal(800, InventoryManager.instance.baseCurrency);
		Assert.False(Part<Replaceable>(buy, "lockedOverlay_toggle").gameObject.activeSelf);
		Assert.True(ChallengeManager.instance.IsComplete(11966087));

		// A second tap on an owned trick charges nothing and adds no copy.
		Harness.Tap(buy);
		Assert.Equal(1, InventoryManager.instance.GetItemCount(40));
		Assert.Equal(800, InventoryManager.instance.baseCurrency);
	}

	const int speed = Upgrades.id_movementSpeed, medals = Upgrades.id_medalRequirements;

	[Fact]
	public void J14_BuyingUpgradeLevelsRaisesTheValuesTheRunReads()
	{
		Harness.BootToMenu();
		Open(GUILandingScreen.instance.button_play, GUIMainMenuScreen.instance.button_upgrades);
		ProgressionEntry level = GameManager.activeLevel;
		Assert.Equal(0f, Upgrades.GetUpgradeValue(UpgradeTypes.MovementSpeed));
		// 95% of the gold threshold (integer math, times 19 over 20) is Silver before the purchase
		// and Gold after the medal upgrade.
		Assert.Equal(Medal.Silver, level.GetMedalForScore(level.medal_goldThreshold * 19 / 20));

		Harness.Tap(Row(GUIUpgradesScreen.instance, speed));
		Harness.Tap(Row(GUIUpgradesScreen.instance, medals));
		// One level each of speed and medals, at 100 apiece: 1000 - 200 = 800.
		Assert.Equal(800, InventoryManager.instance.baseCurrency);
		Assert.Equal(0.5f, Upgrades.GetUpgradeValue(UpgradeTypes.MovementSpeed));
		Assert.Equal(Medal.Gold, level.GetMedalForScore(level.medal_goldThreshold * 19 / 20));
		// A Riding made after the purchase, with the upgrade at 0.5, has its cap halfway between
		// min and max.
		Riding riding = new GameObject("r", typeof(Riding)).GetComponent<Riding>();
		Assert.Equal(Mathf.Lerp(riding.speedCap_min, riding.speedCap_max, 0.5f), riding.speedCap);
	}

	[Fact]
	public void J14_TheLastLevelDisablesTheRowAndNextCostsFollowTheLevels()
	{
		Harness.BootToMenu();
		// Enabling the screen directly and running two frames builds its rows without the menu
		// taps.
		GUIUpgradesScreen.instance.SetEnabled(true);
		PlayerLoop.Run(2);
		MUIButton buy = Row(GUIUpgradesScreen.instance, speed);
		// Costs follow the levels, 100 then 250, and read 0 once no level is left; 1000 - 350 =
		// 650, and the value tops out at 1.
		Assert.Equal(100, InventoryManager.instance.GetNextUpgradeCost(speed));
		Harness.Tap(buy);
		Assert.Equal(250, InventoryManager.instance.GetNextUpgradeCost(speed));
		Harness.Tap(buy);
		Assert.Equal(0, InventoryManager.instance.GetNextUpgradeCost(speed));
		Assert.Equal(650, InventoryManager.instance.baseCurrency);
		Assert.Equal(1f, Upgrades.GetUpgradeValue(UpgradeTypes.MovementSpeed));
		Assert.True(ChallengeManager.instance.IsComplete(111778434));
		// The maxed row is disabled, and a tap on it leaves the coins unchanged.
		Assert.True(buy.GetDisabled());
		Harness.Tap(buy);
		Assert.Equal(650, InventoryManager.instance.baseCurrency);
	}

	[Fact]
	public void J15_BoughtBoostsAreUsedOneOfEachByTheNextRunForDoublePointsAndCash()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_boosts);
		Assert.True(GUIMainMenuScreen.instance.gameObject.activeSelf);
		// Entries 62 and 63 together cost 100 (1000 to 900), and the count under the first row
		// reads 1.
		MUIButton buy = Row(GUIBoostsScreen.instance, 62);
		Harness.Tap(buy);
		Harness.Tap(Row(GUIBoostsScreen.instance, 63));
		Assert.Equal(900, InventoryManager.instance.baseCurrency);
		Assert.Equal("1", Part<BitmapTextRenderer>(buy, "count").text);
		// The header's Back leaves the main menu, and the boosts with it.
		Harness.Tap(GUIPersistentScreen.instance.button_back);
		Assert.False(GUIBoostsScreen.instance.gameObject.activeSelf);
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_play);
		// A run with one boost of each kind held, then a retry with none: the points and cash gates pay double, then single.
		GameManager gm = GameManager.instance;
		// boosted is 1 for the first ride and 0 for the retry, and every expected value below
		// scales with it.
		for (int boosted = 1; boosted >= 0; boosted--)
		{
			Skater s = RunTests.Ride();
			Run.Place(s, 0f, 50f, 15f);
			// Points are 150 scaled by the score upgrade and the multiplier; with boosts both
			// score and coins double, (1 + 1) times the base, then (1 + 0).
			float points = 150f * Upgrades.GetUpgradeValue(UpgradeTypes.ScoreBonus) * gm.Multiplier;
			Assert.True(Harness.RunUntil(() => gm.cashGatesHit == 1, 300), "rode through the points and cash gates");
			Assert.Equal((1 + boosted) * points, gm.score, 2);
			int cash = (1 + boosted) * Mathf.RoundToInt(Upgrades.GetUpgradeValue(UpgradeTypes.CashBonus));
			Assert.Equal(cash, gm.coins);
			// Past the checkpoint, whose snapshot a teleport restores, on to the finish.
			Assert.True(Harness.RunUntil(() => s.transform.position.z > 190f, 300), "past the checkpoint");
			// Places the skater 12 units before the EndOfRun object so the run finishes within the
			// 300-frame wait.
			s.Teleport(((EndOfRun)Object.FindObjectOfType(typeof(EndOfRun))).transform.position - new Vector3(0f, 0f, 12f), Quaternion.identity, 12f);
			Assert.True(Harness.RunUntil(() => GUIResultsScreen.instance.gameObject.activeInHierarchy, 300), "results");
			Assert.Equal(cash.ToString(), GUIResultsScreen.instance.text_cash.text);
			Assert.Equal(boosted, gm.boostDoublePointsUsed);
			Assert.Equal(boosted, gm.boostDoubleCashUsed);
			Assert.Equal(0, InventoryManager.instance.GetItemCount(42) + InventoryManager.instance.GetItemCount(43));
			// The lifetime totals stay at 1 on both passes because the retry uses no boost.
			Assert.Equal(1, PlayerPrefs.GetInt("TotalBoostDoublePoints"));
			Assert.Equal(1, PlayerPrefs.GetInt("TotalBoostDoubleCash"));
			Harness.Tap(GUIResultsScreen.instance.button_retry);
		}
	}

	[Fact]
	public void J16_ASponsorLinkIsBoughtOnceThenOpensItsURL()
	{
		Harness.BootToMenu();
		Open(GUILandingScreen.instance.button_exploreapo);
		// Entry 90 is charged once: two taps leave 900 coins and one item 44, yet both taps open
		// the link, and the price part hides once bought.
		MUIButton link = Row(GUIExploreTellalixScreen.instance, 90);
		Harness.Tap(link);
		Harness.Tap(link);
		Assert.Equal(900, InventoryManager.instance.baseCurrency);
		Assert.Equal(1, InventoryManager.instance.GetItemCount(44));
		Assert.Equal(new[] { "http://127.0.0.1/sponsor", "http://127.0.0.1/sponsor" }, Application.openedURLs);
		Assert.False(Part<Replaceable>(link, "price_toggle").gameObject.activeSelf);
	}

	[Fact]
	public void J16_WithoutTheCoinsNoLinkOpens()
	{
		Harness.BootToMenu();
		// Taking away 950 leaves 50 coins, too few for the link, so the tap opens nothing and
		// shows a dialog instead.
		InventoryManager.instance.AddBaseCurrency(-950);
		Open(GUILandingScreen.instance.button_exploreapo);
		Harness.Tap(Row(GUIExploreTellalixScreen.instance, 90));
		Assert.Empty(Application.openedURLs);
		Assert.Equal(0, InventoryManager.instance.GetItemCount(44));
		Assert.True(DialogManager.instance.DialogActive());
	}
}
