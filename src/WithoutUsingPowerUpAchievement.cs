/*
 * Completes when a level is won with no power-up used since that level started. A flag is cleared
 * at level start, set by StageManager's power-up event and checked at level end.
 */
using UnityEngine;

public class WithoutUsingPowerUpAchievement : Achievement {
	private bool powerUpUsed;
	
	void Start () {
		NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
		NewFlowController.Instance.OnEndLevel += HandleOnEndLevel;
		StageManager.Instance.OnUsedPowerUp += HandleOnUsedPowerUp;
	}

	void OnDestroy() {
		// Each singleton is tested first, so unsubscribing is skipped when it no longer exists.
		if(NewFlowController.Instance) {
			NewFlowController.Instance.OnStartLevel -= HandleOnStartLevel;
			NewFlowController.Instance.OnEndLevel -= HandleOnEndLevel;
		}
		if(StageManager.Instance)
			StageManager.Instance.OnUsedPowerUp -= HandleOnUsedPowerUp;
	}

	private void HandleOnStartLevel () {
		powerUpUsed = false;
	}
	
	private void HandleOnUsedPowerUp (PowerUpType powerUpType) {
		powerUpUsed = true;
	}

	private void HandleOnEndLevel (int world, int level, bool win, NewFlowController.LoseGameReason loseGameReason) {
		if(!win)
			return;

		if(powerUpUsed)
			return;

		Completed();
	}

}
