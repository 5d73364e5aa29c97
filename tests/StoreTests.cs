/*
 * Tests the real-money store and the paths into it, plus the review prompt and the retry and exit
 * after a run. Buy presses a button through the mouse and stops while PurchaseManager waits on
 * billing, so each test chooses when IABAndroid completes the purchase. Dialog and Title read the
 * one dialog on show, and EndRun forces a run to finish at a chosen score. Boot leaves 1000 cash,
 * the base of every balance assert.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
	static MUIButton Row(Component screen, int id, string key = "button")
	{
		// key picks which button of the row: "button" to buy, or "purchaseButton" and
		// "buttonSelect" on the character and board lists.
		return screen.GetComponentsInChildren<MUIButton>().First(b => b.replacementKey == key && b.customData is ManagedEntry e && e.id == id);
	}

	static T Dialog<T>(string key) where T : Replaceable
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().Single(b => b.replacementKey == key && b.transform.root.name.Contains("Dialog"));
	}

	/// <summary>
	/// Null when no dialog is up, so a title assert also checks that a dialog is open.
	/// </summary>
	static string Title { get { return DialogManager.instance.DialogActive() ? Dialog<BitmapTextRenderer>("title").text : null; } }

	static int Cash { get { return InventoryManager.instance.baseCurrency; } }

	/// <summary>A tap on a buy button, stopped on the frame the store is asked, before it answers.</summary>
	static void Buy(Component button)
	{
		// Presses at the button's screen point for one frame, then waits at most 3 frames for
		// PurchasingItem, leaving the purchase unanswered.
		Vector3 p = MUISystem.instance.camera.WorldToScreenPoint(button.transform.position);
		Input.SetMousePosition(new Vector3(p.x, p.y, 0f));
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Input.SetMouseButton(0, false);
		Assert.True(Harness.RunUntil(() => PurchaseManager.instance.state == PurchaseState.PurchasingItem, 3), "the store is asked");
	}

	static GUIRealCurrencyStoreScreen OpenStore()
	{
		Harness.BootToMenu();
		Harness.Tap(GUIPersistentScreen.instance.button_cash);
		Assert.True(GUIRealCurrencyStoreScreen.instance.gameObject.activeInHierarchy);
		return GUIRealCurrencyStoreScreen.instance;
	}

	[Fact]
	public void J21_AnUnpaidPurchaseCreditsNothingAndAPaidRetryCreditsTheEntryBought()
	{
		GUIRealCurrencyStoreScreen store = OpenStore();
		Buy(Row(store, 86));
		Assert.Equal("Purchasing item", Dialog<BitmapTextRenderer>("message").text);
		// With no completion, 30 frames end the attempt as failed and no cash is added.
		PlayerLoop.Run(30);
		Assert.Equal("Purchase failed", Title);
		Assert.Equal(1000, Cash);

		// The failed dialog's OK starts a new request, pressed with Buy so the test can complete
		// it; the 5000 product lifts 1000 to 6000.
		Buy(Dialog<MUIButton>("ok_button"));
		IABAndroid.TestCompletePurchase("snow.cash.5000");
		PlayerLoop.Run(30);
		Assert.Equal("Item purchased", Title);
		Assert.Equal(6000, Cash);
		Harness.Tap(Dialog<MUIButton>("ok_button"));
		Assert.Equal(PurchaseState.Idle, PurchaseManager.instance.state);
		Assert.False(DialogManager.instance.DialogActive());
	}

	[Fact]
	public void J21_TheProductPaidForIsCreditedAndWithoutBillingEveryTapSaysSo()
	{
		GUIRealCurrencyStoreScreen store = OpenStore();
		Buy(Row(store, 86));
		// A second tap on entry 85 while 86 is pending: only the product of 86 is credited, 1000 +
		// 5000.
		RealCurrencyPurchaseEntry.PurchaseClickCallback(Row(store, 85)); // a second tap while the store is open
		IABAndroid.TestCompletePurchase("snow.cash.5000");
		PlayerLoop.Run(2);
		Assert.Equal(6000, Cash);
		Harness.Tap(Dialog<MUIButton>("ok_button"));

		// Once billing is reported unsupported, every tap on a row shows the same dialog and the
		// cash stays unchanged.
		PurchaseManager.instance.BillingSupportedEvent(false);
		PlayerLoop.Run(2);
		Assert.Equal("Purchasing not available", Title);
		Harness.Tap(Dialog<MUIButton>("ok_button"));
		Harness.Tap(Row(store, 85));
		Assert.Equal("Purchasing not available", Title);
		Assert.Equal(6000, Cash);
	}

	[Fact]
	public void J22_WithoutTheCashTheStoreIsOfferedAndBackReturnsToTheShop()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_character);
		// Character 1413221124 costs 500 (1000 to 500) and is selected, leaving too little for
		// board 24, whose purchase then offers "Get more".
		Harness.Tap(Row(GUICharacterSelectScreen.instance, 1413221124, "purchaseButton"));
		Harness.Tap(Row(GUICharacterSelectScreen.instance, 1413221124, "buttonSelect"));
		Harness.Tap(GUIMainMenuScreen.instance.button_equipment);
		GUIEquipmentSnowboardSelectScreen boards = GUIEquipmentSnowboardSelectScreen.instance;
		MUIButton pro = Row(boards, 24, "purchaseButton");
		Harness.Tap(pro);
		Assert.Equal("Get more", Dialog<BitmapTextRenderer>("okbuttontext").text);
		Harness.Tap(Dialog<MUIButton>("cancel_button"));
		Assert.True(boards.gameObject.activeInHierarchy);
		Assert.False(GUIRealCurrencyStoreScreen.instance.gameObject.activeInHierarchy);

		Harness.Tap(pro);
		// OK swaps the boards for the store; the header's Back returns to the boards, and neither
		// cash nor the board count changes.
		Harness.Tap(Dialog<MUIButton>("ok_button"));
		Assert.True(GUIRealCurrencyStoreScreen.instance.gameObject.activeInHierarchy);
		Assert.False(boards.gameObject.activeInHierarchy);
		Harness.Tap(GUIPersistentScreen.instance.button_back);
		Assert.True(boards.gameObject.activeInHierarchy);
		Assert.False(GUIRealCurrencyStoreScreen.instance.gameObject.activeInHierarchy);
		Assert.Equal(500, Cash);
		Assert.Equal(0, InventoryManager.instance.GetItemCount(((EquippableEntry)pro.customData).item.id));
	}

	/// <summary>Plays the active level from the start to a run ended by the game at the given score.</summary>
	static void EndRun(int score)
	{
		Assert.True(Harness.RunUntil(() => GameManager.instance.IsGameplay(), 3000), "riding");
		// The score is set directly and RunComplete called, so the run ends at that exact score
		// without riding on.
		GameManager.instance.score = score;
		GameManager.instance.RunComplete();
		Assert.True(Harness.RunUntil(() => GUIResultsScreen.instance.gameObject.activeInHierarchy, 100), "results");
	}

	[Fact]
	public void J24_OnlyASilverOrGoldRunAsksForAReview()
	{
		Harness.BootToMenu();
		ProgressionEntry level = GameManager.activeLevel;
		GameManager.instance.StartGame();
		// One below silver gives no prompt; exactly the silver threshold adds one review prompt.
		EndRun(level.medal_silverThreshold - 1);
		Assert.Empty(EtceteraAndroid.reviewPrompts);
		GameManager.instance.RestartGame();
		EndRun(level.medal_silverThreshold);
		Assert.Equal(new[] { "Rate this game: Would you rate this game?" }, EtceteraAndroid.reviewPrompts);
		// Quitting on the results screen reports the run under the level's name.
		PlayerLoop.Quit();
		// The event name carries the level's name and description.
		Assert.True(InventoryTests.Hit("event", "Level.Level 1 - Level 1 description.Completion", "End of Run, Application Quit"));
	}

	[Fact]
	public void J25_WithNoAdShownRetryAndExitCarryOnAtOnce()
	{
		Harness.BootToMenu();
		GameManager.instance.StartGame();
		// A full ride reaches results within 4000 frames; with no ad, retry hides the results at
		// once.
		Assert.True(Harness.RunUntil(() => GameManager.instance.IsResultsScreen(), 4000), "a full run");
		Harness.Tap(GUIResultsScreen.instance.button_retry);
		Assert.False(GUIResultsScreen.instance.gameObject.activeSelf);
		EndRun(0);
		Harness.Tap(GUIResultsScreen.instance.button_exit);
		Assert.True(Harness.RunUntil(() => GUIMainMenuScreen.instance.gameObject.activeInHierarchy, 3000), "back in the menu");
	}
}
