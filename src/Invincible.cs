/*
 * Power-up that starts the timed invincibility kept by PlayerDataController.
 */
using UnityEngine;

public class Invincible : PowerUp
{
    public Invincible()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        PlayerDataController.Instance.SetInvincible();
    }
}
