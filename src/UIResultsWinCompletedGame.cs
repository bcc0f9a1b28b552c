/*
 * Final completion screen. Open plays the win sound and turns on the blocker but starts no tween.
 * Quit moves on only when animator layer 0 is in the Success_2 state.
 */
using UnityEngine;

public class UIResultsWinCompletedGame : UIScreen
{
	#region Fields
	
	[SerializeField]
	private Transform					m_targetTransform;
	
	[SerializeField]
	private GameObject					m_screenBlocker;
	
	[SerializeField]
	private Animator					m_anim;
	
	private int							m_currentStage;
	
	private int							m_currentWorld;
	
	private Vector3						m_initPosition;
	
	#endregion
	
	#region Functions

	private void Awake(){
		//default position
		this.m_initPosition = this.transform.localPosition;
	}

	#region UI Screen
	public override void Open ()
	{
		base.Open ();
		SoundFXManager.Play("Win");
		
		m_screenBlocker.SetActiveRecursively(true);
		
		Vector3 dest = m_targetTransform.localPosition;
		dest.y -= 60f;
	}
	#endregion
	
	private void Quit(){
		
		// Presses while the animation is in any other state do nothing.
		if(m_anim.GetCurrentAnimatorStateInfo(0).IsName("Success_2")){
			UIMenuManager.Instance.OnWinCompletedGame();
		}
		

	}
	
	#endregion

	
}
