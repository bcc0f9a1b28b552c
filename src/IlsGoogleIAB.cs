/*
 * Connects the InAppPurchase facade to Google Play billing. Start initialises billing with the
 * key. The billing-supported callback queries the inventory for every catalogue id, and the query
 * result feeds prices back through InAppPurchase.UpdateItems. Purchase requests raised by
 * InAppPurchase reach Purchase, which asks the store only once billing is supported and the item
 * query has returned items. A successful purchase is reported to InAppPurchase, and the product is
 * then consumed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IlsGoogleIAB : MonoBehaviour {

	/// <summary>
	/// These three flags record billing and inventory state, and together they decide which error
	/// CanBuy raises.
	/// </summary>
	private bool billingSupported;
	private bool receivedItems;
	private bool processing;

	public string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	
	// Use this for initialization
	void Awake () {
		billingSupported = false;
		receivedItems = false;
		processing = false;

		// The purchase request is subscribed for the object's whole lifetime, while the store
		// callbacks follow enable and disable.
		InAppPurchase.OnPurchase += Purchase;
	}

	#region Start & Destroy
	void OnEnable()
		{
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnRequestItemsCompleted;
		GoogleIABManager.queryInventoryFailedEvent += OnRequestItemsFailed;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseCompleted;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseCompleted;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
	}
	void Start () {
		GoogleIAB.init(key);
	}
	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnRequestItemsCompleted;
		GoogleIABManager.queryInventoryFailedEvent -= OnRequestItemsFailed;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseCompleted;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= OnConsumePurchaseCompleted;
		GoogleIABManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
	}
	void OnDestroy()
	{
		 InAppPurchase.OnPurchase -= Purchase;
	}
	void OnApplicationQuit()
	{
		GoogleIAB.unbindService();
	}
	#endregion
	
	#region Methods
	public void Purchase(InAppItem item)
	{
		if(!CanBuy())
		{
			return;
		}
		// The outcome arrives later through OnPurchaseCompleted or OnPurchaseFailed.
		GoogleIAB.purchaseProduct(item.id);
	}
	#endregion
	
	#region Callback
	void OnBillingSupported()
	{
		billingSupported = true;
		processing = true;
		
		List<InAppItem> all = InAppPurchase.AllItems();
		string[] ids = new string[all.Count];
		int index = 0;
		// The lambda advances a captured index, copying the ids in catalogue order.
		all.ForEach(i => ids[index++] = i.id);
		GoogleIAB.queryInventory(ids);
	}
	void OnBillingNotSupported(string error)
	{
		billingSupported = false;
	}
	void OnRequestItemsCompleted(List<GooglePurchase> purchases, List<GoogleSkuInfo> list)
	{
		foreach(GooglePurchase gp in purchases)
			Debug.Log("[IlsGoogleIAB] OnRequestItemsCompleted : gp.packageName: " + gp.packageName + " gp.productId: " + gp.productId);

		processing = false;
		// An empty result leaves receivedItems false, so later purchases fail with
		// ItemRequestFailed.
		receivedItems = list.Count > 0;
		InAppPurchase.UpdateItems(GoogleSkuToDictionary(list));

		Debug.Log("[IlsGoogleIAB] OnRequestItemsCompleted : receivedItems: " + receivedItems);
	}
	void OnRequestItemsFailed(string error)
	{
		processing = false;
		InAppPurchase.Error(InAppPurchase.Exception.ItemRequestFailed);

		Debug.Log("[IlsGoogleIAB] OnRequestItemsFailed : error: " + error);
	}
	void OnPurchaseCompleted(GooglePurchase purchase)
	{
        Debug.Log("[IlsGoogleIAB] OnPurchaseCompleted : purchase.packageName: " + purchase.packageName + " purchase.productId: " + purchase.productId);
        
        InAppPurchase.PurchaseCompleted(purchase.productId);
		// Consuming after crediting lets the same product be bought again, and the consume
		// callbacks take no action.
		GoogleIAB.consumeProduct(purchase.productId); // Remove the purchase
	}
	void OnPurchaseFailed(string error)
	{
		InAppPurchase.PurchaseFailed();
	}
	void OnConsumePurchaseCompleted(GooglePurchase purchase)
	{
	}
	void OnConsumePurchaseFailed(string error)
	{
	}
	#endregion
	
	
	
	#region Util
	Dictionary<string, string> GoogleSkuToDictionary(List<GoogleSkuInfo> list)
	{
		Dictionary<string, string> info = new Dictionary<string, string>();
		foreach(GoogleSkuInfo g in list)
		{
			// Add throws if two SKUs share a product id.
			info.Add(g.productId, g.price);
		}
		return info;
	}
	/// <summary>
	/// For example, billing supported with the query still running gives ItemRequestNotFinished.
	/// Billing unsupported, or never reported, gives PurchaseNotSupported whatever the other flags
	/// hold.
	/// </summary>
	bool CanBuy()
	{
		if(billingSupported && receivedItems) {
			return true;
		}
		if(billingSupported && !receivedItems)
		{
			InAppPurchase.Error(processing ? InAppPurchase.Exception.ItemRequestNotFinished : InAppPurchase.Exception.ItemRequestFailed);
			return false;
		}
		InAppPurchase.Error(InAppPurchase.Exception.PurchaseNotSupported);
		return false;
	}
	#endregion
}
