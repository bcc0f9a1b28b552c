/*
 * Tracks the two side missions of the current stage and decides whether each one was met.
 * SetCurrentMission loads the mission types and target values for a 1-based world and stage,
 * SetInitialValues clears the per-level flags and counters, and AssineEventsOnNewLevel hooks
 * OnAfterSelectDice to the grid so each number the player selects can update the combination
 * counter or set the dice failure flag. Other code sets the trap, bonus, power-up and health
 * fields through the public properties. At the end of a level, GetMissionStatus compares this
 * state with the loaded targets and, on success, records the mission as the last completed one.
 */
using UnityEngine;
using System;

public class MissionController : MonoBehaviour 
{
	#region private members 	

	///////////////////////////////

	private int m_currentStage;

	/// <summary>
	/// The 1-based world and stage from the last SetCurrentMission, used by CheckLastMission to
	/// look up stored performance.
	/// </summary>
	private int m_currentWorld;

	/// <summary>
	/// Counts how many selections matched m_combinationValue2 during the level; GetMissionStatus
	/// compares it to the ItemsCombination target.
	/// </summary>
	private int m_combinationLimit;

	/// <summary>
	/// Set to true once a forbidden number is selected under a WithoutUsing mission, and stays true
	/// until SetInitialValues runs.
	/// </summary>
	private bool m_cantUseDice;

	private bool m_trapActivated;

	private bool m_bonusActivated;

	private bool m_powerUpActivated;

	private float m_livePercentage;

	/// <summary>
	/// Target value for each mission slot: a number of coins, a health percentage, a combination
	/// count or a forbidden number, depending on the mission type in the same slot.
	/// </summary>
	private float m_currentValue_0;

	private float m_currentValue_1;

	/// <summary>
	/// The number whose selections are counted for ItemsCombination; it is truncated to int before
	/// each comparison.
	/// </summary>
	private float m_combinationValue2;

	private CurrentMission m_currentMission_0;

	private CurrentMission m_currentMission_1;

	private static MissionController mc_instance;

	///////////////////////////////

	#endregion 

	#region public members 

	///////////////////////////////

	public int CombinationLimit 
	{
		get 
		{
			return m_combinationLimit;
		}
		set
		{
			m_combinationLimit = value;
		}
	}

	public bool CantUseDice
	{
		get
		{
			return m_cantUseDice;
		
		}
		set
		{
			m_cantUseDice = value;
		}
	}

	public bool TrapActivated
	{
		get
		{
			return m_trapActivated;
			
		}
		set
		{
			m_trapActivated = value;
		}
	}

	public bool BonusActivated
	{
		get
		{
			return m_bonusActivated;
			
		}
		set
		{
			m_bonusActivated = value;
		}
	}

	public bool PowerUpActivated
	{
		get
		{
			return m_powerUpActivated;
			
		}
		set
		{
			m_powerUpActivated = value;
		}
	}

	public float LivePercentage
	{
		get
		{
			return m_livePercentage;
			
		}
		set
		{
			m_livePercentage = value;
		}
	}

	public CurrentMission CurrentMission_0
	{
		get { return m_currentMission_0; }
	}

	public CurrentMission CurrentMission_1
	{
		get { return m_currentMission_1; }
	}

	static public MissionController Instance 
	{
		get 
		{
			// Looks the controller up in the scene on first use and caches it; returns null while
			// no MissionController exists.
			if (mc_instance == null) 
			{
				mc_instance = (MissionController)FindObjectOfType(typeof(MissionController));
				
			}

			return mc_instance;
		}
	}
	///////////////////////////////

	#endregion

	#region unity calls 

	///////////////////////////////

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnDestroy()
	{
		// Both guards are needed because the other singletons may already be destroyed when this
		// object is torn down.
		if(StageManager.Instance != null && StageManager.Instance.GameGrid != null)
		{
			StageManager.Instance.GameGrid.AfterSelectDice -= OnAfterSelectDice;
		}
	}

	///////////////////////////////

	#endregion

	#region events 

	///////////////////////////////

