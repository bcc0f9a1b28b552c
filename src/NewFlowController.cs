/*
 * Runs the level lifecycle. StartLevel runs a coroutine that shows a loading popup, loads the
 * stage, resets score, player and mission state, hooks the mission controller to the new grid and
 * then raises OnStartLevel. OnWinGame and OnLoseGame score the level, unhook the missions, stop
 * input and raise OnEndLevel with the world, stage, outcome and reason. OnRetry and OnRestart
 * start the last map and stage again, and only a restart costs a life. The last selected ids are
 * kept here so that both can replay the level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NewFlowController : MonoBehaviour 
{
	/// <summary>
	/// Reason passed with OnEndLevel; None is used for a win.
	/// </summary>
	public enum LoseGameReason
	{
		None					= 0,
		PlayerQuit				= 01, 
		NoMoreMoves				= 02, 
		NoMoreHealth			= 03, 
		FollowerHit				= 04,
		GroundFell				= 05,
		LandOnDeathTile			= 06
	}

	// Events
	public event Action OnStartLevel;
	public event Action OnRestartLevel;
	public event Action OnRetryLevel;
	/// <summary>
	/// Arguments are world, stage, whether the player won, and the loss reason.
	/// </summary>
	public event Action<int, int, bool, LoseGameReason> OnEndLevel;

	public int LastSelectedMapId { get { return m_lastSelectedMapId; } }
	public int LastSelectedStageId { get { return m_lastSelectedStageId; } }

	public static NewFlowController Instance
	{
		get
		{
			if(m_instance == null)
				m_instance = FindObjectOfType(typeof(NewFlowController)) as NewFlowController;

			return m_instance;
		}
	}

	[SerializeField]
	private GameObject m_gameCamera;
	private int m_lastSelectedMapId;
	private int m_lastSelectedStageId;
	private static NewFlowController m_instance = null;

	// Update is called once per frame
	void Update() 
	{
	}
	
	void OnApplicationQuit()
	{
		// Quitting during play costs a life, the same as a loss.
		if(StageManager.Instance.IsPlaying)
		{
			PlayerDataController.Instance.SetLives(-1);
		}
	}

	public void StartLevel(int p_selectedMapId, int p_selectedStageId, bool p_fromStageSelect)
	{
		StartCoroutine(StartLevelProcess(p_selectedMapId, p_selectedStageId, p_fromStageSelect));
	}

	IEnumerator StartLevelProcess(int p_selectedMapId, int p_selectedStageId, bool p_fromStageSelect)
	{
		UIMenuManager.Instance.UIWaitingPopUp.Open("LoadingMessage", true, true);
		// The first yield lets the popup begin opening before the work below blocks the frame.
		yield return null;

		// Waits for UIWaitingPopup to finish appearing.
		yield return null;

		ActiveGameCamera(true);

		// Score state is cleared before the stage loads, so nothing from the previous level
		// carries into the new score.
		PontuationManager.Instance.ClearMembers();

		StageManager.Instance.GameGrid.CloseNumberSelectorPanel();

		// Waits for the whole stage load before touching the grid, because the steps below need
		// the grid the new stage uses.
		yield return StartCoroutine(StageManager.Instance.loadStage(p_selectedMapId, p_selectedStageId));

		StageManager.Instance.GameGrid.AcceptClick = true;
		StageManager.Instance.SetSelectedPowerUps(UIMenuManager.Instance.SelectedPowerUps.ToArray());
		StageManager.Instance.SetUnlockedPowerUpsCooldown();
		PlayerDataController.Instance.SetInitialValues();
		// Subscribing here pairs with the unsubscribe in OnWinGame and OnLoseGame.
		// SetInitialValues must run before SetCurrentMission only for the flags; the mission data
		// itself comes from SetCurrentMission.
		MissionController.Instance.AssineEventsOnNewLevel();
		MissionController.Instance.SetInitialValues();
		MissionController.Instance.SetCurrentMission(p_selectedMapId, p_selectedStageId);

		m_lastSelectedMapId = p_selectedMapId;
		m_lastSelectedStageId = p_selectedStageId;

		UIMenuManager.Instance.ShowGrid();
		BoardCameraHelper.HideGrid(false);
		BoardCameraHelper.SetDragObjectLimits();
		UIMenuManager.Instance.UIWaitingPopUp.Close();

		// Levels started by retry or restart pass false, so the pre-match screen opens for the
		// same stage.
		if (!p_fromStageSelect)
		{
			UIMenuManager.Instance.SelectedStageId = LastSelectedStageId;
			UIMenuManager.Instance.ShowPreMatch();
		}

		// Raised last, once the grid and missions are ready; PontuationManager uses it to join the
		// grid's gauge event.
		if(OnStartLevel != null)
			OnStartLevel();
	}

	public void OnWinGame()
	{
		// Must run before CreatePlayerPerformance, which reads the Score and Grade set here.
		PontuationManager.Instance.CalculateScoreAndGrade(true);

		PlayerPerformance pp = CreatePlayerPerformance();

		PlayerDataController.Instance.AddStagePerformance(pp);
		// A win grants a fixed 25.25 experience, whatever the grade.
		PlayerDataController.Instance.SetExperience(25.25f);

		MissionController.Instance.UnAssineEventsOnLevelClose();

		string t_message = string.Format("world: {0}, stage: {1}, level: {2}, xp: {3}, lives: {4}, coins: {5}",
		                                 PlayerDataController.Instance.CurrentWorld,
		                                 PlayerDataController.Instance.CurrentStage,
		                                 PlayerDataController.Instance.PlayerLevel,
		                                 PlayerDataController.Instance.CurrentXp,
		                                 PlayerDataController.Instance.CurrentLives,
		                                 PlayerDataController.Instance.Coins);

		FacebookHandler.Instance.ReportPlayerProgress();
		StageManager.Instance.UsedPowerUps.Clear();
		StageManager.Instance.GameGrid.AcceptClick = false;
		Debug.Log(StageManager.Instance.CurrentWorld + " " + StageManager.Instance.CurrentStage);
		if(OnEndLevel != null)
			OnEndLevel(StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage, true, LoseGameReason.None);
	}

	/// <summary>
	/// A loss also computes the grade, without its reward, and always costs one life.
	/// </summary>
	public void OnLoseGame(LoseGameReason loseGameReason)
	{
		PontuationManager.Instance.CalculateScoreAndGrade(false);
		StageManager.Instance.GameGrid.AcceptClick = false;
		MissionController.Instance.UnAssineEventsOnLevelClose();
		PlayerDataController.Instance.SetLives(-1);

		if(OnEndLevel != null)
			OnEndLevel(StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage, false, loseGameReason);
	}

	public void OnRetry()
	{
		if(OnRetryLevel != null)
		{
			OnRetryLevel();
		}

		// Unlike OnRestart, retrying costs no life here.
		StartLevel(m_lastSelectedMapId, m_lastSelectedStageId, false);
	}

	public void OnRestart()
	{
		PlayerDataController.Instance.SetLives(-1);
		if(OnRestartLevel != null)
			OnRestartLevel();

		StartLevel( m_lastSelectedMapId, m_lastSelectedStageId, false);
	}

	public void ClearInGameBoardElements()
	{
		StageManager.Instance.GameBoard.ClearInGameBoard();
	}

	// Event responsible for closing the game.
	public void OnCloseGame()
	{
		Application.Quit();
	}

	public void ActiveGameCamera(bool p_active)
	{
		m_gameCamera.SetActive(p_active);
	}

	public bool CanPlayALevel()
	{
		return PlayerDataController.Instance.CurrentLives > 0;
	}

	public GameTypeEnum GetLevelType(int mapID, int stageID)
	{
		// Map 2, stage 5 loads "Monde_2/level2-5".
		string t_Path = "Monde_" + mapID + "/";
		string t_Filename = "level" + mapID + "-" + stageID;
		string t_Dir = t_Path + t_Filename;
		
		StageData l_Level = AssetManager.Instance.LoadStageFromFile(t_Dir);
		
		return l_Level.KeyType;
	}

	private PlayerPerformance CreatePlayerPerformance()
	{
		// World and stage are converted to 0-based indices for the name lookups. The mission flags
		// are evaluated again at this point, after scoring.
		return new PlayerPerformance(
			WorldContainer.Instance.GetWorldName(StageManager.Instance.CurrentWorld - 1),
			WorldContainer.Instance.GetStageName(StageManager.Instance.CurrentWorld - 1, StageManager.Instance.CurrentStage - 1),
			PontuationManager.Instance.Score,
			StageManager.Instance.CurrentStageTime,
			PontuationManager.Instance.Grade,
			MissionController.Instance.GetMissionStatus(0),
			MissionController.Instance.GetMissionStatus(1))
		{
			EmptyPerformance = false
		};
	}
}
