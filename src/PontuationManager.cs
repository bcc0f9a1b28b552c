/*
 * Builds a level's score and grade from what happens during play. Events from the character sheet,
 * stage manager and grid set the damage flag and raise the power-up and gauge counters, while
 * MakeAMatch adds match points. NewFlowController clears everything with ClearMembers before a
 * stage loads and calls CalculateScoreAndGrade at the end. That call combines the accumulated
 * points with a gauge multiplier and fixed bonuses, asks MissionController for mission status to
 * pick Bronze, Silver or Gold, and on a victory pays the serialized reward for Silver or Gold.
 */
using UnityEngine;

public class PontuationManager : MonoBehaviour
{
	#region Properties
	public GradeType Grade
	{
		get
		{
			return m_grade;
		}
		set
		{
			m_grade = value;
		}
	}

	public int Score
	{
		get
		{
			return m_score;
		}
	}

	public int CurrentScore
	{
		get
		{
			return m_currentScore;
		}
		set
		{
			m_currentScore = value;
		}
	}

	public int SimpleMatchThreeScore
	{
		get
		{
			return m_simpleMatchThreeScore;
		}
		set
		{
			m_simpleMatchThreeScore = value;
		}
	}

	public float MatchThreeScoreMultiplier
	{
		get
		{
			return m_matchThreeScoreMultiplier;
		}
	}

	public float MovesBonusScore
	{
		get
		{
			return m_movesBonusScore;
		}
	}

	public float TimeBonusScore
	{
		get
		{
			return m_timeBonusScore;
		}
	}

	public int CompleteAllQuestsBonus
	{
		get
		{
			return m_completeAllQuestsBonus;
		}
	}

	public int CompleteLevelWithoutTakingDamageBonus
	{
		get
		{
			return m_completeLevelWithoutTakingDamageBonus;
		}
	}

	public int NoMoreThanTwoPowerUpsBonus
	{
		get
		{
			return m_noMoreThanTwoPowerUpsBonus;
		}
		set
		{
			m_noMoreThanTwoPowerUpsBonus = value;
		}
	}

	public bool TookDamage
	{
		get
		{
			return m_tookDamage;
		}
	}

	public bool CompleteAllQuests
	{
		get
		{
			return m_completeAllQuests;
		}
		set
		{
			m_completeAllQuests = value;
		}
	}

	public bool UseMoreThanTwoPowerUps
	{
		get
		{
			return m_useMoreThanTwoPowerUps;
		}
		set
		{
			m_useMoreThanTwoPowerUps = value;
		}
	}

	public static PontuationManager Instance
	{
		get
		{
			if(m_instance == null)
				m_instance = FindObjectOfType(typeof(PontuationManager)) as PontuationManager;
			
			return m_instance;
		}
	}
	#endregion
	
	[SerializeField]
	private int m_scorePerMatch = 20;
	[SerializeField]
	private int m_completeAllQuestsBonus = 300;
	[SerializeField]
	private int m_completeLevelWithoutTakingDamageBonus = 300;
	[SerializeField]
	private int m_noMoreThanTwoPowerUpsBonus = 300;
	
	private GradeType m_grade;
	
	private int m_score;
	private int m_currentScore;
	private int m_simpleMatchThreeScore;
	/// <summary>
	/// Number of times the grid gauge filled up; each fill adds 1 to the match multiplier.
	/// </summary>
	private int m_gaugeFullFilledTimes;
	private float m_matchThreeScoreMultiplier;
	private float m_movesBonusScore;
	private float m_timeBonusScore;
	private bool m_tookDamage;
	private bool m_completeAllQuests;
	private bool m_useMoreThanTwoPowerUps;
	/// <summary>
	/// Power-ups used this level; more than two sets m_useMoreThanTwoPowerUps.
	/// </summary>
	private int m_usedPowerUps;

	[SerializeField]
	private Reward m_silverGradeReward;
	[SerializeField]
	private Reward m_goldGradeReward;
	
	private static PontuationManager m_instance;
	
	#region event calls
	/// <summary>
	/// Subscribes only to managers that exist at Awake; any created later are never hooked. The grid
	/// is replaced at each stage load, so it is joined at each level start.
	/// </summary>
	protected void Awake()
	{
		if(CharacterSheet.Instance != null)
		{
			CharacterSheet.Instance.OnTookDamage += OnTookDamage;
		}
		if(StageManager.Instance != null)
		{
			StageManager.Instance.OnUsedPowerUp += OnUsedPowerUp;
		}
		if(NewFlowController.Instance != null)
		{
			NewFlowController.Instance.OnStartLevel += OnStartLevel;
		}
	}
	
