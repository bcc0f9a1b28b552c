/*
 * Win results screen. SetValues reads the current world and stage and fills in the score, grade
 * medals, mission rows and which avatar is shown. Open plays a sound, fills the values, turns on a
 * blocker and tweens the panel in. Close tweens it out, and the tween end does the base close.
 * Continue and Quit handle stages that are multiples of 12, and world 6 stage 12, differently.
 */
using UnityEngine;

public class UIResultsWin : UIScreen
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
	private UIMission[]					m_missions;
	
	[SerializeField]
	private UIElement[]					m_grades;
	
	[SerializeField]
	private GameObject					m_retryButton;
	
	[SerializeField]
	private GameObject					m_neutralAvatar;
	
	[SerializeField]
	private GameObject					m_happyAvatar;
	
	
	private int							m_currentStage;
	
	private int							m_currentWorld;
	
	private Vector3						m_initPosition;
	
	#endregion
	
	#region Properties
	public UILabel ScoreCounter
	{
		get{ return this.m_scoreCounter; }
		set{ this.m_scoreCounter = value; }
	}
	
	public UIMission[] Missions
	{
		get{ return this.m_missions; }
		set{ this.m_missions = value; }
	}
	
	public UIElement[] Grades
	{
		get{ return this.m_grades; }
		set{ this.m_grades = value; }
	}
	
	#endregion
	
	public void SetValues(){
		m_currentStage = StageManager.Instance.CurrentStage;
		m_currentWorld = StageManager.Instance.CurrentWorld;
		
		m_scoreCounter.text = PontuationManager.Instance.Score.ToString();
			
		SetGrade();
		
		string mission1Description = WorldContainer.Instance.FillMissionLabel(m_currentWorld,m_currentStage,0);
		string mission2Description = WorldContainer.Instance.FillMissionLabel(m_currentWorld,m_currentStage,1);
		
		bool mission1 = MissionController.Instance.GetMissionStatus(0);
		bool mission2 = MissionController.Instance.GetMissionStatus(1);
		
		// The happy avatar shows on any stage that is a multiple of 12, or when both missions are
		// done. Stage 24 always gets it; stage 5 gets it only with both missions done.
		if(m_currentStage%12 == 0 || (mission1 && mission2)){
			m_neutralAvatar.SetActive(false);
			m_happyAvatar.SetActive(true);
		}
		else{
			m_neutralAvatar.SetActive(true);
			m_happyAvatar.SetActive(false);
		}
		
		//check custom mission
		if(MissionController.Instance.GetCurrentMission(m_currentWorld,m_currentStage,0) == CurrentMission.Nope){
			m_missions[0].Hide();	
		}
		else{
			m_missions[0].SetMissionValues(mission1Description,string.Empty,mission1);	
		}
		
		if(MissionController.Instance.GetCurrentMission(m_currentWorld,m_currentStage,1) == CurrentMission.Nope){
			m_missions[1].Hide();	
		}
		else{
			m_missions[1].SetMissionValues(mission2Description,string.Empty,mission2);
		}
	}
	
	private void Awake(){
		//default position
		this.m_initPosition = this.transform.localPosition;
	}
	
	/// <summary>
	/// Bronze, Silver and Gold show the first one, two or three medal icons with sprites 0 to 2 and
	/// turn off the rest. Any other grade leaves the medals unchanged.
	/// </summary>
	private void SetGrade(){
		GradeType type = PontuationManager.Instance.Grade;
		
		switch(type){
			case GradeType.Bronze:
				m_grades[0].ChangeToSprite(0);
				m_grades[1].gameObject.SetActiveRecursively(false);
				m_grades[2].gameObject.SetActiveRecursively(false);
				break;
			case GradeType.Silver:
				m_grades[0].ChangeToSprite(0);
				m_grades[1].ChangeToSprite(1);
				m_grades[2].gameObject.SetActiveRecursively(false);
				break;
			case GradeType.Gold:
				m_grades[0].ChangeToSprite(0);
				m_grades[1].ChangeToSprite(1);
				m_grades[2].ChangeToSprite(2);
				break;
		}
	}
	
	#region UI Screen
	public override void Open ()
	{
		base.Open ();
		SoundFXManager.Play("Win");
		
		SetValues();
		
		m_screenBlocker.SetActiveRecursively(true);
		
		Vector3 dest = m_targetTransform.localPosition;
		// The destination is 60 units below the target transform.
		dest.y -= 60f;
		StartTweenPosition(dest,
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
	
	
	protected override void TweenPositionCloseAtEnd ()
	{
		UIMenuManager.Instance.IsUiAnimation = false;
		base.Close ();
	}
	#endregion
	
	/// <summary>
	/// On stages that are multiples of 12, Continue goes to Quit instead of continuing.
	/// </summary>
	private void Continue(){
		
		if(StageManager.Instance.CurrentStage % 12 == 0){
			Quit();
		}
		else{
			UIMenuManager.Instance.OnContinue(UIMenuManager.ScreenName.ResultsWin);
		}
	}
	
	private void Retry(){
		UIMenuManager.Instance.OnRetry(UIMenuManager.ScreenName.ResultsWin);
	}
	
	/// <summary>
	/// World 6 stage 12 opens the completed-game screen; every other case uses the normal results
	/// quit.
	/// </summary>
	private void Quit(){
		if(StageManager.Instance.CurrentWorld == 6 &&
			StageManager.Instance.CurrentStage == 12){
			UIMenuManager.Instance.OnWinCompletedGame();	
		}
		else{
			UIMenuManager.Instance.OnResultsQuit();
		}
	}
}
