/*
 * Builds and manages a tile board laid out on a diagonal grid, and links the player avatar, the
 * dice grid and the camera to it. Tiles are created either as a full sizeX by sizeY grid
 * (CreateBoard) or from level data (CreateBoardByData), which can leave holes and chains tiles
 * through previousTile/nextTile links. The avatar must be instantiated before SignEvents
 * subscribes to its tile events and to the grid's dice and explosion events; OnDestroy removes the
 * same handlers. Subclasses override the empty movement and landing hooks. ClearInGameBoard
 * destroys everything placed under the three transform roots so a new board can be built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clase base para inicialización del juego. Incluye métodos genéricos y abstractos que deben ser implementados por los hijos.
/// </summary>
public class GameBoard : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned once for every non-empty board cell.
    /// </summary>
    public Tile tile;

    /// <summary>
    /// Tile footprint; half of each component is the step between neighbouring cells. The default
    /// of -1 gives steps of -0.5, so it must be set before CreateBoard, while CreateBoardByData
    /// overwrites it.
    /// </summary>
    public Vector2 tileSize = new Vector2(-1, -1);

    /// <summary>
    /// Grid extent used by CreateBoard, by the bounds checks and by every full-board scan;
    /// CreateBoardByData takes its row count from the data instead.
    /// </summary>
    public int sizeX = 20;

    public int sizeY = 20;

    public AvatarBoard avatarPrefab;

    /// <summary>
    /// Live avatar; most members dereference it without a null check, so it must exist before they
    /// are called.
    /// </summary>
    public AvatarBoard avatarInGame;

    /// <summary>
    /// Indexed as board[i][j] with row i first; cells loaded from data may hold null for holes.
    /// </summary>
    protected List<List<Tile>> board = new List<List<Tile>>();

    private tk2dSpriteCollectionData m_tilesCollection;

    private tk2dSpriteCollectionData m_sceneColletion;

    private List<tk2dSprite> m_backgroundTiles = new List<tk2dSprite>();

    private List<tk2dSprite> m_foregroundTiles = new List<tk2dSprite>();

    /// <summary>
    /// Filled by FindDoors, which appends without clearing, so each further call adds the same
    /// doors again.
    /// </summary>
    protected List<DoorTile> doors = new List<DoorTile>();

    /// <summary>
    /// Prefabs looked up by exact runtime type when turning tile data into tile members.
    /// </summary>
    [SerializeField]
    private List<TileMember> m_tilesMember = new List<TileMember>();

    /// <summary>
    /// Holds a value set and read from outside; nothing in this class uses it.
    /// </summary>
    private int m_nextMoveModifier;

    [SerializeField]
    private tk2dSprite m_genericSceneSprite;

    [SerializeField]
    private GameGrid m_grid;

    [SerializeField]
    private GameTypeEnum m_gameType;
    [SerializeField]
    protected Transform m_tilesTransformRoot;
    [SerializeField]
    protected Transform m_backgroundTransformRoot;
    [SerializeField]
    protected Transform m_foregroundTransformRoot;
    [SerializeField]
    protected BoardCamera m_boardCamera;

    #region Properties.

    public List<TileMember> TilesMember
    {
        get
        {
            return m_tilesMember;
        }

        set
        {
            m_tilesMember = value;
        }
    }

    /// <summary>
    /// Falls back lazily to the StageManager's grid, so an unassigned inspector field still
    /// resolves once the StageManager exists.
    /// </summary>
    public GameGrid Grid
    {
        get
        {
            if ( m_grid == null && StageManager.Instance != null )
            {
                m_grid = StageManager.Instance.GameGrid;
            }

            return m_grid;
        }

        set
        {
            m_grid = value;
        }
    }

    public GameTypeEnum GameType
    {
        get
        {
            return m_gameType;
        }

        set
        {
            m_gameType = value;
        }
    }

    public tk2dSprite GenericSceneSprite
    {
        get
        {
            return m_genericSceneSprite;
        }

        set
        {
            m_genericSceneSprite = value;
        }
    }

    public tk2dSpriteCollectionData TilesCollection
    {
        get
        {
            return m_tilesCollection;
        }

        set
        {
            m_tilesCollection = value;
        }
    }

    public tk2dSpriteCollectionData SceneColletion
    {
        get
        {
            return m_sceneColletion;
        }

        set
        {
            m_sceneColletion = value;
        }
    }

    /// <summary>
    /// Exposes the live list itself, so callers share and can change the board.
    /// </summary>
    public List<List<Tile>> Board
    {
        get
        {
            return board;
        }
    }

    public List<tk2dSprite> BackgroundTiles
    {
        get
        {
            return m_backgroundTiles;
        }

        set
        {
            m_backgroundTiles = value;
        }
    }

    public List<tk2dSprite> ForegroundTiles
    {
        get
        {
            return m_foregroundTiles;
        }

        set
        {
            m_foregroundTiles = value;
        }
    }

    public Transform TilesTransformRoot
    {
        get
        {
            return m_tilesTransformRoot;
        }

        set
        {
            m_tilesTransformRoot = value;
        }
    }

    public Transform BackgroundTransformRoot
    {
        get
        {
            return m_backgroundTransformRoot;
        }

        set
        {
            m_backgroundTransformRoot = value;
        }
    }

    public Transform ForegroundTransformRoot
    {
        get
        {
            return m_foregroundTransformRoot;
        }

        set
        {
            m_foregroundTransformRoot = value;
        }
    }

    public Vector2 TileSize
    {
        get
        {
            return tileSize;
        }

        set
        {
            tileSize = value;
        }
    }

    public BoardCamera BoardCamera
    {
        get
        {
            return m_boardCamera;
        }

        set
        {
            m_boardCamera = value;
        }
    }

    public int NextMoveModifier
    {
        get
        {
            return m_nextMoveModifier;
        }

        set
        {
            m_nextMoveModifier = value;
        }
    }

    /// <summary>
    /// Write-only; forwards straight to the avatar, which must already be instantiated.
    /// </summary>
    public bool AvatarShieldState
    {
        set
        {
            avatarInGame.ShieldState = value;
        }
    }

    public bool AvatarInvincibleState
    {
        set
        {
            avatarInGame.InvincibleState = value;
        }
    }

    #endregion

    #region Unity methods
    #region Awake, Start, Update, Destroy.

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// Removes the handlers that SignEvents adds; removing a handler that was never added leaves a
    /// C# event unchanged, so this is harmless if SignEvents never ran.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if ( avatarInGame != null )
        {
            avatarInGame.OnPassingTile -= OnPassingTile;
            avatarInGame.OnLandTile -= OnLandTile;
        }

        if ( Grid != null )
        {
            Grid.AfterSelectDice -= AfterSelectDice;
            Grid.OnExplodeStones -= OnExplodeStones;
        }
    }

    #endregion
    #endregion

    #region Virtual methods

    /// <summary>
    /// Doors within four links on either side of the avatar's current tile.
    /// </summary>
    [ContextMenu("ListNextDoors")]
    public virtual List<GameObject> ListNextDoors()
    {
        return ListNextDoorsAfterTile( avatarInGame.MyBoardPosition );
    }

    public virtual List<GameObject> ListNextDoorsAfterFinalPosition()
    {
        return ListNextDoorsAfterTile( avatarInGame.FinalPosition );
    }

    public virtual void InitBoard()
    {
        CreateBoard();
    }

    /// <summary>
    /// Order matters: tiles go under the tiles root first, then background and foreground sprites
    /// under their own roots.
    /// </summary>
    public virtual void InitBoardByData( List<List<TileMemberData> > p_gameTiles, List<SpriteElement> p_backgroundTiles, List<SpriteElement> p_foregroundTiles )
    {
        CreateBoardByData( p_gameTiles );
        CreateSceneElements( p_backgroundTiles, m_backgroundTransformRoot );
        CreateSceneElements( p_foregroundTiles, m_foregroundTransformRoot );
    }

    /// <summary>
    /// A null start tile leaves avatarInGame untouched, so a previous avatar, or none, stays in
    /// place.
    /// </summary>
    public virtual void InstantiateAvatar( Tile p_startTile )
    {
        if ( p_startTile == null )
        {
            return;
        }

        Vector3 position = m_tilesTransformRoot.position;
        // The avatar is placed 20 units toward negative z from the tiles root, separating it in
        // depth from the tiles.
        position.z -= 20.0f;
        GameObject avatarObj = Instantiate( avatarPrefab.gameObject, position, Quaternion.identity ) as GameObject;
        avatarInGame = avatarObj.GetComponent<AvatarBoard>();

        avatarInGame.PositionAvatar( p_startTile );

        avatarInGame.transform.parent = m_tilesTransformRoot;

        m_boardCamera.m_avatarTransform = avatarInGame.transform;
    }

    /// <summary>
    /// Metodo virtual que calcula el siguiente tile en el que el avatar debe caer después de que se le pase una cantidad de moves.
    /// </summary>
    /// <param name="avatarPosition"></param>
    /// <param name="moves"></param>
    /// <returns></returns>
    public virtual Tile GetNextMovement( Tile avatarPosition, WalkBehaviour.MovementNumber moves )
    {
        return null;
    }

    /// <summary>
    /// Call only after InstantiateAvatar, or the avatar events are skipped; calling it twice adds
    /// each handler twice.
    /// </summary>
    public virtual void SignEvents()
    {
        if ( avatarInGame != null )
        {
            avatarInGame.OnPassingTile += OnPassingTile;
            avatarInGame.OnLandTile += OnLandTile;
        }

        if ( Grid != null )
        {
            Grid.AfterSelectDice += AfterSelectDice;
            Grid.OnExplodeStones += OnExplodeStones;
        }
    }

    protected virtual void SetPath()
    {
    }

    /// <summary>
    /// Each stone explosion on the grid triggers the camera helper's match effect.
    /// </summary>
    protected virtual void OnExplodeStones( GameGrid.ExplodeStonesEventArgs eventArgs )
    {
        BoardCameraHelper.MakeAMatch();
    }

    protected virtual void AfterSelectDice( GameGrid.ExplodeStonesEventArgs eventArgs )
    {
    }

    protected virtual void MoveAvatar( int moves )
    {
    }

    protected virtual List<Tile> CalculateFinalPosition( Tile avatarPosition, WalkBehaviour.MovementNumber moves )
    {
        return null;
    }

    protected virtual void OnPassingTile( Tile tile )
    {
    }

    protected virtual void OnLandTile( Tile tile )
    {
    }

    public virtual void ClearInGameBoard()
    {
        // The avatar is kept when the last selected stage id is a multiple of 12 and destroyed
        // otherwise; for example, id 24 keeps it and id 25 destroys it.
        if ((NewFlowController.Instance.LastSelectedStageId % 12 != 0) &&  avatarInGame != null){ 
            Destroy( avatarInGame.gameObject );
        }

        ClearBoard();
        ClearForeground();
        ClearBackground();
    }

    private void ClearBoard()
    {
        ClearTransformRoot(m_tilesTransformRoot);
        board.Clear();
    }

    private void ClearForeground()
    {
        ClearTransformRoot(m_foregroundTransformRoot);
        // Remove referências para tile sprites e destruí-los.
        m_foregroundTiles.Clear();
    }

    private void ClearBackground()
    {
        ClearTransformRoot(m_backgroundTransformRoot);
		// Remove referências para tile sprites e destruí-los.
        m_backgroundTiles.Clear();
    }

    /// <summary>
    /// Children are gathered first and then destroyed; Unity's Destroy takes effect at the end of
    /// the frame, so the children remain in the hierarchy until then.
    /// </summary>
    private void ClearTransformRoot(Transform p_transformRoot)
    {
        List<GameObject> sceneObjectsToDestroy = new List<GameObject>();
        foreach (Transform child in p_transformRoot)
        {
            sceneObjectsToDestroy.Add(child.gameObject);
        }

        sceneObjectsToDestroy.ForEach(child =>
        {
            Destroy(child);
        });
    }

    /// <summary>
    /// Compares tile references; the indices are not range-checked, so out-of-range values throw.
    /// </summary>
    public bool CheckAvatarPosition( int iIndex, int jIndex )
    {
        if ( avatarInGame.MyBoardPosition == board[ iIndex ][ jIndex ] )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Bounds come from sizeX and sizeY rather than the list sizes, and an in-range cell must hold
    /// a tile, because a null hole has no Position to read.
    /// </summary>
    public Vector3 GetTilePosition( int indexI, int indexJ )
    {
        if ( indexI >= 0 && indexI < sizeX &&
            indexJ >= 0 && indexJ < sizeY )
        {
            return board[ indexI ][ indexJ ].Position;
        }
        else
        {
            // (-1, -1, -1) marks an out-of-range request.
            return new Vector3( -1, -1, -1 );
        }
    }

    /// <summary>
    /// Checks against the actual list sizes, so it returns null both for out-of-range indices and
    /// for holes.
    /// </summary>
    public Tile GetTileByIndex( int indexI, int indexJ )
    {
        if ( board == null )
        {
            return null;
        }

        if ( indexI < 0 || indexI >= board.Count )
        {
            return null;
        }

        if ( indexJ < 0 || indexJ >= board[ indexI ].Count )
        {
            return null;
        }

        return board[ indexI ][ indexJ ];
    }

    #endregion
    #region General methods
    public void FinishStageWithVictory()
    {
        FinishStage();
        StageManager.Instance.FinishCurrentStageWithVictory();
    }

    public void FinishStageWithLoss( NewFlowController.LoseGameReason loseGameReason )
    {
        FinishStage();
        StageManager.Instance.FinishCurrentStageWithLoss( loseGameReason );
    }

    /// <summary>
    /// In a time-chasing game the follower is stopped before the StageManager records the result;
    /// without a StageManager nothing happens.
    /// </summary>
    private void FinishStage()
    {
        if ( StageManager.Instance == null )
        {
            return;
        }

        if ( GameType == GameTypeEnum.TimeChasing )
        {
            (StageManager.Instance.GameBoard as GameBoardNormal).follower.m_canMove = false;
        }
    }

    public virtual void RetryLevel()
    {
    }

    /// <summary>
    /// Walks outward along the tile chain, checking one previous and one next tile per step, so
    /// doors come interleaved, with the nearest first. The starting tile's own door is not
    /// included, and a null link ends that direction early.
    /// </summary>
    private List<GameObject> ListNextDoorsAfterTile( Tile tile )
    {
        List<GameObject> doors = new List<GameObject>();
        Tile previousTile = tile.previousTile;
        Tile nextTile = tile.nextTile;
        
		// For example, with all links present, the tiles one to four steps behind and one to four
		// steps ahead are checked, eight tiles in all.
		int doorDistance = 4;
        for ( int i = 0; i < doorDistance; i++ )
        {
            if ( previousTile != null )
            {
                if ( previousTile.Door != null && previousTile.Door.doorType != "None" )
                {
                    doors.Add( previousTile.Door.gameObject );
                }

                previousTile = previousTile.previousTile;
            }

            if ( nextTile != null )
            {
                if (  nextTile.Door != null && nextTile.Door.doorType != "None" )
                {
                    doors.Add(  nextTile.Door.gameObject );
                }

                nextTile = nextTile.nextTile;
            }
        }

        return doors;
    }

    /// <summary>
    /// Scans the sizeX by sizeY area, skipping holes, and collects every tile that carries a door.
    /// </summary>
    protected void FindDoors()
    {
        for ( int i = 0; i < sizeX; i++ )
        {
            for ( int j = 0; j < sizeY; j++ )
            {
                if ( board[ i ][ j ] != null )
                {
                    if ( board[ i ][ j ].Door != null )
                    {
                        doors.Add( board[ i ][ j ].Door );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rows come from the data, so row count and row length may differ from sizeX and sizeY; a null
    /// data entry becomes a null hole in board.
    /// </summary>
    protected void CreateBoardByData( List<List<TileMemberData> > p_gameTiles )
    {
        for ( int i = 0; i < p_gameTiles.Count; i++ )
        {
            board.Add( new List<Tile>() );
        }

        Vector3 originalPos = Vector3.zero;

        // The fixed 184 by 112 footprint gives steps of 92 across and 56 up.
        TileSize = new Vector2( 184, 112 );

        float x = TileSize.x / 2;
        float y = TileSize.y / 2;

        for ( int i = 0; i < p_gameTiles.Count; i++ )
        {
            Vector3 startPos = Vector3.zero;

            GameObject tileLine = new GameObject( "TileLine_" + i );
            tileLine.transform.position = m_tilesTransformRoot.position;
            tileLine.transform.parent = m_tilesTransformRoot;

            for ( int j = 0; j < p_gameTiles[ i ].Count; j++ )
            {
                // Position is root + i*(x, -y) + j*(x, y); for cell (1, 2) that is (92*3, -56 +
                // 112*1), or (276, 56) from the root.
                Vector3 pos = startPos + originalPos + m_tilesTransformRoot.position;

                if ( p_gameTiles[ i ][ j ] == null )
                {
                    board[ i ].Add( null );
                }
                else
                {
                    GameObject newTileObject = Instantiate( tile.gameObject, pos, Quaternion.identity ) as GameObject;
                    Tile newTile = newTileObject.GetComponent<Tile>();

                    newTile.name = "Tile_" + i + "_" + j;
                    newTile.transform.parent = tileLine.transform;

                    newTile.IndexI = i;
                    newTile.IndexJ = j;

                    // The prefab is chosen by the data's runtime type; if no match exists,
                    // AddTileMember receives null.
                    newTile.AddTileMember( GetTileMemberPrefabByTileMemberData( p_gameTiles[ i ][ j ] ),
                        										p_gameTiles[ i ][ j ],
                        										m_tilesCollection );

                    // Seta o tile type.
                    newTile.m_type = p_gameTiles[ i ][ j ].TileType;

                    board[ i ].Add( newTile );
                }

                startPos += new Vector3( x, y, 0 );
            }

            originalPos += new Vector3( x, -y, 0 );
        }

        // Associa os Tiles.
        for ( int i = 0; i < sizeX; i++ )
        {
            // Linking walks sizeX by sizeY indices and reads p_gameTiles at the same place, so the
            // data must be at least that large in both directions.
            for ( int j = 0; j < sizeY; j++ )
            {
                if ( board[ i ][ j ] != null )
                {	
                    // -1 means no link; anything lower is rejected with an exception, while any
                    // other value is used directly as a board index.
                    if ( p_gameTiles[ i ][ j ].PreviousTileIndex.X < -1 )
                    {
                        throw new Exception( "Invalid PreviousTileIndex.X: " + p_gameTiles[ i ][ j ].PreviousTileIndex.X );
                    }

                    if ( p_gameTiles[ i ][ j ].PreviousTileIndex.X != -1 )
                    {
                        board[ i ][ j ].previousTile = board[ p_gameTiles[ i ][ j ].PreviousTileIndex.X ][ p_gameTiles[ i ][ j ].PreviousTileIndex.Y ];
                    }

                    if ( p_gameTiles[ i ][ j ].NextTileIndex.X != -1 )
                    {
                        board[ i ][ j ].nextTile = board[ p_gameTiles[ i ][ j ].NextTileIndex.X ][ p_gameTiles[ i ][ j ].NextTileIndex.Y ];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first prefab whose runtime type equals the mapped type exactly, so a subclass
    /// does not match; an unmapped data type yields null.
    /// </summary>
    protected TileMember GetTileMemberPrefabByTileMemberData( TileMemberData p_tileMemberData )
    {
        TileMember result = null;

        Type equivalentTileMemberType = GetEquivalentTileMemberType( p_tileMemberData.GetType() );
        foreach ( TileMember tileMember in m_tilesMember )
        {
            if ( tileMember.GetType() == equivalentTileMemberType )
            {
                result = tileMember;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Fixed mapping from each tile data class to its component class; any other type, including a
    /// subclass of a listed one, returns null.
    /// </summary>
    protected Type GetEquivalentTileMemberType( Type p_tileMemberDataType )
    {
        Type result = null;

        if ( p_tileMemberDataType == typeof( BonusTileMemberData ) )
        {
            result = typeof( BonusTile );
        }
        else if ( p_tileMemberDataType == typeof( CrossroadsTileMemberData ) )
        {
            result = typeof( CrossroadsTile );
        }
        else if ( p_tileMemberDataType == typeof( DeathTileMemberData ) )
        {
            result = typeof( DeathTile );
        }
        else if ( p_tileMemberDataType == typeof( DoorTileMemberData ) )
        {
            result = typeof( DoorTile );
        }
        else if ( p_tileMemberDataType == typeof( MysteryTileMemberData ) )
        {
            result = typeof( MysteryTile );
        }
        else if ( p_tileMemberDataType == typeof( PressureTileDoorMemberData ) )
        {
            result = typeof( PressureTileDoor );
        }
        else if ( p_tileMemberDataType == typeof( PressureTileTrapMemberData ) )
        {
            result = typeof( PressureTileTrap );
        }
        else if ( p_tileMemberDataType == typeof( ShortCutTileMemberData ) )
        {
            result = typeof( ShortcutTile );
        }
        else if ( p_tileMemberDataType == typeof( TrapTileMemberData ) )
        {
            result = typeof( TrapTile );
        }
        else if ( p_tileMemberDataType == typeof( TreasureTileMemberData ) )
        {
            result = typeof( TreasureTile );
        }
        else if ( p_tileMemberDataType == typeof( TileMemberData ) )
        {
            result = typeof( TileMember );
        }

        return result;
    }

    /// <summary>
    /// A null or empty list creates nothing, and null entries are skipped. Each element clones the
    /// generic sprite at its stored position and shows its sprite index from the scene collection.
    /// </summary>
    protected void CreateSceneElements( List<SpriteElement> p_spriteElements, Transform p_transformRoot )
    {
        if ( p_spriteElements != null && p_spriteElements.Count > 0 )
        {
            for ( int i = 0; i < p_spriteElements.Count; i++ )
            {
                if ( p_spriteElements[ i ] != null )
                {
                    tk2dSprite newSpriteElement = null;

                    newSpriteElement = ( Instantiate( m_genericSceneSprite.gameObject, p_spriteElements[ i ].Position, Quaternion.identity ) as GameObject ).GetComponent<tk2dSprite>();

                    newSpriteElement.SetSprite( m_sceneColletion, p_spriteElements[ i ].SpriteIndex );

                    newSpriteElement.transform.parent = p_transformRoot;
                }
            }
        }
    }

    /// <summary>
    /// Every cell gets a tile, with no holes; positions and parenting use this object's transform
    /// instead of the tiles root.
    /// </summary>
    protected void CreateBoard()
    {
        for ( int i = 0; i < sizeX; i++ )
        {
            board.Add( new List<Tile>() );
        }

        Vector3 originalPos = Vector3.zero;

        // Uses the tileSize field as set in the inspector, unlike CreateBoardByData, which forces
        // its own size.
        float x = tileSize.x / 2;
        float y = tileSize.y / 2;

        for ( int i = 0; i < sizeX; i++ )
        {
            //为了避免多边形层级过多。将同样的y值的层级分组
            GameObject tileLine = new GameObject( "TileLine_" + i );
            tileLine.transform.position = transform.position;
            tileLine.transform.parent = transform;

            Vector3 startPos = Vector3.zero;
            for ( int j = 0; j < sizeY; j++ )
            {
                Vector3 pos = startPos + originalPos + transform.position;
                GameObject newTileObject = Instantiate( tile.gameObject, pos, Quaternion.identity ) as GameObject;
                Tile newTile = newTileObject.GetComponent<Tile>();

                newTile.name = "Tile_" + i + "_" + j;
                newTile.transform.parent = tileLine.transform;//统一挂在tilelinne父物体下面，避免树状结构层级过多
                newTile.IndexI = i;
                newTile.IndexJ = j;
                board[ i ].Add( newTile );

                startPos += new Vector3( x, y, 0 );
            }

            originalPos += new Vector3( x, -y, 0 );
        }
    }

    /// <summary>
    /// Out-of-range indices give an empty list; neighbours off the grid or on null holes are left
    /// out, and the rest are added in the order i+1, j-1, i-1, j+1.
    /// </summary>
    protected List<Tile> FindNeighbors( int indexI, int indexJ )
    {
        List<Tile> neihbors = new List<Tile>();
        if ( indexI >= 0 && indexI < sizeX &&
             indexJ >= 0 && indexJ < sizeY )
        {
            // Left
            if ( indexI + 1 < sizeX && board[ indexI + 1 ][ indexJ ] != null )
            {
                neihbors.Add( board[ indexI + 1 ][ indexJ ] );
            }

            // Up
            if ( indexJ - 1 >= 0 && board[ indexI ][ indexJ - 1 ] != null )
            {
                neihbors.Add( board[ indexI ][ indexJ - 1 ] );
            }

            // Right
            if ( indexI - 1 >= 0 && board[ indexI - 1 ][ indexJ ] != null )
            {
                neihbors.Add( board[ indexI - 1 ][ indexJ ] );
            }

            // Down
            if ( indexJ + 1 < sizeY && board[ indexI ][ indexJ + 1 ] != null )
            {
                neihbors.Add( board[ indexI ][ indexJ + 1 ] );
            }
        }

        return neihbors;
    }

    /// <summary>
    /// Moves the count toward zero without crossing it: a slow of 3 turns -5 into -2 and 2 into 0.
    /// </summary>
    protected int SlowMovement( int slowAmount, int currentMovement )
    {
        if ( currentMovement < 0 )
        {
            return Mathf.Min( currentMovement + slowAmount, 0 );
        }
        else
        {
            return Mathf.Max( currentMovement - slowAmount, 0 );
        }
    }

    /// <summary>
    /// Only changes tints: the avatar's current final tile returns to white and the new one turns
    /// green; FinalPosition itself is not reassigned.
    /// </summary>
    protected void HighlightFinalPosition( Tile finalPosition )
    {
        if ( avatarInGame.FinalPosition != null )
        {
            avatarInGame.FinalPosition.TintTile( Color.white , false);
        }

        if ( finalPosition != null )
        {
            finalPosition.TintTile( Color.green , false);
        }
    }

    #endregion
}
