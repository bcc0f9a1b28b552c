/*
 * Coordinates the boss stages: it activates one node from bossStageNodes by index, remembers it in
 * lastActivatedBoss, and routes restart, victory, loss, key use and quit to that node. It builds
 * and drains the boss life icons in the HUD. It also listens to the flow controller's level events
 * and to the grid's stone explosions, where a blown boss key stone makes the current stage try to
 * open a door.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossController : MonoBehaviour {

	public GameObject bossHud;
	
	public List<UISprite> m_livesBg;	
	public List<UISprite> m_lives;
	
	public List<UISprite> m_faces;

	public List<GameObject> bossStageNodes;

	public GameBoardArena gameBoardArena;
	
	public GameGrid grid;

	public BoardCamera boardCamera;
	public UIHud uiHud; 

	private int lastActivatedBoss = 0;
	
	private int m_liveCounter;
	private float m_liveDecreseAmount;

    private static BossController instance;
	
    /// <summary>
    /// Found with FindObjectOfType on first use and cached after that; it is null if no
    /// BossController exists at that moment.
    /// </summary>
    public static BossController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(BossController)) as BossController;
            }
            return instance;
        }
    }

	void Start()
	{
		if(NewFlowController.Instance != null)
		{
			NewFlowController.Instance.OnStartLevel += OnStartLevel;
			
			NewFlowController.Instance.OnRestartLevel += OnRestartLevel;
			NewFlowController.Instance.OnRetryLevel += OnRestartLevel;
		}
	}
	
	void OnDestroy()
	{
		if(  NewFlowController.Instance != null )
		{
			NewFlowController.Instance.OnStartLevel -= OnStartLevel;
			
			NewFlowController.Instance.OnRestartLevel -= OnRestartLevel;	
			NewFlowController.Instance.OnRetryLevel -= OnRestartLevel;
		}	
		
		if(StageManager.Instance != null && StageManager.Instance.GameGrid != null)
		{
			StageManager.Instance.GameGrid.OnExplodeStones -= OnExplodeStones;
		}
	}
	
	/// <summary>
	/// Deactivates the stage first, then waits two seconds before the coroutine ends.
	/// </summary>
	public IEnumerator DisableCurrentStage()
	{
		bossStageNodes[lastActivatedBoss].SetActive ( false );
		
		yield return new WaitForSeconds(2);
	}
	
	/// <summary>
	/// Drains the current icon by m_liveDecreseAmount; when the icon reaches zero it is hidden and
	/// the counter moves to the one before. With 8 lives, each icon takes two calls.
	/// </summary>
	public void SetHudLives()
	{
		m_lives[m_liveCounter].fillAmount -= m_liveDecreseAmount;
		
		if(m_lives[m_liveCounter].fillAmount <= 0)
		{
			m_lives[m_liveCounter].enabled = false;
			m_liveCounter--;
		}
	}
	
	public void DesableBossHud()
	{
		bossHud.SetActive(false);
	}

	public void ActivateBoss ( int number , GameBoardArena gameBoardArena , GameGrid grid)
	{
		// Stored before SetActive because BossAvatarMove.OnEnable on the node reads grid and
		// gameBoardArena from this controller.
		this.gameBoardArena = gameBoardArena;
		this.grid = grid;
		
		bossStageNodes[number].SetActive( true );
		HudConstruct(number);
		
		lastActivatedBoss = number;
	}
	
	public void RestartBoss ()
	{
		/**
		 * Put back the avatar into the begining
		 **/
		bossStageNodes[lastActivatedBoss].GetComponent<BossAvatarMove>().SetAvatar();
		
		// The avatar has already gone back to startTile by the time the node is switched off.
		bossStageNodes[lastActivatedBoss].SetActive( false );
	}
	
	public void FinishStageWithVictory ()
	{
		gameBoardArena.FinishStageWithVictory();
		
		bossStageNodes[lastActivatedBoss].SetActive( false );
	}
	
	public void FinishStageWithLoss (NewFlowController.LoseGameReason loseGameReason)
	{
		gameBoardArena.FinishStageWithLoss(loseGameReason);
		
		bossStageNodes[lastActivatedBoss].SetActive( false );
	}
	
	public void UseKey() 
	{
		// SendMessage reaches UseKey on every component of the stage node, private ones included;
		// DontRequireReceiver keeps it silent when no component has that method.
		bossStageNodes[lastActivatedBoss].SendMessage("UseKey", SendMessageOptions.DontRequireReceiver);
	}
	
	public BossBoard GetCurrentBossboard()
	{
		return bossStageNodes[lastActivatedBoss].GetComponentInChildren<BossBoard>();
	}
	
	public bool IsBossStage()
	{
		return bossStageNodes[lastActivatedBoss].active;
	}

    public void ForceQuit()
    {
        bossStageNodes[lastActivatedBoss].SetActive(false);
    }

	public void StartBossDeathAnimation(Transform bossTransform)
	{
		uiHud.HideGrid();
		boardCamera.SetBossTransform(bossTransform);
	}
	
	private void OnStartLevel()
	{
		if(StageManager.Instance != null && StageManager.Instance.GameGrid != null)
		{
			// Removing before adding keeps a single subscription across repeated level starts.
			StageManager.Instance.GameGrid.OnExplodeStones -= OnExplodeStones;
			StageManager.Instance.GameGrid.OnExplodeStones += OnExplodeStones;	
		}
		
		boardCamera.SetBossTransform(null);
	}
	
	private void OnRestartLevel()
	{
		RestartBoss();
		
		
		if(StageManager.Instance != null && StageManager.Instance.GameGrid != null)
		{
			// Added again on every restart after removing any earlier copy; OnDestroy removes the last one.
			StageManager.Instance.GameGrid.OnExplodeStones -= OnExplodeStones;
			StageManager.Instance.GameGrid.OnExplodeStones += OnExplodeStones;	
		}
		
		boardCamera.SetBossTransform(null);
	}
	
	
	protected void OnExplodeStones (GameGrid.ExplodeStonesEventArgs eventArgs)
	{
		foreach (GameGrid.BlowedType blowType in eventArgs.BlowedTypes)
		{
			// Each blown key stone with the BossKey specialization calls UseKey once, so two of
			// them in one explosion make two attempts to open a door.
			if (blowType.Type == typeof(KeyStone) && blowType.SpecializationType == "BossKey")
			{
				UseKey ();
			}  
		}
	}
	
	private void HudConstruct(int p_boss)
	{
		bossHud.SetActive(true);
		
		foreach(UISprite obj in m_faces)
		{
			obj.enabled = false;
		}
		m_faces [p_boss].enabled = true;
		
		for(int i = 0; i < m_lives.Count ; i++)
		{
			m_lives[i].enabled = false;
			m_livesBg[i].enabled = false;
		}
		
		int lifeCount = bossStageNodes[p_boss].GetComponent<BossHealth>().switchToDestroyCount;
		
		
		// Hits per icon: up to 5 lives take one hit each, 6 to 10 take two, and above 10 take
		// four; for example, 12 lives gives 3 icons of four hits each.
		if (lifeCount <= 5)
		{
			m_liveDecreseAmount = 1f;
		}
		else if ( lifeCount > 5 && lifeCount <= 10)
		{
			m_liveDecreseAmount = 0.5f;
		}
		else
		{
			m_liveDecreseAmount = 0.25f;
		}
		float aux = lifeCount;
		aux *= m_liveDecreseAmount;
		// Rounded up: 7 lives at 0.5 gives 4 icons, so 7 hits never run past them.
		lifeCount = Mathf.CeilToInt(aux);
		
		// Index of the last shown icon, which SetHudLives drains first.
		m_liveCounter = lifeCount -1 ;
		
		for(int i = 0; i < lifeCount ; i++)
		{
			m_lives[i].enabled = true;
			m_lives[i].fillAmount = 1f;
			m_livesBg[i].enabled = true;
		}
		
	}
	
}
