/*
 * Tracks the board avatar's status: a snared or slowed injury with round counters, shield and
 * invincible picker states shown by swapping or tinting sprites, and a timed teleport. Awake
 * caches the tk2dSprite of the normal and shield objects and then calls ResetState, so those
 * caches exist before Update, the InvincibleState setter or TeleportProcess use them. Teleport
 * hands its target to a coroutine that hides the avatar, plays a vanish effect, moves the avatar
 * on the board through StageManager, plays an appear effect and then shows the sprite that matches
 * the current shield state. While invincible, Update ping-pongs the visible sprite's color every
 * frame.
 */
using UnityEngine;
using System.Collections;

public class AvatarBoard : WalkBehaviour
{
    public enum InjuredState
    {
        None,
        Snared,
        Slowed
    }
    
    /// <summary>
    /// Visible only while AvatarInjured is Slowed; the setter and ResetState are what switch it.
    /// </summary>
    [SerializeField] private GameObject slowEffectObject;
    [SerializeField] private GameObject normalSprite;
    [SerializeField] private GameObject shieldSprite;
    //fx for teleportStone
    [SerializeField]private Animator disparitionFX;
    [SerializeField]private Animator appparitionFX;
    
    private InjuredState avatarInjured;

    //Blow Grid Consequences
    private int snaredRounds;
    private int slowedRounds;

    /// <summary>
    /// Reset to 0 whenever the snare is cleared through SnaredRounds or ResetState.
    /// </summary>
    private int matchedSpecificStone; //this indicate is the avatar has made a match with the required stone for the multiple response stone
    private GameGrid.BlowedType specificStoneToMatch; //This indicate the stone type it has to match to end the snaring effect

    //Pickers state
    private bool shieldState;
    private bool invincibleState;
    /// <summary>
    /// Any value other than Slowed hides the slow effect, so setting Snared or None also turns it
    /// off.
    /// </summary>
    public InjuredState AvatarInjured
    {
        get
        {
            return avatarInjured;
        }
        set
        {
            avatarInjured = value;

            if (avatarInjured == InjuredState.Slowed)
            {
                slowEffectObject.SetActive(true);
            }
            else
            {
                slowEffectObject.SetActive(false);
            }
        }
    }


    //Picker states
    public bool ShieldState { set { if (shieldState != value) { shieldState = value; if (normalSprite) normalSprite.SetActive(!shieldState); if (shieldSprite) shieldSprite.SetActive(shieldState); } } }

    //Effects and Lerp for Invincible state
    public bool InvincibleState { set { if (invincibleState != value) { invincibleState = value;  if (!invincibleState) { tk2dNormalSprite.color = tk2dShieldSprite.color = Color.white; }} } }


    /// <summary>
    /// The tint runs from From to To and back, and each leg takes invincibleSpriteLerpTime seconds.
    /// </summary>
    public Color invincibleSpriteFromColor;
    public Color invincibleSpriteToColor;
    public float invincibleSpriteLerpTime = .5f;
    /// <summary>
    /// Direction and start time of the current leg; LerpSpriteColor flips the direction and
    /// restarts the clock when a leg finishes.
    /// </summary>
    private bool invincibleSpriteGoingToColor;
    private float invincibleSpriteLerpStartTime;
    private tk2dSprite tk2dNormalSprite;
    private tk2dSprite tk2dShieldSprite;

    //Shorcut (Teleporting) 
    private Index teleportTarget;
    /// <summary>
    /// Clearing through a negative value sets AvatarInjured to None even if the avatar is Slowed at
    /// that moment.
    /// </summary>
    public int SnaredRounds
    {
        get
        {
            return snaredRounds;
        }
        set
        {
            // Only negative values clear the snare, so setting 0 keeps the state; SlowedRounds
            // below does the same.
            if (value < 0)
            {
                snaredRounds = 0;
                matchedSpecificStone = 0;
                AvatarInjured = InjuredState.None;
            }
            else
            {
                snaredRounds = value;
            }
        }
    }

    /// <summary>
    /// A negative value clears the injury state whether it was Slowed or Snared, but it leaves
    /// matchedSpecificStone alone.
    /// </summary>
    public int SlowedRounds
    {
        get
        {
            return slowedRounds;
        }
        set
        {
            if (value < 0)
            {
                slowedRounds = 0;
                AvatarInjured = InjuredState.None;
            }
            else
            {
                slowedRounds = value;
            }
        }
    }

    public int MatchedSpecificStone
    {
        get
        {
            return matchedSpecificStone;
        }
        set
        {
            matchedSpecificStone = value;
        }
    }

