/*
 * Adds one to Count each time the avatar lands on a tile holding a TrapTile member, hooking each
 * new normal board at level start.
 */
using UnityEngine;

public class TriggerTrapsAchievement : Achievement {

	void Start() {
		NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
	}

	void OnDestroy() {
		NewFlowController.Instance.OnStartLevel -= HandleOnStartLevel;
	}

	private void HandleOnStartLevel () {
		var gameBoard = StageManager.Instance.GameBoard as GameBoardNormal;
		if(gameBoard)
			gameBoard.OnAvatarLandTile += HandleOnAvatarLandTile;
	}

	private void HandleOnAvatarLandTile(Tile tile) {
		if(tile.ContainsTileMember("TrapTile"))
			Count++;
	}
}