	void OnStartLevel()
	{
		// Subscribes afresh at each level start; ClearMembers has already reset the fill counter
		// before the stage loads.
		StageManager.Instance.GameGrid.OnGaugeFullFilled += OnGaugeFullFilled;
	}
	
	void OnDestroy()
	{
		if(CharacterSheet.Instance != null)
		{
			CharacterSheet.Instance.OnTookDamage -= OnTookDamage;
		}
		if(StageManager.Instance != null)
		{
			StageManager.Instance.OnUsedPowerUp -= OnUsedPowerUp;
			if(StageManager.Instance.GameGrid != null)
			{
				StageManager.Instance.GameGrid.OnGaugeFullFilled -= OnGaugeFullFilled;
			}
		}
		if(NewFlowController.Instance != null)
		{
			NewFlowController.Instance.OnStartLevel -= OnStartLevel;
		}
	}
	#endregion
	
	#region methods
	
	/// <summary>
	/// The grade is not reset here; it keeps its value until the next scoring.
	/// </summary>
	public void ClearMembers()
	{
		m_score = 0;
		m_currentScore = 0;
		m_simpleMatchThreeScore = 0;
		m_gaugeFullFilledTimes = 0;
		m_matchThreeScoreMultiplier = 0f;
		m_movesBonusScore = 0f;
		m_timeBonusScore = 0f;
		m_tookDamage = false;
		m_completeAllQuests = false;
		m_useMoreThanTwoPowerUps = false;
		m_usedPowerUps = 0;
	}
	
	public void MakeAMatch()
	{
		m_simpleMatchThreeScore += m_scorePerMatch;
	}
	
	public void CalculateScoreAndGrade(bool p_victory)
	{
		// Without a StageManager or board, nothing is computed and Score keeps its previous value.
		if(StageManager.Instance != null && StageManager.Instance.GameBoard != null)
		{
			CalculateScoreAndGradeNormal(p_victory);
		}
	}
	
	/// <summary>
	/// SetGrade runs inside this, so each call of a victory pays the silver or gold reward again.
	/// </summary>
	private void CalculateScoreAndGradeNormal(bool p_victory)
	{
		// GetScore must run first because it sets m_completeAllQuests, which GetGrade reads.
		float t_finalScore = GetScore();
		SetGrade(p_victory);
		m_score = (int)t_finalScore;
	}
	
	private void CalculateScoreAndGradeWithLimitedMoves(int p_availableMoves, int p_remainingMoves)
	{
		float t_finalScore = GetScore();
		
		SetGrade(true);
		
		// The bonus scales the score: 1000 points with 0.3 gives 1300.
		m_movesBonusScore = GetBonusScore(p_availableMoves, p_remainingMoves);
		t_finalScore = t_finalScore + t_finalScore * m_movesBonusScore;
		
		m_score = (int)t_finalScore;
	}
	
	private void CalculateScoreAndGradeWithLimitedTime(int p_availableTime, int p_remainingTime)
	{
		float t_finalScore = GetScore();
		
		SetGrade(true);
		
		m_timeBonusScore = GetBonusScore(p_availableTime, p_remainingTime);
		// GetGrade runs again below, after SetGrade has already set the grade.
		t_finalScore = t_finalScore + t_finalScore * m_timeBonusScore;
		
		m_score = (int)t_finalScore;
		
		m_grade = GetGrade();
	}
	
	private void CalculateScoreAndGradeWithLimitedMovesAndTime(int p_availableMoves, int p_remainingMoves, int p_availableTime, int p_remainingTime)
	{
		float t_finalScore = GetScore();
		
		SetGrade(true);
		
		m_movesBonusScore = GetBonusScore(p_availableMoves, p_remainingMoves);
		m_timeBonusScore = GetBonusScore(p_availableTime, p_remainingTime);
		
		// The bonuses compound: 1000 with 0.15 and 0.3 gives 1150, then 1495.
		t_finalScore = t_finalScore + t_finalScore * m_movesBonusScore;
		t_finalScore = t_finalScore + t_finalScore * m_timeBonusScore;
		
		m_score = (int)t_finalScore;
		
		m_grade = GetGrade();
	}
	
	/// <summary>
	/// Bronze and a loss give nothing; a null reward is ignored in GiveReward.
	/// </summary>
	private void SetGrade(bool p_victory)
	{
		m_grade = GetGrade();
		
		if (p_victory && m_grade == GradeType.Silver)
		{
			GiveReward(m_silverGradeReward);
		}
		else if (p_victory && m_grade == GradeType.Gold)
		{
			GiveReward(m_goldGradeReward);
		}
	}

