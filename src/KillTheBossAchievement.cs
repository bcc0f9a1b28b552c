/*
 * Completes when the player wins level 12 of the world set in the inspector; the handler's world
 * parameter hides the field, hence this.world.
 */
using UnityEngine;

public class KillTheBossAchievement : Achievement {

	[SerializeField]
	private int world;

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

		if(this.world != world)
			return;

		if(level != 12)
			return;

		Completed();
	}
}
