/*
 * Holds the gold, lives and power-up points a reward grants, along with a percent chance that the
 * power-up points are paid. It is serializable, so rewards can be set in the inspector, and
 * GivePowerUpPoints makes a new roll on every call.
 */
using UnityEngine;

[System.Serializable]
public class Reward 
{
	[SerializeField]
	private int m_bonusGold;
	[SerializeField]
	private int m_bonusLives;
	[SerializeField]
	private int m_bonusPowerUpPoints;
	[SerializeField]
	private float m_bonusPowerUpPointsChance;
	
	public Reward()
	{
		
	}
	
	public Reward(int p_bonusGold, int p_bonusLives, int p_bonusPowerUpPoints, float p_bonusPowerUpPointsChance)
	{
		m_bonusGold = p_bonusGold;
		m_bonusLives = p_bonusLives;
		m_bonusPowerUpPoints = p_bonusPowerUpPoints;
		m_bonusPowerUpPointsChance = p_bonusPowerUpPointsChance;
	}
	
	public int BonusGold
	{
		get
		{
			return m_bonusGold;
		}
		set
		{
			m_bonusGold = value;
		}
	}
	
	public int BonusLives
	{
		get
		{
			return m_bonusLives;
		}
		set
		{
			m_bonusLives = value;
		}
	}
	
	public int BonusPowerUpPoints
	{
		get
		{
			return m_bonusPowerUpPoints;
		}
		set
		{
			m_bonusPowerUpPoints = value;
		}
	}
	
	public float BonusPowerUpPointsChance
	{
		get
		{
			return m_bonusPowerUpPointsChance;
		}
		set
		{
			m_bonusPowerUpPointsChance = value;
		}
	}
	
	public bool GivePowerUpPoints()
	{
		// The chance is a percentage: 25 succeeds when the roll is at most 25, and any value of
		// 100 or more always succeeds, since the float roll never exceeds 100.
		return Random.Range(0f, 100f) <= m_bonusPowerUpPointsChance;
	}
}
