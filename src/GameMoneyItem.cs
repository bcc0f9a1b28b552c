using System;

/// <summary>
/// A consumable bought with the game's coins.
/// </summary>
public class GameMoneyItem : ConsumableItem
{
	public static event Action OnCoinsItemBought;
	public static event Action OnNotEnoughCoins;

	public int cost;

	public override string Price
	{
		get { return cost.ToString(); }
	}

	/// <summary>
	/// Takes the cost and gives the goods, or tells that the coins are too few and takes nothing.
	/// </summary>
	public Store.Status Buy()
	{
		if (!PlayerDataController.Instance.CheckEnoughCoins(cost))
		{
			if (OnNotEnoughCoins != null) OnNotEnoughCoins();
			return Store.Status.NotEnoughCoins;
		}

		PlayerDataController.Instance.SetCoins(-cost);
		Give();
		if (OnCoinsItemBought != null) OnCoinsItemBought();
		return Store.Status.Bought;
	}
}
