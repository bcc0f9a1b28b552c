using UnityEngine;

/// <summary>
/// The billing side of an item sold for real money: its product id and the store's price. It sits
/// beside that item.
/// </summary>
public class InAppItem : MonoBehaviour
{
	public string id;

	public string Price { get; set; }

	public Item Parent
	{
		get { return GetComponent<Item>(); }
	}
}
