/*
 * Base for list entries bought with in-game currency, sharing the dialog shown when a purchase
 * fails.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class InGamePurchasableData : ListEntryData {
	/// <summary>
	/// Only the yes button gets a callback, which opens the real-currency store; the no button is
	/// passed a null callback.
	/// </summary>
	public static void PurchaseFailure () {
		DialogManager.instance.DoTwoButtonDialog(
			Util.GetLocalizedString((int) ConstStrings.Id.PurchaseNoMoney_Header),
			Util.GetLocalizedString((int) ConstStrings.Id.PurchaseNoMoney_Description),
			WantToBuyCashCallback,
			Util.GetLocalizedString((int) ConstStrings.Id.PurchaseNoMoney_YesButton),
			null,
			Util.GetLocalizedString((int) ConstStrings.Id.PurchaseNoMoney_NoButton)
			);
	}

	public static void WantToBuyCashCallback (MUIElement elem) {
		GUIPersistentScreen.instance.ToggleRealCurrencyStore(true);
	}
}
