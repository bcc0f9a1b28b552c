/*
 * Holds a friend's identity, photo, level, currency, progress and per-stage performances. The two
 * partial constructors both set the id, world and stage, and then add either the name or the
 * photo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class FacebookFriendData  
{
	public string m_id;
	public string m_name;
	public Texture m_photo;
	public int m_playerLevel;
	public float m_playerCurrentXp;
	public int m_coins;
	public int m_lives;
	public int m_world;
	public int m_stage;
	public List<PlayerPerformance> m_performances;
	/// <summary>
	/// This is DateTime.MinValue until SetDate is called.
	/// </summary>
	public DateTime m_date = new DateTime();
	public bool m_alreadyBested;
	
	public FacebookFriendData(){}

	public FacebookFriendData(string p_id, string p_name, int p_world, int p_stage)
	{
		m_id = p_id;
		m_name = p_name;
		m_world = p_world;
		m_stage = p_stage;
	}

	public FacebookFriendData(string p_id, int p_world, int p_stage, Texture p_photo)
	{
		m_id = p_id;
		m_world = p_world;
		m_stage = p_stage;
		m_photo = p_photo;
	}

	/// <summary>
	/// Sums BestScore over m_performances and returns 0 when the list is null or empty.
	/// </summary>
	public int GetTotalScore()
	{
		int totalScore = 0;
		if(m_performances != null && m_performances.Count > 0)
		{
			foreach (PlayerPerformance performance in m_performances) 
			{
				totalScore += performance.BestScore;
			}
		}
		return totalScore;
	}

	public void SetDate(int p_year, int p_month, int p_day, int p_hour, int p_minute, int p_second)
	{
		// An out-of-range component makes the DateTime constructor throw
		// ArgumentOutOfRangeException.
		m_date = new DateTime(p_year, p_month, p_day, p_hour, p_minute, p_second);
	}

	/// <summary>
	/// Reports only whether a photo exists, not the photo itself.
	/// </summary>
	public override string ToString ()
	{
		bool havePhoto = m_photo != null;
		return string.Format ("[id: {0}, name {1}, world: {2}, stage: {3}, havePhoto: {4}, coins: {5}, lives: {6}]", 
		                      m_id, m_name, m_world, m_stage, havePhoto, m_coins, m_lives);
	}

}