	private void OnAfterSelectDice(GameGrid.ExplodeStonesEventArgs p_eventArgs)
	{
		Debug.Log("Missao 0: " + m_currentMission_0 + " Missao 1: " + m_currentMission_1);
			// ItemsCombination in either slot is counted here; each slot is still checked for
			// WithoutUsing on its own.
			if (m_currentMission_0 == CurrentMission.ItemsCombination || m_currentMission_1 == CurrentMission.ItemsCombination)
			{
				// The stored value is truncated, so a combination value of 4.9 counts selections
				// of 4.
				if(p_eventArgs.SelectedNumber == (int)m_combinationValue2)
				{
					CombinationLimit++;
				}
			}
			if (m_currentMission_0 == CurrentMission.WithoutUsing)
			{
				// Each slot is checked on its own, so a number that is forbidden in either slot
				// sets the shared failure flag.
				if (p_eventArgs.SelectedNumber == (int)m_currentValue_0)
				{
					Debug.Log("[MissionController] OnAfterSelectDice: CurrentMission.WithoutUsing - Fail");
					CantUseDice = true;
				}
				else
				{
					Debug.Log("[MissionController] OnAfterSelectDice: CurrentMission.WithoutUsing: SelectedNumber:" + p_eventArgs.SelectedNumber);
				}
			}
			if (m_currentMission_1 == CurrentMission.WithoutUsing)
			{
				if (p_eventArgs.SelectedNumber == (int)m_currentValue_1)
				{
					Debug.Log("[MissionController] OnAfterSelectDice: CurrentMission.WithoutUsing - Fail");
					CantUseDice = true;
				}
				else
				{
					Debug.Log("[MissionController] OnAfterSelectDice: CurrentMission.WithoutUsing: SelectedNumber:" + p_eventArgs.SelectedNumber);
				}
			}
	}

	///////////////////////////////

	#endregion 

	#region public methods 

	///////////////////////////////

	public void AssineEventsOnNewLevel()
	{
		// Each call adds one more subscription, so a call without a matching
		// UnAssineEventsOnLevelClose makes OnAfterSelectDice run more than once per selection. The
		// grid must already exist.
		StageManager.Instance.GameGrid.AfterSelectDice += OnAfterSelectDice;
	}

	public void UnAssineEventsOnLevelClose()
	{
		if(StageManager.Instance != null && StageManager.Instance.GameGrid != null)
		{
			StageManager.Instance.GameGrid.AfterSelectDice -= OnAfterSelectDice;
		}
	}

	public void CheckMission(float p_machValue)
	{
		// Same test as OnAfterSelectDice, but for a value passed in directly. The int forbidden
		// value is widened to float, so 3.0 matches a stored 3.7 and 3.5 matches nothing.
		if (m_currentMission_0 == CurrentMission.WithoutUsing)
		{
			if (p_machValue == (int)m_currentValue_0)
			{
				Debug.Log("[MissionController] OnAfterSelectDice: CurrentMission.WithoutUsing - Fail");
				CantUseDice = true;
			}
			else
			{
				Debug.Log("[MissionController] OnAfterSelectDice: CurrentMission.WithoutUsing: SelectedNumber:" + p_machValue);
			}
		}
		if (m_currentMission_1 == CurrentMission.WithoutUsing)
		{
			if (p_machValue == (int)m_currentValue_1)
			{
				Debug.Log("[MissionController] OnAfterSelectDice: CurrentMission.WithoutUsing - Fail");
				CantUseDice = true;
			}
			else
			{
				Debug.Log("[MissionController] OnAfterSelectDice: CurrentMission.WithoutUsing: SelectedNumber:" + p_machValue);
			}
		}
	}

	/// <summary>
	/// Mission types and values are not cleared here; SetCurrentMission replaces them.
	/// </summary>
	public void SetInitialValues()
	{
		m_combinationLimit = 0;
		m_cantUseDice = false;
		m_trapActivated = false;
		m_bonusActivated = false;
		m_powerUpActivated = false;
		m_livePercentage = 0f;
	}

	public void SetCurrentMission(int v_currentWorld, int v_currentStage)
	{
		m_currentWorld = v_currentWorld;
		m_currentStage = v_currentStage;

		// Converts the 1-based numbers to indices: world 2, stage 3 reads
		// worlds[1].stageMissions[2].
		v_currentWorld = v_currentWorld - 1;
		v_currentStage = v_currentStage - 1;

		// If the stage has no mission entry, the types and values from the previous stage stay in
		// place.
		if(v_currentStage < WorldContainer.Instance.worlds[v_currentWorld].stageMissions.Count)
		{
			m_currentMission_0 = WorldContainer.Instance.worlds[v_currentWorld].stageMissions[v_currentStage].mission1_Id;
			m_currentMission_1 = WorldContainer.Instance.worlds[v_currentWorld].stageMissions[v_currentStage].mission2_Id;

			m_currentValue_0 = WorldContainer.Instance.worlds[v_currentWorld].stageMissions[v_currentStage].mission_1_Value;
			m_currentValue_1 = WorldContainer.Instance.worlds[v_currentWorld].stageMissions[v_currentStage].mission_2_Value;

			m_combinationValue2 = WorldContainer.Instance.worlds[v_currentWorld].stageMissions[v_currentStage].combinationValue2;
		}
	}

