/*
 * Counts the distinct non-None mystery results the player has triggered, keeping their enum values
 * in Data.others so the set survives saves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TriggerAllMysteryAchievement : Achievement {

	private List<int> resolved = new List<int>();

	/// <summary>
	/// On save, appends the resolved values to the base name and count. On load, it checks the
	/// name, restores the count through the base, then adds each stored value back.
	/// </summary>
	public override Data CurrentData {
		get {
			var data = base.CurrentData;
			resolved.ForEach(resolvedObj => data.others.Add(resolvedObj));
			return data;
		}
		set {
			if(value.name != name)
				return;
			base.CurrentData = value;
			value.others.ForEach(resolvedObj => resolved.Add((int)resolvedObj));
		}
	}

	void Start() {
		NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
	}

	void OnDestroy() {
		NewFlowController.Instance.OnStartLevel -= HandleOnStartLevel;
	}

	private void HandleOnStartLevel() {
		var gameBoard = StageManager.Instance.GameBoard as GameBoardNormal;
		if(gameBoard) {
			gameBoard.OnSolveMystery += HandleOnSolveMystery;
		}
	}

	private void HandleOnSolveMystery(MysteryTile.MysteryResult result) {
		if(result == MysteryTile.MysteryResult.None)
			return;

		// Repeats are ignored, so Count always equals the number of distinct results seen.
		if(resolved.Contains((int)result))
			return;

		resolved.Add((int)result);

		Count = resolved.Count;
	}
}
