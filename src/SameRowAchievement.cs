/*
 * Counts consecutive qualifying events that find the avatar on one board row or column, and
 * completes when the streak reaches target. Subclasses set gameBoard and call Check, and the
 * streak resets at each level start.
 */
using UnityEngine;

public class SameRowAchievement : Achievement {

	protected GameBoardNormal gameBoard;

	private int current, indexI, indexJ;

	void Awake() {
		NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
	}

	void OnDestroy() {
		NewFlowController.Instance.OnStartLevel -= HandleOnStartLevel;
	}

	private void HandleOnStartLevel() {
		current = indexI = indexJ = 0;
	}

	/// <summary>
	/// The first call stores the position. The second keeps whichever index still matches and sets
	/// the other to int.MinValue, and later calls must match the kept index. Example: (2,5), then
	/// (2,7) keeps 2, and (2,1) makes three, but (4,1) resets to zero without starting a new
	/// streak.
	/// </summary>
	protected void Check() {
		if(current == 0) {
			indexI = gameBoard.avatarInGame.MyBoardPosition.IndexI;
			indexJ = gameBoard.avatarInGame.MyBoardPosition.IndexJ;
			current++;
		} else if(current == 1) {
			if(indexI != gameBoard.avatarInGame.MyBoardPosition.IndexI && indexJ != gameBoard.avatarInGame.MyBoardPosition.IndexJ) {
				current = 0;
				return;
			} else {
				if(indexI != gameBoard.avatarInGame.MyBoardPosition.IndexI)
					indexI = int.MinValue;
				else if(indexJ != gameBoard.avatarInGame.MyBoardPosition.IndexJ)
					indexJ = int.MinValue;
				current++;
			}
		} else {
			if((indexI != int.MinValue && indexI == gameBoard.avatarInGame.MyBoardPosition.IndexI) || (indexJ != int.MinValue && indexJ == gameBoard.avatarInGame.MyBoardPosition.IndexJ)) {
				current++;
			} else {
				current = 0;
				return;
			}
		}

		if(current >= target)
			Completed();
	}
}
