/*
 * Switches the game's full UI screens through the inherited ChangeTo and opens or closes pop-ups
 * in response to button handlers and game-flow calls, using a singleton that is looked up lazily.
 * Many handlers also set gameplay state on StageManager, NewFlowController and BossController,
 * such as pausing, blocking grid clicks, and starting or quitting levels. m_uiBeforeOpenShop
 * records what to reopen when the shop closes, and m_mustShowLevelUpPopUp holds a level-up pop-up
 * back until the next map select. Start subscribes to Facebook, player-data, in-app purchase and
 * coin events, and OnDestroy removes the same handlers.
 */
using UnityEngine;
using Parse;
using System;
using System.Collections.Generic;

public class UIMenuManager : UIManager
{
	public enum ScreenName
	{
		None = 0,
		ResultsWin,
		ResultsLose,
	}
  
	public UILabel m_tempFeedBackLabel;
	private string m_nextFeedBackText;
	
	/// <summary>
	/// If the label is already showing, the text is held in m_nextFeedBackText and shown one second
	/// later. A later call within that second overwrites the held text, although each call
	/// schedules its own delayed show.
	/// </summary>
	public void ShowFeedBackLabel( string p_text )
	{
		if (m_tempFeedBackLabel.gameObject.active)
		{
			m_nextFeedBackText = p_text;
			Invoke( "ShowFeedBackLabelWithNextText", 1f );
		}
		else
		{
			m_tempFeedBackLabel.text = p_text;
			m_tempFeedBackLabel.gameObject.SetActiveRecursively( true );
			HideFeedBackLabelWithDelay( 1f );
		}
		
	}
	
	public void ShowFeedBackLabelWithNextText()
	{
		m_tempFeedBackLabel.text = m_nextFeedBackText;
		m_tempFeedBackLabel.gameObject.SetActiveRecursively( true );
		HideFeedBackLabelWithDelay( 1f );
	}
	
	public void HideFeedBackLabel()
	{
		m_tempFeedBackLabel.gameObject.SetActiveRecursively( false );
	}
	
	/// <summary>
	/// Any pending hide is cancelled first, so the label stays a full p_delay after the latest show
	/// instead of being hidden by an earlier timer.
	/// </summary>
	public void HideFeedBackLabelWithDelay( float p_delay )
	{
		if (IsInvoking( "HideFeedBackLabel" ))
		{
			CancelInvoke( "HideFeedBackLabel" );
		}
		Invoke( "HideFeedBackLabel", p_delay );
	}
	
	// UI
	[SerializeField]
	private UIHud m_uiHud;
	[SerializeField]
	private UIWelcomeScreen m_uiWelcomeScreen;
	[SerializeField]
  	private UIMapSelect m_uiMapSelect;
	[SerializeField]
	private UIAvatar m_uiAvatar;
	[SerializeField]
	private UIShop m_uiShop;
	[SerializeField]
	private UIPreMatch m_uiPreMatch;
	[SerializeField]
	private UIPowerUp m_uiPowerUp;
	[SerializeField]
	private UIResultsWin m_uiResultsWin;
	[SerializeField]
  private UIResultsWinCompletedGame m_uiResultsWinCompletedGame;
	[SerializeField]
	private UIResultsLose m_uiResultsLose;
	[SerializeField]
	private UIPause m_uiPause;
	[SerializeField]
	private UIFacebookSharePopUp m_uiFacebookSharePopUp;
  	[SerializeField]
	private UICredits m_uiCredits;
	
	// Pop Ups
	[SerializeField]
	private UIGenericPopUp m_genericPopUp;
	[SerializeField]
	private UINeedToBuyPopUp m_needToBuyPopUp;
	[SerializeField]
	private UIPausePopUp m_uiPausePopUp;
	[SerializeField]
	private UISelectNumberPopUp m_uiSelectNumberPopUp;
	[SerializeField]
	private UIPowerUpPopUp m_uiPowerUpPopUp;
    [SerializeField]
    private UILifePopUp m_lifePopUp;
    [SerializeField]
    private UISyncConflictPopUp m_syncConflictPopUp;
    [SerializeField]
    private UILevelUpPopUp m_uiLevelUpPopUp;
	[SerializeField]
	private UIWaitingPopUp m_uiWaitingPopUp;
	public UIWaitingPopUp UIWaitingPopUp{ get{ return m_uiWaitingPopUp; } }
	[SerializeField]
	private UIPopUpBlocker m_pupUpBlocker;
  	/// <summary>
  	/// Screen or pop-up to reopen when the shop closes. It is set before the shop opens and reset
  	/// to null by OnShopClose.
  	/// </summary>
  	private GameObject m_uiBeforeOpenShop;

