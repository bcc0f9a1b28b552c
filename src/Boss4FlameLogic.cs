/*
 * Sets three platforms on fire at a fixed interval. Update counts down and asks BossAnimation to
 * attack. When the attack animation ends, three distinct platforms are picked at random, skipping
 * any that hold the boss avatar or are already burning. Each platform is a chain of tiles followed
 * through nextTile until null, and every tile on it gets a flame that removes itself after
 * secondsToFlamesStay. Handlers are attached only while the component is enabled, and a hit on the
 * boss clears the flames.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss4FlameLogic : MonoBehaviour
{
	public List<Tile> platforms;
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
        int firstPutInFlamesIndex;
        // Three rejection loops keep the indices distinct; they can only finish if at least three
        // platforms are free of both the avatar and flames.
        do
        {
            firstPutInFlamesIndex = Random.Range(0, platforms.Count);
        } while(isPlayerInThisPlatform(platforms[firstPutInFlamesIndex]) ||
            isPlatformInFlames(platforms[firstPutInFlamesIndex]));

        int secondPutInFlamesIndex;
        do
        {
            secondPutInFlamesIndex = Random.Range(0, platforms.Count);
        } while(firstPutInFlamesIndex == secondPutInFlamesIndex ||
            isPlayerInThisPlatform(platforms[secondPutInFlamesIndex]) ||
            isPlatformInFlames(platforms[secondPutInFlamesIndex]));

        int thirdPutInFlamesIndex;
        do
        {
            thirdPutInFlamesIndex = Random.Range(0, platforms.Count);
        } while(firstPutInFlamesIndex == thirdPutInFlamesIndex ||
            secondPutInFlamesIndex == thirdPutInFlamesIndex ||
            isPlayerInThisPlatform(platforms[thirdPutInFlamesIndex]) ||
            isPlatformInFlames(platforms[thirdPutInFlamesIndex]));

        putInflames(platforms[firstPutInFlamesIndex]);
        putInflames(platforms[secondPutInFlamesIndex]);
        putInflames(platforms[thirdPutInFlamesIndex]);
    }
    
    void OnHealthDecrease()
    {
        GetComponent<BossFlameContainer>().Clear(0f);
    }
    
    /// <summary>
    /// Follows the platform from its first tile through nextTile until null, so the platform counts
    /// as occupied if the avatar is on any of its tiles.
    /// </summary>
    bool isPlayerInThisPlatform(Tile platform)
    {
        var bossAvatar = GetComponent<BossAvatarMove>().avatarBoard;
        while(platform != null)
        {
            if(bossAvatar.MyBoardPosition == platform)
                return true;
            platform = platform.nextTile;
        }
        return false;
    }

    bool isPlatformInFlames(Tile platform)
    {
        // Only the given tile is tested, which for a platform is its first tile.
        return GetComponent<BossFlameContainer>().isTileInflames(platform);
    }
    
    void putInflames(Tile platform)
    {
        var flames = GetComponent<BossFlameContainer>();
        while(platform != null)
        {
            flames.CreateAutoDestructFlame(platform, secondsToFlamesStay);
            platform = platform.nextTile;
        }
    }
}
