/*
 * Power-up that, after the base activation, calls the grid's GoldToMovement when a stage grid
 * exists.
 */
using UnityEngine;

public class GoldToMovement : PowerUp
{
    public GoldToMovement()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        if( ( StageManager.Instance != null ) && ( StageManager.Instance.GameGrid != null ) )
        {
            StageManager.Instance.GameGrid.GoldToMovement();
        }
    }
}
