// Stand-in for Prime31's Google billing plug-in (GoogleIAB, GoogleIABManager): every purchase answers unpaid unless a test lets the next one through.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#pragma warning disable CS0067 // failure events that the stand-in never raises

public class GooglePurchase
{
	public string packageName;
	public string productId;
}

public class GoogleSkuInfo
{
	public string price;
	public string productId;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void InventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void PurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void PurchaseFailed(string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(e); }
	internal static void ConsumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void ConsumeFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}

public static class GoogleIAB
{
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	static bool nextPurchasePaid;

	// For tests only: the next purchaseProduct call succeeds as if paid.
	public static void LetNextPurchaseSucceed() { nextPurchasePaid = true; }

	/// <summary>
	/// The key is ignored, and billing is reported as supported within this call; Prime31's plug-in
	/// binds Google's billing service first and raises the event on a later frame.
	/// </summary>
	public static void init(string publicKey) { GoogleIABManager.BillingSupported(); }

	// The store's listing, product id to price, as the host lists the products on the store console.
	public static readonly Dictionary<string, string> Products = new Dictionary<string, string>();

	public static void queryInventory(string[] skus) { GoogleIABManager.InventorySucceeded(new List<GooglePurchase>(owned), skus.Where(Products.ContainsKey).Select(s => new GoogleSkuInfo { productId = s, price = Products[s] }).ToList()); }

	/// <summary>
	/// This stub shows no purchase screen and raises its success or failure event before returning,
	/// while the plug-in opens Google's purchase flow and answers later.
	/// </summary>
	public static void purchaseProduct(string sku)
	{
		if (!nextPurchasePaid) { Debug.Log("[GoogleIAB] purchase of " + sku + " not paid"); GoogleIABManager.PurchaseFailed("Purchase not paid: " + sku); return; }
		nextPurchasePaid = false;
		var purchase = new GooglePurchase { productId = sku };
		owned.Add(purchase);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null) { GoogleIABManager.ConsumeFailed("Item not owned: " + sku); return; }
		owned.Remove(purchase);
		GoogleIABManager.ConsumeSucceeded(purchase);
	}

	public static void unbindService() { }
}
