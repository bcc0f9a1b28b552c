/*
 * Power-up that, after the base activation, calls the grid's FreeMove when a stage grid exists.
 */
using UnityEngine;

public class FreeMove : PowerUp
{
    public FreeMove()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        if( ( StageManager.Instance != null ) && ( StageManager.Instance.GameGrid != null ) )
        {
            StageManager.Instance.GameGrid.FreeMove();
        }
    }
}
