using System;

/// <summary>
/// Buys shop items: a coin item is paid and given at once; a real-money item goes to billing and
/// is given when billing reports the purchase completed.
/// </summary>
public static class Store
{
	public enum Status { Bought, NotEnoughCoins, SentToBilling }

	public static event Action<Item> OnItemBought;

	static Store()
	{
		InAppPurchase.OnPurchaseCompleted += HandleOnPurchaseCompleted;
	}

	public static Status BuyItem(Item item)
	{
		GameMoneyItem coinsItem = item as GameMoneyItem;
		if (coinsItem == null)
		{
			InAppPurchase.Purchase(item.GetComponent<InAppItem>());
			return Status.SentToBilling;
		}

		Status status = coinsItem.Buy();
		if (status == Status.Bought && OnItemBought != null)
			OnItemBought(item);
		return status;
	}

	private static void HandleOnPurchaseCompleted(InAppItem inAppItem)
	{
		ConsumableItem item = inAppItem.Parent as ConsumableItem;
		if (item != null)
			item.Give();
		if (OnItemBought != null)
			OnItemBought(inAppItem.Parent);
	}
}
