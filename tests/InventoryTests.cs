/*
 * Checks the wallet and analytics paths of InventoryManager. Each test boots to the menu through
 * Harness, calls AttemptPurchase, then reads back baseCurrency, premiumCurrency, item counts, the
 * PlayerPrefs copy and the CurrencyUpdated event. The analytics test reads the hits that
 * AnalyticsService records, through Hit, after purchases, a screen tap, level and session counters
 * and a quit. The hits list is cleared before the boot so that the launch event is counted.
 */
using UnityEngine;
using Xunit;

public class InventoryTests
{
	[Fact]
	public void J23_WalletStartsFromTheDefaultsAndPaysForItems()
	{
		Harness.BootToMenu();
		InventoryManager inv = InventoryManager.instance;
		// A fresh boot gives 1000 base currency and one of item 33, and the second test relies on
		// the same defaults.
		Assert.Equal(1000, inv.baseCurrency);
		Assert.Equal(1, inv.GetItemCount(33));
		Assert.Equal(0, inv.GetItemCount(42));
		int updates = 0;
		// Counts every CurrencyUpdated raise; the check below needs only one to show that
		// listeners hear of a purchase.
		SimpleInventoryManager.CurrencyUpdated += () => updates++;

		Assert.True(inv.AttemptPurchase(50, 0, 42));
		Assert.Equal(950, inv.baseCurrency);
		Assert.Equal(1, inv.GetItemCount(42));
		Assert.True(updates > 0);
		// The new balance is already in PlayerPrefs under this key right after the purchase.
		Assert.Equal(950, PlayerPrefs.GetInt("SimpleInventoryManager_baseCurrency"));

		// 5000 is more than the 950 left, so the purchase is refused and neither the balance nor
		// item 34 changes.
		Assert.False(inv.AttemptPurchase(5000, 0, 34));
		Assert.Equal(950, inv.baseCurrency);
		Assert.Equal(0, inv.GetItemCount(34));
	}

	[Fact]
	public void J23_BothCurrenciesMustBeAffordableAndItemsComeOnce()
	{
		Harness.BootToMenu();
		InventoryManager inv = InventoryManager.instance;
		// Premium not affordable: nothing is charged or granted.
		Assert.False(inv.AttemptPurchase(10, 5, 42));
		Assert.Equal(1000, inv.baseCurrency);
		Assert.Equal(0, inv.GetItemCount(42));
		// Both affordable: both charged, items once.
		inv.premiumCurrency = 5;
		Assert.True(inv.AttemptPurchase(10, 5, 42));
		Assert.Equal(990, inv.baseCurrency);
		Assert.Equal(0, inv.premiumCurrency);
		Assert.Equal(1, inv.GetItemCount(42));
		// Free: granted once.
		Assert.True(inv.AttemptPurchase(0, 0, 42));
		Assert.Equal(2, inv.GetItemCount(42));
	}

	/// <summary>
	/// Matches kind, name and value by position, so a null value matches only a null entry; the
	/// lock guards the list while it is searched.
	/// </summary>
	internal static bool Hit(string kind, string name, string value)
	{
		lock (AnalyticsService.hits)
			return AnalyticsService.hits.Exists(h => h[0] == kind && h[1] == name && h[2] == value);
	}

	[Fact]
	public void J32_AnalyticsEventsReachTheService()
	{
		AnalyticsService.hits.Clear();
		Harness.BootToMenu();
		Assert.True(Hit("event", "Launch_1", null));

		Harness.Tap(GUILandingScreen.instance.button_stats);
		Assert.True(Hit("screen", "Stats", null));

		InventoryManager.instance.AttemptPurchase(50, 0, 42);
		InventoryManager.instance.AttemptPurchase(50, 0, 42);
		// After the second purchase the purchase event carries the value "2".
		Assert.True(Hit("event", "InGameCurrencyPurchase", "2"));

		AnalyticsManager.LevelCounter("Bails");
		AnalyticsManager.LevelAndSessionCounter("Bails");
		AnalyticsManager.LevelEvent("Run", "Level 1");
		AnalyticsManager.ReportLevelDelayed("L1");
		AnalyticsManager.LevelStart();
		// LevelCounter and LevelAndSessionCounter each add one, so the level total is 2 while the
		// session total checked below is 1.
		Assert.True(Hit("event", "Level.L1.Bails", "2"));
		Assert.True(Hit("event", "Level.L1.Run", "Level 1"));
		AnalyticsManager.ReportSession();
		Assert.True(Hit("event", "Session.Bails", "1"));
		// What is still gathered goes out when the game quits.
		AnalyticsManager.LevelCounter("Bails");
		// Clearing here leaves only what the quit sends for the checks below.
		AnalyticsService.hits.Clear();
		PlayerLoop.Quit();
		// The counter taken after the session report goes out on quit as Level.Bails, with no
		// level name in it.
		Assert.True(Hit("event", "Level.Bails", "1"));
		Assert.True(Hit("event", "Session.Completion", "Application Quit"));
		// Exactly one session-length event is sent on quit.
		Assert.Single(AnalyticsService.hits, h => h[1] == "Session.Seconds");

		// A final build sends logged errors.
		Debug.LogError("boom");
		Assert.True(Hit("event", "Error", "boom"));
	}
}
