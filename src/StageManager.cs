using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Singleton-style manager for the running stage: play time, moves flag, pause state and per-stage
/// power-up cooldowns.
/// </summary>
public class StageManager : MonoBehaviour
{

#region Props

	#region Powerups

	/// <summary>
	/// Per-stage use counter and cooldown of one power-up; entries are rebuilt whenever the
	/// selection is set, so counts never carry across stages.
	/// </summary>
	[System.Serializable]
	public class PowerUpCooldownInfo {

		public PowerUp powerUp;

		public int useCounter;
		public int currentCooldown;

		public PowerUpCooldownInfo(PowerUp powerUp) {
			this.powerUp = powerUp;
			this.useCounter = 0;
			this.currentCooldown = 0;
		}

		/// <summary>
		/// A MaxUseByLevel of zero or less means no per-stage limit; otherwise usable only with
		/// uses left and the cooldown at zero.
		/// </summary>
		public bool CanUse() {
			if (powerUp.MaxUseByLevel > 0 && useCounter >= powerUp.MaxUseByLevel) {
				return false;
			}

			return currentCooldown == 0;
		}

		public bool MaxUses() {
			if (powerUp.MaxUseByLevel > 0 && useCounter >= powerUp.MaxUseByLevel) {
				return true;
			}

			return false;
		}

		public void Use() {
			useCounter++;
			// Cooldown counts combinations, not time: a Cooldown of 3 needs three AfterSelectDice
			// events before CanUse is true again.
			currentCooldown = powerUp.Cooldown;
		}

		public void MakeACombination() {
			// Clamped at zero so extra combinations cannot push the cooldown negative.
			currentCooldown = Mathf.Max(0, (currentCooldown - 1));
		}

	}

	public event Action<PowerUpType> OnUsedPowerUp;

	[SerializeField]
	private List<PowerUp> m_powerUpsPrefabs = new List<PowerUp>();
	private List<PowerUpType> m_selectedPowerUps = new List<PowerUpType>();
	private List<PowerUpCooldownInfo> m_selectedPowerUpsCooldownInfo = new List<PowerUpCooldownInfo>();
	private List<PowerUpType> m_usedPowerUps = new List<PowerUpType>();
	
#endregion

#region Public Props
	public bool CanInteract
	{
		get
		{
			// Input is blocked while any of the three flags is set; all three are cleared at the
			// end of loadStage.
			return (!m_isBlowingStones && !m_isWaitingForUIAnim && !m_isPause);
		}
	}

	public bool IsWaitingForUIAnim
	{
		get{return m_isWaitingForUIAnim;}
		set
		{
			m_isWaitingForUIAnim = value;
			// Keeps the grid's click acceptance in step with the flag, so this setter needs
			// GameGrid to be non-null.
			GameGrid.AcceptClick = !m_isWaitingForUIAnim;
		}
	}

	public bool IsBlowingStones
	{
		get { return m_isBlowingStones; }
		set
		{
			m_isBlowingStones = value;
		}
	}

	public bool IsPause
	{
		get { return m_isPause; }
		set
		{
			m_isPause = value;

			// Pausing freezes Time.timeScale, which also stops anything scaled by it, though
			// Time.time-based stage timing in Update is read regardless.
			if (m_isPause)
				Time.timeScale = 0;
			else
				Time.timeScale = 1;
		}
	}

	private bool m_gaugeFullFilled = false;
	public bool GaugeFullFilled
	{
		get {
			return m_gaugeFullFilled;
		}
	}

	private bool m_isPlaying = false;
	private float m_initStageTime = 0;
	private float m_currentStageTime = 0;
	private int m_currentStage = 0;
	private int m_currentWorld = 0;
	private String m_currentStageArchiveName = null;
	private String m_currentStageWorldName = null;
	private bool m_isPause = false;
	private bool m_isBlowingStones = false;
	private bool m_isWaitingForUIAnim = false;
	
	public int CurrentStage { get { return m_currentStage; } }
	public int CurrentWorld { get { return m_currentWorld; } set { m_currentWorld = value; } }

	public GameGrid GameGrid 
	{ 
		get
		{ 
			GameGrid rtn = null;
			
			if (GameGridObject != null)
			{
				rtn = GameGridObject.GetComponent<GameGrid>();
			}
			
			return rtn;
		} 
	}
	
	public GameBoard GameBoard
	{ 
		get
		{ 
			GameBoard rtn = null;
			
			if (GameBoardObject != null)
			{
				rtn = GameBoardObject.GetComponent<GameBoard>();
			}
			
			return rtn;
		} 
	}