	private int m_selectedStageId;
	private bool m_isUiAnimation;
	private bool m_mapSelectEnable;
    /// <summary>
    /// Set by OnChangeLevel and consumed by ChangeToMapSelect, so the level-up pop-up waits until
    /// the player next reaches map select.
    /// </summary>
    private bool m_mustShowLevelUpPopUp;
    private bool m_playResultsCompletedGame;

    public bool FocusOnCurrentWorld
    {
        get { return m_uiMapSelect.FocusOnCurrentWorld; }
        set { m_uiMapSelect.FocusOnCurrentWorld = value; }
    }

	public bool MapSelectEnable
	{
		get{ return m_mapSelectEnable; }
		set{ m_mapSelectEnable = value; }
	}
	
	public int SelectedStageId
	{
		get{ return m_selectedStageId; }
		set{ m_selectedStageId = value; }
	}
	public List<PowerUpType> SelectedPowerUps { get { return m_uiPowerUp.SelectedPowerUps; } }
	/// <summary>
	/// Converts the zero-based map selection into the one-based id that pre-match and StartLevel
	/// receive, e.g. SelectedMap 0 gives 1.
	/// </summary>
	public int SelectedMapId 
	{ 
		get{ return m_uiMapSelect.SelectedMap + 1; } 
	}
	
	public bool IsUiAnimation
	{
		get{ return m_isUiAnimation; }
		set{ m_isUiAnimation = value; }
	}
	
	public bool IsOpenSelectNumberPopUp{ get{ return m_uiSelectNumberPopUp.gameObject.active; } }
	
	private static UIMenuManager m_instance;
	
	/// <summary>
	/// Finds the scene's instance on first access and caches it. If none exists it stays null, and
	/// the next access searches again.
	/// </summary>
	public static UIMenuManager Instance
	{
		get
		{
			if( m_instance == null ) 
			{
				m_instance = (UIMenuManager) GameObject.FindObjectOfType( typeof( UIMenuManager ) );
			}
			return m_instance;
		}
	}

	protected override void Start()
	{
		base.Start();
		
		ChangeToWelcomeScreen();
		
		MapSelectEnable = true;
		
		// Facebook events are wired only when a FacebookHandler exists. The in-app and coin events
		// are static and always subscribed, so OnDestroy must remove each of them.
		if (FacebookHandler.Instance != null)
		{
			FacebookHandler.Instance.OnShareBegin += OnShareBegin;
			FacebookHandler.Instance.OnShareSuccessful += OnShareSuccessful;
			FacebookHandler.Instance.OnShareFailed += OnShareFailed;
			FacebookHandler.Instance.OnSyncConflict += OnSyncConflict;
		}
        PlayerDataController.Instance.OnChangeLevel += OnChangeLevel;
		
		InAppPurchase.OnPurchase += HandleOnPurchase;
		InAppPurchase.OnPurchaseCompleted += HandleOnPurchaseCompleted;
		InAppPurchase.OnRestoreCompleted += HandleOnRestoreCompleted;
		InAppPurchase.OnError += HandleOnError;
		InAppPurchase.OnPurchaseCancelled += HandleOnPurchaseCancelled;
		InAppPurchase.OnPurchaseFailed += HandleOnPurchaseFailed;
		InAppPurchase.OnRestoreFailed += HandleOnRestoreFailed;

		
		GameMoneyItem.OnCoinsItemBought += HandleOnCoinsItemBought;
		GameMoneyItem.OnNotEnoughCoins += HandleOnNotEnoughCoins;
		
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if (FacebookHandler.Instance != null)
		{
			FacebookHandler.Instance.OnShareBegin -= OnShareBegin;
			FacebookHandler.Instance.OnShareSuccessful -= OnShareSuccessful;
			FacebookHandler.Instance.OnShareFailed -= OnShareFailed;
			FacebookHandler.Instance.OnSyncConflict -= OnSyncConflict;
		}

        // Null-checked here, unlike in Start, so teardown still completes when the controller is
        // absent.
        if (PlayerDataController.Instance != null)
        {
            PlayerDataController.Instance.OnChangeLevel -= OnChangeLevel;
        }
		
		InAppPurchase.OnPurchase -= HandleOnPurchase;
		InAppPurchase.OnPurchaseCompleted -= HandleOnPurchaseCompleted;
		InAppPurchase.OnRestoreCompleted -= HandleOnRestoreCompleted;
		InAppPurchase.OnError -= HandleOnError;
		InAppPurchase.OnPurchaseCancelled -= HandleOnPurchaseCancelled;
		InAppPurchase.OnPurchaseFailed -= HandleOnPurchaseFailed;
		InAppPurchase.OnRestoreFailed -= HandleOnRestoreFailed;
		
		GameMoneyItem.OnCoinsItemBought -= HandleOnCoinsItemBought;
		GameMoneyItem.OnNotEnoughCoins -= HandleOnNotEnoughCoins;
	}

