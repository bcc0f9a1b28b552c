/*
 * Counts landings on tiles that hold a TreasureTile member. At each level start it hooks the
 * landing event of the new normal board, and each qualifying landing adds one to Count.
 */
using UnityEngine;

public class CollectTreasuresAchievement : Achievement {

	public enum Direction {
		Forward,
		Backward,
		All,
	}

	[SerializeField]
	private Direction direction;

	private GameBoardNormal gameBoard;

	void Start() {
		NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
	}

	void OnDestroy() {
		NewFlowController.Instance.OnStartLevel -= HandleOnStartLevel;
	}

	private void HandleOnStartLevel() {
		gameBoard = StageManager.Instance.GameBoard as GameBoardNormal;
		if(gameBoard) {
			gameBoard.OnAvatarLandTile += HandleOnAvatarLandTile;
		}
	}

	private void HandleOnAvatarLandTile(Tile tile) {
		if(!tile.ContainsTileMember("TreasureTile"))
			return;

		// All counts every landing; Forward and Backward compare against the board's isForward
		// flag at the moment of landing.
		if(direction == Direction.All || (direction == Direction.Forward && gameBoard.isForward) || (direction == Direction.Backward && !gameBoard.isForward)) {
			Count++;
		}
	}
}
