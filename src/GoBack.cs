/*
 * Power-up that, after the base activation, sets ReverseMovement on the board only when the board
 * is a GameBoardNormal.
 */
using UnityEngine;

public class GoBack : PowerUp
{
    public GoBack()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        if( ( StageManager.Instance != null ) && ( StageManager.Instance.GameBoard is GameBoardNormal ) )
        {
            ( StageManager.Instance.GameBoard as GameBoardNormal ).ReverseMovement = true;
        }
    }
}
