/*
 * Holds the player's stats and related counters, and enforces their limits through property
 * setters. Raising a stat spends a stat point, health and lives are clamped to their maxima,
 * experience triggers level-ups, and a timed shield wears off. Update drives two timers each
 * frame: one regains a life every rechargeLivesTime seconds of real time after a loss, and one
 * ends the shield after its duration. Instance finds the component in the scene on first use and
 * caches it. OnTookDamage is raised whenever current health is set lower than before.
 */
using UnityEngine;

public class CharacterSheet : MonoBehaviour 
{    
    #region Description
    public int attack;
    public int defense;
    public int critical;
    public int agility;
    public int health;
    protected int healthCurrent;
    protected int experienceCurrent;
    protected int statPoints;
    [SerializeField] protected int livesMax = 5;
    protected int livesCurrent;    
    protected int gold;
    protected int powerUpPoints;
    /// <summary>
    /// Compared against Time.realtimeSinceStartup, so it keeps counting while timeScale is zero.
    /// </summary>
    [SerializeField] protected float rechargeLivesTime = 60*30; // 30 min.
    protected bool rechargeLives;
    protected float initTime;
    /// <summary>
    /// Doubles on each level-up: 100, 200, 400 and so on.
    /// </summary>
    protected int experienceToNextLevel = 100;
    protected bool shield;
    protected int shieldHealth;
    protected float shieldInitTime;
    protected float shieldTime;
    protected int level=1;
    private static CharacterSheet instance;


    #endregion
    public event System.Action OnTookDamage;

    #region Unity methods
    void Awake()
    {
        // Current health and lives start full from the inspector values.
        healthCurrent = health;
        livesCurrent = livesMax;
    }
	
	// Update is called once per frame
    void Update()
    {
        RechargeLive();
        EndShield();
    }
    #endregion

    #region Getters and Setters
    public static CharacterSheet Instance
    {
        get
        {
            // The scene is searched only while the cached reference is null, including after the
            // cached object is destroyed.
            if (instance == null)
                instance = FindObjectOfType(typeof(CharacterSheet)) as CharacterSheet;
            return instance;
        }
    }
    public int PowerUpPoints
    {
        get 
        { 
            return powerUpPoints;
        }
        set 
        { 
            powerUpPoints = value;
        }
    }
    public int Attack
    {
        get 
        { return attack;}
        set 
        { 
            // Each stat setter spends one point whatever the new value, and ignores the write when
            // none are left; raising attack from 5 to 8 still costs only one point.
            if (statPoints <= 0)
                return;
            StatPoints--;
            attack = value;
        }
    }
    public int Defense
    {
        get
        { return defense;}
        set
        { 
             if (statPoints <= 0)
                return;
            StatPoints--;
            defense = value;
        }
    }
    public int Critical
    {
        get
        { return critical;}
        set
        { 
             if (statPoints <= 0)
                return;
            StatPoints--;
            critical = value;
        }
    }
    public int Agility
    {
        get
        { return agility;}
        set
        { 
             if (statPoints <= 0)
                return;
            StatPoints--;
            agility = value;
        }
    }
    public int Health
    {
        get
        { return health;}
        set
        { 
             if (statPoints <= 0)
                return;
            StatPoints--;
            health = value;
        }
    }
    public int Level
    {
        get 
        { return level;}
    }
    public int StatPoints
    {
        get 
        {
            return statPoints;
        }
        set 
        {
            if (value >= 0)
                statPoints = value;
        }
    }
    public int HealthCurrent
    {
        get 
        { 
            return healthCurrent;
        }
        set 
        {
            // The damage event fires before clamping, even when the new value is zero or below.
            if(value < healthCurrent)
            {
                if(OnTookDamage != null)
                    OnTookDamage();
            }

            if (value <= 0)
            {
                Debug.Log("Dead!");
                healthCurrent = 0;
            }
            else 
                if (value > health)
                {
                      healthCurrent = health;
                }      
                else 
                {
                     healthCurrent = value;
                     Debug.Log("AvatarHealthCurrent: " + healthCurrent);
                }         
        }
    }

    public int ExperienceCurrent
    {
        get 
        { return experienceCurrent;}
        set 
        { 
            // Only one level is gained per set, and the remainder is not checked again: with 100
            // needed, setting 350 gives level 2 and leaves 250 against a new threshold of 200.
            if (value >= experienceToNextLevel)
            {
                int aux = value - experienceToNextLevel;
                experienceCurrent = aux;
                level++;
                statPoints += 1;
                experienceToNextLevel *= 2;
                // Player LEVEL UP!
            }
            else
                experienceCurrent = value;
        }
    }

    public int LivesMax
    {
        get 
        { return livesMax;}
        set 
        { 
            livesMax = value;
        }
    }
    public int LivesCurrent
    {
        get 
        { return livesCurrent;}
        set 
        { 
            // Any decrease starts the recharge timer if it isn't already running; further losses
            // don't restart it.
            if(value < livesCurrent)
                 if (rechargeLives == false)
                 {
                     initTime = Time.realtimeSinceStartup;
                     rechargeLives = true;
                 }

            if (value < 0)
                livesCurrent = 0;
            else
                if (value > livesMax)
                    livesCurrent = livesMax;
                else
                    livesCurrent = value;
        }
    }
    public int Gold
    {
        get 
        { return gold;}
        set 
        { 
            // Zero or negative values store 0.
            if (value > 0)
                gold = value;
            else
                gold = 0;
        }
    }
    public int ShieldHealth
    {
        get
        {
            return shieldHealth;
        }
        set
        {
            // Running out of shield health also ends the shield and clears its duration.
            if(value <= 0)
            {
                shieldHealth = 0;
                shieldTime = 0;
                shield = false;
            }
            else
                shieldHealth = value;
        }
    }
    #endregion

    #region Shield methods
    public void Shield(int shieldHealth, float shieldTime)
    {
        // Calls with zero or negative health or duration are ignored and leave any current shield
        // as it is.
        if (shieldHealth > 0 && shieldTime > 0f)
        {
           this.shieldHealth = shieldHealth;
           this.shieldTime = shieldTime;
           shieldInitTime = Time.time;
           shield = true;
        }
    }
    #endregion

    #region Lives methods
    void RechargeLive()
    {
        if (rechargeLives == true)
        {
            float rechargeTime = Time.realtimeSinceStartup - initTime;
            if (rechargeTime >= rechargeLivesTime)
            {
                // The increment goes through the LivesCurrent setter, which clamps it to livesMax;
                // the timer then restarts from now and stops once lives are full.
                LivesCurrent++;
                initTime = Time.realtimeSinceStartup;
                if (livesCurrent == livesMax)
                    rechargeLives = false;
            }
        }
    }
    #endregion

    #region Shield methods
    void EndShield()
    {
        if (shield == true)
        {
            // Uses scaled Time.time, unlike the lives timer, so setting timeScale to zero also
            // pauses the shield.
            float shieldCurrentTime = Time.time - shieldInitTime;
            if (shieldCurrentTime >= shieldTime)
            {
                shieldHealth = 0;
                shieldTime = 0;
                shield = false;
            }
        }
    }
    #endregion

}
