/*
 * Drives one boss's repeating flame attack. A countdown in Update starts the BossAnimation attack.
 * When that animation reports its end, a flame is spawned a set number of tiles behind the boss
 * avatar's board tile and kept in flameList. The countdown only runs while the stage allows
 * interaction, the boss can attack and the boss has not won. Every flame in the list is destroyed
 * when the boss wins or when this component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss1FlameSpawner : MonoBehaviour
{
    public GameObject flamePrefab;
    public float flamesAppearBehindPlayerSec = 10.0f;
    /// <summary>
    /// Reloaded from flamesAppearBehindPlayerSec in OnEnable before Update starts counting it down.
    /// </summary>
    float currentTimeCountdown = 9999.0f;
    public List<GameObject> flameList = new List<GameObject>();

    void OnEnable()
    {
        currentTimeCountdown = flamesAppearBehindPlayerSec;
    }

    void OnDisable()
    {
        SwitchActivated(null);
    }

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so the handlers stay attached across
        // disable and enable.
        GetComponent<BossAnimation>().OnAttackAnimationEnd += OnAttackAnimationEnd;
        GetComponent<BossAnimation>().OnBossWin += OnBossWin;
    }

    void OnDestroy()
    {
        GetComponent<BossAnimation>().OnAttackAnimationEnd -= OnAttackAnimationEnd;
        GetComponent<BossAnimation>().OnBossWin -= OnBossWin;
    }

    void Update()
    {
        if(StageManager.Instance != null && StageManager.Instance.CanInteract == false)
            return;

        if (GetComponent<BossAnimation>().CanAttack == false ||
            GetComponent<BossAnimation>().IsBossWin == true)
            return;

        currentTimeCountdown -= Time.deltaTime;
        // The interval restarts before Attack is called; the flame itself is spawned in
        // OnAttackAnimationEnd, not here.
        if(currentTimeCountdown<0)
        {
            currentTimeCountdown = flamesAppearBehindPlayerSec;
            GetComponent<BossAnimation>().Attack();
        }
    }

    public float flamesMoveTime = 0.3f;
    public float flamesTilesPerSecond = 2.0f;
    public int TilesAppearBehindCount = 3;
    void OnAttackAnimationEnd()
    {
        Debug.Log("SpawnFlame...");
        GameObject newFlame = GameObject.Instantiate(flamePrefab) as GameObject;
        flameList.Add(newFlame);
        newFlame.transform.parent = this.transform;
        Tile baseTile = GetComponent<BossAvatarMove>().avatarBoard.MyBoardPosition;
        // Walks back TilesAppearBehindCount links from the avatar's tile; with the default 3 the
        // flame starts three tiles behind, and a count of 0 puts it on the avatar's own tile.
        for (int i = 0; i < TilesAppearBehindCount; i++)
            baseTile = baseTile.previousTile;
        // The third argument is seconds per tile, so flamesTilesPerSecond 2 passes 0.5.
        newFlame.GetComponent<BossFlame>().SetTile(baseTile, gameObject, 1.0f / flamesTilesPerSecond, flamesMoveTime);
    }

    void OnBossWin()
    {
        SwitchActivated(null);
    }

    void SwitchActivated(GameObject switchGameObject)
    {
        Debug.Log("Clearing all Flames!!!");

        // Destroyed flames compare equal to null in Unity and are skipped; the list is emptied
        // either way.
        foreach (var i in flameList)
        {
            if (i != null)
                GameObject.Destroy(i);
        }
        flameList.Clear();
    }
}
