using UnityEngine;
using System.Collections;

/// <summary>
/// HUD screen for a level. Level-scoped grid and board events are subscribed in HandleOnStartLevel
/// and removed only in OnDestroy, so the same instance must not see two start-level events without
/// being destroyed in between, or handlers are added twice.
/// </summary>
public class UIHud : UIScreen
{
	#region SerializeFields

	[SerializeField]
	private UILifeBarSizer m_lifeBarSizer;

	[SerializeField]
	private UILabel m_timerLabel;
	
	[SerializeField]
	private UILabel m_powerUpCounterLabel;


	[SerializeField]
	private UILabel m_hideShowGridLabel;
	[SerializeField]
	private tk2dSprite m_hideGridSprite;


	[SerializeField]
	private UILives m_uiLives;

	[SerializeField]
	private Animator m_timerAnimator;

	[SerializeField]
	private TimerLabelAnimator m_timerLabelAnimator;

	[SerializeField]
	private tk2dTweenColor m_lowTimeEffect;

	[SerializeField]
	private FXCoins m_fxCoin;
	
	[SerializeField]
	private GameObject m_combo2xObject;

	[SerializeField]
	private GameObject m_combo3xObject;

	[SerializeField]
	private GameObject m_combo4xObject;
	
	[SerializeField]
	private GameObject m_setNewGridObject;

	[SerializeField]
	private GameObject m_trapDamageObject;

	[SerializeField]
	private GameObject m_trapSlowObject;
	
	[SerializeField]
	private TrapSnareAnimator m_trapSnareObject;

	[SerializeField]
	private BonusAnimator m_bonusAnimator;

	[SerializeField]
	private RouletteAnimator m_rouletteAnimator;
		
	[SerializeField]
	private GameObject m_staminaLevelIcon;

	[SerializeField]
	private GameObject m_limitedMovesLevelIcon;

	[SerializeField]
	private GameObject m_gameGridContent;
	
	[SerializeField]
	private Transform m_targetPosition;

	[SerializeField]
	private float m_tweenDuration;
	
	#endregion

	/// <summary>
	/// Indica se a proporcao da tela e larga (acima de 0.65),
	/// para escolher a versao correta das animacoes.
	/// </summary>
	private bool m_largeScreen;

	/// <summary>
	/// Status do grid game.
	/// </summary>
	private bool m_hideGameGridContent;

	/// <summary>
	/// Posicao inicial do grid game.
	/// </summary>
	private Vector3 m_initGameGridContentPosition;

	/// <summary>
	/// Ultimo valor de coins armazenado.
	/// </summary>
	private int m_lastCoinsCount;

	/// <summary>
	/// Quantidade de jogadas corrente.
	/// </summary>
	private int m_currentAmountOfMoves;

	/// <summary>
	/// Retorna a quantidade de rodadas em que o avatar foi 
	/// armadilhado previamente antes da atualização deste valor pelo
	/// proprio avatar.
	/// </summary>
	/// <remarks>
	/// Utilizado para animar corretamente.
	/// </remarks>
	private int m_snaredRounds;
	
	public bool HideGameGridContent
	{
		get
		{
			return m_hideGameGridContent;
		}
	}
	
	/// <summary>
	/// Flag para verificar se a animacao do bonus esta rodando.
	/// </summary>
	/// <returns><c>true</c> if this instance is running bonus animation; otherwise, <c>false</c>.</returns>
	public bool ShowingBonusAnimation
	{
		get
		{
			return m_bonusAnimator.gameObject.activeInHierarchy;
		}
	}

	/// <summary>
	/// Flag para verificar se a mystery roleta esta rodando.
	/// </summary>
	/// <returns><c>true</c> if this instance is running mystery roleta; otherwise, <c>false</c>.</returns>
	public bool ShowingRouletteAnimation
	{
		get
		{
			return m_rouletteAnimator.gameObject.activeInHierarchy;
		}
	}

