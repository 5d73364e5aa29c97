/*
 * Runs real-money in-app purchases through either the Android billing plugin or Amazon IAP, chosen
 * by the build's amazonIAP flag. Start waits for MasterObject to initialize, then subscribes to
 * that store's events; billing-support results land in static flags that PurchaseItem and Update
 * read. A purchase moves state from Idle to PurchasingItem, then to Success, Failure or Canceled
 * when the store reports back. A dialog button callback returns state to Idle and raises the
 * static events. activeDialogId tracks the one status or result dialog this class owns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PurchaseManager : MonoBehaviour
{
	/// <summary>
	/// Gates PurchaseItem: a new purchase starts only from Idle or Failure.
	/// </summary>
	internal PurchaseState state = PurchaseState.Idle;

	private const float statusUpdateTime = 0.8f;
	
	#pragma warning disable 0414
	private static bool debug = true;
	#pragma warning restore 0414
	
	/// <summary>
	/// -1 means no dialog is open; CloseDialog checks it so it never closes the same dialog twice.
	/// </summary>
	private int activeDialogId = -1;
	
	/// <summary>
	/// The entry being bought. PurchaseSuccessful, RestorePurchase and the retry path all read it,
	/// so it must be set before the store replies.
	/// </summary>
	internal RealCurrencyPurchaseEntry item;

	/// <summary>
	/// Number of ". " dots shown after the status text, cycling from 0 to 3.
	/// </summary>
	private int statusUpdateStep = 0;
	
	private float timer = 0.0f;
	
	internal bool restoreMode = false;
	
	internal PurchaseStringData purchasestringdata;

	/// <summary>
	/// Used only by Update, to log each state change once.
	/// </summary>
	private PurchaseState lastState = PurchaseState.Idle;
	
	/// <summary>
	/// purchaseSuceeded fires as soon as a purchase is granted; purchaseDone, purchaseFailed and
	/// purchaseCanceled fire when the player dismisses the matching dialog.
	/// </summary>
	public static event System.Action purchaseDone;
	public static event System.Action purchaseSuceeded;
	public static event System.Action purchaseFailed;
	public static event System.Action purchaseCanceled;
	
	internal static PurchaseManager instance {
		get {
			return Singleton<PurchaseManager>.instance;
		}
	}
	
	/// <summary>
	/// Static, so every reader sees the latest result; set by BillingSupportedEvent or by the
	/// Amazon item-data callbacks.
	/// </summary>
	public static bool succeededBillingSupport = false;
	public static bool checkedBillingSupport = false;
	public static bool reportedBillingFailure = false;
	
	IEnumerator Start()
	{
		state = PurchaseState.Idle;
		
		// Not totally ideal...wait for everything else to initialize, so we 
		// don't mistakenly think that we start success and change later.
		while (MasterObject.initialized == false) {
			yield return 0;
		}
		
		purchasestringdata = (PurchaseStringData)JsonManager.GetJsonData(typeof(PurchaseStringData));
		
		// The Android path subscribes to plugin events and initializes with the build's public
		// key. The Amazon path requests item data for every purchase entry with a non-empty
		// product id, and the outcome of that request decides billing support.
		if (MasterObject.build.amazonIAP == false) {
			IABAndroidManager.purchaseSucceededEvent += PurchaseSuccessfulAndroid;
			IABAndroidManager.purchaseFailedEvent += PurchaseFailedAndroid;
			IABAndroidManager.purchaseCancelledEvent += PurchaseCanceledAndroid;
			IABAndroidManager.purchaseRefundedEvent += PurchaseRefundedAndroid;
			IABAndroidManager.transactionsRestoredEvent += TransactionsRestored;
			IABAndroidManager.transactionRestoreFailedEvent += TransactionRestoreFailed;
			IABAndroidManager.purchaseSignatureVerifiedEvent += PurchaseSignatureVerifiedEventAndroid;
			IABAndroidManager.billingSupportedEvent += BillingSupportedEvent;
			IABAndroid.init(MasterObject.build.AndroidPublicKey);
		}
		else {
			AmazonIAPManager.itemDataRequestFailedEvent += AmazonItemDataRequestFailedEvent;
			AmazonIAPManager.itemDataRequestFinishedEvent += AmazonItemDataRequestFinishedEvent;
			AmazonIAPManager.purchaseFailedEvent += PurchaseFailed;
			AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulAmazon;
			
			var productIds = new List<string>();
			foreach (var entry in JsonManager.ManagedEntriesDictionary[typeof(RealCurrencyPurchaseEntry)].Values) {
				var rcpe = (RealCurrencyPurchaseEntry) entry;
				if (!String.IsNullOrEmpty(rcpe.ProductIdentifier)) {
					productIds.Add(rcpe.ProductIdentifier);
				}
			}
			
			AmazonIAP.initiateItemDataRequest(productIds.ToArray());
		}
	}
	
	public void Update()
	{
		if (lastState != state) {
			GeneratedPlugin.DebugLog("Purchase Transition: " + lastState + " => " + state);
			lastState = state;
		}
		
		// While the store is working, the status text gets one more dot every 0.8 s and wraps
		// after three: step 1 shows ". ", step 3 shows ". . . ", then no dots again.
		if (state == PurchaseState.GettingProductInfo || 
			state == PurchaseState.PurchasingItem) {
			timer -= Time.deltaTime;
			
			if (timer <= 0.0f) {
				statusUpdateStep ++;
				if (statusUpdateStep > 3) {
					statusUpdateStep = 0;
				}
				string dotStr = String.Empty;
				for (int i = 0; i < statusUpdateStep; i ++) {
					dotStr += ". ";
				}
				if (state == PurchaseState.PurchasingItem) {
					DialogManager.instance.UpdateDialogData(activeDialogId, "message", Util.GetLocalizedString(purchasestringdata.purchasingItemText) + dotStr);
				}
				else {
					DialogManager.instance.UpdateDialogData(activeDialogId, "message", Util.GetLocalizedString(purchasestringdata.gettingInfoText) + dotStr);
				}
				timer = statusUpdateTime;
			}
		}
		
		// Shows the billing-unavailable notice once; reportedBillingFailure keeps it from
		// reopening every frame.
		if (checkedBillingSupport && !succeededBillingSupport && !reportedBillingFailure) {
			DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(purchasestringdata.pleaseEnableBilling), Util.GetLocalizedString(purchasestringdata.purchasingNotAvailable), null);
			reportedBillingFailure = true;
		}
	}
	
	void CloseDialog()
	{
		if (activeDialogId != -1) {
			DialogManager.instance.CloseDialog(activeDialogId);
			activeDialogId = -1;
		}
	}
	
	#region Purchases
	
	public static void Purchase(int id)
	{
		// Does nothing when instance is null.
		if (instance != null) {
			instance.PurchaseItem(id);
		}
	}
	
	public static void Purchase(RealCurrencyPurchaseEntry entry)
	{
		if (instance != null) {
			instance.PurchaseItem(entry);
		}
	}
	
	void PurchaseItem(int id)
	{
		var data = (RealCurrencyPurchaseData) JsonManager.GetJsonData(typeof(RealCurrencyPurchaseData));
		if (data == null) {
			GeneratedPlugin.DebugLogError("unable to get RealCurrencyPurchaseData");
			return;
		}
		
		// Searches the configured entries linearly by id and buys the first match.
		for (int i = 0; i < data.entries.Length; i ++) {
			if (data.entries[i].id == id) {
				PurchaseItem(data.entries[i]);
				return;
			}
		}
		
		GeneratedPlugin.DebugLogWarning("Failed to find item to purchase with id " + id);
	}
	
	void PurchaseItem(RealCurrencyPurchaseEntry entry)
	{
		if (entry == null) {
			GeneratedPlugin.DebugLogError("PurchaseManager: Attempt to purchase item with null entry.");
			return;
		}
		
		// Rejects a request while one is in progress or its success or cancel dialog is still
		// open. Failure is allowed so the retry button can call back in.
		if (state != PurchaseState.Idle && 
			state != PurchaseState.Failure) {
			GeneratedPlugin.DebugLogWarning("Unable to purchase item with Product Identifier: " + 
			entry.ProductIdentifier + " since we are already trying to purchase an item!");
			return;
		}
		
		item = entry;
		
		// In the editor the store is bypassed and the item is granted at once.
		if (Application.isEditor) {
			// fake purchase!
			state = PurchaseState.PurchasingItem;
			PurchaseSuccessful(item.ProductIdentifier);
			return;
		}
		
		if (debug) {
			GeneratedPlugin.DebugLog("PurchaseItem(): " + item.ProductIdentifier);
		}

		// State is set before the store call, because the failure and cancel handlers act only in
		// PurchasingItem.
		if (succeededBillingSupport) {
			timer = statusUpdateTime;
			statusUpdateStep = 0;
			string dialogText = string.Empty;
			state = PurchaseState.PurchasingItem;
			if (MasterObject.build.amazonIAP) {
				AmazonIAP.initiatePurchaseRequest(item.ProductIdentifier);
			}
			else {
				IABAndroid.purchaseProduct(item.ProductIdentifier);
			}
			dialogText = Util.GetLocalizedString(purchasestringdata.purchasingItemText);
			activeDialogId = DialogManager.instance.DoStatusDialog(dialogText);
		}
		else {
			// Without billing support, only a notice is shown and state stays unchanged.
			DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(purchasestringdata.pleaseEnableBilling), Util.GetLocalizedString(purchasestringdata.purchasingNotAvailable), null);
		}
	}
	
	public static bool CanPurchase()
	{
		return true;
	}
	
	#endregion
	
	#region Amazon
	
	void purchaseSuccessfulAmazon(AmazonReceipt receipt)
	{
		GeneratedPlugin.DebugLog("purchaseSuccessfulEvent: " + receipt);
		PurchaseSuccessful(receipt.sku);
	}
	
	#endregion
	
	#region Android
	
	void PurchaseSuccessfulAndroid(string productId, string developerPayload) {
		PurchaseSuccessful(productId);
	}
	
	#endregion
	
	#region Common
	
	void PurchaseSuccessful(string productIdentifier)
	{
		if (debug) {
			GeneratedPlugin.DebugLog("purchased product: " + productIdentifier);
		}
		
		// Closes the animated status dialog before the result dialog replaces it.
		CloseDialog();
		AnalyticsManager.IncrementKey("RealCurrenyPurchase");
		
		state = PurchaseState.Success;
		
		// Grants the entry's item list through AttemptPurchase when present, then adds both
		// currency amounts.
		if (InventoryManager.instance != null) {
			if (item.items != null) {
				InventoryManager.instance.AttemptPurchase(0, 0, item.items);
			}
			
			InventoryManager.instance.baseCurrency += item.baseCurrencyAmount;
			InventoryManager.instance.premiumCurrency += item.premiumCurrencyAmount;
		}
		
		string heading = item.displayName;
		AnalyticsManager.SessionStart();
		AnalyticsManager.GlobalEvent("IAP",heading);
		AnalyticsManager.SessionEvent("IAP",heading);
		AnalyticsManager.ReportSession();
		// Saves right after granting, so the purchase is stored even if the dialog is never
		// dismissed.
		SaveDataInterface.Save();
		
		// The button returns state to Idle through BackToIdleCallback; purchaseSuceeded below
		// fires at once, before that.
		DialogManager.instance.DoOneButtonDialog(Util.GetLocalizedString(purchasestringdata.successfulPurchase) + " " + 
				 Util.GetLocalizedString(item.headingEntry) + "!"
				 , Util.GetLocalizedString(purchasestringdata.itemPurchased), BackToIdleCallback);
		if (purchaseSuceeded != null) {
			purchaseSuceeded();
		}
	}
	
	/// <summary>
	/// Grants the current item field the same way as a purchase, but with no dialogs, analytics or
	/// state change. productIdentifier is only logged, so item must already hold the matching
	/// entry.
	/// </summary>
	internal void RestorePurchase(string productIdentifier)
	{
		if (debug) {
			GeneratedPlugin.DebugLog("purchased product: " + productIdentifier);
		}
		
		GeneratedPlugin.DebugLog("1");
		if (InventoryManager.instance != null) {
			GeneratedPlugin.DebugLog("InventoryManager.instance != null");
			if (item.items != null) {
				GeneratedPlugin.DebugLog("1a");
				InventoryManager.instance.AttemptPurchase(0, 0, item.items);
				GeneratedPlugin.DebugLog("1b");
			}
			
			InventoryManager.instance.baseCurrency += item.baseCurrencyAmount;
			InventoryManager.instance.premiumCurrency += item.premiumCurrencyAmount;
		}
		
		GeneratedPlugin.DebugLog("2");
		
		SaveDataInterface.Save();
		GeneratedPlugin.DebugLog("3");
	}
	
	#region RestorePurchases
	
	public void RestorePurchases()
	{
	}
	
	#endregion
	
	void CanceledCallback (MUIElement element)
	{
		BackToIdleCallback (element);
		if (purchaseCanceled != null) {
			purchaseCanceled();
		}
	}
	
	void BackToIdleCallback (MUIElement element)
	{
		state = PurchaseState.Idle;
		if (purchaseDone != null) {
			purchaseDone();
		}
	}
	
	void FailedCallback (MUIElement element)
	{
		BackToIdleCallback (element);
		if (purchaseFailed != null) {
			purchaseFailed();
		}
	}
	
	void RetryPurchaseCallback (MUIElement element)
	{
		// Clears the id because the dialog that called this has already closed; the retry is
		// accepted because state is Failure.
		activeDialogId = -1; // we already closed our dialog
		PurchaseItem(item);
	}
	
	void PurchaseFailedAndroid(string productId, string developerPayload)
	{
		PurchaseFailed(productId);
	}
	/// <summary>
	/// Also wired directly as the Amazon failure handler. It acts only while PurchasingItem, so
	/// late or repeated reports are ignored.
	/// </summary>
	void PurchaseFailed(string error)
	{
		if (debug) {
			GeneratedPlugin.DebugLog("purchase failed with error: " + error);
		}
		
		if (state == PurchaseState.PurchasingItem) {
			state = PurchaseState.Failure;		
			// The new dialog opens before CloseDialog and its id is stored afterwards, so
			// CloseDialog closes the old status dialog and not this one.
			int dialogId = DialogManager.instance.DoTwoButtonDialog(
				Util.GetLocalizedString(purchasestringdata.failedToPurchaseMessage),
				Util.GetLocalizedString(purchasestringdata.failedToPurchaseTitle),
				RetryPurchaseCallback,
				Util.GetLocalizedString(ConstantManagedEntries.yes),
				FailedCallback, 
				Util.GetLocalizedString(ConstantManagedEntries.no));
			CloseDialog();
			activeDialogId = dialogId;
			
			Analytics.Event("CashPurchase:FailedToPurchaseItem", error);
		}
	}
	
	void PurchaseCanceledAndroid(string productId, string developerPayload)
	{
		PurchaseCanceled(productId);
	}
	void PurchaseCanceled(string error)
	{
		if (debug) {
			GeneratedPlugin.DebugLog("purchase canceled with error: " + error);
		}
		
		if (state == PurchaseState.PurchasingItem) {
			// Canceled blocks new purchases until the player dismisses this dialog and
			// CanceledCallback returns state to Idle.
			state = PurchaseState.Canceled;
			Analytics.Event("CashPurchase:Canceled", error);
			
			int dialogId = DialogManager.instance.DoOneButtonDialog(
				Util.GetLocalizedString(purchasestringdata.purchaseCancelledMessage),
				Util.GetLocalizedString(purchasestringdata.purchaseCancelledTitle),
                CanceledCallback);
			
			CloseDialog();
			activeDialogId = dialogId;
		}
	}
	
	public void PurchaseRefundedAndroid(string productId, string developerPayload)
	{
		if (debug) {
			GeneratedPlugin.DebugLog("purchaseRefunded: " + productId);
		}
	}
	
	public void TransactionsRestored()
	{
		if (debug) {
			GeneratedPlugin.DebugLog("transactionsRestored: ");
		}
	}
	
	public void TransactionRestoreFailed(string error)
	{
		if (debug) {
			GeneratedPlugin.DebugLog("transactionsRestored: " + error);
		}
	}
	
	void restoreTransactionsFailed( string error )
	{
		GeneratedPlugin.DebugLog("restoreTransactionsFailed: " + error);
	}
	
	void restoreTransactionsFinished()
	{
		GeneratedPlugin.DebugLog("restoreTransactionsFinished");
	}
	
	void PurchaseSignatureVerifiedEventAndroid(Hashtable payload) 
	{
		// Expects both keys in the payload; the values are only logged.
		var signedData = payload["signedData"].ToString();
		var signature = payload["signature"].ToString();
		
		if (debug) {
			GeneratedPlugin.DebugLog("purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature);
		}
	}
	
	public void BillingSupportedEvent(bool isSupported)
	{
		if (debug) {
			GeneratedPlugin.DebugLog("billingSupportedEvent: " + isSupported);
		}
		// Read by Update, which shows the unavailable notice once, and by PurchaseItem.
		checkedBillingSupport = true;
		succeededBillingSupport = isSupported;
	}
	
	void AmazonItemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		// Any completed Amazon item-data response counts as billing support, whatever skus were
		// unavailable.
		checkedBillingSupport = true;
		succeededBillingSupport = true;
	}
	
	void AmazonItemDataRequestFailedEvent()
	{
		checkedBillingSupport = true;
		succeededBillingSupport = false;
	}
	#endregion
}