	public void ShowGrid()
	{
		m_uiHud.ShowGrid();
	}
	
	//
	// Screens
	//
	
	public void OpenCredits()
	{
		m_uiCredits.Open();
	}

	public void OpenGenericPopUp( string p_message, bool p_localize )
	{
		OpenGenericPopUp( p_message, p_localize, null, null );
	}

	/// <summary>
	/// The target and method name go to the pop-up, which messages them when it closes. The
	/// two-argument overload passes null for both.
	/// </summary>
	public void OpenGenericPopUp( string p_message, bool p_localize, GameObject p_target, string p_method )
	{
		if (m_genericPopUp != null)
		{
			if (p_localize)
			{
				m_genericPopUp.OpenWithLocalizationKey( p_message );
			}
			else
			{
				m_genericPopUp.OpenWithMessage( p_message );
			}
			m_genericPopUp.SendMessageWhenClose( p_target, p_method );
		}
	}

	public void CloseSharePopUp()
	{
		m_uiFacebookSharePopUp.Close();
	}

	/// <summary>
	/// Does nothing while the number-selection pop-up is open. Otherwise it blocks grid clicks
	/// until ClosePowerUpPopUp re-enables them and unpauses the stage.
	/// </summary>
	public void OpenPowerUpPopUp()
	{
		if (!m_uiSelectNumberPopUp.gameObject.active)
		{
			StageManager.Instance.GameGrid.AcceptClick = false;
			m_uiPowerUpPopUp.Open();
		}
	}
	
	public void OpenPowerUpPopUp(List<PowerUpType> freePowerUps)
	{
		StageManager.Instance.GameGrid.AcceptClick = false;
		m_uiPowerUpPopUp.OpenWithFreePowerUps(freePowerUps);
	}
	
	public void ClosePowerUpPopUp()
	{
		StageManager.Instance.IsPause = false;
		StageManager.Instance.GameGrid.AcceptClick = true;
		m_uiPowerUpPopUp.Close();
	}

	/// <summary>
	/// Other pop-ups are closed first so that only the number picker shows, and grid clicks stay
	/// blocked while it is open.
	/// </summary>
	public void OpenSelectNumberPopUp( List<int> p_numbers )
	{
		CloseAllPopUps();
		StageManager.Instance.GameGrid.AcceptClick = false;
		m_uiSelectNumberPopUp.Open( p_numbers );
	}

	public void OnPowerUpSlotPressed()
	{
		m_uiPowerUp.Open();
	}

	/// <summary>
	/// Power-up slots are cleared only outside a level, so during play the picked power-ups are
	/// kept.
	/// </summary>
	public void OnPreMatchClose()
	{
		m_uiPreMatch.Close();
		if (!StageManager.Instance.IsPlaying)
		{
			m_uiPowerUp.ClearPowerUpSlots();	
		}
	}

	public void OnPowerUpClose()
	{
		m_uiPowerUp.Close();
		m_uiPreMatch.SetPowerUpSlotOwner();
	}

	/// <summary>
	/// Closes whichever of the pre-match, power-up and shop panels is active, so the avatar panel
	/// opens alone.
	/// </summary>
	public void OnUiAvatar()
	{
		if (m_uiPreMatch.gameObject.active)
		{
			m_uiPreMatch.Close();
		}
		if (m_uiPowerUp.gameObject.active)
		{
			m_uiPowerUp.Close();
		}
		if (m_uiShop.gameObject.active)
		{
			m_uiShop.Close();
		}
		m_uiAvatar.Open();
	}

