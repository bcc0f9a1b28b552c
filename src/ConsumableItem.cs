/// <summary>
/// An item that gives Amount coins or lives each time it is bought.
/// </summary>
public class ConsumableItem : Item
{
	public int amount;

	public int Amount
	{
		get { return amount; }
	}

	public virtual void Give()
	{
		if (division == Member.GoldCoins)
			PlayerDataController.Instance.SetCoins(amount);
		else if (division == Member.Lives)
			PlayerDataController.Instance.SetLives(amount);
	}
}
