/*
 * Power-up that, after the base activation, calls GoToTresor on the board only when the board is a
 * GameBoardNormal.
 */
using UnityEngine;

public class GoToTresor : PowerUp
{
    public GoToTresor()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        if( ( StageManager.Instance != null ) && ( StageManager.Instance.GameBoard is GameBoardNormal ) )
        {
            ( StageManager.Instance.GameBoard as GameBoardNormal ).GoToTresor();
        }
    }
}