    public GameGrid.BlowedType SpecificStoneToMatch {
        get
        {
            return specificStoneToMatch;
        }
        set
        {
            specificStoneToMatch = value;
        }
    }

    /// <summary>
    /// Both sprite objects must carry a tk2dSprite, or the caches stay null.
    /// </summary>
    void Awake()
    {
        tk2dNormalSprite = normalSprite.GetComponent<tk2dSprite>();
        tk2dShieldSprite = shieldSprite.GetComponent<tk2dSprite>();
        ResetState();
    }
    #region Public Methods

    /// <summary>
    /// The target lives in a field that the coroutine reads only after its first wait, so a second
    /// call during a teleport also changes where the first one lands.
    /// </summary>
    public void Teleport(Index targetIndex)
    {
        teleportTarget = targetIndex;
        StartCoroutine(TeleportProcess());
    }
    /// <summary>
    /// Writes the backing fields directly instead of going through the setters, and switches the
    /// slow effect off itself.
    /// </summary>
    public void ResetState()
    {
        normalSprite.SetActive(true);
        shieldSprite.SetActive(false);
        slowEffectObject.SetActive(false);

        avatarInjured = InjuredState.None;

        snaredRounds = 0;
        slowedRounds = 0;
        matchedSpecificStone = 0;
        specificStoneToMatch = null;

        shieldState = false;
        invincibleState = false;
    }
    #endregion



    #region Private Methods
    IEnumerator TeleportProcess()
    {
        normalSprite.SetActive(false);
        shieldSprite.SetActive(false);
        // Uses whichever sprite matches the shield state, so the effects show the same look the
        // avatar had.
        string spriteName = shieldState ? tk2dShieldSprite.CurrentSprite.name : tk2dNormalSprite.CurrentSprite.name;
        disparitionFX.transform.FindChild("JowSprite").GetComponent<tk2dSprite>().SetSprite(spriteName);
        appparitionFX.transform.FindChild("JowSprite").GetComponent<tk2dSprite>().SetSprite(spriteName);
        disparitionFX.SetTrigger("Run");

        // The board move, the key and lock check and the appear effect all happen only after this
        // wait.
        yield return new WaitForSeconds(1.15f);
        SoundFXManager.Play("BoardShortcut");
        (StageManager.Instance.GameBoard as GameBoardNormal).TeleportAvatar(teleportTarget.X, teleportTarget.Y);
        
        StageManager.Instance.GameGrid.CheckAndAddKeysAndLocks(false);
        // Only the time-chasing and time-collapsing modes pass the target tile to the board's
        // follower path handling.
        if (StageManager.Instance.GameBoard.GameType == GameTypeEnum.TimeChasing || StageManager.Instance.GameBoard.GameType == GameTypeEnum.TimeCollapsing)
        {
            Tile target = StageManager.Instance.GameBoard.GetTileByIndex(teleportTarget.X, teleportTarget.Y);
            (StageManager.Instance.GameBoard as GameBoardNormal).AddPlayerPathInFollowerPath(target);
        }
        appparitionFX.SetTrigger("Run");

        yield return new WaitForSeconds(1.15f);
        // shieldState is read again here, so a shield change during the teleport is respected.
        normalSprite.SetActive(!shieldState);
        shieldSprite.SetActive(shieldState);
    }

    protected override void Update()
    {
        base.Update();
        // When invincibility ends, the InvincibleState setter turns both sprites white again.
        if (invincibleState)
        {
            LerpSpriteColor();
        }
    }

    void LerpSpriteColor()
    {
        Color fromColor, toColor;
        if(invincibleSpriteGoingToColor)
        {
            fromColor = invincibleSpriteFromColor;
            toColor = invincibleSpriteToColor;
        }
        else
        {
            fromColor = invincibleSpriteToColor;
            toColor = invincibleSpriteFromColor;
        }

        tk2dSprite sprite = shieldState ? tk2dShieldSprite : tk2dNormalSprite;

        // With a lerp time of 0.5, 0.25 seconds into a leg gives t = 0.5, the midpoint color;
        // Color.Lerp clamps t above 1 to the end color.
        float t = (Time.time - invincibleSpriteLerpStartTime) / invincibleSpriteLerpTime;
        sprite.color = Color.Lerp(fromColor,toColor, t);
        
        if (t >= 1f)
        {
            invincibleSpriteLerpStartTime = Time.time;
            invincibleSpriteGoingToColor = !invincibleSpriteGoingToColor;
        }
    }
    # endregion
}
