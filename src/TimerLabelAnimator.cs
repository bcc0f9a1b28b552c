/*
 * Forwards two private no-argument calls to the OnUpdateTimerValue and OnTimeMovesTransitionEnd
 * events; a call does nothing when its event has no subscriber.
 */
using System;
using UnityEngine;

public class TimerLabelAnimator : MonoBehaviour
{
	public event Action OnUpdateTimerValue;

	public event Action OnTimeMovesTransitionEnd;

	private void UpdateTimerValue()
	{
		if (this.OnUpdateTimerValue != null)
		{
			this.OnUpdateTimerValue();
		}
	}

	private void EndTimerMovesTransition()
	{
		if (this.OnTimeMovesTransitionEnd != null)
		{
			this.OnTimeMovesTransitionEnd();
		}
	}
}
