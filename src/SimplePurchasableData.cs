/*
 * Adds base and premium currency prices to entries bought with in-game currency.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class SimplePurchasableData : InGamePurchasableData {
	public int baseCurrencyCost;
	public int premiumCurrencyCost;
}
