/*
 * Completes when a level is won and PontuationManager reports a Gold grade at the moment the
 * end-of-level event is handled.
 */
using UnityEngine;

public class GetGoldRankingAchievement : Achievement {
	void Start() {
		NewFlowController.Instance.OnEndLevel += HandleOnEndLevel;
	}

	void OnDestroy() {
		NewFlowController.Instance.OnEndLevel -= HandleOnEndLevel;
	}

	private void HandleOnEndLevel (int world, int level, bool win, NewFlowController.LoseGameReason loseGameReason) {
		if(!win)
			return;

		var currentGrade = PontuationManager.Instance.Grade;
		if(currentGrade == GradeType.Gold)
			Completed();
	}
}
