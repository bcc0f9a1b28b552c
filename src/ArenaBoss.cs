using UnityEngine;

public class ArenaBoss : WalkBehaviour
{
    public int health;
    public BossAttack attacks;
    
    protected bool invulnerable; //Boss can't take damage when this is true, used when boss is putting traps
    protected int healthCurrent;
    public bool Invulnerable { get { return invulnerable; } set { invulnerable = value; } }
    public int HealthCurrent 
    { 
        get { return healthCurrent; } 
        set 
        { 
            // Only decreases are blocked by invulnerable; equal or higher values (healing, resets)
            // are always written.
            if (value < healthCurrent)
            {
                if (!invulnerable)
                    healthCurrent = value;
            }
            else
            {
                    healthCurrent = value;
            }

            Debug.Log("BossHealthCurrent: " + healthCurrent);
        }
    }

    [Header("Traps Config")]
    public float putTrapInMatch3Chance = 30; //How often the boss will put traps, needs to be lower than 100
    public float trapTime = 5f; //How much time the boss will cast the trap
    public int trapDamage = 10;
    public int minTrapAmount = 3;
    public int maxTrapAmount = 6;
    /// <summary>
    /// The int overload of Random.Range excludes the max, so with 3 and 6 the result is 3, 4 or 5,
    /// never maxTrapAmount.
    /// </summary>
    public int TrapAmount { get { return UnityEngine.Random.Range(minTrapAmount, maxTrapAmount); } }

    void Awake()
    {
        // Runs once on Awake, so later edits to health do not reach healthCurrent.
        healthCurrent = health; //Esto es provisional, hasta que el health se usa directamente    
    }

    public void ExecuteAttack()
    {
    }

    //Decides if boss puts traps or casts a spell
    public bool PlaceTrap()
    {
        // Values run 0 to 100, so a chance of 30 returns true about 30% of the time; 100 or more
        // always places a trap.
        float chance = UnityEngine.Random.Range(0f, 100f);
        
        if (chance <= putTrapInMatch3Chance)
            return true;
        else
            return false;
    }

}
