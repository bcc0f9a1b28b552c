/*
 * Runs an attack cycle that starts when ShortcutTileTeleportAvatar receives tileToInitStateMachine
 * while the machine is waiting. The machine then waits timeBossAttackAfterPlayerTeleportSec and
 * starts the boss attack animation. When the animation ends, it burns the whole ring from that
 * tile for timeFlamesStaySec, then goes back to waiting. countDown runs down every frame in every
 * state but is read only in the two timed states. A hit on the boss during the attack sends the
 * machine back to waiting.
 */
using UnityEngine;

public class Boss6FlameLogic : MonoBehaviour
{
    public Tile tileToInitStateMachine;
    public enum State
    {
        WaitPlayerEnterCentralArea,
        BossWaitToAttack,
        BurstInFlame,
        WaitToShowSwitches,
    }

    State state;
    float countDown;
    public float timeBossAttackAfterPlayerTeleportSec = 10.0f;
    public float timeFlamesStaySec = 10.0f;

    void OnEnable()
    {
        state = State.WaitPlayerEnterCentralArea;
        GetComponent<BossAnimation>().OnAttackAnimationEnd += OnAttackAnimationEnd;
        GetComponent<BossHealth>().OnHealthDecrease += OnHealthDecrease;
    }
    
    void OnDisable()
    {
        GetComponent<BossAnimation>().OnAttackAnimationEnd -= OnAttackAnimationEnd;
        GetComponent<BossHealth>().OnHealthDecrease -= OnHealthDecrease;
    }

    void Update()
    {
        if(StageManager.Instance != null && StageManager.Instance.CanInteract == false)
            return;

        countDown -= Time.deltaTime;
        switch(state)
        {
            // Nothing happens here; only ShortcutTileTeleportAvatar moves the machine out of this
            // state.
            case State.WaitPlayerEnterCentralArea:
                break;

            case State.BossWaitToAttack:
                if(countDown < 0)
                {
                    state = State.BurstInFlame;
                    GetComponent<BossAnimation>().Attack();
                }
                break;

            // This state is left only through OnAttackAnimationEnd or OnHealthDecrease.
            case State.BurstInFlame:
                break;

            // This state waits as long as the flames stay, so it ends as they go out.
            case State.WaitToShowSwitches:
                if(countDown < 0)
                {
                    state = State.WaitPlayerEnterCentralArea;
                    Debug.Log("SHOW SWITCHES!!!!!");
                }
                break;
        }
    }
    
    void ShortcutTileTeleportAvatar(Tile tile)
    {
        if(tile == tileToInitStateMachine)
        {
            Debug.Log("INIT BOSS ATTACK STATE MACHINE");
            if(state == State.WaitPlayerEnterCentralArea)
            {
                state = State.BossWaitToAttack;
                countDown = timeBossAttackAfterPlayerTeleportSec;
            }
        }
    }

    void CreateFlames()
    {
        var flameCont = GetComponent<BossFlameContainer>();
        Tile currTile = tileToInitStateMachine;
        do
        {
            flameCont.CreateAutoDestructFlame(currTile, timeFlamesStaySec);
            currTile = currTile.nextTile;
        } while(currTile != tileToInitStateMachine);
        GetComponent<BossPlayerHealthFlameDamage>().CheckPlayerPositionAgainstFlames();
    }
    
    void OnAttackAnimationEnd()
    {
        // An animation end in any other state is ignored, so it doesn't burn the ring.
        if(state == State.BurstInFlame)
        {
            state = State.WaitToShowSwitches;
            countDown = timeFlamesStaySec;
            CreateFlames();
        }
    }
    
    void OnHealthDecrease()
    {
        // A hit cuts the attack short and drops its end, so the machine goes back to waiting.
        if(state == State.BurstInFlame)
            state = State.WaitPlayerEnterCentralArea;
    }
}
