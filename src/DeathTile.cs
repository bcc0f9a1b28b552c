/*
 * Landing runs the normal game board's death action unless the player is invincible.
 */
using UnityEngine;

public class DeathTile : TileMember {

	public override void LandAction ()
	{
		if (StageManager.Instance != null && StageManager.Instance.GameBoard != null && !PlayerDataController.Instance.Invincible)
		{
			(StageManager.Instance.GameBoard as GameBoardNormal).DeathTileAction();
		}
	}

}
