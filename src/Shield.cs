/*
 * Power-up that adds its configured shield health and duration in seconds to the player's shield
 * through PlayerDataController.SetShield.
 */
using UnityEngine;

public class Shield : PowerUp
{
    // Variables
    [SerializeField]
    private int m_shieldHealth;
    [SerializeField]
    private int m_shieldTime;

    public Shield()
	{
	}

    public override void DoPowerUpAction()
    {
        base.DoPowerUpAction();

        PlayerDataController.Instance.SetShield( m_shieldHealth, m_shieldTime );
    }
}