	/// <summary>
	/// Same pattern for the shop, with the avatar panel closed instead. The tab variants below do
	/// the same, and OnShopLivesTab also closes the pause screen.
	/// </summary>
	public void OnShop()
	{
		if (m_uiPreMatch.gameObject.active)
		{
			m_uiPreMatch.Close();
		}
		if (m_uiPowerUp.gameObject.active)
		{
			m_uiPowerUp.Close();
		}
		if (m_uiAvatar.gameObject.active)
		{
			m_uiAvatar.Close();
		}
		m_uiShop.Open();
	}

    public void OnShopCoinsTab()
    {
        if (m_uiPreMatch.gameObject.active)
        {
            m_uiPreMatch.Close();
        }
        if (m_uiPowerUp.gameObject.active)
        {
            m_uiPowerUp.Close();
        }
        if (m_uiAvatar.gameObject.active)
        {
            m_uiAvatar.Close();
        }

        m_uiShop.OpenWithCoinsTab();    
    }

	/// <summary>
	/// Records the power-up pop-up as the return point, so OnShopClose reopens it during play
	/// instead of unpausing.
	/// </summary>
	public void OnShopCoinsTabPowerUpPop()
	{
		m_uiPowerUpPopUp.Close();
		m_uiBeforeOpenShop = m_uiPowerUpPopUp.gameObject;
		m_uiShop.OpenWithCoinsTab();	
	}

	public void OnShopLivesTab()
    {
        if (m_uiPreMatch.gameObject.active)
        {
            m_uiPreMatch.Close();
        }
        if (m_uiPowerUp.gameObject.active)
        {
            m_uiPowerUp.Close();
        }
        if (m_uiAvatar.gameObject.active)
        {
            m_uiAvatar.Close();
        }
		if(m_uiPause.gameObject.activeSelf)
		{
			m_uiPause.Close();
		}

        m_uiShop.OpenWithLivesTab();
    }
    
	/// <summary>
	/// Records the pause screen as the return point, so OnShopClose reopens it while the level is
	/// still playing.
	/// </summary>
	public void OnShopPausedGame()
	{
		m_uiPause.Close();
		m_uiBeforeOpenShop = m_uiPause.gameObject;
		m_uiShop.Open();
	}
    
	public void OnUiAvatarClose()
	{
		m_uiAvatar.Close();
	}

	public void OnWelcomeScreenPlay()
	{
		ChangeToMapSelect();
	}

	/// <summary>
	/// During a level, reopens the recorded pause screen or power-up pop-up, or else unpauses. A
	/// recorded results screen is reopened whether or not a level is playing. The return point is
	/// then cleared, so it applies to one shop visit only.
	/// </summary>
	public void OnShopClose()
	{
		m_uiShop.Close();
		if (StageManager.Instance.IsPlaying)
		{
			if (m_uiBeforeOpenShop == m_uiPause.gameObject)
			{
				m_uiPause.Open();	
			}
			else if ( m_uiBeforeOpenShop == m_uiPowerUpPopUp.gameObject )
			{
				m_uiPowerUpPopUp.Open();
			}
			else
			{
				StageManager.Instance.IsPause = false;
			}
		}
		
		if (m_uiBeforeOpenShop == m_uiResultsLose.gameObject)
		{
			m_uiResultsLose.Open();
		}
		else if ( m_uiBeforeOpenShop == m_uiResultsWin.gameObject)
		{
			m_uiResultsWin.Open();
		}
		m_uiBeforeOpenShop = null;
	}

	/// <summary>
	/// Ignored while a UI animation runs, so tapping a stage mid-transition does not open
	/// pre-match.
	/// </summary>
	public void OnSelectedStage()
	{
		if (!m_isUiAnimation)
		{
			ShowPreMatch();
			m_uiPowerUp.RefreshUIPowerUpSlot();
		}
	}

	public void ShowPreMatch()
	{
		m_uiPreMatch.Open( SelectedMapId, SelectedStageId );
	}

