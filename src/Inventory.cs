using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The shop's stock: the Item components on this object and the objects under it, in their order.
/// </summary>
public class Inventory : MonoBehaviour
{
	static Inventory _instance;
	static Inventory Instance
	{
		get
		{
			if (_instance == null)
				_instance = (Inventory)FindObjectOfType(typeof(Inventory));
			return _instance;
		}
	}

	public static List<Item> Items
	{
		get { return new List<Item>(Instance.GetComponentsInChildren<Item>()); }
	}

	public static List<InAppItem> GetInAppItems()
	{
		return new List<InAppItem>(Instance.GetComponentsInChildren<InAppItem>());
	}

	public static Item GetItemByInAppId(string id)
	{
		return GetInAppItems().Find(inAppItem => inAppItem.id == id).Parent;
	}
}
