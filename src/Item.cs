using UnityEngine;

/// <summary>
/// A shop item set in the inspector on an object under the Inventory. An item sold for real money
/// has an InAppItem beside it.
/// </summary>
public class Item : MonoBehaviour
{
	public enum Member { GoldCoins, Lives, PowerUp }

	public Member division;
	public string description;
	public string spriteName;

	public Member Division
	{
		get { return division; }
	}

	public string Description
	{
		get { return description; }
	}

	/// <summary>
	/// The store's price of the InAppItem beside this item, as billing last reported it.
	/// </summary>
	public virtual string Price
	{
		get { return GetComponent<InAppItem>().Price; }
	}
}
