/*
 * Listens to the avatar board's passing and landing events. Whenever the avatar's tile holds a
 * flame, it clears all flames after half a second and applies one hit through BossPlayerHealth.
 */
using UnityEngine;

public class BossPlayerHealthFlameDamage : MonoBehaviour 
{
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable means checks run only while this component
	/// is enabled.
	/// </summary>
	private void OnEnable()
	{
		GetComponent<BossAvatarMove>().avatarBoard.OnPassingTile += OnPassingTile;
		GetComponent<BossAvatarMove>().avatarBoard.OnLandTile += OnLandTile;
	}

	private void OnDisable()
	{
		GetComponent<BossAvatarMove>().avatarBoard.OnPassingTile -= OnPassingTile;
		GetComponent<BossAvatarMove>().avatarBoard.OnLandTile -= OnLandTile;
	}

	private void OnPassingTile( Tile t )
	{
		CheckPlayerPositionAgainstFlames();
	}
	
	private void OnLandTile( Tile t )
	{
		CheckPlayerPositionAgainstFlames();
	}

	public void CheckPlayerPositionAgainstFlames()
	{
		Tile tile = GetComponent<BossAvatarMove>().avatarBoard.MyBoardPosition;

		if ( GetComponent<BossFlameContainer>().isTileInflames(tile) )
		{
			// Every flame goes, not only the one stepped on; the list empties at once, so later
			// checks during the same move find none.
			GetComponent<BossFlameContainer>().Clear( 0.5f );

			// End game?
			GetComponent<BossPlayerHealth>().DecreaseHealth();

			return;
		}
	}
}