	/// <summary>
	/// Reads the configured mission type without changing state. Index 0 gives the first mission
	/// and any other index gives the second. Unlike SetCurrentMission, it has no bounds check on
	/// the stage.
	/// </summary>
	public CurrentMission GetCurrentMission(int v_currentWold, int v_currentStage, int v_index)
	{
		v_currentWold = v_currentWold - 1;
		v_currentStage = v_currentStage - 1;
		CurrentMission t_ret = CurrentMission.Nope;

		if (v_index == 0)
		{
			t_ret = WorldContainer.Instance.worlds[v_currentWold].stageMissions[v_currentStage].mission1_Id;
		}
		else
		{
			t_ret = WorldContainer.Instance.worlds[v_currentWold].stageMissions[v_currentStage].mission2_Id;
		}

		return t_ret;
	}

	/// <summary>
	/// Returns whether the mission in slot 0 (or any other index, meaning slot 1) is met now.
	/// Mission types not handled below, such as Nope, return false. Each successful call also
	/// reaches CheckLastMission.
	/// </summary>
	public bool GetMissionStatus(int v_index)
	{
		bool t_ret = false;
		CurrentMission t_currentMissionWork = CurrentMission.GetCoin;
		float t_currentValueWork = 0;

		if (v_index == 0)
		{
			t_currentMissionWork = m_currentMission_0;
			t_currentValueWork = m_currentValue_0;
		}
		else
		{
			t_currentMissionWork = m_currentMission_1;
			t_currentValueWork = m_currentValue_1;
		}

		Debug.Log("CurrentMisson: " + t_currentMissionWork + " Index: " + v_index + " Value: " + t_currentValueWork);

		if (t_currentMissionWork == CurrentMission.NoBonus)
		{
			if (!m_bonusActivated)
			{
				t_ret = true;
			}
		}
		else if (t_currentMissionWork == CurrentMission.NoPower)
		{
			if (!m_powerUpActivated)
			{
				t_ret = true;
			}
		}
		else if (t_currentMissionWork == CurrentMission.NoTraps)
		{
			if (!m_trapActivated)
			{
				t_ret = true;
			}
		}
		else if (t_currentMissionWork == CurrentMission.GetCoin)
		{
			int t_coins = (int)t_currentValueWork;

			if (PlayerDataController.Instance.CurrentCoinsInStage >= t_coins)
			{
				t_ret = true;
			}
		}
		else if (t_currentMissionWork == CurrentMission.DontLoseLife)
		{
			// The lost-health fraction is scaled to a percentage: losing 0.2 of health gives 20,
			// which passes a target of 25 and fails a target of 15.
			float t_currentPercent = PlayerDataController.Instance.GetLostHealthPercent() * 100f;

			if (t_currentPercent <= t_currentValueWork)
			{
				t_ret = true;
			}
		}
		else if (t_currentMissionWork == CurrentMission.ItemsCombination)
		{
			if(m_combinationLimit >= (int)t_currentValueWork)
			{
				t_ret = true;
			}
		}
		else if (t_currentMissionWork == CurrentMission.WithoutUsing)
		{
			if (!m_cantUseDice)
			{
				t_ret = true;
			}
		}
		else if (t_currentMissionWork == CurrentMission.FightTheBoss)
		{
			// Met only when the current stage number equals the world's stage count, that is, on
			// the last stage of the world.
			int t_n_stages = WorldContainer.Instance.GetStageCount(StageManager.Instance.CurrentWorld);

			if(t_n_stages == StageManager.Instance.CurrentStage)
			{
				t_ret = true;
			}
		}

		if (t_ret)
		{
			// The combination count is stored along with the mission type and truncated target.
			MissionData t_md = new MissionData(t_currentMissionWork, (int)t_currentValueWork, m_combinationLimit);
			CheckLastMission(v_index, t_md);
		}
		return t_ret;
	}

	#endregion

	#region private methods 

	///////////////////////////////

	private void CheckLastMission(int p_index, MissionData p_md)
	{
		// The mission counts as newly completed when the stage has no stored performance, or when
		// that slot is not yet marked complete. An index other than 0 or 1 records nothing once a
		// performance exists.
		PlayerPerformance t_pp = PlayerDataController.Instance.GetStagePerformance(m_currentStage, m_currentWorld);

		if (t_pp == null)
		{
			PlayerDataController.Instance.SetLastCompletedMission(p_md);
		}
		else if (p_index == 0)
		{
			if (!t_pp.MissionComplete_0)
			{
				PlayerDataController.Instance.SetLastCompletedMission(p_md);
			}
		}
		else if (p_index == 1)
		{
			if (!t_pp.MissionComplete_1)
			{
				PlayerDataController.Instance.SetLastCompletedMission(p_md);
			}
		}
	}

	///////////////////////////////

	#endregion
}
