/*
 * A static facade over one scene instance that holds the purchasable catalogue and relays store
 * events as static C# events. Purchase and Restore only raise OnPurchase and OnRestore for a store
 * backend to act on. The backend reports back through PurchaseCompleted, PurchaseFailed,
 * UpdateItems, Error and the restore methods. Every static method and property returns early, or
 * returns a default value, when no instance exists in the scene.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class InAppPurchase : MonoBehaviour {
	public enum Exception
	{
		PurchaseNotSupported = 0,
		PurchaseCancelled = 1,
		PurchaseFailed = 2,
		ItemRequestNotFinished = 3,
		ItemRequestFailed = 4
	}

	public static event Action<InAppItem> OnPurchaseCompleted;
	public static event Action<List<InAppItem>> OnItemsUpdated;
	public static event Action<string> OnPurchaseCancelled;
	public static event Action<string> OnPurchaseFailed;
	public static event Action<Exception> OnError;
	public static event Action<InAppItem> OnPurchase;
	public static event Action OnRestore;
	public static event Action OnRestoreCompleted;
	public static event Action OnRestoreFailed;
	
	List<InAppItem> items;
	Dictionary<string, InAppItem> itemDictionary;
	public List<InAppItem> Items 
	{
		get { return items; }
		set {
			items = value;
			// ToDictionary throws on duplicate ids, and the lookup table is rebuilt on every
			// assignment.
			itemDictionary = items.ToDictionary(item => item.id);
		}
	}

	bool restoring;
	bool itemsUpdated;
	public static bool Restoring
	{
		get {
			if(Instance == null) {
				return false;
			}
			
			return Instance.restoring;
		}
	}

	public static bool ItemsUpdated
	{
		get {
			if(Instance == null) {
				return false;
			}
			
			return Instance.itemsUpdated;
		}
	}

	#region Instance
	static InAppPurchase _instance;
	/// <summary>
	/// Falls back to searching the scene when Awake has not run yet. If nothing is found, the field
	/// stays null and the search repeats on each access.
	/// </summary>
	static InAppPurchase Instance {
		get {
			if(_instance == null) {
				_instance = (InAppPurchase)FindObjectOfType(typeof(InAppPurchase));
			}

			return _instance;
		}
	}
	#endregion



	void Awake()
	{
		// Overrides any instance found earlier by the lazy lookup.
		_instance = this;

		restoring = false;
		Items = Inventory.GetInAppItems();
	}
	#region Start & Destroy
	#endregion

	#region Methods
	public static void Purchase(int index)
	{
		Purchase(GetItem(index));
	}
	public static void Purchase(string itemID)
	{
		Purchase(GetItem(itemID));
	}
	public static void Purchase(InAppItem item)
	{
		if(Instance==null) {
			return;
		}

		if(OnPurchase != null) OnPurchase(item);
	}
	public static void Restore()
	{
		if(Instance==null) {
			return;
		}

		// The flag stays set until RestoreCompleted or RestoreFailed clears it.
		Instance.restoring = true;
		if(OnRestore != null) OnRestore();
	}
	public static void RestoreCompleted()
	{
		if(Instance==null) {
			return;
		}


		Instance.restoring = false;
		if(OnRestoreCompleted != null) OnRestoreCompleted();
	}
	public static void RestoreFailed()
	{
		if(Instance==null) {
			return;
		}

		Instance.restoring = false;
		if(OnRestoreFailed != null) OnRestoreFailed();
	}
	public static List<InAppItem> AllItems()
	{
		if(Instance==null) {
			return new List<InAppItem>();
		}

		return Instance.items;
	}
	public static void UpdateItems(Dictionary<string, string> info)
	{
		if(Instance==null) {
			return;
		}

		// True only when at least one price arrived, and ids missing from the catalogue are
		// skipped below.
		Instance.itemsUpdated = info != null && info.Count > 0;
		foreach(KeyValuePair<string, string> keyValue in info)
		{
			if(!Instance.itemDictionary.ContainsKey(keyValue.Key)) continue;
			Instance.itemDictionary[keyValue.Key].Price = keyValue.Value;
		}
		if(OnItemsUpdated != null) OnItemsUpdated(Instance.items);
	}

	/// <summary>
	/// Editor context-menu entry that raises a purchase completion for a fixed id without going
	/// through any store.
	/// </summary>
	[ContextMenu("TestWaitingPopUpAnimation")]
	void TestWaitingPopUpAnimation()
	{
		PurchaseCompleted("com.garrenia.calisteo.1");
	}

	public static void PurchaseCompleted(string id)
	{
        if(Instance==null) {
			return;

		}
		InAppItem item = GetItem(id);

		if(OnPurchaseCompleted != null) OnPurchaseCompleted(item);
	}
	public static void PurchaseCancelled(string error)
	{
		if(Instance==null) {
			return;
		}

		if(OnPurchaseCancelled != null) OnPurchaseCancelled(error);
	}
	public static void PurchaseFailed(string error)
	{
		if(Instance==null) {
			return;
		}

		if(OnPurchaseFailed != null) OnPurchaseFailed(error);
	}
	public static void PurchaseFailed()
	{
		// Gives listeners a fixed message when the store supplies none.
		PurchaseFailed("Unknown error.");
	}
	public static void Error(Exception exception)
	{
		if(Instance==null) {
			return;
		}

		if(OnError != null) OnError(exception);
	}
	#endregion
	#region Utility
	public static bool Contains(string id)
	{
		if(Instance==null) {
			return false;
		}

		foreach(InAppItem item in Instance.items)
		{
			if(item.id == id) return true;
		}
		return false;
	}
	public static InAppItem GetItem(string id)
	{
		if(Instance==null) {
			return null;
		}

		// This is an indexer lookup, so an unknown id throws rather than returning null, and
		// Contains can check first.
		return Instance.itemDictionary[id];
	}
	static InAppItem GetItem(int index)
	{
		if(Instance==null) {
			return null;;
		}

		// An index outside the catalogue throws.
		return Instance.items[index];
	}
	#endregion
}
