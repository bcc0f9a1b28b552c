/*
 * Defines the saved player profile and its parts: level and XP, coins, lives, the current world
 * and stage, power-up stock, per-stage best results, the last completed mission and which
 * tutorials were seen. PlayerData is the XML root; PlayerPerformance, PowerUpAmount and
 * MissionData are nested inside it. Each class has a parameterless constructor and public
 * read/write properties, which is the shape XmlSerializer needs. Beyond plain storage, PlayerData
 * moves the player through stages using WorldContainer counts. It also merges new stage results
 * into the stored ones, adds and removes power-ups, and computes what share of played stages got
 * each grade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;


[System.Serializable]
public class MissionData
{
	private CurrentMission m_mission_Id;
	private int m_missionValue_1;
	private int m_missionValue_2;

	public MissionData () { }

	public MissionData(CurrentMission p_mission_Id, int p_missionValue_1, int p_missionValue_2){
		m_mission_Id=p_mission_Id;
		m_missionValue_1 = p_missionValue_1;
		m_missionValue_2 = p_missionValue_2;
	}

	public CurrentMission Mission_Id {
		get {
			return m_mission_Id;
		}
		set {
			m_mission_Id = value;
		}
	}

	public int MissionValue_1 {
		get {
			return m_missionValue_1;
		}
		set {
			m_missionValue_1 = value;
		}
	}

	public int MissionValue_2 {
		get {
			return m_missionValue_2;
		}
		set {
			m_missionValue_2 = value;
		}
	}
}

[System.Serializable]
[XmlRoot("PlayerData")]
public class PlayerData
{
	/// <summary>
	/// A new profile starts at level 1; the other numeric fields start at zero.
	/// </summary>
	private int m_playerLevel = 1;
	private float m_xpToNextLevel;
	private float m_currentXp;
	private string m_playerName;
	private byte[] m_playerPhoto;
	private int m_coins;
	private int m_currentLives;
	private int m_powerUpPoints;
	private DateTime m_lastDate;
	private int m_currentWorld;
	private int m_currentStage;
	private List<PowerUpAmount> m_powerups;
	private List<PlayerPerformance> m_playerPerformances;
	private MissionData m_lastCompletedMission;

	// LOCAL SEEN TUTORIALS
    private bool[] tutorialsSeen;

	public PlayerData () { }

	public int PlayerLevel {
		get {
			return m_playerLevel;
		}
		set {
			m_playerLevel = value;
		}
	}

	public float XpToNextLevel {
		get {
			return m_xpToNextLevel;
		}
		set {
			m_xpToNextLevel = value;
		}
	}

	public float CurrentXp {
		get {
			return m_currentXp;
		}
		set {
			m_currentXp = value;
		}
	}

	public string PlayerName {
		get {
			return m_playerName;
		}
		set {
			m_playerName = value;
		}
	}
	
	public byte[] PlayerPhoto {
		get {
			return m_playerPhoto;
		}
		set {
			m_playerPhoto = value;
		}
	}

    public int Coins
    {
        get { return m_coins; }
        set { m_coins = value; }
    }

    public int CurrentLives
    {
        get { return m_currentLives; }
        set { m_currentLives = value; }
    }

    public int PowerUpPoints
    {
        get { return m_powerUpPoints; }
        set { m_powerUpPoints = value; }
    }

    public DateTime LastDate
    {
        get { return m_lastDate; }
        set { m_lastDate = value; }
    }

    public int CurrentWorld
    {
        get { return m_currentWorld; }
        set { m_currentWorld = value; }
    }

    public int CurrentStage
    {
        get { return m_currentStage; }
        set { m_currentStage = value; }
    }

    public List<PowerUpAmount> PowerUps
    {
        get { return m_powerups; }
        set { m_powerups = value; }
    }

    public List<PlayerPerformance> PlayerPerformances
    {
        get{ return m_playerPerformances; }
        set
        { 
			m_playerPerformances = value;
        }
    }

    public MissionData LastCompletedMission
    {
        get { return m_lastCompletedMission; }
        set { m_lastCompletedMission = value; }
    }
    
	// RETURN IF IT IS THE LAST STAGE
	public bool OpenNextStage()
	{
		bool v_isTheLastStage =  false;

		int v_stageCount = WorldContainer.Instance.GetStageCount(CurrentWorld);
		CurrentStage++;

		if(CurrentStage > v_stageCount)
		{
			CurrentStage = 1;
			CurrentWorld++;
			if(CurrentWorld > WorldContainer.Instance.GetWorldCount())
			{
				CurrentWorld = WorldContainer.Instance.GetWorldCount();
				CurrentStage = WorldContainer.Instance.GetStageCount(CurrentWorld);;
			}
			else
			{
				v_isTheLastStage = true;
			}
		}

		return v_isTheLastStage;
	}

	public bool AddStagePerformance(PlayerPerformance p_performance)
	{
		// Only an existing non-empty record makes this true. A first result filling an empty slot,
		// or a stage with no record, returns false.
		bool v_havePreviousPerformance = false;
		// A null argument does nothing and returns false. This loop expects m_playerPerformances
		// to be set. Names are matched by exact, case-sensitive comparison, unlike
		// GetStagePerformance. A stage with no record in the list is not added.
		if(p_performance != null)
		{
			bool v_find = false;
			for(int i=0; i<m_playerPerformances.Count && !v_find; i++)
			{
				if(m_playerPerformances[i].WorldName == p_performance.WorldName && m_playerPerformances[i].StageArchiveName == p_performance.StageArchiveName)
				{
					if(m_playerPerformances[i].EmptyPerformance)
					{
						Debug.Log("EMPTY PERFORMANCE");
						v_find = true;
						// The empty placeholder is replaced by the caller's own object, which is
						// then flagged as non-empty. Later merges therefore change that same
						// instance.
						m_playerPerformances[i] = p_performance;
						m_playerPerformances[i].EmptyPerformance = false;
					}
					else
					{
						Debug.Log("v_havePreviousPerformance = true");
						v_havePreviousPerformance = true;
						v_find = true;

						// Each best keeps the larger value, but time keeps the smaller, and grades
						// compare by enum order. Mission flags never go from true back to false.
						if(m_playerPerformances[i].BestScore < p_performance.BestScore){m_playerPerformances[i].BestScore = p_performance.BestScore;}
						if(m_playerPerformances[i].BestTime > p_performance.BestTime){m_playerPerformances[i].BestTime = p_performance.BestTime;}
						if((int)m_playerPerformances[i].BestGrade < (int)p_performance.BestGrade){m_playerPerformances[i].BestGrade = p_performance.BestGrade;}
						if(!m_playerPerformances[i].MissionComplete_0)
						{
							m_playerPerformances[i].MissionComplete_0 = p_performance.MissionComplete_0;
						}
						if(!m_playerPerformances[i].MissionComplete_1)
						{
							m_playerPerformances[i].MissionComplete_1 = p_performance.MissionComplete_1;
						}
					}
				}
			}
		}

		return v_havePreviousPerformance;
	}

	public void AddPowerUp(PowerUpType p_type, int amount)
	{
		if(m_powerups != null && m_powerups.Count > 0)
		{
			bool v_powerUpFind = false;
			foreach(PowerUpAmount powerup in m_powerups)
			{
				if(powerup.Type == p_type)
				{
					// Adds to the first entry of the matching type only. A negative amount lowers
					// the count without removing the entry.
					powerup.Amount+=amount;
					v_powerUpFind = true;
					break;
				}
			}

			if(!v_powerUpFind)
			{
				PowerUpAmount newPowerUp = new PowerUpAmount(p_type, amount);
				m_powerups.Add(newPowerUp);
			}
		}
		else
		{
			// An empty but non-null list is also replaced by a new list here.
			m_powerups = new List<PowerUpAmount>();

			PowerUpAmount newPowerUp = new PowerUpAmount(p_type, amount);
			m_powerups.Add(newPowerUp);
		}
	}
	
	public void RemovePowerUp(PowerUpType p_type)
	{
		if(m_powerups != null && m_powerups.Count > 0)
		{
			// Removal is deferred to a second loop because removing from a List during foreach
			// throws InvalidOperationException.
			List<PowerUpAmount> v_removerList = new List<PowerUpAmount>();
			foreach(PowerUpAmount powerup in m_powerups)
			{
				if(powerup.Type == p_type)
				{
					// Each entry of the type loses exactly one unit, whatever its current amount.
					// Any entry that drops to zero or below is queued for removal.
					powerup.Amount--;
					if(powerup.Amount <= 0)
					{
						v_removerList.Add(powerup);
					}
				}
			}
			
			foreach(PowerUpAmount v_removePowerup in v_removerList)
			{
				m_powerups.Remove(v_removePowerup);
			}
		}
	}
	
	//RETURN PERFORMANCE, IF NOT EXIST RETURN NULL
	public PlayerPerformance GetStagePerformance(string p_stageArchiveName, string p_worldName)
	{
		PlayerPerformance v_performance = null;
		if(m_playerPerformances != null && m_playerPerformances.Count > 0)
		{
			foreach(PlayerPerformance playerPerformance in m_playerPerformances)
			{
				// Compares world and stage names case-insensitively through ToLower and returns
				// the first match.
				if(playerPerformance.WorldName.ToLower() == p_worldName.ToLower() && playerPerformance.StageArchiveName.ToLower() == p_stageArchiveName.ToLower())
				{
					v_performance = playerPerformance;
					break;
				}
			}
		}
		return v_performance;
	}

	//RETURN PERFORMANCE, IF NOT EXIST RETURN NULL
	public PlayerPerformance GetStagePerformance(string p_stageArchiveName)
	{
		PlayerPerformance v_performance = null;
		if(m_playerPerformances != null && m_playerPerformances.Count > 0)
		{
			foreach(PlayerPerformance playerPerformance in m_playerPerformances)
			{
				// Ignores the world, so if two worlds share a stage archive name, the first record
				// in list order is returned.
				if(playerPerformance.StageArchiveName.ToLower() == p_stageArchiveName.ToLower())
				{
					v_performance = playerPerformance;
					break;
				}
			}
		}
		return v_performance;
	}

	/// <summary>
	/// Each output is a percentage from 0 to 100 of the non-empty records holding that best grade.
	/// For example, 4 played stages with 1 Bronze, 1 Silver and 2 Gold give 25, 25 and 50. Other
	/// GradeType values are counted as played but give no grade, so the three results can add up to
	/// less than 100. If every record is empty, all three stay 0. This method reads
	/// PlayerPerformances.Count, so that list must be set.
	/// </summary>
	public void GetGradeTypePercent(out float p_bronzeGradePercent, out float p_silverGradePercent, out float p_goldGradePercent)
	{
		p_bronzeGradePercent = 0;
		p_silverGradePercent = 0;
		p_goldGradePercent = 0;
		
		if(PlayerPerformances.Count > 0)
		{
			float v_validPerformanceCount = 0;
			foreach(PlayerPerformance v_performance in m_playerPerformances)
			{
				if(!v_performance.EmptyPerformance)
				{
					v_validPerformanceCount++;
					
					if(v_performance.BestGrade == GradeType.Bronze)
						p_bronzeGradePercent++;
					else if(v_performance.BestGrade == GradeType.Silver)
						p_silverGradePercent++;
					else if(v_performance.BestGrade == GradeType.Gold)
						p_goldGradePercent++;
				}
			}
			
			if(v_validPerformanceCount > 0)
			{
				p_bronzeGradePercent = p_bronzeGradePercent * 100 / v_validPerformanceCount;
				p_silverGradePercent = p_silverGradePercent * 100 / v_validPerformanceCount;
				p_goldGradePercent = p_goldGradePercent * 100 / v_validPerformanceCount;
			}
		}
	}

    public bool[] TutorialsSeen
    {
        get { return tutorialsSeen; }
        set { tutorialsSeen = value; }
    }
}

[System.Serializable]
public class PlayerPerformance
{
	[SerializeField]
	private string m_worldName;
	[SerializeField]
	private string m_stageArchiveName;

	[SerializeField]
	private int m_bestScore;
	[SerializeField]
	private float m_bestTime;
	[SerializeField]
	private GradeType m_bestGrade;

	[SerializeField]
	private bool m_missionComplete_0;
	[SerializeField]
	private bool m_missionComplete_1;	

	[SerializeField]
	private bool m_emptyPerformance = true;


	public PlayerPerformance(){}
	
	public PlayerPerformance(string p_worldName, string p_stageArchiveName)
	{
		m_worldName = p_worldName;
		m_stageArchiveName = p_stageArchiveName;
	}
	
	public PlayerPerformance(string p_worldName, string p_stageArchiveName, int p_bestScore, float p_bestTime, GradeType p_bestGrade, bool p_missionComplete_0, bool p_missionComplete_1)
	{
		m_worldName = p_worldName;
		m_stageArchiveName = p_stageArchiveName;

		m_bestScore = p_bestScore;
		m_bestTime = p_bestTime;
		m_bestGrade = p_bestGrade;

		m_missionComplete_0 = p_missionComplete_0;
		m_missionComplete_1 = p_missionComplete_1;
	}

	public PlayerPerformance(string p_worldName, string p_stageArchiveName, int p_bestScore, float p_bestTime, GradeType p_bestGrade)
	{
		m_worldName = p_worldName;
		m_stageArchiveName = p_stageArchiveName;
		m_bestScore = p_bestScore;
		m_bestTime = p_bestTime;
		m_bestGrade = p_bestGrade;
	}
	
	/// <summary>
	/// Leaves both names null, so GetStagePerformance would throw on ToLower if such a record is in
	/// the list.
	/// </summary>
	public PlayerPerformance(int p_bestScore, float p_bestTime, GradeType p_bestGrade)
	{
		m_bestScore = p_bestScore;
		m_bestTime = p_bestTime;
		m_bestGrade = p_bestGrade;
	}

	/// <summary>
	/// Written as an XML attribute rather than a child element, like StageArchiveName.
	/// </summary>
	[XmlAttribute]
	public string WorldName {
		get {
			return m_worldName;
		}
		set {
			m_worldName = value;
		}
	}

	[XmlAttribute]
	public string StageArchiveName {
		get {
			return m_stageArchiveName;
		}
		set {
			m_stageArchiveName = value;
		}
	}

	public int BestScore {
		get {
			return m_bestScore;
		}
		set {
			m_bestScore = value;
		}
	}

	public float BestTime {
		get {
			return m_bestTime;
		}
		set {
			m_bestTime = value;
		}
	}

	public GradeType BestGrade {
		get {
			return m_bestGrade;
		}
		set {
			m_bestGrade = value;
		}
	}

	public bool MissionComplete_0 {
		get {
			return m_missionComplete_0;
		}
		set {
			m_missionComplete_0 = value;
		}
	}

	public bool MissionComplete_1 {
		get {
			return m_missionComplete_1;
		}
		set {
			m_missionComplete_1 = value;
		}
	}
	

	public bool EmptyPerformance {
		get {
			return m_emptyPerformance;
		}
		set {
			m_emptyPerformance = value;
		}
	}

	public override string ToString ()
	{
		return string.Format ("[StagePerformance: WorldName={0}, StageArchiveName={1}, BestScore={2}, BestTime={3}, BestGrade={4}, Empty={5}]", WorldName, StageArchiveName, BestScore, BestTime, BestGrade, EmptyPerformance);
	}
}

[System.Serializable]
public class PowerUpAmount
{
	private PowerUpType m_type;
	private int m_amount;
	
	public PowerUpAmount(){}
	
	public PowerUpAmount(PowerUpType p_type, int p_amount)
	{
		m_type = p_type;
		m_amount = p_amount;
	}

	[XmlAttribute]
	public PowerUpType Type{
		get {
			return m_type;
		}
		set {
			m_type = value;
		}
	}

	[XmlAttribute]
	public int Amount{
		get {
			return m_amount;
		}
		set {
			m_amount = value;
		}
	}
}
