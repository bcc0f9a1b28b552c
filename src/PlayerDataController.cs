/*
 * Keeps the player's saved record, a PlayerData read and written through AssetManager, together
 * with per-stage state such as health, shield and invincibility, and serves both through a scene
 * singleton. Saved values are reached through the private PlayerData property, which loads the
 * file or builds defaults on first use, and most setters write back at once with Save. Update
 * grants lives from real time elapsed since LastDate and ends the shield and invincibility timers
 * measured with Time.time. Listeners follow changes through the events, which start as empty
 * delegates so raising them needs no null check.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class PlayerDataController : MonoBehaviour
{
    // Variables
    [SerializeField]
    private float m_xpToLevel2 = 50;
    [SerializeField]
    private int m_maxLives = 5;
    /// <summary>
    /// Real-time seconds per restored life; the default 1800 grants one life every 30 minutes.
    /// </summary>
    [SerializeField]
    private float m_rechargeLivesTime = 1800;
    /// <summary>
    /// Cap for current health and the divisor in both health percentages.
    /// </summary>
    [SerializeField]
    private int m_maxCharacterHealth = 100;
    /// <summary>
    /// Seconds an invincibility lasts after SetInvincible, checked in Update.
    /// </summary>
    [SerializeField]
    private float m_invincibleTime = 5;

    public Texture m_tex;
    public string m_name;
    
    /// <summary>
    /// Saved record; read it through the PlayerData property so it is loaded first, while Save and
    /// Load touch this field directly.
    /// </summary>
    PlayerData m_playerData;

    /// <summary>
    /// The fields from here down hold per-stage state only; Save never writes them.
    /// </summary>
    private int m_currentCoinsInStage;
    private int m_currentCharacterHealth;
    /// <summary>
    /// Running total of damage taken after shield absorption, counted before clamping, so it can
    /// exceed max health.
    /// </summary>
    private int m_currentLostCharacterHealth;
    private bool m_shield;
    /// <summary>
    /// Damage the shield can still absorb; SetShield adds to it and any overflow past zero passes
    /// on to health.
    /// </summary>
    private int m_shieldHealth;
    private float m_initShieldTime;
    private float m_currentShieldTime;
    /// <summary>
    /// Total shield duration in seconds, grown by each SetShield call while the start time stays
    /// fixed.
    /// </summary>
    private float m_shieldTime;
    private bool m_invincible;
    private float m_initInvincibleTime;
    private float m_currentInvincibleTime;

    private static PlayerDataController m_instance;

    // Events
    public event Action<int> OnChangeCoins = delegate { };
    public event Action<int> OnChangeLives = delegate { };
    public event Action<float> OnChangeExperience = delegate { };
    public event Action<int> OnChangeLevel = delegate { };
    public event Action<int> OnChangeHealth = delegate { };
    public event Action OnCharacterDie = delegate { };

    // Test
    [ContextMenu("TestTex")]
    public void TestTex()
    {
        // Editor menu helper: stores m_name and the PNG bytes of m_tex as the player's name and
        // photo, each saved.
        SetPlayerName(m_name);

        Texture2D txt = ( Texture2D )m_tex;
        SetPlayerPhoto( txt.EncodeToPNG() );
    }

    [ContextMenu("RemoveOneLife")]
    void RemoveOneLife()
    {
        // Goes through the normal SetLives path, so at full lives it also stamps LastDate and
        // starts the recharge.
        SetLives( -1 );
    }

    [ContextMenu("AddPowerUp")]
    void AddPowerUpTest()
    {
        AddPowerUp( PowerUpType.BonusAddOrSub, 1 );
        AddPowerUp( PowerUpType.BonusAddOrSub, 1 );
        AddPowerUp( PowerUpType.GoldToMovement, 1 );
    }

    [ContextMenu("TestRestoreLivesOnOpenGame")]
    public void TestRestoreLivesOnOpenGame()
    {
        // Logs the life calculation for two fixed times one hour apart; with the default 1800 s
        // recharge it reports 3600 / 1800 = 2 lives and changes nothing.
        if( m_maxLives > 0 )
        {
            DateTime v_dateTime1900 = new DateTime( 1900, 1, 1, 1, 0, 1 );
            DateTime v_dateTime0200 = new DateTime( 1900, 1, 1, 2, 0, 1 );

            int v_compare = DateTime.Compare( v_dateTime0200, v_dateTime1900 );

            Debug.Log( "0 if arg1 == arg2 | 1 if arg1 > arg2 | -1 if arg1 < arg2" );
            Debug.Log( "v_compare: " + v_compare );

            if( v_compare == 1 )
            {
                TimeSpan v_timeSpan = v_dateTime0200.Subtract( v_dateTime1900 );
                Debug.Log( "v_currentDate: " + v_dateTime0200 );
                Debug.Log( "p_dateToCompare: " + v_dateTime1900 );
                Debug.Log( "v_timeSpan.TotalSeconds: " + v_timeSpan.TotalSeconds );

                TestRestoreLivesBySeconds( v_timeSpan.TotalSeconds );
            }
        }
    }

    void TestRestoreLivesBySeconds( double p_seconds )
    {
        int v_livesToRestore = ( int )( p_seconds / ( double )m_rechargeLivesTime );

        Debug.Log( "p_seconds: " + p_seconds + 
            " m_rechargeLivesTime: " + m_rechargeLivesTime + 
            " v_livesToRestore: " + v_livesToRestore );
    }

    // Properties
    public int PlayerLevel
    {
        get
        {
            return PlayerData.PlayerLevel;
        }
    }

    public float XpToNextLevel
    {
        get
        {
            return PlayerData.XpToNextLevel;
        }
    }

    public float CurrentXp
    {
        get
        {
            return PlayerData.CurrentXp;
        }
    }

    public int MaxCharacterHealth
    {
        get
        {
            return m_maxCharacterHealth;
        }
    }

    public int CurrentCharacterHealth
    {
        get
        {
            return m_currentCharacterHealth;
        }
    }

    public bool Invincible
    {
        get
        {
            return m_invincible;
        }
    }

    public string PlayerName
    {
        get
        {
            return PlayerData.PlayerName;
        }
    }

    public byte[]  PlayerPhoto
    {
        get
        {
            return PlayerData.PlayerPhoto;
        }
    }

    public int CurrentCoinsInStage
    {
        get
        {
            return m_currentCoinsInStage;
        }
    }

    public int MaxLives
    {
        get
        {
            return m_maxLives;
        }
        // Changes the cap used by later clamps; current lives are not adjusted here.
        set
        {
            m_maxLives = value;
        }
    }

    public int Coins
    {
        get
        {
            return PlayerData.Coins;
        }
    }

    public int CurrentLives
    {
        get
        {
            return PlayerData.CurrentLives;
        }
    }

    public int PowerUpPoints
    {
        get
        {
            return PlayerData.PowerUpPoints;
        }
    }

    public DateTime LastDate
    {
        get
        {
            return PlayerData.LastDate;
        }
    }

    public int CurrentWorld
    {
        get
        {
            return PlayerData.CurrentWorld;
        }
    }

    public int CurrentStage
    {
        get
        {
            return PlayerData.CurrentStage;
        }
    }

    public List<PowerUpAmount> PowerUps
    {
        get
        {
            return PlayerData.PowerUps;
        }
    }

    public List<PlayerPerformance> PlayerPerformances
    {
        get
        {
            return PlayerData.PlayerPerformances;
        }
    }

    public MissionData LastCompletedMission
    {
        get
        {
            return PlayerData.LastCompletedMission;
        }
    }

    public bool[] TutorialsSeen
    {
        get
        {
            return PlayerData.TutorialsSeen;
        }
    }

    /// <summary>
    /// Every read runs CheckPlayerDataFile, so whichever public member is touched first loads the
    /// save or creates a fresh one.
    /// </summary>
    private PlayerData PlayerData
    {
        get
        {
            CheckPlayerDataFile();
            return m_playerData;
        }
        set
        {
            m_playerData = value;
        }
    }

    public static PlayerDataController Instance
    {
        get
        {
            if( m_instance == null )
            {
                // Looked up in the scene and cached; stays null while no PlayerDataController is
                // present, so the lookup repeats on later calls.
                m_instance = FindObjectOfType( typeof( PlayerDataController ) ) as PlayerDataController;
            }

            return m_instance;
        }
    }
    
    // Flow Methods
    void Awake()
    {
        // Loads or creates the save when the object wakes instead of on the first property read.
        CheckPlayerDataFile();
    }

    void Update()
    {
        RestoreLives();

        if( m_shield )
        {
            // Measured from StartShield, so durations added later by SetShield extend the same
            // shield.
            m_currentShieldTime = Time.time - m_initShieldTime;
            if( m_currentShieldTime >= m_shieldTime )
            {
                EndShield();
            }
        }

        if( m_invincible )
        {
            m_currentInvincibleTime = Time.time - m_initInvincibleTime;
            if( m_currentInvincibleTime >= m_invincibleTime )
            {
                m_invincible = false;
                StageManager.Instance.GameBoard.AvatarInvincibleState = m_invincible;
            }
        }

        // Pressing F12 starts invincibility at any time, through the same path as the power-up.
        if( Input.GetKeyDown( KeyCode.F12 ) )
        {
            SetInvincible();
        }
    }

    // Local Methods
    private void StartShield()
    {
        // Only records the start; SetShield adds the health and duration afterwards.
        m_shield = true;
        m_initShieldTime = Time.time;

        StageManager.Instance.GameBoard.AvatarShieldState = m_shield;
    }

    private void EndShield()
    {
        // Clearing health and duration makes the next SetShield start from zero instead of adding
        // to an expired shield.
        m_shield = false;
        m_shieldHealth = 0;
        m_shieldTime = 0;

        StageManager.Instance.GameBoard.AvatarShieldState = m_shield;
    }

    public void SetSeenTutorial( int i )
    {
        // i must lie within TutorialsSeen, whose length came from TutorialManager when the save
        // was created.
        this.PlayerData.TutorialsSeen[ i ] = true;
        Save();
    }

    public void SetPlayerName( string p_name )
    {
        if( p_name != null )
        {
            this.PlayerData.PlayerName = p_name;
            Save();
        }
    }

    /// <summary>
    /// Sets the player photo.
    /// </summary>
    /// <param name="p_photo">P photo.</param>
    public void SetPlayerPhoto( byte[] p_photo )
    {
        // Null or empty byte arrays are ignored, so an existing photo is kept.
        if( ( p_photo != null ) && ( p_photo.Length > 0 ) )
        {
            this.PlayerData.PlayerPhoto = p_photo;
            Save();
        }
    }

    public void SetPlayerLevel( int p_level )
    {
        // Levels below 1 are ignored; there is no Save here, so the change reaches disk with the
        // next saving call, and the same holds for SetCurrentXp.
        if( p_level > 0 )
        {
            this.PlayerData.PlayerLevel = p_level;
            this.PlayerData.XpToNextLevel = GetXPToNextLevel( p_level );
        }
    }

    public void SetCurrentXp( float p_xp )
    {
        if( p_xp >= 0 )
        {
            this.PlayerData.CurrentXp = p_xp;
        }
    }

    public void SetCurrentWorld( int p_world )
    {
        this.PlayerData.CurrentWorld = p_world;
        Save();
    }

    public void SetCurrentStage( int p_stage )
    {
        this.PlayerData.CurrentStage = p_stage;
        Save();
    }

    public void SetLastCompletedMission( MissionData p_mission )
    {
        this.PlayerData.LastCompletedMission = p_mission;
        Save();
    }

    public void SetInitialValues()
    {
        // Resets per-stage state for a new stage; the saved record is untouched.
        m_currentCharacterHealth = m_maxCharacterHealth;
        m_currentLostCharacterHealth = 0;

        m_currentCoinsInStage = 0;

        m_shield = false;
        m_shieldHealth = 0;
        m_shieldTime = 0;

        m_invincible = false;
    }

    public void SetLives( int p_livesToAdd )
    {
        // Losing a life from full lives stamps LastDate so recharge counts from that moment; below
        // the cap LastDate stays, keeping partial recharge. E.g. max 5, lives 5, add -1 gives
        // LastDate = now and 4 lives.
        if( ( this.PlayerData.CurrentLives == this.MaxLives ) && ( p_livesToAdd < 0 ) )
        {
            SetLastDate();
        }

        // Clamped to 0..max: 4 lives plus 3 with max 5 gives 5.
        this.PlayerData.CurrentLives = Mathf.Clamp( ( this.PlayerData.CurrentLives + p_livesToAdd ), 0, m_maxLives );
        OnChangeLives( this.PlayerData.CurrentLives );
        Save();
    }

    public void SetLivesRaw( int p_lives )
    {
        // Sets a count directly: no event and no LastDate change, but still clamped to 0..max.
        this.PlayerData.CurrentLives = Mathf.Clamp( p_lives, 0, m_maxLives );
        Save();
    }

    public bool CheckEnoughCoins( int p_price )
    {
        bool v_result = false;

        // A price equal to the balance counts as enough.
        if( p_price <= this.Coins )
        {
            v_result = true;
        }

        return v_result;
    }

    public void SetCoins( int p_coinsToAdd )
    {
        // Only gains count toward the stage total; spending does not reduce it.
        if( p_coinsToAdd > 0 )
        {
            m_currentCoinsInStage += p_coinsToAdd;
        }

        // Balance floors at zero: 10 coins minus 25 leaves 0.
        this.PlayerData.Coins = Mathf.Max( 0, ( this.PlayerData.Coins + p_coinsToAdd ) );
        OnChangeCoins( this.PlayerData.Coins );
        Save();
    }

    public void SetCoinsRaw( int p_coins )
    {
        this.PlayerData.Coins = p_coins;
        Save();
    }

    public void SetPowerUpPoints( int p_pointsToAdd )
    {
        this.PlayerData.PowerUpPoints += p_pointsToAdd;
    }

    public void SetLastDate()
    {
        // Each stamp also reports progress through FacebookHandler before saving.
        this.PlayerData.LastDate = DateTime.Now;

        FacebookHandler.Instance.ReportPlayerProgress();
        Save();
    }

    public void SetLastDate( double secondsAgo )
    {
        // Backdates the stamp so a part-finished recharge carries over: with 1800 s per life, 900
        // means the next life arrives after 900 more seconds.
        this.PlayerData.LastDate = DateTime.Now.AddSeconds( -secondsAgo );

        FacebookHandler.Instance.ReportPlayerProgress();
        Save();
    }

    public void AddStagePerformance( PlayerPerformance p_performance )
    {
        // When PlayerData.AddStagePerformance returns false, the next stage is opened, and the
        // menu is told to focus on the current world if that succeeds; Save runs either way.
        bool v_foundPerformance = this.PlayerData.AddStagePerformance( p_performance );
        if( v_foundPerformance == false )
        {
            bool v_openNextStage = this.PlayerData.OpenNextStage();

            if( v_openNextStage == true )
            {
                UIMenuManager.Instance.FocusOnCurrentWorld = true;
            }
        }

        Save();
    }

    public void SetAllStagePerformances( List<PlayerPerformance> p_performances )
    {
        // Null or empty lists are ignored; otherwise the whole list is replaced, not merged.
        if( ( p_performances != null ) && ( p_performances.Count > 0 ) )
        {
            if( DebugBox.Instance != null )
            {
                DebugBox.Instance.Message += "\nPlayerData.PlayerPerformances = p_performances;";
            }

            this.PlayerData.PlayerPerformances = p_performances;
            Save();
        }
    }

    public void AddPowerUp( PowerUpType p_type, int amount )
    {
        this.PlayerData.AddPowerUp( p_type, amount );

        Save();
    }

    public void RemovePowerUp( PowerUpType p_type )
    {
        this.PlayerData.RemovePowerUp( p_type );

        Save();
    }

    public void SetExperience( float p_xpToAdd )
    {
        // At most one level is gained per call; any surplus stays as CurrentXp, even when it
        // exceeds the new threshold.
        float v_currentXp = this.PlayerData.CurrentXp + p_xpToAdd;

        if( v_currentXp >= this.PlayerData.XpToNextLevel )
        {
            v_currentXp -= this.PlayerData.XpToNextLevel;

            // Threshold grows by 1.2 to the power of the old level before the increment: 50 at
            // level 1 becomes 60, then 60 * 1.44 = 86.4, matching GetXPToNextLevel.
            this.PlayerData.XpToNextLevel = this.PlayerData.XpToNextLevel * Mathf.Pow( 1.2f, this.PlayerData.PlayerLevel );
            this.PlayerData.PlayerLevel++;
            OnChangeLevel( this.PlayerData.PlayerLevel );
            // Each level-up grants one stat point on the character sheet.
            CharacterSheet.Instance.StatPoints++;
        }

        this.PlayerData.CurrentXp = v_currentXp;

        OnChangeExperience( this.PlayerData.CurrentXp );
        Save();
    }

    public void SetHealth( int p_healthToAdd )
    {
        if( p_healthToAdd == 0 )
            return;

        int v_healthToAdd = p_healthToAdd;

        // The shield only absorbs damage; healing goes straight to health. With 20 shield health,
        // -15 leaves 5 and returns below; -30 leaves -10, ends the shield and passes -10 on.
        if( m_shield )
        {
            if( p_healthToAdd < 0 )
            {
                m_shieldHealth += p_healthToAdd;
                p_healthToAdd = 0;

                if( m_shieldHealth <= 0 )
                {
                    if( m_shieldHealth < 0 )
                    {
                        p_healthToAdd = m_shieldHealth;
                    }

                    EndShield();
                }
            }
        }

        if( p_healthToAdd == 0 )
            return;

        // Counted before clamping, so damage beyond the remaining health is still added.
        if( p_healthToAdd < 0 )
            m_currentLostCharacterHealth += Mathf.Abs( p_healthToAdd );

        // Health stays within 0..max: 30 plus 200 with max 100 gives 100.
        m_currentCharacterHealth = Mathf.Clamp( ( m_currentCharacterHealth + p_healthToAdd ), 0, m_maxCharacterHealth );
        OnChangeHealth( m_currentCharacterHealth );

        // Raised on each call that leaves health at zero, including further damage once it is
        // already zero.
        if( m_currentCharacterHealth <= 0 )
        {
            OnCharacterDie();
        }
    }

    public void SetShield( int p_shieldHealth, float p_shieldTime )
    {
        // Both values must be positive. Stacking adds to the current pool and time without
        // resetting the start: a 5 s shield at t=0 plus 5 s at t=3 ends at t=10.
        if( ( p_shieldHealth > 0 ) && ( p_shieldTime > 0 ) )
        {
            if( !m_shield )
            {
                StartShield();
            }

            m_shieldHealth += p_shieldHealth;
            m_shieldTime += p_shieldTime;
        }
    }

    public void SetInvincible()
    {
        // A repeat call restarts the timer from now; durations do not stack.
        m_invincible = true;
        m_initInvincibleTime = Time.time;
        StageManager.Instance.GameBoard.AvatarInvincibleState = m_invincible;
    }

    public bool AlreadySeenTutorial( int i )
    {
        return TutorialsSeen[ i ];
    }

    public int GetRestoredLivesOnOpenGame( DateTime p_dateToCompare )
    {
        int v_livesToRestore = 0;
        DateTime v_currentDate = DateTime.Now;

        // Only a date in the past counts; the result is whole recharge periods and is not capped
        // at max lives: 4000 s at 1800 s per life gives 2.
        if( DateTime.Compare( v_currentDate, p_dateToCompare ) == 1 )
        {
            TimeSpan v_timeSpan = v_currentDate.Subtract( p_dateToCompare );
            double v_seconds = v_timeSpan.TotalSeconds;
            v_livesToRestore = ( int )( v_seconds / m_rechargeLivesTime );
        }

        return v_livesToRestore;
    }

    public float GetXPToNextLevel( int p_level )
    {
        // Multiplies the base by 1.2^i for each i from 1 to level-1: with base 50, level 1 gives
        // 50, level 2 gives 60, level 3 gives 86.4; levels of 1 or less get the base.
        float v_neededXP = m_xpToLevel2;
        for( int i = 1; i < p_level; i++ )
        {
            v_neededXP *= Mathf.Pow( 1.2f, i );
        }

        return v_neededXP;
    }

    public Texture2D GetPlayerPhoto()
    {
        if( ( PlayerPhoto != null ) && ( PlayerPhoto.Length > 0 ) )
        {
            // LoadImage replaces the 2x2 size; results of 4 pixels or less in either dimension are
            // treated as no photo and return null.
            Texture2D v_photo = new Texture2D( 2, 2 );
            v_photo.LoadImage( PlayerPhoto );

            if( ( v_photo.width > 4 ) && ( v_photo.height > 4 ) )
            {
                return v_photo;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    public int GetTotalScore()
    {
        int v_score = 0;

        foreach( PlayerPerformance v_performance in this.PlayerPerformances )
        {
            v_score += v_performance.BestScore;
        }

        return v_score;
    }
    
    public int GetPowerUpAmount( PowerUpType p_type )
    {
        int v_amount = 0;

        if ( ( PowerUps != null ) && ( PowerUps.Count > 0 ) )
        {
            // The first entry of the type wins; 0 when the type is absent or the list is null or
            // empty.
            foreach( PowerUpAmount v_powerUpAmount in PowerUps )
            {
                if( p_type == v_powerUpAmount.Type )
                {
                    v_amount = v_powerUpAmount.Amount;
                    break;
                }
            }
        }

        return v_amount;
    }

    public float GetLostHealthPercent()
    {
        // Can exceed 1 since lost health is not clamped: 150 lost of 100 gives 1.5.
        return ((float)m_currentLostCharacterHealth / (float)m_maxCharacterHealth);
    }

    public float GetHealthPercent()
    {
        return ((float)m_currentCharacterHealth / (float)m_maxCharacterHealth);
    }

    public float GetXpToNextLevelPercent()
    {
        return (this.PlayerData.CurrentXp / this.PlayerData.XpToNextLevel);
    }

    public PlayerPerformance GetStagePerformance( string p_stageArchiveName, string p_worldName )
    {
        return PlayerData.GetStagePerformance( p_stageArchiveName, p_worldName );
    }

    public PlayerPerformance GetStagePerformance( string p_stageArchiveName )
    {
        return PlayerData.GetStagePerformance( p_stageArchiveName );
    }

    public PlayerPerformance GetStagePerformance( int p_stage, int p_world )
    {
        // Parameter order is stage then world, but the name puts world first: stage 3, world 2
        // gives level2-3.
        return PlayerData.GetStagePerformance( GetStageArchiveName( p_stage, p_world ) );
    }

    public void GetGradeTypePercent( out float p_bronzeGradePercent, out float p_silverGradePercent, out float p_goldGradePercent )
    {
        PlayerData.GetGradeTypePercent( out p_bronzeGradePercent, out p_silverGradePercent, out p_goldGradePercent );
    }

    public string GetStageArchiveName( int p_stage, int p_world )
    {
        return "level" + p_world + "-" + p_stage;
    }

    public List<PlayerPerformance> StringToPlayerPerformance( string p_callback )
    {
        // Parses ';'-separated text: each field runs from a ';' to the next ';' or the end, text
        // before the first ';' is skipped, and every eight fields form one performance; a last
        // incomplete group is dropped.
        List<PlayerPerformance> v_performances = new List<PlayerPerformance>();

        int v_itemsCount = 8;
        int v_itemCount = 0;

        PlayerPerformance v_performance = new PlayerPerformance();
        for( int i = 0; i < p_callback.Length; i++ )
        {
            if( p_callback[ i ] == ';' )
            {
                string v_item = string.Empty;
                int j = i + 1;
                for( ; ( ( j < p_callback.Length ) && ( p_callback[ j ] != ';' ) ); j++ )
                {
                    v_item += p_callback[ j ];
                }

                switch ( v_itemCount )
                {
                    //worldName
                    case 0:
                        // Input world 1 gives world_1; case 1 strips those six characters again,
                        // so stage 3 becomes level1-3.
                        v_performance.WorldName = "world_" + v_item;
                        break;

                    //stageArchiveName
                    case 1:
                        v_performance.StageArchiveName = "level" + v_performance.WorldName.Substring( 6 ) + "-" + v_item;
                        break;

                    //bestScore
                    case 2:
                        v_performance.BestScore = int.Parse( v_item );
                        break;

                    //bestTime
                    case 3:
                        v_performance.BestTime = float.Parse( v_item );
                        break;

                    //bestGrade
                    case 4:
                        v_performance.BestGrade = ( GradeType )( int.Parse( v_item ) );
                        break;

                    //isMissionComplete0
                    case 5:
                        // Flags are true only for the exact text True.
                        v_performance.MissionComplete_0 = ( v_item == "True" );
                        break;

                    //isMissionComplete1
                    case 6:
                        v_performance.MissionComplete_1 = ( v_item == "True" );
                        break;

                    //isEmpty
                    case 7:
                        v_performance.EmptyPerformance = ( v_item == "True" );
                        break;
                }

                v_itemCount++;
                v_item = string.Empty;
                // Putting i one before j makes the loop's increment land on the ';' that opens the
                // next field.
                i = j - 1;

                if( v_itemCount >= v_itemsCount )
                {
                    v_itemCount = 0;
                    v_performances.Add( v_performance );
                    v_performance = new PlayerPerformance();
                }
            }
        }

        return v_performances;
    }

    // Local Methods
    private void RestoreLives()
    {
        if (this.PlayerData.CurrentLives >= this.MaxLives)
            return;

        DateTime v_currentTime = System.DateTime.Now;
        TimeSpan v_elapsedTime = v_currentTime - this.PlayerData.LastDate;
        double v_secondsPassed = v_elapsedTime.TotalSeconds;
        double v_lifeTime = v_secondsPassed / m_rechargeLivesTime;

        // More than one whole period must have passed.
        if(v_lifeTime <= 1)
            return;

        // E.g. 4500 s at 1800 s per life gives 2.5: two lives are added and the 0.5 remainder, 900
        // s, is kept by backdating LastDate.
        int v_leftToFullLives = (int)v_lifeTime;

        SetLives(v_leftToFullLives);

        double v_seconds = v_lifeTime - v_leftToFullLives;
        //we just transformed seconds into number of lives, now we need to remove these seconds from our recharge meter
        double v_remountLives = (v_seconds * m_rechargeLivesTime);
        SetLastDate (v_remountLives);
    }

    private PlayerData SetInitialPlayerDataValues()
    {
        // Defaults: level 1, full lives, world 1 stage 1, one blank performance per stage of each
        // world, and every tutorial unseen.
        PlayerData v_playerData = new PlayerData();

        v_playerData.LastDate = System.DateTime.Now;
        v_playerData.PlayerLevel = 1;
        v_playerData.XpToNextLevel = m_xpToLevel2;
        v_playerData.CurrentLives = m_maxLives;
        v_playerData.CurrentStage = 1;
        v_playerData.CurrentWorld = 1;

        v_playerData.PlayerPerformances = new List<PlayerPerformance>();
        for( int i = 0; i < WorldContainer.Instance.GetWorldCount(); i++ )
        {
            // Stage counts are asked with a 1-based world number, names with 0-based indices.
            int stageCount = WorldContainer.Instance.GetStageCount( i + 1 );
            string worldName = WorldContainer.Instance.GetWorldName( i );
            for ( int j = 0; j < stageCount; j++)
            {
                string v_stageName = WorldContainer.Instance.GetStageName( i, j );
                v_playerData.PlayerPerformances.Add( new PlayerPerformance( worldName, v_stageName ) );
            }
        }

        v_playerData.TutorialsSeen = new bool[ TutorialManager.Instance.TutorialsAmount() ];
        for( int i = 0; i < v_playerData.TutorialsSeen.Length; i++ )
        {
            v_playerData.TutorialsSeen[ i ] = false;
        }

        return v_playerData;
    }

    private void Save()
    {
        // Writes the field, not the property, so saving never triggers loading.
        AssetManager.Instance.SavePlayerData( m_playerData );
    }

    private void Load()
    {
        m_playerData = AssetManager.Instance.LoadPlayerDataFromFile();
    }

    private void CheckPlayerDataFile()
    {
        // Runs only while nothing is cached; HaveLocalSave tells FacebookHandler whether a file
        // existed, and fresh defaults are written at once.
        if( m_playerData == null )
        {
            PlayerData v_playerData = AssetManager.Instance.LoadPlayerDataFromFile();

            if( v_playerData == null )
            {
                FacebookHandler.Instance.HaveLocalSave = false;

                m_playerData = SetInitialPlayerDataValues();
                AssetManager.Instance.SavePlayerData( m_playerData );
            }
            else
            {
                FacebookHandler.Instance.HaveLocalSave = true;

                m_playerData = v_playerData;
            }
        }
    }
}
