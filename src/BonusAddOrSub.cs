/*
 * Power-up that, after the base activation, sets the board's NextMoveModifier to -1 or +1 with
 * even odds when a board exists.
 */
using UnityEngine;

public class BonusAddOrSub : PowerUp
{
    public BonusAddOrSub()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        if( ( StageManager.Instance != null ) && ( StageManager.Instance.GameBoard != null ) )
        {
            StageManager.Instance.GameBoard.NextMoveModifier = ( ( Random.value < 0.5f ) ? -1 : 1 );
        }
    }
}
