/*
 * Checks buying and choosing riders and gear in the menu lists. Purchases charge the wallet, fill
 * equipment slots and change the active character, skis or board, and the choices survive a
 * restart. RowButton finds a row's select or purchase button by the entry stored in the button's
 * customData. Restart starts again on the same save folder and taps the cancel button of any login
 * or guest dialog until the landing screen is up.
 */
using UnityEngine;
using Xunit;

public class RiderAndGearTests
{
	[Fact]
	public void J11_BuyingTheSnowboarderEquipsHimAndChargesTheWallet()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_character);
		MUIList list = GUICharacterSelectScreen.instance.theList;
		// Entry 1413221124 is the rider bought here; the skier starts active.
		CharacterEntry skier = GameManager.activeCharacter, rider = JsonManager.GetItem<CharacterEntry>(1413221124);
		MenuTests.Swipe(list, -100f);
		Assert.Equal(1, list.page);
		// Swiping to the rider's page does not select him.
		Assert.Same(skier, GameManager.activeCharacter);
		// Select on a row not yet bought leaves the screen open.
		Harness.Tap(RowButton(list, rider, "buttonSelect"));
		Assert.True(GUICharacterSelectScreen.instance.gameObject.activeSelf);
		// Buying makes the rider active and takes his base cost from the starting 1000.
		Harness.Tap(RowButton(list, rider, "purchaseButton"));
		Assert.Same(rider, GameManager.activeCharacter);
		Assert.Equal(1000 - rider.baseCurrencyCost, InventoryManager.instance.baseCurrency);
		// The character slot then holds item 31.
		Assert.Equal(31, EquipmentManager.instance.equipmentSlots[GameManager.slot_Character]);
		// Select on an owned row returns to the main menu.
		Harness.Tap(RowButton(list, rider, "buttonSelect"));
		Assert.True(GUIMainMenuScreen.instance.gameObject.activeSelf);
		Assert.Equal(rider.displayName, GUIMainMenuScreen.instance.characterName.text);
		Restart();
		// Both the choice and the charge survive the restart.
		Assert.Equal(rider.id, GameManager.activeCharacter.id);
		Assert.Equal(1000 - rider.baseCurrencyCost, InventoryManager.instance.baseCurrency);
	}

	/// <summary>Quits and starts the program again on the same save.</summary>
	static void Restart()
	{
		string save = PlayerLoop.persistentDataPath;
		Harness.Fresh();
		PlayerLoop.persistentDataPath = save;
		Harness.Start();
		// The second start asks to log in to Facebook: the player goes on as a guest.
		Assert.True(Harness.RunUntil(() =>
		{
			// Each poll taps any shown guest choice, since the login and guest dialogs appear one
			// after the other.
			MUIButton guest = GuestButton();
			if (guest != null)
				Harness.Tap(guest);
			return GUIManager.areScreensInitialized && Object.FindObjectOfType(typeof(GUILandingScreen)) != null;
		}, 3000));
	}

	/// <summary>The shown cancel button of the Facebook login or guest dialog.</summary>
	static MUIButton GuestButton()
	{
		foreach (MUIButton b in Object.FindObjectsOfType(typeof(MUIButton)))
			if (b.name == "cancel_button" && (b.transform.root.name.StartsWith("FacebookLoginDialog") || b.transform.root.name.StartsWith("GuestDialog")))
				return b;
		return null;
	}

	[Fact]
	public void J12_SkisAndSnowboardsAreBoughtAndPickedIntoTheirOwnSlots()
	{
		Harness.BootToMenu();
		Harness.Tap(GUILandingScreen.instance.button_play);
		Harness.Tap(GUIMainMenuScreen.instance.button_equipment);
		MUIList skis = GUIEquipmentSkiSelectScreen.instance.theList;
		EquippableEntry proSkis = JsonManager.GetItem<EquippableEntry>(25);
		Harness.Tap(RowButton(skis, proSkis, "purchaseButton"));
		Assert.Same(proSkis, GameManager.activeSkis);
		// Buying the skis also completes the skis gear challenge.
		Assert.True(ChallengeManager.instance.IsComplete(ProgressionType.Challenge_Gear_Skis));
		Harness.Tap(RowButton(skis, proSkis, "buttonSelect"));
		Assert.Equal(proSkis.displayName, GUIMainMenuScreen.instance.equipmentName.text);
		Harness.Tap(GUIMainMenuScreen.instance.button_character);
		MUIList riders = GUICharacterSelectScreen.instance.theList;
		CharacterEntry rider = JsonManager.GetItem<CharacterEntry>(1413221124);
		Harness.Tap(RowButton(riders, rider, "purchaseButton"));
		Harness.Tap(RowButton(riders, rider, "buttonSelect"));
		Harness.Tap(GUIMainMenuScreen.instance.button_equipment);
		// With the snowboarder active, the equipment button opens the snowboard list instead of
		// the skis list.
		Assert.True(GUIEquipmentSnowboardSelectScreen.instance.gameObject.activeSelf);
		MUIList boards = GUIEquipmentSnowboardSelectScreen.instance.theList;
		EquippableEntry board = JsonManager.GetItem<EquippableEntry>(23), pro = JsonManager.GetItem<EquippableEntry>(24);
		Assert.Same(board, GameManager.activeEquipment);
		MenuTests.Swipe(boards, -100f);
		Assert.Same(board, GameManager.activeEquipment);
		// This first purchase fails: a dialog shows and nothing is charged.
		Harness.Tap(RowButton(boards, pro, "purchaseButton"));
		Assert.Equal(1000 - proSkis.baseCurrencyCost - rider.baseCurrencyCost, InventoryManager.instance.baseCurrency);
		Assert.True(DialogManager.instance.DialogActive());
		DialogManager.instance.CloseDialog(true);
		InventoryManager.instance.AddBaseCurrency(5000);
		// With 5000 added the purchase goes through, and the test expects the balance to fall back
		// to its earlier value.
		Harness.Tap(RowButton(boards, pro, "purchaseButton"));
		Assert.Same(pro, GameManager.activeEquipment);
		Assert.Equal(1000 - proSkis.baseCurrencyCost - rider.baseCurrencyCost, InventoryManager.instance.baseCurrency);
		MenuTests.Swipe(boards, 100f);
		// Swiping back selects the owned basic board again.
		Assert.Same(board, GameManager.activeEquipment);
		// Each kind of gear keeps its own slot: 33 for the board, 35 for the skis.
		Assert.Equal(33, EquipmentManager.instance.equipmentSlots[GameManager.slot_Snowboard]);
		Assert.Equal(35, EquipmentManager.instance.equipmentSlots[GameManager.slot_Skis]);
		Harness.Tap(RowButton(boards, board, "buttonSelect"));
		Assert.Equal(board.displayName, GUIMainMenuScreen.instance.equipmentName.text);
		Restart();
		Assert.Equal(board.id, GameManager.activeEquipment.id);
		// The pro board is still owned after the restart.
		Assert.Equal(1, InventoryManager.instance.GetItemCount(pro.item));
	}

	/// <summary>The button named key in the list's row for entry.</summary>
	static MUIButton RowButton(MUIList list, object entry, string key)
	{
		// Includes inactive rows; customData is compared by reference with the entry.
		foreach (MUIButton b in list.GetComponentsInChildren<MUIButton>(true))
			if (b.name == key && b.customData == entry)
				return b;
		return null;
	}
}
