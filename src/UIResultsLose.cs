/*
 * Lose results screen. Open plays a sound, fills in the score and life icons, turns on a blocker
 * and tweens the panel in. Close tweens it back to its start position, and the tween-end callback
 * does the base close. Hide skips the tween and resets the position at once. Retry and Quit pass
 * control to the menu manager.
 */
using UnityEngine;

public class UIResultsLose : UIScreen
{
	#region Fields
	
	[SerializeField]
	private float						m_tweenDuration;
	
	[SerializeField]
	private Transform					m_targetTransform;
	
	[SerializeField]
	private GameObject					m_screenBlocker;

	[SerializeField]
	private UILabel						m_scoreCounter;
	
	[SerializeField]
	private UILabel						m_livesDescription;	
	
	
	[SerializeField]
	private UIElement[]					m_myLives;
	
	[SerializeField]
	private GameObject					m_retryButton;
	
	[SerializeField]
	private GameObject					m_quitButton;
	
	[SerializeField]
	private ParticleSystem				m_fx;
	
	[SerializeField]
	private Vector3						m_fxPosition;

	
	
	private ParticleSystem				m_fxInGame;
	
	/// <summary>
	/// Local position saved in Awake; both Close and Hide return the panel here.
	/// </summary>
	private Vector3						m_initPosition;
	
	#endregion
	
	#region Properties
	public UILabel ScoreCounter
	{
		get{ return this.m_scoreCounter; }
		set{ this.m_scoreCounter = value; }
	}
	
	public UILabel LivesDescription
	{
		get{ return this.m_livesDescription; }
		set{ this.m_livesDescription = value; }
	}
	
	public UIElement[] MyLives
	{
		get{ return this.m_myLives; }
		set{ this.m_myLives = value; }
	}
	
	public bool Active
	{
		get{return base.gameObject.active;}
	}
	#endregion
	
	
	private void Awake(){
		//default position
		this.m_initPosition = this.transform.localPosition;
	}
	
	public void SetValues(){
		
		m_scoreCounter.text = PontuationManager.Instance.Score.ToString();
		
		SetLoseLives();
	}
	
	
	/// <summary>
	/// Icons below the current life count show full. The icon at index currentLives shows zero with
	/// animation and a particle effect, and later icons show zero without animation. With 2 lives
	/// and 3 icons, icons 0 and 1 are full and icon 2 animates empty.
	/// </summary>
	private void SetLoseLives(){
		m_livesDescription.text = string.Format("YOU LOSE {0} LIFE", 1);
		
		int currentLives = PlayerDataController.Instance.CurrentLives;
		for(int i=0; i<currentLives && i<m_myLives.Length; i++){
			m_myLives[i].SetAllValues(1,false,false);
		}
		
		//lose life now
		for(int i=currentLives; i < m_myLives.Length; i++){
			bool shouldAnimate = (i==currentLives);
			
			m_myLives[i].SetAllValues(0,shouldAnimate,false);
			
			
			if(shouldAnimate && m_fx != null){
				// Only the latest effect instance is kept, and it is destroyed through Invoke
				// after its duration.
				m_fxInGame = Instantiate(m_fx) as ParticleSystem;
				m_fxInGame.transform.parent = m_myLives[i].transform;
				m_fxInGame.transform.localScale = Vector3.one;
				m_fxInGame.transform.localPosition = m_fxPosition;
				Invoke("DestroyFX", m_fxInGame.duration);	
			}
		}
	}
	
	private void DestroyFX(){
		if(m_fxInGame == null){
			return;
		}
		
		Destroy(m_fxInGame.gameObject);	
		
	}

	
	#region UI Screen
	public override void Open ()
	{
		base.Open ();
		
		SoundFXManager.Play("Loose");
		
		SetValues();
		
		m_screenBlocker.SetActiveRecursively(true);
		// The tween target is 93 units below the target transform's local position.
		StartTweenPosition(m_targetTransform.localPosition + new Vector3(0f, -93f, 0f),
		                   m_tweenDuration,
		                   UITweener.Method.EaseIn,
		                   false);
		
	}
	
	
	public override bool Close ()
	{
		m_screenBlocker.SetActiveRecursively(false);
		StartTweenPosition(m_initPosition,
		                   m_tweenDuration,
		                   UITweener.Method.EaseOut,
		                   true);
		// Returns true at once, although the panel only finishes closing when the tween ends.
		return true;
	}
	
	public override void Hide ()
	{
		
		if(!gameObject.active){
			return;
		}
		
		m_screenBlocker.SetActiveRecursively(false);
		base.gameObject.SetActiveRecursively(false);
		this.transform.localPosition = m_initPosition;
		
	}
	
	
	/// <summary>
	/// Runs when the closing tween ends; it clears the menu's animation flag and then does the base
	/// close.
	/// </summary>
	protected override void TweenPositionCloseAtEnd ()
	{
		UIMenuManager.Instance.IsUiAnimation = false;
		base.Close ();
	}
	#endregion
	
	private void Retry(){
		UIMenuManager.Instance.OnRetry(UIMenuManager.ScreenName.ResultsLose);
	}
	
	private void Quit(){
		UIMenuManager.Instance.OnResultsQuit();
	}
}