	[SerializeField]
	private GameObject m_gameGridObject;
	/// <summary>
	/// Reads m_gameGridObject.gameObject, so an unassigned field throws here instead of returning
	/// null, which the GameGrid getter's null check does not cover.
	/// </summary>
	public GameObject GameGridObject { get { return m_gameGridObject.gameObject; } set { m_gameGridObject = value; } }

	[SerializeField]
	private GameObject m_gameBoardObject;	
	public GameObject GameBoardObject { get { return m_gameBoardObject; } set { m_gameBoardObject = value; } }

	public List<PowerUp> PowerUpsPrefabs { get { return m_powerUpsPrefabs; } }

	public List<PowerUpType> SelectedPowerUps { get { return m_selectedPowerUps; } set { m_selectedPowerUps = value; } }
	public List<PowerUpType> UsedPowerUps { get { return m_usedPowerUps; } set { m_usedPowerUps = value; } }

	public bool IsPlaying
	{
		get{ return m_isPlaying; }
		set{ m_isPlaying = value; }
	}

	public float InitStageTime
	{
		get{ return m_initStageTime; }
	}
	public float CurrentStageTime
	{
		get{ return m_currentStageTime; }
	}
	public string CurrentStageArchiveName
	{
		get{ return m_currentStageArchiveName; }
	}
	
	public string CurrentStageWorldName
	{
		get{ return m_currentStageWorldName; }
	}

	private bool m_haveMoves = true;
	public bool HaveMoves
	{
		get{ return m_haveMoves; }
		set 
		{
			// Outside LimitedMoves games the flag is forced true whatever is assigned; this reads
			// GameGrid, so the grid must exist.
			if (GameGrid.GameType != GameTypeEnum.LimitedMoves)
			{
				m_haveMoves = true;
			}
			else
			{
				m_haveMoves = value;
			}
		}
	}

	private static StageManager m_instance;
	public static StageManager Instance
	{
		get
		{
			if( m_instance == null )
			{
				// Lazily found once and cached; returns null when no StageManager is in the scene.
				m_instance = GameObject.FindObjectOfType( typeof(StageManager) ) as StageManager;
			}
			
			return m_instance;
		}
	}
#endregion

#endregion

#region Public Methods

