/*
 * Runs a two-phase cycle for a boss stage. After secondsToAppearSwitches, two random board tiles
 * are turned into switch tiles. After secondsToExplodeSwitches, both are restored, and each switch
 * whose sprite shows the on state erupts in a row of flames around it. The phase and its timer are
 * kept in state and countDown, reset each time the component is enabled, and the chosen tiles are
 * held in firstTile and secondTile between PlaceSwitches and ExplodeSwitches. Disabling puts the
 * original prefab back on any switch tiles still pending.
 */
using UnityEngine;

public class Boss2SwitchLogic : MonoBehaviour
{
    public BossBoard board;
    public GameObject prefabOriginalTile;
    public GameObject prefabSwitchTile;
    /// <summary>
    /// Minimum shortest distance around the ring between the two switches, as measured by
    /// lessTileDistance.
    /// </summary>
    public int randomSwitchMinDistance = 10;
    public float secondsToAppearSwitches = 10.0f;
    public float secondsToExplodeSwitches = 20.0f;
    public float secondsToFlamesStay = 5.0f;
    public int explosionTileCount = 2;

    #region Unity funcs
    void OnEnable()
    {
        state = State.WaitingToShowSwitches;
        countDown = secondsToAppearSwitches;
    }

    void OnDisable()
    {
        if(firstTile != null)
        {
            firstTile.ReplaceTileMember(prefabOriginalTile);
            // Switched tiles are restored and kept visible when this is disabled.
            firstTile.gameObject.SetActive(true);
        }

        if(secondTile != null)
        {
            secondTile.ReplaceTileMember(prefabOriginalTile);
            secondTile.gameObject.SetActive(true);
        }

        firstTile = null;
        secondTile = null;
    }

    void Update()
    {
        if(StageManager.Instance != null && StageManager.Instance.CanInteract == false)
            return;

        // One timer serves both phases; each transition reloads it with the next phase's duration.
        countDown -= Time.deltaTime;

        switch(state)
        {
            case State.WaitingToShowSwitches:
                if(countDown < 0)
                {
                    state = State.WaitingToExplodeSwitches;
                    countDown = secondsToExplodeSwitches;
                    PlaceSwitches();
                }
                break;

            case State.WaitingToExplodeSwitches:
                if(countDown < 0)
                {
                    state = State.WaitingToShowSwitches;
                    countDown = secondsToAppearSwitches;
                    ExplodeSwitches();
                }
                break;
        }
    }
    #endregion Unity funcs

    Tile firstTile;
    Tile secondTile;
    void PlaceSwitches()
    {
        // Draws are repeated until the tile is not the boss avatar's tile, so the board needs at
        // least one other valid tile.
        do
        {
            int randIndex = Random.Range(0, board.allValidTiles.Count);
            firstTile = board.allValidTiles[randIndex];
        } while(firstTile == GetComponent<BossAvatarMove>().avatarBoard.MyBoardPosition);

        // The second switch must also be at least randomSwitchMinDistance steps from the first;
        // the same tile gives distance 0, so with a positive minimum the two are always distinct.
        do
        {
            int randIndex = Random.Range(0, board.allValidTiles.Count);
            secondTile = board.allValidTiles[randIndex];
        } while(secondTile == GetComponent<BossAvatarMove>().avatarBoard.MyBoardPosition ||
            lessTileDistance(firstTile, secondTile) < randomSwitchMinDistance);

        (firstTile.ReplaceTileMember(prefabSwitchTile) as BossSwitchTile).messageTarget = gameObject;
        (secondTile.ReplaceTileMember(prefabSwitchTile) as BossSwitchTile).messageTarget = gameObject;
    }

    void ExplodeSwitches()
    {
        firstTile.ReplaceTileMember(prefabOriginalTile);
        secondTile.ReplaceTileMember(prefabOriginalTile);

        // A switch showing the on sprite burns itself plus explosionTileCount tiles on each side;
        // with the default 2 that is five tiles.
        if (firstTile.GetComponentInChildren<BossSwitchTile>().sprite.GetCurrentSpriteDef().name == "tileSwitchOn")
        {
            CreateFlame(firstTile);
            Tile leftTile = firstTile, rightTile = firstTile;
            for (int i = 0; i < explosionTileCount; i++)
            {
                leftTile = leftTile.previousTile;
                rightTile = rightTile.nextTile;
                CreateFlame(leftTile);
                CreateFlame(rightTile);
            }
        }

        if (secondTile.GetComponentInChildren<BossSwitchTile>().sprite.GetCurrentSpriteDef().name == "tileSwitchOn")
        {
            CreateFlame(secondTile);
            Tile leftTile = secondTile, rightTile = secondTile;
            for (int i = 0; i < explosionTileCount; i++)
            {
                leftTile = leftTile.previousTile;
                rightTile = rightTile.nextTile;
                CreateFlame(leftTile);
                CreateFlame(rightTile);
            }
        }

        // Runs once, after the flames of both switches have been created.
        GetComponent<BossPlayerHealthFlameDamage>().CheckPlayerPositionAgainstFlames();

        firstTile = null;
        secondTile = null;
    }

    void CreateFlame(Tile tile)
    {
        GetComponent<BossFlameContainer>().CreateAutoDestructFlame(tile, secondsToFlamesStay);
    }

    /// <summary>
    /// Counts steps in each direction until b is reached and returns the smaller count: on an
    /// eight-tile ring with b three steps ahead, forward is 3, backward is 5, and the result is 3.
    /// Both walks assume a and b lie on the same closed ring.
    /// </summary>
    int lessTileDistance(Tile a, Tile b)
    {
        Tile tile = a;
        int forwardSteps = 0;
        while(tile != b)
        {
            tile = tile.nextTile;
            forwardSteps++;
        }

        tile = a;
        int backwardSteps = 0;
        while(tile != b)
        {
            tile = tile.previousTile;
            backwardSteps++;
        }

        return Mathf.Min(forwardSteps, backwardSteps);
    }

    float countDown;
    enum State
    {
        WaitingToShowSwitches,
        WaitingToExplodeSwitches,
    }
    State state;
}