	private GradeType GetGrade()
	{
		GradeType t_ret;

		bool t_SecondaryMission1 = MissionController.Instance.GetMissionStatus(0);
		bool t_SecondaryMission2 = MissionController.Instance.GetMissionStatus(1);

		// Gold depends on m_completeAllQuests from the last GetScore, and not on the two statuses
		// read just above.
		if (m_completeAllQuests)
		{
			t_ret = GradeType.Gold;
		}
		else if (t_SecondaryMission1 || t_SecondaryMission2)
		{
			t_ret = GradeType.Silver;
		}
		else
		{
			t_ret = GradeType.Bronze;
		}

		return t_ret;
	}
	
	private float GetScore()
	{
		float t_finalScore = m_currentScore;
		
		if(StageManager.Instance != null && StageManager.Instance.GameGrid != null)
		{
			// The gauge percentage becomes a fraction plus one for each full fill: a gauge of 50
			// with one fill gives 1.5.
			m_matchThreeScoreMultiplier = StageManager.Instance.GameGrid.GaugeValue / 100f + m_gaugeFullFilledTimes;
		}
		
		// With 200 match points and a multiplier of 1.5, this adds 200 + 300 = 500 to the running
		// score.
		float t_finalMatchScore = m_simpleMatchThreeScore + m_simpleMatchThreeScore * MatchThreeScoreMultiplier;
		t_finalScore += t_finalMatchScore;
		m_completeAllQuests = CheckCompleteAllQuests();

		// Complete Level Without Taking Any Damage Bonus
		if(m_tookDamage == false && PlayerDataController.Instance.GetLostHealthPercent() == 0)
		{
			t_finalScore += m_completeLevelWithoutTakingDamageBonus;
		}
		
		// Complete All Quests
		if(m_completeAllQuests == true)
		{
			t_finalScore += m_completeAllQuestsBonus;
		}
		
		// Granted unless a third power-up was used, so levels with no power-ups also get it.
		if(m_useMoreThanTwoPowerUps == false)
		{
			t_finalScore += m_noMoreThanTwoPowerUpsBonus;
		}
		
		return t_finalScore;
	}

	private bool CheckCompleteAllQuests()
	{
		bool t_ret = false;

		bool t_SecondaryMission1 = MissionController.Instance.GetMissionStatus(0);
		bool t_SecondaryMission2 = MissionController.Instance.GetMissionStatus(1);

		// Both missions must pass, except that when the first mission is FightTheBoss the first
		// one alone is enough.
		if (t_SecondaryMission1 && t_SecondaryMission2)
		{
			t_ret = true;
		}
		else if (MissionController.Instance.CurrentMission_0 == CurrentMission.FightTheBoss && t_SecondaryMission1)
		{
			t_ret = true;
		}

		return t_ret;
	}
	
	private float GetBonusScore(int p_total, int p_remaining)
	{
		float t_finalScore = 0f;
		// Integer arithmetic before conversion: 2 remaining of 30 gives 200 / 30 = 6, which earns
		// 0.15. A p_total of zero throws DivideByZeroException.
		float t_result = 100 * p_remaining / p_total;
		
		if (t_result <= 5f)
		{
			t_finalScore = 0.08f;
		}
		else if (t_result > 5f && t_result <= 10f)
		{
			t_finalScore = 0.15f;
		}
		else if (t_result > 10f)
		{
			t_finalScore = 0.3f;
		}
		
		return t_finalScore;
	}
	
	private void GiveReward(Reward p_reward)
	{
		if (p_reward == null)
		{
			return;
		}
		
		// Gold is added to the current coin total and written back through the raw setter.
		PlayerDataController.Instance.SetCoinsRaw(PlayerDataController.Instance.Coins + p_reward.BonusGold);
		PlayerDataController.Instance.SetLives(p_reward.BonusLives);
		
		// Power-up points are paid only when the reward's chance roll succeeds.
		if (p_reward.GivePowerUpPoints())
		{
			PlayerDataController.Instance.SetPowerUpPoints(p_reward.BonusPowerUpPoints);
		}
	}
	
	private void OnUsedPowerUp(PowerUpType p_type)
	{
		m_usedPowerUps++;
		// The flag is set on the third use and stays set until ClearMembers.
		if(m_usedPowerUps > 2)
		{
			UseMoreThanTwoPowerUps = true;
		}
	}
	
	private void OnTookDamage()
	{
		m_tookDamage = true;
	}
	
	private void OnGaugeFullFilled()
	{
		m_gaugeFullFilledTimes++;
	}
	#endregion
}