	/// <summary>
	/// Inside a level this button only closes pre-match. From the menu it first needs
	/// CanPlayALevel, and if that fails the buy-lives pop-up opens instead of the level.
	/// </summary>
	public void OnPreMatchPlay()
	{
		if (StageManager.Instance.IsPlaying)
		{
			OnPreMatchClose();
		}
		else
		{
			if (NewFlowController.Instance.CanPlayALevel())
			{
				bool goToHud = true;
				if (goToHud)
				{
					if (lastScreen != null)
					{
						lastScreen.Close();
					}
					ChangeToHud();
					NewFlowController.Instance.StartLevel( SelectedMapId, SelectedStageId, true );
				}
			}
			else
			{
				m_needToBuyPopUp.Open( "NeedToBuyPopUp_LifeTitle", "NeedToBuyPopUp_LifeMsg", UINeedToBuyPopUp.ShopTarget.Life, UINeedToBuyPopUp.ScreenName.None);
			}
		}
	}

	/// <summary>
	/// Advances to the next stage. Past a world's last stage it moves to stage 1 of the next world,
	/// e.g. stage 12 of a 12-stage world 2 gives 13 &gt; 12, so world 3 stage 1 starts. After the
	/// last world it falls back to OnResultsQuit. Any boss stage is force-quit and board elements
	/// are cleared before the next level starts.
	/// </summary>
	public void OnContinue(UIMenuManager.ScreenName screenToOpenWhenCloseShopPopUp )
	{
		Debug.Log( "OnContinue" );
		bool goToHud = false;
		if (NewFlowController.Instance.CanPlayALevel())
		{
			if (BossController.Instance.IsBossStage())
			{
				BossController.Instance.ForceQuit();
			}
			NewFlowController.Instance.ClearInGameBoardElements();
			if (StageManager.Instance.CurrentStage  + 1 > WorldContainer.Instance.GetStageCount( StageManager.Instance.CurrentWorld ))
			{
				if (StageManager.Instance.CurrentWorld + 1 <= WorldContainer.Instance.GetWorldCount())
				{
					goToHud = true;
					NewFlowController.Instance.StartLevel( StageManager.Instance.CurrentWorld + 1, 1, false );
				}
			}
			else
			{
				goToHud = true;
				NewFlowController.Instance.StartLevel( StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage + 1, false );
			}
			if (goToHud)
			{
				// Clears the previous power-up selection so the next level begins with none
				// selected.
				m_uiPowerUp.SelectedPowerUps.Clear();
				if (lastScreen != null)
				{
					lastScreen.Close();
				}
				ChangeToHud();
			}
			else
			{
				OnResultsQuit();
			}
		}
		else
		{
			// With no playable level, records which results screen the shop should return to, then
			// asks the player to buy lives.
			switch( screenToOpenWhenCloseShopPopUp )
			{
				case UIMenuManager.ScreenName.ResultsLose:
					m_uiBeforeOpenShop = m_uiResultsLose.gameObject;
					break;
					
				case UIMenuManager.ScreenName.ResultsWin:
					m_uiBeforeOpenShop = m_uiResultsWin.gameObject;
					break;
					
				case UIMenuManager.ScreenName.None:
					m_uiBeforeOpenShop = null;
					break;
			}
			
			m_needToBuyPopUp.Open( "NeedToBuyPopUp_LifeTitle", "NeedToBuyPopUp_LifeMsg", UINeedToBuyPopUp.ShopTarget.Life, UINeedToBuyPopUp.ScreenName.None);
		}
	}

	public void OpenResultsWin()
	{
		CloseAllPopUps();
		ChangeToResultsWin();
	}

	public void OpenResultsLose()
	{
		CloseAllPopUps();
		ChangeToResultsLose();
	}

	public void OnWinGame()
	{
		CloseAllPopUps();
		NewFlowController.Instance.OnWinGame();
		
		// A true result means a share pop-up for a beaten friend opened, and it takes the place of
		// the win screen.
		bool fbGameScreen = CheckFriendPerformance();
		if (!fbGameScreen)
		{
			ChangeToResultsWin();
		}
	}

	public void OnLoseGame( NewFlowController.LoseGameReason loseGameReason )
	{
		// Lose reports that arrive while the lose screen is up are ignored, so
		// NewFlowController.OnLoseGame runs once per showing.
		if (m_uiResultsLose.Active)
		{
			return;
		}
		CloseAllPopUps();
		NewFlowController.Instance.OnLoseGame( loseGameReason );
		ChangeToResultsLose();
	}

