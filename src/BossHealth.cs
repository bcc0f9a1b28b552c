/*
 * Counts switch activations against the boss. Each hit plays the damage or death animation,
 * refreshes the HUD lives and raises OnHealthDecrease. When the death animation ends, the stage
 * finishes with a victory. The count resets to switchToDestroyCount on every enable.
 */
using UnityEngine;
using System;

public class BossHealth : MonoBehaviour 
{
	public int switchToDestroyCount = 4;
	private int countDown = 999;

	public event Action OnHealthDecrease;

	private void Awake()
	{
		GetComponent<BossAnimation>().OnDeathAnimationEnd += OnDeathAnimationEnd;
	}

	private void OnDestroy()
	{
		GetComponent<BossAnimation>().OnDeathAnimationEnd -= OnDeathAnimationEnd;
	}

	private void OnEnable()
	{
		countDown = switchToDestroyCount;
	}

	private void SwitchActivated( GameObject switchGameObject )
	{
		Debug.Log("Message SwitchActivated...");

		countDown--;

		// With a count of 4, the first three calls play damage and the fourth plays death; further
		// calls push countDown negative and skip the HUD update.
		if ( countDown <= 0 )
		{
			Debug.Log("Boss Defeated!!! -- Boss Destroyed!!!");
			
			// Boss death
			GetComponent<BossAnimation>().Death();
		}
		else
		{
			// Damage
			GetComponent<BossAnimation>().Damage();
		}

		// Clamp not to update all boss stage lives above 0
		if ( countDown >= 0 )
		{
			BossController.Instance.SetHudLives();
		}

		if ( OnHealthDecrease != null )
		{
			OnHealthDecrease();
		}
	}

	private void OnDeathAnimationEnd()
	{
		BossController.Instance.FinishStageWithVictory();
	}
}