	private void Awake()
	{
		// Subscribed in Awake rather than Start so a level that starts before this object's first
		// frame still reaches the HUD.
		NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
		NewFlowController.Instance.OnEndLevel += HandleOnEndLevel;
	}

	private void Start()
	{
		// Captured once in Start; ShowGrid and OnHideGrid tween back to this local position, so
		// the grid must be in its shown place when the HUD first starts.
		m_initGameGridContentPosition = m_gameGridContent.transform.localPosition;

		m_timerLabelAnimator.OnTimeMovesTransitionEnd += HandleOnTimeMovesTransitionEnd;

		m_timerLabelAnimator.OnUpdateTimerValue += HandleOnUpdateTimerValue;

		PlayerDataController.Instance.OnChangeLives += HandleOnChangeLives;
		PlayerDataController.Instance.OnChangeCoins += HandleOnChangeCoins;
		PlayerDataController.Instance.OnChangeHealth += HandleOnChangeHealth;
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable()
	{
		float l_ratio = (float)Screen.width / (float)Screen.height;
		// Width over height: a 768x1024 portrait screen gives 0.75 and picks the 3x4 animations,
		// while 640x1136 gives about 0.56 and picks the default ones. Recomputed on every enable
		// so a changed resolution is picked up.
		if (l_ratio > 0.65f)
		{
			m_largeScreen = true;
		}
		else
		{
			m_largeScreen = false;
		}

		// The snare animator picks its own clip variant, so it needs the flag pushed to it here.
		m_trapSnareObject.LargeScreen = m_largeScreen;
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		// Singletons may already be gone during scene teardown, hence the null checks before
		// unsubscribing.
		if (PlayerDataController.Instance != null)
		{
			PlayerDataController.Instance.OnChangeLives -= HandleOnChangeLives;
			PlayerDataController.Instance.OnChangeCoins -= HandleOnChangeCoins;
			PlayerDataController.Instance.OnChangeHealth -= HandleOnChangeHealth;
		}
		
		if (StageManager.Instance != null)
		{
			if (StageManager.Instance.GameGrid != null)
			{
				StageManager.Instance.GameGrid.OnUpdateLimitedMoves -= HandleOnUpdateLimitedMoves;
				StageManager.Instance.GameGrid.OnUpdateEarhquakeTime -= HandleOnUpdateEarhquakeTime;
				StageManager.Instance.GameGrid.OnCombo -= HandleOnCombo;
				StageManager.Instance.GameGrid.OnSetNewGrid -= HandleOnSetNewGrid;
			}

			if ((StageManager.Instance.GameBoard as GameBoardNormal) != null)
			{
				(StageManager.Instance.GameBoard as GameBoardNormal).OnAvatarLandTile -= HandleOnAvatarLandTile;
				(StageManager.Instance.GameBoard as GameBoardNormal).OnStartSnareAvatar -= HandleOnStartSnareAvatar;
				(StageManager.Instance.GameBoard as GameBoardNormal).OnUpdateSnareAvatar -= HandleOnUpdateSnareAvatar;
			}
		}
		
		if (NewFlowController.Instance != null)
		{
			NewFlowController.Instance.OnStartLevel -= HandleOnStartLevel;
			NewFlowController.Instance.OnEndLevel -= HandleOnEndLevel;
		}
		
		// The timer animator is a serialized child and is not null-checked, so it must be assigned
		// in the inspector.
		m_timerLabelAnimator.OnTimeMovesTransitionEnd -= HandleOnTimeMovesTransitionEnd;
		m_timerLabelAnimator.OnUpdateTimerValue -= HandleOnUpdateTimerValue;
	}

	public override void Open()
	{
		gameObject.SetActive(true);

		m_hideGameGridContent = false;
		// Open only resets the flag and label; the grid position and sprite are left as they were,
		// so a grid left hidden stays moved until ShowGrid or a new level.
		m_hideShowGridLabel.text = "HIDE GRID";

		// Hides the boss HUD on every non-boss stage so it does not carry over from a previous
		// boss level.
		if (!BossController.Instance.IsBossStage())
		{
			BossController.Instance.DesableBossHud();
		}
	}

	public override void Hide()
	{
		gameObject.SetActive(false);
	}

	public override bool Close()
	{
		gameObject.SetActive(false);
		
		return true;
	}
	
	#region New Methods

	/// <summary>
	/// Ocultar grid jogavel.
	/// </summary>
	public void HideGrid()
	{
		OnHideGrid();
	}

	/// <summary>
	/// Inicializar a animacao de trap.
	/// </summary>
	/// <param name="result">Result.</param>
	public void StartTrapAnimation(MysteryTile.MysteryResult result)
	{
		if (result == MysteryTile.MysteryResult.TrapDamage)
		{
			StartTrapAnimation(TrapTile.TrapType.Damage);
		}
		else if (result == MysteryTile.MysteryResult.TrapSlow)
		{
			StartTrapAnimation(TrapTile.TrapType.Slow);
		}
		else if (result == MysteryTile.MysteryResult.TrapSnare)
		{
			StartTrapAnimation(TrapTile.TrapType.Snare);
		}
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Show grid jogavel.
	/// </summary>
	public void ShowGrid()
	{
		// Unlike OnHideGrid, this does not check CanInteract and does not call BoardCameraHelper,
		// so the camera state is left unchanged.
		m_hideGameGridContent = false;

		TweenPosition l_tween = TweenPosition.Begin(m_gameGridContent, m_tweenDuration, m_initGameGridContentPosition);

		m_hideShowGridLabel.text = "HIDE GRID";

		m_hideGridSprite.SetSprite("grid_sign_down");
	}

	/// <summary>
	/// Atualizar dados do jogador.
	/// </summary>
	private void UpdateDataElements()
	{
		HandleOnChangeHealth(PlayerDataController.Instance.CurrentCharacterHealth);
		HandleOnChangeLives(PlayerDataController.Instance.CurrentLives);
	}

	/// <summary>
	/// Atualiza o timer e os icones de acordo com o tipo de level.
	/// </summary>
	private void UpdateLevelIcon()
	{
		if (StageManager.Instance.GameGrid.GameType == GameTypeEnum.LimitedMoves ||
		    StageManager.Instance.GameGrid.GameType == GameTypeEnum.Stamina)
		{
			m_timerLabel.gameObject.SetActive(true);
			m_lowTimeEffect.gameObject.SetActive(false);
		}
		else
		{
			m_timerLabel.gameObject.SetActive(false);
			m_lowTimeEffect.gameObject.SetActive(false);
		}

		if (m_staminaLevelIcon != null && StageManager.Instance.GameGrid.GameType == GameTypeEnum.Stamina)
		{
			m_staminaLevelIcon.SetActive(true);

			if (m_limitedMovesLevelIcon != null) 
			{
				m_limitedMovesLevelIcon.SetActive(false);
			}
		}
		else if (m_limitedMovesLevelIcon != null && StageManager.Instance.GameGrid.GameType == GameTypeEnum.LimitedMoves)
		{
			m_limitedMovesLevelIcon.SetActive(true);
			
			if (m_staminaLevelIcon != null) 
			{
				m_staminaLevelIcon.SetActive(false);
			}
		}
		else
		{
			if (m_limitedMovesLevelIcon != null)
			{
				m_limitedMovesLevelIcon.SetActive(false);
			}

			if (m_staminaLevelIcon != null) 
			{
				m_staminaLevelIcon.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Start trap animation.
	/// </summary>
	/// <param name="trapType">Tipo da trap que foi pisada pelo avatar.</param>
	private void StartTrapAnimation(TrapTile.TrapType trapType)
	{
		// Verificar se o jogador esta em invencibilidade.
		if (PlayerDataController.Instance.Invincible)
		{
			return;
		}

		// Snare does nothing here; its animation is started from the board's snare events instead.
		switch (trapType)
		{
			// Se o tipo de trap foi dano
		case TrapTile.TrapType.Damage:
			
			// Bloquear as interacoes do jogador atraves de condicao
			if (StageManager.Instance != null)
			{
				// Blocks input and pause until the animation event FinishTrapDamageAnimation
				// clears the flag; if that event never fires, input stays blocked.
				StageManager.Instance.IsWaitingForUIAnim = true;
			}
			
			// Habilitar o gameobject da animacao.
			m_trapDamageObject.SetActive(true);
			
			if (m_largeScreen)
			{
				m_trapDamageObject.GetComponent<Animator>().Play("TrapSpike_3x4");
			}
			else
			{
				m_trapDamageObject.GetComponent<Animator>().Play("TrapSpike");
			}
			
			break;
			
			// Se o tipo de trap foi lentidao
		case TrapTile.TrapType.Slow:
			
			// Bloquear as interacoes do jogador atraves de condicao
			if (StageManager.Instance != null)
			{
				StageManager.Instance.IsWaitingForUIAnim = true;
			}
			
			// Habilitar o gameobject da animacao.
			m_trapSlowObject.SetActive(true);
			
			if (m_largeScreen)
			{
				m_trapSlowObject.GetComponent<Animator>().Play("Poison_Screen_3x4");
			}
			else
			{
				m_trapSlowObject.GetComponent<Animator>().Play("Poison_Screen");
			}
			break;
			
			// Se o tipo de trap foi armadilha
		case TrapTile.TrapType.Snare:

			break;
		}
	}

	/// <summary>
	/// Metodo chamado pela animacao ao final.
	/// </summary>
	private void FinishTrapDamageAnimation()
	{
		// Desbloquear as interacoes do jogador atraves de condicao
		if (StageManager.Instance != null)
		{
			StageManager.Instance.IsWaitingForUIAnim = false;
		}
	}

	/// <summary>
	/// Metodo chamado pela animacao ao final.
	/// </summary>
	private void FinishTrapSlowAnimation()
	{
		// Desbloquear as interacoes do jogador atraves de condicao
		if (StageManager.Instance != null)
		{
			StageManager.Instance.IsWaitingForUIAnim = false;
		}
	}

	/// <summary>
	/// Raises the on open power up pop up event.
	/// </summary>
	private void OnOpenPowerUpPopUp()
	{
		if (!StageManager.Instance.CanInteract)
		{
			return;
		}
		
		// Stops grid clicks while the power-up popup is open; clearing AcceptClick is left to
		// other code.
		StageManager.Instance.GameGrid.AcceptClick = false;
		UIMenuManager.Instance.OpenPowerUpPopUp();
	}

	/// <summary>
	/// Closes the power up popUp.
	/// </summary>
	private void ClosePowerUpPopUp()
	{
		UIMenuManager.Instance.ClosePowerUpPopUp();
	}

	/// <summary>
	/// Alterna entre mostrar e esconder o grid jogavel.
	/// </summary>
	private void OnHideGrid()
	{
		if (!StageManager.Instance.CanInteract)
		{
			return;
		}

		// When showing, the select-number popup is not checked; when hiding, an open select-number
		// popup blocks the action and any power-up popup is closed first.
		if (m_hideGameGridContent)
		{
			m_hideGameGridContent = false;
			
			BoardCameraHelper.HideGrid(m_hideGameGridContent);

			TweenPosition l_tween = TweenPosition.Begin(m_gameGridContent, m_tweenDuration, m_initGameGridContentPosition);
			
			m_hideShowGridLabel.text = "HIDE GRID";

			m_hideGridSprite.SetSprite("grid_sign_down");
		}
		else if (!UIMenuManager.Instance.IsOpenSelectNumberPopUp)
		{
			UIMenuManager.Instance.ClosePowerUpPopUp();
			
			m_hideGameGridContent = true;

			BoardCameraHelper.HideGrid(m_hideGameGridContent);
			
			// The target is a world position while the return tween uses the stored local
			// position, so the two are only consistent if TweenPosition is read in the matching
			// space.
			TweenPosition l_tween = TweenPosition.Begin(m_gameGridContent, m_tweenDuration, m_targetPosition.position);
			l_tween.method = UITweener.Method.EaseOut;
			
			m_hideShowGridLabel.text = "SHOW GRID";

			m_hideGridSprite.SetSprite("grid_sign_up");
		}
	}

	/// <summary>
	/// Raises the on quit event.
	/// </summary>
	private void OnQuit()
	{
		UIMenuManager.Instance.OnResultsQuit();
	}

	/// <summary>
	/// Raises the on pause event.
	/// </summary>
	private void OnPause()
	{
		// Verificar se o jogador explodiu as pedras, caso sim esperar para pausar.
		if (StageManager.Instance.IsBlowingStones || StageManager.Instance.IsWaitingForUIAnim)
		{
			return;
		}

		UIMenuManager.Instance.OnPauseOpen();
	}

	#endregion

	#region Event Handler

	/// <summary>
	/// Raises the on start level event.
	/// </summary>
	private void HandleOnStartLevel()
	{
		// Added on every level start and removed only in OnDestroy, so repeated levels on the same
		// HUD would stack handlers.
		StageManager.Instance.GameGrid.OnCombo += HandleOnCombo;
		StageManager.Instance.GameGrid.OnUpdateLimitedMoves += HandleOnUpdateLimitedMoves;
		StageManager.Instance.GameGrid.OnUpdateEarhquakeTime += HandleOnUpdateEarhquakeTime;
		StageManager.Instance.GameGrid.OnSetNewGrid += HandleOnSetNewGrid;

		if ( (StageManager.Instance.GameBoard as GameBoardNormal) != null)
		{
			(StageManager.Instance.GameBoard as GameBoardNormal).OnAvatarLandTile += HandleOnAvatarLandTile;
			(StageManager.Instance.GameBoard as GameBoardNormal).OnStartSnareAvatar += HandleOnStartSnareAvatar;
			(StageManager.Instance.GameBoard as GameBoardNormal).OnUpdateSnareAvatar += HandleOnUpdateSnareAvatar;
		}

		// Voltar o grid caso esteja invisivel.
		m_hideGameGridContent = false;
		// Only the flag and sprite are reset, not the grid position or the camera state.
		m_hideGridSprite.SetSprite("grid_sign_down");

		// Inicializar as Tells de Limited Moves.
		HandleOnUpdateLimitedMoves(StageManager.Instance.GameGrid.CurrentAmountOfMoves);

		// Colocar o nome correto do Icone referente ao tipo de Level.
		UpdateLevelIcon();

		// Inicializar dos dados.
		UpdateDataElements();

		HandleOnUpdateLimitedMoves(StageManager.Instance.GameGrid.CurrentAmountOfMoves);

		m_powerUpCounterLabel.text = StageManager.Instance.SelectedPowerUps.Count.ToString();

		// Baseline for the coin effect so coins already owned at level start do not trigger it.
		m_lastCoinsCount = PlayerDataController.Instance.Coins;
		
		// Terminar animacao do snare caso finalize um level durante.
		m_trapSnareObject.ForceFinish();
		
		// Terminar animacao do bonus caso finalize um level durante.
		m_bonusAnimator.ForceFinish();

		// Finalizar a animacao do roleta caso finalizar um level durante.
		m_rouletteAnimator.ForceFinish();
	}

	/// <summary>
	/// Raises the on end level event.
	/// </summary>
	void HandleOnEndLevel (int coinsEarned, int starsEarned, bool win, NewFlowController.LoseGameReason loseGameReason)
	{
		m_timerLabel.text = string.Empty;
	}

	/// <summary>
	/// Raises the on set new grid event.
	/// </summary>
	private void HandleOnSetNewGrid()
	{
		if (m_setNewGridObject != null)
		{
			m_setNewGridObject.SetActive(true);
		}
	}

	/// <summary>
	/// Raises the on combo event.
	/// </summary>
	/// <param name="combo">Combo.</param>
	private void HandleOnCombo(int combo)
	{
		// Evitar repetir animacao no loop.
		if (combo < 2)
		{
			return;
		}

		// Atualizar combo a partir de 2 combos. Nao exibir na contagem de combo = 1.
		if (combo == 2)
		{
			m_combo2xObject.SetActive(true);
		}
		else if (combo == 3)
		{
			m_combo3xObject.SetActive(true);
		}
		else
		{
			m_combo4xObject.SetActive(true);
		}
	}

	/// <summary>
	/// Raises the on coins update event.
	/// </summary>
	private void HandleOnChangeCoins(int p_desiredCoins)
	{
		// Ativar o fx de moedas apenas ao ganhar moedas durante o jogo.
		if (p_desiredCoins > m_lastCoinsCount && StageManager.Instance.IsPlaying)
		{
			m_fxCoin.Play();
		}
		else
		{
			m_fxCoin.UpdateCoinsRaw(p_desiredCoins);
		}

		m_lastCoinsCount = p_desiredCoins;
	}

	/// <summary>
	/// Raises the on health update event.
	/// </summary>
	private void HandleOnChangeHealth(int p_currentHealth)
	{
		// The passed health is ignored; the bar reads the percentage from PlayerDataController
		// itself.
		m_lifeBarSizer.SetAvatarHealthBar();
	}

	/// <summary>
	/// Raises the on lives update event.
	/// </summary>
	private void HandleOnChangeLives(int p_currentLives)
	{
		m_uiLives.SetLives(p_currentLives, true);
	}

	/// <summary>
	/// Raises the on update earhquake time event.
	/// </summary>
	/// <param name="text">Text.</param>
	private void HandleOnUpdateEarhquakeTime(string text)
	{
		if (StageManager.Instance.GameGrid.GameType != GameTypeEnum.Stamina)
		{
			return;
		}

		if (m_timerLabel == null)
		{
			return;
		}

		m_timerLabel.text = text;
	}

	/// <summary>
	/// Raises the on update limited moves event.
	/// </summary>
	/// <param name="p_currentAmountOfMoves">Amount of moves.</param>
	void HandleOnUpdateLimitedMoves (int p_currentAmountOfMoves)
	{
		if (StageManager.Instance.GameGrid.GameType != GameTypeEnum.LimitedMoves)
		{
			return;
		}

		m_currentAmountOfMoves = p_currentAmountOfMoves;

		if (m_timerAnimator == null)
		{
			return;
		}
		
		m_timerAnimator.Play("TimerMovesTranstion");
	}

	/// <summary>
	/// Handles the on time moves transition end.
	/// </summary>
	private void HandleOnTimeMovesTransitionEnd()
	{
		if (m_timerAnimator == null)
		{
			return;
		}
		
		// Low-move warning for 1 to 3 moves left; 0 returns to idle so the shake stops when moves
		// run out.
		if (m_currentAmountOfMoves <= 3 && m_currentAmountOfMoves > 0)
		{
			m_timerAnimator.Play("TimerMovesShaking");

			// Guarded so a repeated transition does not restart a low-time tween that is already
			// running.
			if (!m_lowTimeEffect.IsPlaying)
			{
				m_lowTimeEffect.gameObject.SetActive(true);
				m_lowTimeEffect.Play();	
			}
		}
		else
		{
			m_timerAnimator.Play("Idle");

			m_lowTimeEffect.Stop();
			m_lowTimeEffect.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Handles the on update timer value.
	/// </summary>
	private void HandleOnUpdateTimerValue()
	{
		if (m_timerLabel == null)
		{
			return;
		}

		// Called from the timer animation, so the label changes in the middle of the transition
		// and not when the moves event arrives.
		m_timerLabel.text = m_currentAmountOfMoves.ToString();
	}

	/// <summary>
	/// Handles the on avatar land tile.
	/// </summary>
	/// <param name="tile">Tile.</param>
	private void HandleOnAvatarLandTile(Tile tile)
	{
		// Caso seja uma Tile de Misterio
		if (tile.ContainsTileMember("MysteryTile"))
		{
			// Buscar o MysteryTile referente a Tile.
			MysteryTile mt = tile.GetComponentInChildren<MysteryTile>();
			
			if (mt != null)
			{
				// Bloquear as interacoes do jogador atraves de condicao.
				if (StageManager.Instance != null)
				{
					StageManager.Instance.IsWaitingForUIAnim = true;
				}

				m_rouletteAnimator.SetActive();
				
				// Unsubscribed in HandleOnMysterySolve, so each tile raises at most one roulette
				// result to this HUD.
				mt.OnMysterySolve += HandleOnMysterySolve;
			}
		}
		// Chegou em uma tile de Bonus
		else if (tile.ContainsTileMember("BonusTile"))
		{
			BonusTile bt = tile.GetComponentInChildren<BonusTile>();
			// Tiles already active give no bonus animation and do not block input.
			if (bt != null && !bt.alreadyActive)
			{
				// Bloquear as interacoes do jogador atraves de condicao
				if (StageManager.Instance != null)
				{
					StageManager.Instance.IsWaitingForUIAnim = true;
				}

				m_bonusAnimator.SetBonusType(bt.GetBonusType());
			}
		}
		else if (tile.ContainsTileMember("TrapTile"))
		{
			TrapTile tt = tile.GetComponentInChildren<TrapTile>();
			if (tt != null)
			{
				StartTrapAnimation(tt.trapType);
			}
		}
	}

	/// <summary>
	/// Raises the on mystery solve event.
	/// </summary>
	/// <param name="mt">Mystery Tile.</param>
	/// <param name="result">Result.</param>
	private void HandleOnMysterySolve(MysteryTile mt, MysteryTile.MysteryResult result)
	{
		if (mt == null)
		{
			return;
		}

		mt.OnMysterySolve -= HandleOnMysterySolve;

		m_rouletteAnimator.SetBonusType(result);
	}

	/// <summary>
	/// Handles the on update snare avatar.
	/// </summary>
	/// <param name="snaredRounds">Snared rounds.</param>
	private void HandleOnUpdateSnareAvatar(int snaredRounds)
	{
		m_trapSnareObject.UpdateSnaredRounds(snaredRounds);
	}

	/// <summary>
	/// Handles the on start snare avatar.
	/// </summary>
	/// <param name="snaredRounds">Snared rounds.</param>
	private void HandleOnStartSnareAvatar(int snaredRounds)
	{
		// Caso esteja aguardando uma animacao de UI, esperar para iniciar.
		if (StageManager.Instance.IsWaitingForUIAnim)
		{
			// Only the latest value is kept; the coroutine later reads the rounds from the avatar,
			// not from this field.
			m_snaredRounds = snaredRounds;

			// Started by name so the else branch can stop it with StopCoroutine by name.
			StartCoroutine("StartingTrapSnareAnimation");
		}
		else
		{
			StopCoroutine("StartingTrapSnareAnimation");

			m_trapSnareObject.StartAnim(snaredRounds);
		}
	}

	/// <summary>
	/// Starts the trap snare animation.
	/// </summary>
	/// <returns>The trap snare animation.</returns>
	IEnumerator StartingTrapSnareAnimation()
	{
		while (StageManager.Instance.IsWaitingForUIAnim)
		{
			// Polls every 0.1 s until the blocking animation clears the flag.
			yield return new WaitForSeconds(0.1f);
		}

		GameBoardNormal l_gameBoard = (StageManager.Instance.GameBoard as GameBoardNormal);
		
		if (!l_gameBoard)
		{
			yield break;
		}
		
		// Checked after the wait because the avatar may no longer be snared by the time the UI is
		// free.
		if (l_gameBoard.avatarInGame.AvatarInjured == AvatarBoard.InjuredState.Snared)
		{
			m_trapSnareObject.StartAnim(l_gameBoard.avatarInGame.SnaredRounds);
		}
	}
	
	#endregion
}