	/// <summary>
	/// Replays the current level after clearing pop-ups and the board. Without lives it instead
	/// sets the shop return point and opens the buy-lives pop-up.
	/// </summary>
	public void OnRetry(UIMenuManager.ScreenName screenToOpenWhenCloseShopPopUp)
	{
		if (!NewFlowController.Instance.CanPlayALevel())
		{
			switch( screenToOpenWhenCloseShopPopUp )
			{
				case UIMenuManager.ScreenName.ResultsLose:
					m_uiBeforeOpenShop = m_uiResultsLose.gameObject;
					break;
					
				case UIMenuManager.ScreenName.ResultsWin:
					m_uiBeforeOpenShop = m_uiResultsWin.gameObject;
					break;
					
				case UIMenuManager.ScreenName.None:
					m_uiBeforeOpenShop = null;
					break;
			}
			m_needToBuyPopUp.Open( "NeedToBuyPopUp_LifeTitle", "NeedToBuyPopUp_LifeMsg", UINeedToBuyPopUp.ShopTarget.Life, UINeedToBuyPopUp.ScreenName.None);
		}
		else
		{
			CloseAllPopUps();
			NewFlowController.Instance.ClearInGameBoardElements();
			NewFlowController.Instance.OnRetry();
			ChangeToHud();
		}
	}
	
	/// <summary>
	/// The power-up pop-up is the return point, so the coin purchase flow leads back to it.
	/// </summary>
	public void OnUsePowerUpWithoutCoins()
	{
		m_uiBeforeOpenShop = m_uiPowerUpPopUp.gameObject;
		m_needToBuyPopUp.Open( "NeedToBuyPopUp_CoinsTitle", "NeedToBuyPopUp_CoinsMsg", UINeedToBuyPopUp.ShopTarget.Coins, UINeedToBuyPopUp.ScreenName.PowerUpPopUp );
	}

	public void CloseResultPopUps()
	{
		if (m_uiResultsWin.gameObject.activeSelf)
		{
			m_uiResultsWin.Close();
		}
		if (m_uiResultsLose.gameObject.activeSelf)
		{
			m_uiResultsLose.Close();
		}
	}

	public void OnRestart()
	{
		if (!NewFlowController.Instance.CanPlayALevel())
		{
			m_needToBuyPopUp.Open( "NeedToBuyPopUp_LifeTitle", "NeedToBuyPopUp_LifeMsg", UINeedToBuyPopUp.ShopTarget.Life, UINeedToBuyPopUp.ScreenName.None);	
		}
		else
		{
			// Health is set to 100 before the level restarts and the pause screen closes.
			PlayerDataController.Instance.SetHealth( 100 );
			CloseAllPopUps();
			NewFlowController.Instance.ClearInGameBoardElements();
			NewFlowController.Instance.OnRestart();
			StageManager.Instance.IsPause = false;
			m_uiPause.Close();
		}
	}

	public void OnResumeGame()
	{
		m_uiPause.Close();
		StageManager.Instance.IsPause = false;
	}

	public void OnPauseOpen()
	{
		CloseAllPopUps();
		StageManager.Instance.IsPause = true;
		m_uiPause.Open();
	}

	public void OnWinCompletedGame()
	{
		CloseAllPopUps();
		if (BossController.Instance.IsBossStage())
		{
			BossController.Instance.ForceQuit();
		}
		NewFlowController.Instance.ClearInGameBoardElements();
		NewFlowController.Instance.ActiveGameCamera( false );
		StageManager.Instance.IsPlaying = false;
		// ChangeToMapSelect runs first, so a pending level-up pop-up is consumed in both branches
		// below.
		ChangeToMapSelect();
		// m_playResultsCompletedGame alternates here. On world 6 stage 12, a first call shows the
		// completed-game screen and sets the flag, the next call shows map select and clears it,
		// and any other stage also clears it.
		if (StageManager.Instance.CurrentWorld == 6 && StageManager.Instance.CurrentStage == 12 && !m_playResultsCompletedGame)
		{
			m_playResultsCompletedGame = true;
			ChangeTo(m_uiResultsWinCompletedGame, false);
		}
		else 
		{
			m_playResultsCompletedGame = false;
			ChangeTo( m_uiMapSelect, false );
		}
	}

	public void OnResultsQuit()
	{
		CloseAllPopUps();
		if (BossController.Instance.IsBossStage())
		{
			BossController.Instance.ForceQuit();
		}
		NewFlowController.Instance.ClearInGameBoardElements();
		NewFlowController.Instance.ActiveGameCamera( false );
		StageManager.Instance.IsPlaying = false;
		ChangeToMapSelect();
	}
    
	public void OnPausePopUp( bool p_quitLevel )
	{
		m_uiPausePopUp.OpenPopUp( p_quitLevel );
	}

