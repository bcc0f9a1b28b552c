/*
 * Board variant for boss arena stages: instead of building tiles it places the scene sprites,
 * activates the boss for the current world and adopts an avatar already present in the scene. Dice
 * results reach MoveAvatar through AfterSelectDice, and attack tiles are chosen at random from the
 * occupied cells and can be numbered on screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameBoardArena : GameBoard
{
    public enum ArenaPhases
    {
        DodgePhase,
        AttackPhase,
        HybridPhase
    }

    public GameBoardArena()
    {

    }

    protected override void Awake()
    {
        // Logs the map id minus one as the boss to load, without loading anything.
        Debug.Log( " ++++++++++ Boss To Load: " + (UIMenuManager.Instance.SelectedMapId - 1));
    }

    protected override void Update()
    {
    }

    public override void InitBoard()
    {
        base.InitBoard();
    }

    /// <summary>
    /// CreateBoardByData is not called here, so p_gameTiles is ignored and board stays as it was.
    /// </summary>
    public override void InitBoardByData( List<List<TileMemberData> > p_gameTiles,
        List<SpriteElement> p_backgroundTiles,
        List<SpriteElement> p_foregroundTiles )
    {
        CreateSceneElements( p_backgroundTiles, m_backgroundTransformRoot );
        CreateSceneElements( p_foregroundTiles, m_foregroundTransformRoot );

        Debug.Log( " ++++++++++ Boss To Load: " + (StageManager.Instance.CurrentWorld - 1));
        // The boss slot is the world number minus one; world 3 activates boss 2.
        BossController.Instance.ActivateBoss(StageManager.Instance.CurrentWorld - 1, this, Grid);
 
        // Adopts whichever AvatarBoard is found in the scene and resets it, so one must exist or
        // ResetState throws.
        avatarInGame = FindObjectOfType(typeof(AvatarBoard)) as AvatarBoard;
        avatarInGame.ResetState();
    }

    protected override void OnExplodeStones( GameGrid.ExplodeStonesEventArgs eventArgs )
    {
        base.OnExplodeStones( eventArgs );
    }

    protected override void AfterSelectDice( GameGrid.ExplodeStonesEventArgs eventArgs )
    {
        // The selected number is passed on reduced by one; MoveAvatar here does nothing with it.
        MoveAvatar( eventArgs.SelectedNumber - 1 );
    }

    protected override void MoveAvatar( int moves )
    {

    }

    /// <summary>
    /// Calcula a casa de destino considerando somente o próximo número.
    /// </summary>
    protected override List<Tile> CalculateFinalPosition( Tile avatarPosition, WalkBehaviour.MovementNumber moves )
    {	
        // A snared avatar cannot move, so no path is produced.
        if ( avatarPosition == null || avatarInGame.AvatarInjured == AvatarBoard.InjuredState.Snared )
        {
            return null;
        }

        Tile destinationTarget = avatarPosition;
        List<Tile> path = new List<Tile>();

        // Once the chain ends, the walk turns back and stays backward for the remaining steps.
        bool fowards = true;

        // Runs initNumber + 1 steps; with initNumber 2 from a tile whose next tile A is the last
        // one, the path is A, the start tile, then the tile before the start.
        for ( int m = 0; m <= moves.initNumber; m++ )
        {
            if ( fowards && destinationTarget.nextTile != null )
            {
                destinationTarget = destinationTarget.nextTile;
                path.Add( destinationTarget );
            }
            else
            {
                fowards = false;
                destinationTarget = destinationTarget.previousTile;
                path.Add( destinationTarget );
            }
        }

        return path;
    }

    protected override void OnLandTile( Tile tile )
    {
    }

    /// <summary>
    /// Resets each tile's tint and number, then empties the caller's list.
    /// </summary>
    public void ClearMarkedTiles( List<Tile> markedTiles )
    {
        foreach ( Tile tile in markedTiles )
        {
            tile.TintTile( Color.white, false );
            tile.ClearNumber();
        }

        markedTiles.Clear();
    }

    /// <summary>
    /// The break leaves only the inner loop, so a Start tile in a later row replaces one found in
    /// an earlier row.
    /// </summary>
    private void InitializeAvatarAndBossData()
    {
        // Encontra o tile de start.
        Tile startTile = null;
        for ( int i = 0; i < sizeX; i++ )
        {
            for ( int j = 0; j < sizeY; j++ )
            {
                if ( board[ i ][ j ] != null )
                {
                    if ( board[ i ][ j ].m_type == Tile.TileType.Start )
                    {
                        startTile = board[ i ][ j ];
                        Debug.Log( "START TILE FOUND..." );
                        break;
                    }
                }
            }
        }

        InstantiateAvatar( startTile );
    }

    /// <summary>
    /// Appends randomly chosen, distinct, non-hole tiles to the caller's list, never the avatar's
    /// own tile; when tint is set they are numbered 1, 2, 3 in the order picked.
    /// </summary>
    public void MarkAttackTiles( int quantidadeTiles, List<Tile> tiles, bool tint )
    {
        List<Vector2> indexList = new List<Vector2>();
        for ( int i = 0; i < sizeX; i++ )
        {
            for ( int j = 0; j < sizeY; j++ )
            {
                if ( board[ i ][ j ] != null )
                {
                    indexList.Add( new Vector2( i, j ) );
                }
            }
        }
        List<int> usedIndices = new List<int>();
        int markedCount = 0;
        // Rejected picks do not count, so the loop keeps drawing until enough new tiles are found.
        while ( markedCount < quantidadeTiles )
        {
            int randomIndex = Random.Range( 0, indexList.Count - 1 );
            Tile tile = GetTileByIndex( ( int )indexList[ randomIndex ].x, ( int )indexList[ randomIndex ].y );

            if ( usedIndices.Contains( randomIndex ) || avatarInGame.MyBoardPosition == tile  )
            {
                continue;
            }

            usedIndices.Add( randomIndex );

            tiles.Add( tile );

            if ( tint )
            {
                tile.PlaceNumber( markedCount + 1 );
            }

            markedCount++;
        }
    }

    public void MarkDodgeTiles( int quantidadeTiles, List<Tile> tiles, bool tint )
    {
    }

    public void MarkDangerousTiles()
    {
    }

    public void MarkHybridTiles()
    {
    }

    public void ExecuteBossAttack()
    {
    }

    public void ExecuteAvatarAttack()
    {
    }
}
