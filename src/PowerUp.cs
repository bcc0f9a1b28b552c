using UnityEngine;

/// <summary>
/// Base for every power-up. Subclasses call the base action first, so the mission flag is set even
/// when the board effect cannot be applied.
/// </summary>
public class PowerUp : MonoBehaviour
{
    // Variables
    [SerializeField]
    private PowerUpType m_type;
    [SerializeField]
    private string m_description;
    [SerializeField]
    private int m_cost;
    [SerializeField]
    private int m_cooldown;
    [SerializeField]
    private string m_spriteName;
    [SerializeField]
    private int m_maxUseByLevel = -1;

    // Properties

    public PowerUpType Type
    {
        get
        {
            return m_type;
        }
        set
        {
            m_type = value;
        }
    }

    public string Description
    {
        get
        {
            return m_description;
        }
        set
        {
            m_description = value;
        }
    }
    
    public int Cost
    {
        get
        {
            return m_cost;
        }
        set
        {
            m_cost = value;
        }
    }
    
    public int Cooldown
    {
        get
        {
            return m_cooldown;
        }
        set
        {
            m_cooldown = value;
        }
    }

    public int MaxUseByLevel
    {
        get
        {
            return m_maxUseByLevel;
        }
        set
        {
            m_maxUseByLevel = value;
        }
    }

    public string SpriteName
    {
        get
        {
            return m_spriteName;
        }
        set
        {
            m_spriteName = value;
        }
    }
    
    // Methods
    public virtual void DoPowerUpAction()
    {
        //check if the powerup requisition is done
        MissionController.Instance.PowerUpActivated = true;
    }
}