	public void OnPauseQuit()
	{
		CloseAllPopUps();
		// Pause stays on only if the shop is open. The quit is reported as a PlayerQuit loss
		// before leaving through OnResultsQuit.
		StageManager.Instance.IsPause = m_uiShop.gameObject.activeSelf;
		NewFlowController.Instance.OnLoseGame(NewFlowController.LoseGameReason.PlayerQuit );
		StageManager.Instance.IsPlaying = false;
		OnResultsQuit();
	}
	
	/// <summary>
	/// Walks the friend entries from index 1, comparing world first and stage second. For example,
	/// world 3 stage 5 beats a friend at world 3 stage 4 or world 2 stage 9, but not one at world 4
	/// stage 1. The first beaten friend not yet marked is flagged as bested and passed to the share
	/// pop-up, then the search stops, so one friend is handled per call. Returns false when there
	/// is no FacebookHandler.
	/// </summary>
	public bool CheckFriendPerformance()
	{
		bool gameBeaten = false;
		
		int currWorld = PlayerDataController.Instance.CurrentWorld;
		int currStage = PlayerDataController.Instance.CurrentStage;
		
		if (FacebookHandler.Instance == null)
		{
			return false;
		}
		List<FacebookFriendData> friendData = FacebookHandler.Instance.FbFriendData;
		for (int i = 1; i < friendData.Count; i++)
		{
			FacebookFriendData data = friendData[i];
			bool beatsHim = false;
			if (!data.m_alreadyBested)
			{
				if (currWorld > data.m_world)
				{
					beatsHim = true;
				}
				else if (currWorld == data.m_world && currStage > data.m_stage)
				{
					beatsHim = true;
				}
				
				if (beatsHim)
				{
					data.m_alreadyBested = true;
					gameBeaten = true;
					m_uiFacebookSharePopUp.FacebookShareBested(data);
					break;
				}
			}
		}
		
		return gameBeaten;
	}

	//
	// Change Screens
	//
	
	private void ChangeToPause()
	{
		ChangeTo( m_uiPause, false );
	}

	private void ChangeToAvatar()
	{
		ChangeTo( m_uiAvatar, false );
	}

	private void ChangeToHud()
	{
		ChangeTo( m_uiHud, false );
	}

	private void ChangeToWelcomeScreen()
	{
		ChangeTo( m_uiWelcomeScreen, false );
	}

	private void ChangeToMapSelect()
	{
        // Consumes the deferred level-up flag so the pop-up appears on one map-select visit only.
        if (m_mustShowLevelUpPopUp)
        {
            m_mustShowLevelUpPopUp = false;
            m_uiLevelUpPopUp.Open();
        }
		ChangeTo(m_uiMapSelect, false);
	}

	private void ChangeToPreMatch()
	{
		ChangeTo( m_uiPreMatch, false );
	}

	private void ChangeToPowerUp()
	{
		ChangeTo( m_uiPowerUp, false );
	}

	private void ChangeToResultsWin()
	{
		ChangeTo( m_uiResultsWin, false );
	}

	private void ChangeToResultsLose()
	{
		ChangeTo( m_uiResultsLose, false );
	}

	private void ChangeToShop()
	{
		ChangeTo( m_uiShop, false );
	}
	
	/// <summary>
	/// Closes only the pause, number-selection and power-up pop-ups. Generic, need-to-buy and other
	/// pop-ups are left as they are.
	/// </summary>
	public void CloseAllPopUps()
    {
        if (m_uiPausePopUp != null)
        {
            m_uiPausePopUp.Close();
        }
        if (m_uiSelectNumberPopUp != null)
        {
            m_uiSelectNumberPopUp.Close();
        }
        if (m_uiPowerUpPopUp != null)
        {
            m_uiPowerUpPopUp.Close();
        }
    }
	
	/// <summary>
	/// Fills the inherited screens list with the full screens only, leaving out the pop-ups.
	/// </summary>
	protected override void RegisterScreens()
	{
		screens.Add( m_uiPause );
		screens.Add( m_uiHud );
		screens.Add( m_uiWelcomeScreen );
		screens.Add( m_uiMapSelect );
		screens.Add( m_uiAvatar );
	  	screens.Add( m_uiShop );
		screens.Add( m_uiPreMatch );
		screens.Add( m_uiPowerUp );
		screens.Add( m_uiResultsWin );
		screens.Add( m_uiResultsWinCompletedGame );
		screens.Add( m_uiResultsLose );
		screens.Add( m_uiCredits );
	}
	
