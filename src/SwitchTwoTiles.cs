/*
 * Power-up that, after the base activation, turns on the grid's SwitchTwoTiles flag when a stage
 * grid exists.
 */
using UnityEngine;

public class SwitchTwoTiles : PowerUp
{
    public SwitchTwoTiles()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        if( ( StageManager.Instance != null ) && ( StageManager.Instance.GameGrid != null ) )
        {
            StageManager.Instance.GameGrid.SwitchTwoTiles = true;
        }
    }
}
