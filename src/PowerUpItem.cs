/// <summary>
/// Amount power-ups of one type, bought with coins.
/// </summary>
public class PowerUpItem : GameMoneyItem
{
	public PowerUpType type;

	public override void Give()
	{
		PlayerDataController.Instance.AddPowerUp(type, amount);
	}
}