	void HandleOnPurchase (InAppItem obj)
	{
        UIWaitingPopUp.Open(false);
	}
	
	/// <summary>
	/// Looks up the bought item by its in-app id and shows its consumable amount on the waiting
	/// pop-up, then plays the success animation.
	/// </summary>
	void HandleOnPurchaseCompleted (InAppItem obj)
	{
		SoundFXManager.Play("PurchaseSuccesfull");
		Item item = Inventory.GetItemByInAppId(obj.id);
        UIWaitingPopUp.PurchaseAmount = (item as ConsumableItem).Amount.ToString();
		UIWaitingPopUp.Play( "PlayerHappy" );
	}

	void HandleOnRestoreCompleted ()
	{
		SoundFXManager.Play("PurchaseSuccesfull");
		UIWaitingPopUp.RestoreComplete();
	}
	
	private void HandleOnCoinsItemBought()
	{
		SoundFXManager.Play("PurchaseSuccesfull");
        UIWaitingPopUp.CoinsItemBought();
	}

	private void HandleRestoreTransactionsFailedEvent (string error)
	{
		SoundFXManager.Play("PurchaseFail");
		UIWaitingPopUp.PurchaseError();
	}
	
	/// <summary>
	/// The pop-up blocker is deactivated before the buy-coins pop-up opens.
	/// </summary>
	void HandleOnNotEnoughCoins ()
	{
		SoundFXManager.Play("PurchaseFail");
		m_pupUpBlocker.GetComponent<UIPopUpBlocker>().DesactivateBlocker();
		m_needToBuyPopUp.Open( "NeedToBuyPopUp_CoinsTitle", "NeedToBuyPopUp_CoinsMsg", UINeedToBuyPopUp.ShopTarget.Coins, UINeedToBuyPopUp.ScreenName.None);	
	}

	void HandleOnRestoreFailed ()
	{
		SoundFXManager.Play("PurchaseFail");
		UIWaitingPopUp.PurchaseError();
	}

	void HandleOnPurchaseFailed (string obj)
	{
		SoundFXManager.Play("PurchaseFail");
		UIWaitingPopUp.PurchaseError();
	}
	
	void HandleOnPurchaseCancelled (string obj)
	{
		SoundFXManager.Play("PurchaseFail");
        UIWaitingPopUp.PurchaseError();
	}

	void HandleOnError (InAppPurchase.Exception obj)
	{
		SoundFXManager.Play("PurchaseFail");
		UIWaitingPopUp.PurchaseError();
	}

    void OnChangeLevel(int p_level)
    {
        m_mustShowLevelUpPopUp = true;
    }
    
    /// <summary>
    /// The waiting pop-up closes first, then the conflict pop-up receives both the local and the
    /// server values.
    /// </summary>
    void OnSyncConflict( FacebookHandler.ValuesToCompare p_local, FacebookHandler.ValuesToCompare p_server )
    {
		UIWaitingPopUp.Close();
        m_syncConflictPopUp.OnSyncConflict(p_local, p_server);
    }

	/// <summary>
	/// Opens a generic pop-up whose button stays disabled until OnShareSuccessful or OnShareFailed
	/// enables it. Closing it sends OpenResultsWin to this object, which returns to the win screen.
	/// </summary>
	void OnShareBegin()
	{
		CloseSharePopUp();
		OpenGenericPopUp( "SHARING...", false, Instance.gameObject, "OpenResultsWin" );
		m_genericPopUp.SetEnableButton( false );
	}
	
	void OnShareSuccessful()
	{
		m_genericPopUp.SetMessage( "SHARE SUCCESSFUL !" );
		m_genericPopUp.SetEnableButton( true );
	}
	
	void OnShareFailed()
	{
		// If the sharing pop-up is no longer open, a new one is opened with the same
		// OpenResultsWin return.
		if (m_genericPopUp.gameObject.activeSelf)
		{
			m_genericPopUp.SetMessage( "SHARE FAILED !" );
			m_genericPopUp.SetEnableButton( true );
		}
		else
		{
			OpenGenericPopUp( "SHARE FAILED !", false, Instance.gameObject, "OpenResultsWin" );
			m_genericPopUp.SetEnableButton( true );
		}
	}
}
