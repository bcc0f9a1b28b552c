/*
 * Completes once the player wins a level whose running index reaches target.
 */
using UnityEngine;

public class CompleteLevelAchievement : Achievement {
	void Start() {
		NewFlowController.Instance.OnEndLevel += HandleOnEndLevel;
	}

	void OnDestroy() {
		if(NewFlowController.Instance)
			NewFlowController.Instance.OnEndLevel -= HandleOnEndLevel;
	}

	private void HandleOnEndLevel (int world, int level, bool win, NewFlowController.LoseGameReason loseGameReason) {
		if(!win)
			return;

		// Assumes 12 levels per world: world 2, level 3 gives (2-1)*12+3 = 15, so a target of 15
		// completes there.
		var worldMultiplicator = (world-1)*12;
		var levelTotal = worldMultiplicator+level;
		if(levelTotal >= this.target)
			Completed();
	}
}
