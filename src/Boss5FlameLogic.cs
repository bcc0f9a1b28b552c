/*
 * Burns a whole ring of tiles at a fixed interval. Update counts down and triggers the boss attack
 * animation. When the animation ends, a self-removing flame is placed on every tile from baseTile
 * around through nextTile back to baseTile, and then the player's position is checked against the
 * flames. Handlers are attached while the component is enabled, and a hit on the boss clears the
 * flames.
 */
using UnityEngine;

public class Boss5FlameLogic : MonoBehaviour
{
    public Tile baseTile;
    public float secondsToAppearFlames = 10.0f;
    public float secondsToFlamesStay = 5.0f;
    float countDown = 999999f;

    void OnEnable()
    {
        countDown = secondsToAppearFlames;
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
        if(countDown < 0)
        {
            countDown = secondsToAppearFlames;
            GetComponent<BossAnimation>().Attack();
        }
    }

    void OnAttackAnimationEnd()
    {
        var flameCont = GetComponent<BossFlameContainer>();
        Tile currTile = baseTile;
        // A do-while so baseTile is burnt before the loop test; following nextTile from baseTile
        // must lead back to it.
        do
        {
            flameCont.CreateAutoDestructFlame(currTile, secondsToFlamesStay);
            currTile = currTile.nextTile;
        } while(currTile != baseTile);
        GetComponent<BossPlayerHealthFlameDamage>().CheckPlayerPositionAgainstFlames();
    }
    
    void OnHealthDecrease()
    {
        GetComponent<BossFlameContainer>().Clear(0f);
    }
}
