/*
 * Power-up that heals fully: adding twice the maximum is clamped back to it, so 30 of 100 becomes
 * 100.
 */
using UnityEngine;

public class LifeRestore : PowerUp
{
    public LifeRestore()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        int v_health = PlayerDataController.Instance.MaxCharacterHealth * 2;
        PlayerDataController.Instance.SetHealth( v_health );
    }
}
