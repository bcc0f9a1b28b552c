/*
 * Keeps one player's cloud-save progress in public serializable fields, with the save moment split
 * into six integers that SetDate fills and GetDate rebuilds as a DateTime.
 */
using System;

/// <summary>
/// One player's progress as the cloud save stores it. A date never set reads as DateTime.MinValue,
/// as in FacebookFriendData.
/// </summary>
[Serializable]
public class FacebookData
{
	public string id;
	public int world;
	public int stage;
	public int level;
	public float currentXp;
	public int coins;
	public int lives;
	/// <summary>
	/// Year, month and day start at 1 because DateTime rejects a zero month or day; the zeroed time
	/// parts are valid.
	/// </summary>
	public int year = 1, month = 1, day = 1, hour, minute, second;

	public FacebookData() {}

	public FacebookData(string p_id, int p_world, int p_stage, int p_level, float p_currentXp, int p_lives, int p_coins)
	{
		id = p_id;
		world = p_world;
		stage = p_stage;
		level = p_level;
		currentXp = p_currentXp;
		lives = p_lives;
		coins = p_coins;
	}

	public void SetDate(int p_year, int p_month, int p_day, int p_hour, int p_minute, int p_second)
	{
		year = p_year;
		month = p_month;
		day = p_day;
		hour = p_hour;
		minute = p_minute;
		second = p_second;
	}

	public DateTime GetDate()
	{
		// Out-of-range parts, such as month 13 given to SetDate, make this constructor throw, and
		// ToString with it.
		return new DateTime(year, month, day, hour, minute, second);
	}

	public override string ToString()
	{
		return string.Format("[id: {0}, world: {1}, stage: {2}, level: {3}, xp: {4}, coins: {5}, lives: {6}, date: {7}]",
		                     id, world, stage, level, currentXp, coins, lives, GetDate());
	}
}