	/// <summary>
	/// Subscribes to the player and flow events.
	/// </summary>
	void Start () 
	{
		if( PlayerDataController.Instance != null )
		{
			PlayerDataController.Instance.OnCharacterDie += OnCharacterDie;
		}

		if( NewFlowController.Instance != null )
		{
			NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
			NewFlowController.Instance.OnRestartLevel += HandleOnRestartLevel;
			NewFlowController.Instance.OnEndLevel += HandleOnEndLevel;
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if( m_isPlaying )
		{
			// Elapsed play time since the stage started, e.g. started at Time.time 12.0, now 47.5
			// gives 35.5 seconds.
			m_currentStageTime = Time.time - m_initStageTime;
		}
	}

	/// <summary>
	/// Unsubscribes from the player and flow events.
	/// </summary>
	void OnDestroy()
	{
		if( PlayerDataController.Instance != null )
		{
			PlayerDataController.Instance.OnCharacterDie -= OnCharacterDie;
		}

		if( NewFlowController.Instance != null )
		{
			NewFlowController.Instance.OnStartLevel -= HandleOnStartLevel;
			NewFlowController.Instance.OnRestartLevel -= HandleOnRestartLevel;
			NewFlowController.Instance.OnEndLevel -= HandleOnEndLevel;
		}
	}

	/// <summary>
	/// Gets the power up cooldown info.
	/// </summary>
	/// <returns>The power up cooldown info based only in unlocked power ups.</returns>
	/// <param name="p_type">P_type.</param>
	public PowerUpCooldownInfo GetPowerUpCooldownInfoBasedOnlyInUnlockedPowerUps(PowerUpType p_type)
	{
		PowerUpCooldownInfo rtn = null;
		
		foreach(var powerUp in m_selectedPowerUpsCooldownInfo)
		{
			if(powerUp.powerUp.Type == p_type)
			{
				rtn = powerUp;
				break;
			}
		}
		
		return rtn;
	}

	/// <summary>
	/// Gets the power up cooldown info, for this stage.
	/// </summary>
	/// <returns>The power up cooldown info.</returns>
	/// <param name="p_type">P_type.</param>
	public PowerUpCooldownInfo GetPowerUpCooldownInfo(PowerUpType p_type)
	{
		return GetPowerUpCooldownInfoBasedOnlyInUnlockedPowerUps(p_type);
	}

	/// <summary>
	/// Determines whether this instance can use power up the specified p_type.
	/// </summary>
	/// <returns><c>true</c> if this instance can use power up the specified p_type; otherwise, <c>false</c>.</returns>
	/// <param name="p_type">P_type.</param>
	public bool CanUsePowerUp(PowerUpType p_type)
	{
		// Types with no cooldown entry default to usable.
		bool rtn = true;

		foreach(var powerUp in m_selectedPowerUpsCooldownInfo)
		{
			if(powerUp.powerUp.Type == p_type)
			{
				rtn = powerUp.CanUse();
				break;
			}
		}

		return rtn;
	}

	/// <summary>
	/// Gets the power up cooldown.
	/// </summary>
	/// <returns>The power up cooldown.</returns>
	/// <param name="p_type">P_type.</param>
	public int GetPowerUpCooldown(PowerUpType p_type)
	{
		// Types with no cooldown entry report a cooldown of zero.
		int rtn = 0;

		foreach(var powerUp in m_selectedPowerUpsCooldownInfo)
		{
			if(powerUp.powerUp.Type == p_type)
			{
				rtn = powerUp.currentCooldown;
				break;
			}
		}
		
		return rtn;
	}

	/// <summary>
	/// Sets the selected power ups.
	/// </summary>
	/// <param name="p_selected">P_selected.</param>
	public void SetSelectedPowerUps(PowerUpType[] p_selected)
	{
		m_selectedPowerUpsCooldownInfo.Clear();
		
		//Get power ups selected in menu.
		foreach(var type in p_selected)
		{
			// m_selectedPowerUps is only appended here, not cleared; loadStage and
			// InitStageFromData clear it.
			m_selectedPowerUps.Add(type);

			PowerUpCooldownInfo info = new PowerUpCooldownInfo(GetPowerUpPrefab(type));
			m_selectedPowerUpsCooldownInfo.Add(info);
		}
	}

	/// <summary>
	/// Sets the unlocked power ups cooldown.
	/// </summary>
	public void SetUnlockedPowerUpsCooldown()
	{
		// Uses the player's world and stage rather than m_currentWorld and m_currentStage.
		PowerUpType[] unlockedPowerUps = WorldContainer.Instance.GetUnlockedPowerUps(
			PlayerDataController.Instance.CurrentWorld,
			PlayerDataController.Instance.CurrentStage).ToArray();
		
		// Rebuilding resets every use counter and cooldown to zero.
		m_selectedPowerUpsCooldownInfo.Clear();
		
		foreach(var type in unlockedPowerUps)
		{
			m_selectedPowerUps.Add(type);
			
			PowerUpCooldownInfo info = new PowerUpCooldownInfo(GetPowerUpPrefab(type));
			m_selectedPowerUpsCooldownInfo.Add(info);
		}
	}

	/// <summary>
	/// Gets all power up types.
	/// </summary>
	/// <returns>The all power up types.</returns>
	public List<PowerUpType> GetAllPowerUpTypes()
	{
		List<PowerUpType> rtn = new List<PowerUpType>();
		
		for(int i = 0; i < m_powerUpsPrefabs.Count; i++)
		{
			rtn.Add(m_powerUpsPrefabs[i].Type);
		}
		
		return rtn;
	}

	/// <summary>
	/// Tries to use the power up of the given type.
	/// </summary>
	/// <returns><c>true</c>, if power up was used, <c>false</c> otherwise.</returns>
	/// <param name="p_powerUpType">P_power up type.</param>
	/// <param name="isFree">Uses the power up without any check or cost.</param>
	public bool UsePowerUp(PowerUpType p_powerUpType, bool isFree)
	{
		// A type with no prefab falls through to returning false with no cost taken.
		PowerUp finalPowerUp = GetPowerUpPrefab(p_powerUpType);
		if (finalPowerUp != null)
		{
			// Free use skips the cooldown check and costs nothing, yet still counts a use and
			// starts the cooldown.
			if (isFree)
			{
				finalPowerUp.DoPowerUpAction();
				m_usedPowerUps.Add(p_powerUpType);
				SetUsedPowerUp(p_powerUpType);
				
				if (OnUsedPowerUp != null)
				{
					OnUsedPowerUp(p_powerUpType);
				}
				
				return true;//PowerUp was used, return true.
			}
			
			//Verifica se está habilitado
			if (!CanUsePowerUp(finalPowerUp.Type))
			{
				return false;//Can't use, return false.
			}
			
			//Verifica se usa pelo medidor cheio.
			if (m_gaugeFullFilled)
			{
				// The full gauge is consumed by one use and set again only by OnGaugeFullFilled.
				m_gaugeFullFilled = false;
				
				finalPowerUp.DoPowerUpAction();
				m_usedPowerUps.Add(p_powerUpType);
				SetUsedPowerUp(p_powerUpType);
				
				if (OnUsedPowerUp != null)
				{
					OnUsedPowerUp(p_powerUpType);
				}
				
				return true;//PowerUp was used, return true.
			}
			else if (PlayerDataController.Instance.GetPowerUpAmount(finalPowerUp.Type) > 0)
			{
				PlayerDataController.Instance.RemovePowerUp(finalPowerUp.Type);
				finalPowerUp.DoPowerUpAction();
				m_usedPowerUps.Add(p_powerUpType);
				SetUsedPowerUp(p_powerUpType);
				
				if (OnUsedPowerUp != null)
				{
					OnUsedPowerUp(p_powerUpType);
				}
				
				return true;//PowerUp was used, return true.
			}
			else
			{
				//Verifica se possuí coins para usar o PowerUp. Se sim, faz o consumo
				if (PlayerDataController.Instance.Coins >= finalPowerUp.Cost)
				{
					// SetCoins is passed a negative amount, so it adds a delta rather than
					// assigning a total.
					PlayerDataController.Instance.SetCoins(-finalPowerUp.Cost);
					finalPowerUp.DoPowerUpAction();
					m_usedPowerUps.Add(p_powerUpType);
					SetUsedPowerUp(p_powerUpType);
					
					if (OnUsedPowerUp != null)
					{
						OnUsedPowerUp(p_powerUpType);
					}
					
					return true;//PowerUp was used, return true.	
				}
				else
				{
					//Pop-up sem possibilitar uso do Power Up pois não tem Coins.
					UIMenuManager.Instance.OnUsePowerUpWithoutCoins();
				}
			}
		}


		return false;//Couldn't use, return false.
	}

	public PowerUp GetPowerUpPrefab(PowerUpType p_type)
	{
		PowerUp rtn = null;
		
		if(m_powerUpsPrefabs != null && m_powerUpsPrefabs.Count > 0)
		{
			foreach(var powerUp in m_powerUpsPrefabs)
			{
				if(powerUp.Type == p_type)
				{
					rtn = powerUp;
					break;
				}
			}
		}
		
		return rtn;
	}
#endregion

#region Routines
	public void InitStageFromData(StageData p_data)
	{
		// A null StageData leaves state and the start time unchanged.
		if(p_data != null)
		{
			// Apply coordinates
			p_data.ReadApplying();

			if(StageManager.Instance != null)
			{
				m_isPlaying = true;
				m_haveMoves = true;
				
				m_selectedPowerUps.Clear();
				m_usedPowerUps.Clear();
				PlayerDataController.Instance.SetInitialValues();
				
				GameBoard board = Instance.GameBoard;
				GameGrid grid = Instance.GameGrid;
				
				if (grid != null)
				{
					//Basta inicializar o jogo no GameGrid.
					StartCoroutine(grid.StartGame(p_data));
				}

				if (board != null)
				{
					//Basta inicializar o jogo no GameBoard.
					board.InitBoardByData(p_data.BoardElements.GameTiles, p_data.BoardElements.BackgroundTiles, p_data.BoardElements.ForegroundTiles);
				}
			}

			// Play time is measured from this point, after grid and board setup.
			m_initStageTime = Time.time;
		}
	}
	
	/// <summary>
	/// Loads the stage from its file and starts it.
	/// </summary>
	/// <returns>The stage.</returns>
	/// <param name="mapID">Map ID.</param>
	/// <param name="stageID">Stage ID.</param>
	public IEnumerator loadStage(int mapID, int stageID)
	{
		m_currentStage = stageID;
		m_currentWorld = mapID;
	
		// Builds a path such as "Monde_2/level2-5" for map 2, stage 5.
		string dir = "Monde_" + mapID + "/";
		string archiveName = "level" + mapID + "-" + stageID;	
		string path = dir + archiveName;

		StageData stageData = AssetManager.Instance.LoadStageFromFile(path);
		m_currentStageArchiveName = archiveName;
		m_currentStageWorldName = stageData.worldName;

		// Apply coordinates
		stageData.ReadApplying();
		
		GameGrid grid = m_gameGridObject.GetComponent<GameGrid>();	
		GameBoard board = m_gameBoardObject.GetComponent<GameBoard>();		
		
		//Basta inicializar o jogo no GameGrid.
		yield return StartCoroutine(grid.StartGame(stageData));
		m_initStageTime = Time.time;
		
		//Basta inicializar o jogo no GameBoard.
		board.InitBoardByData( stageData.BoardElements.GameTiles, stageData.BoardElements.BackgroundTiles, stageData.BoardElements.ForegroundTiles );
		// Events are signed after the board is built from data.
		board.SignEvents();
		
		m_haveMoves = true;
		
		m_selectedPowerUps.Clear();
		m_usedPowerUps.Clear();
		
		m_isPlaying = true;

		IsPause = false;
		IsBlowingStones = false;
		IsWaitingForUIAnim = false;

	}

	/// <summary>
	/// Finishs the current stage with victory.
	/// </summary>
	public void FinishCurrentStageWithVictory()
	{
		FinishCurrentStage(true, NewFlowController.LoseGameReason.None);
	}

	/// <summary>
	/// Finishs the current stage with loss.
	/// </summary>
	/// <param name="loseGameReason"></param>
	public void FinishCurrentStageWithLoss(NewFlowController.LoseGameReason loseGameReason)
	{
		FinishCurrentStage(false, loseGameReason);
	}
#endregion
 
#region Internal Methods
	/// <summary>
	/// Finishs the stage.
	/// </summary>
	private void FinishCurrentStage(bool p_victory, NewFlowController.LoseGameReason loseGameReason)
	{
		// Only the first finish call takes effect, so a death and a win in the same stage do not
		// both show menus.
		if(m_isPlaying)
		{
			//Cancela o estado de jogando, assim não aceita mais movimentos do usuário.
			m_isPlaying = false;

			//Desabilita movimentos do usuário.
			if (GameGrid != null)
			{
				GameGrid.AcceptClick = false;
			}

			//Verifica se há menus ativos
			if (UIMenuManager.Instance != null)
			{
				if (p_victory)
				{
					//Ganhou o jogo.
					UIMenuManager.Instance.OnWinGame();
				}
				else
				{
					//Perdeu o jogo.
					UIMenuManager.Instance.OnLoseGame(loseGameReason);
				}
			}
			else
			{
				//Recarrega a fase.
				Application.LoadLevel(Application.loadedLevelName);
			}
		}
	}
	/// <summary>
	/// Shared by end and restart so the grid handlers added in HandleOnStartLevel are removed and
	/// the gauge is cleared.
	/// </summary>
	private void LevelFinished()
	{
		if (GameGrid != null)
		{
			GameGrid.OnGaugeFullFilled -= HandleOnGaugeFullFilled;
			GameGrid.AfterSelectDice -= HandleAfterSelectDice;
		}
		m_gaugeFullFilled = false;
	}
	
	private void SetUsedPowerUp(PowerUpType p_type)
	{
		foreach(var powerUp in m_selectedPowerUpsCooldownInfo)
		{
			if(powerUp.powerUp.Type == p_type)
			{
				// Applies to every entry of the type, not only the first.
				powerUp.Use();
			}
		}
	}
	
#endregion

#region Events

	void OnCharacterDie()
	{
		FinishCurrentStageWithLoss(NewFlowController.LoseGameReason.NoMoreHealth);
	}

	/// <summary>
	/// Handles the on start level.
	/// </summary>
	void HandleOnStartLevel()
	{
		if (GameGrid != null)
		{
			// Each start adds handlers; they rely on LevelFinished to remove them before the next
			// start.
			GameGrid.OnGaugeFullFilled += HandleOnGaugeFullFilled;
			GameGrid.AfterSelectDice += HandleAfterSelectDice;
		}
	}
	


	/// <summary>
	/// Handles the after select dice.
	/// </summary>
	/// <param name="obj">Object.</param>
	void HandleAfterSelectDice(GameGrid.ExplodeStonesEventArgs obj)
	{
		//Power Ups consecutive length turn-over here. Let's decrement the current cooldown.
		foreach(var powerUp in m_selectedPowerUpsCooldownInfo)
		{
			// Each combination lowers every cooldown by one.
			powerUp.MakeACombination();
		}
	}

	void HandleOnEndLevel(int world, int level, bool win, NewFlowController.LoseGameReason loseGameReason)
	{
		LevelFinished();
	}

	/// <summary>
	/// Handles the on restart level.
	/// </summary>
	void HandleOnRestartLevel()
	{
		LevelFinished();
	}

	/// <summary>
	/// Handles the on gauge full filled.
	/// </summary>
	void HandleOnGaugeFullFilled()
	{
		m_gaugeFullFilled = true;
	}
#endregion
}
