/*
 * Lists the localized messages shown during purchases. Each field references a
 * LocalizedStringEntry through ManagedEntryRef, as RequireType states.
 */
using System;
using UnityEngine;

[Serializable]
public class PurchaseStringData
{
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef gettingInfoText;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef purchasingItemText;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef pleaseEnableBilling;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef purchasingNotAvailable;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef successfulPurchase;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef itemPurchased;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef purchaseCancelledTitle;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef purchaseCancelledMessage;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef connectionFailedTitle;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef connectionFailedMessage;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef failedToPurchaseTitle;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef failedToPurchaseMessage;
}
