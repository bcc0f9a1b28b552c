using UnityEngine;

public class GoToTresor : PowerUp
{
    public GoToTresor()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        if( ( StageManager.Instance != null ) && ( StageManager.Instance.GameBoard != null ) )
        {
            ( StageManager.Instance.GameBoard as GameBoardNormal ).GoToTresor();
        }
    }
}
