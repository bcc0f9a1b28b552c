/*
 * On each coin change, sets Count to the coins collected in the current stage; Progress ignores
 * lower values, so it only rises.
 */
using UnityEngine;

public class GetGoldSingleGameAchievement : Achievement {

	void Start() {
		PlayerDataController.Instance.OnChangeCoins += HandleOnChangeCoins;
	}

	void OnDestroy() {
		PlayerDataController.Instance.OnChangeCoins -= HandleOnChangeCoins;
	}

	private void HandleOnChangeCoins(int newCoins) {
		Count = PlayerDataController.Instance.CurrentCoinsInStage;
	}
}
