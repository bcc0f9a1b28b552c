/*
 * Power-up that, after the base activation, turns on the grid's FreeCombination flag when a stage
 * grid exists.
 */
using UnityEngine;

public class FreeCombination : PowerUp
{
    public FreeCombination()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        if( ( StageManager.Instance != null ) && ( StageManager.Instance.GameGrid != null ) )
        {
            StageManager.Instance.GameGrid.FreeCombination = true;
        }
    }
}
