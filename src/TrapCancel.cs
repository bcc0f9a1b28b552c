/*
 * Power-up that, after the base activation, sets TrapCancel on the board only when the board is a
 * GameBoardNormal.
 */
using UnityEngine;

public class TrapCancel : PowerUp
{
    public TrapCancel()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        GameBoardNormal v_gameBoard = StageManager.Instance.GameBoard as GameBoardNormal;
        if( v_gameBoard != null )
        {
            v_gameBoard.TrapCancel = true;
        }
    }
}
