/*
 * Feeds SameRowAchievement's row check each time a mystery resolves to one of the three trap
 * results. It uses the normal board captured at each level start, while the base class resets the
 * streak on the same event.
 */
using UnityEngine;

public class GetTrapRowAchievement : SameRowAchievement {

	void Start() {
		NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
	}
	
	void OnDestroy() {
		NewFlowController.Instance.OnStartLevel -= HandleOnStartLevel;
	}
	
	private void HandleOnStartLevel() {
		gameBoard = StageManager.Instance.GameBoard as GameBoardNormal;
		if(gameBoard) {
			gameBoard.OnSolveMystery += HandleOnSolveMystery;
		}
	}
	
	private void HandleOnSolveMystery(MysteryTile.MysteryResult result) {
		// Any other result returns before Check, so the current streak stays as it is.
		if(result != MysteryTile.MysteryResult.TrapDamage && result != MysteryTile.MysteryResult.TrapSlow && result != MysteryTile.MysteryResult.TrapSnare)
			return;
		
		Check();
	}
}
