/*
 * Handles the FlameReachNewTile message: a flame arriving on the avatar's tile is destroyed and
 * costs the player one hit.
 */
using UnityEngine;

public class BossPlayerHealthBossFlameMoveDamage : MonoBehaviour 
{
	private void FlameReachNewTile( GameObject go )
	{
		if ( GetComponent<BossAvatarMove>().avatarBoard.MyBoardPosition == go.GetComponent<BossFlame>().currentTile )
		{
			Debug.Log("PLAYER HIT!!!");

			Debug.LogWarning("NEED DEAL DAMAGE TO PLAYER!!! -- CHECK IF IS END GAME BY PLAYER DEATH");

			// Destroy flame object
			Destroy( go );

			GetComponent<BossPlayerHealth>().DecreaseHealth();
		}
	}
}
