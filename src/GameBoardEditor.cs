/*
 * Runs the editable board for one stage in the Unity scene. It holds a grid of TileEditor objects
 * built from nested lists of TileMemberData, plus free-placed background and foreground sprite
 * layers, each parented under its own transform root. Each frame, while the UI is in Board state,
 * Update removes a sprite hit on mouse button 1 or places the selected sprite on button 0, in
 * whichever of background or foreground is editable. Each sprite added or removed is mirrored into
 * StageEditorManager's stage data lists, matched by a shared Index that the count index fields
 * hand out. SetPath walks the grid from the Start tile and writes previous and next indices into
 * each tile's data, so CreateBoard or ResizeBoard must have filled m_board first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// GameBoardEditor.
/// 
/// GameBoard Editor Manager - Controls all the components that refers a single
/// stage board's elements
/// 
///  - GameBoard
///  - Foreground Tiles
///  - Background Tiles
///  - it's backups
/// 
/// </summary>
public class GameBoardEditor : MonoBehaviour
{
    /// <summary>
    /// Prefab whose gameObject is cloned once for every grid cell in CreateBoardByData.
    /// </summary>
    [SerializeField] protected TileEditor m_tileEditor;
    /// <summary>
    /// Searched by GetTileMemberPrefabByTileMemberData for the first entry whose exact runtime type
    /// matches a data type.
    /// </summary>
    [SerializeField] protected List<TileMember> m_tilesMember = new List<TileMember>();
    /// <summary>
    /// Half of each component is the step between neighbouring cells in CreateBoardByData; left at
    /// zero, every tile spawns on the tiles root.
    /// </summary>
    [SerializeField] protected Vector2 m_tileSize = new Vector2(0, 0);

    /// <summary>
    /// Template cloned by CreateSpriteElementEditor for every background and foreground sprite.
    /// </summary>
    [SerializeField] protected SpriteElementEditor m_genericSpriteElementEditor;

    /// <summary>
    /// The three roots separate the layers: ClearTransformRoot destroys their children, and
    /// SetChildrenVisible and SetChildrenEditable act on everything beneath them.
    /// </summary>
    [SerializeField] protected Transform m_tilesTransformRoot;
    [SerializeField] protected Transform m_backgroundTransformRoot;
    [SerializeField] protected Transform m_foregroundTransformRoot;

    // states
    protected bool m_visible;
    /// <summary>
    /// Next Index handed to a new background sprite. It grows on each add and is reset to zero when
    /// the layer is cleared or its data list empties. setBackgroundTiles recounts it. A removal
    /// below the top does not lower it, so live indices can have gaps.
    /// </summary>
    protected int m_backgroundCountIndex;
    /// <summary>
    /// Foreground counterpart of m_backgroundCountIndex, with the same rules.
    /// </summary>
    protected int m_foregroundCountIndex;

    //backups?
    protected SpriteElementEditor m_highlightedSpriteElementEditor;


    // instance
    private static GameBoardEditor m_instance;

    /// <summary>
    /// Looked up with FindObjectOfType on first use and cached afterwards; yields null while no
    /// GameBoardEditor exists in the scene.
    /// </summary>
    public static GameBoardEditor Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(GameBoardEditor)) as GameBoardEditor;
            }

            return m_instance;
        }
    }

    // Refers

    public TileEditor TileEditor
    {
        get { return m_tileEditor; }
    }

    public Vector2 TileSize
    {
        get { return m_tileSize; }
    }

    public List<TileMember> TilesMember
    {
        get { return m_tilesMember; }
    }

    // board

    protected List<List<TileEditor>> m_board = new List<List<TileEditor>>();
    /// <summary>
    /// Indexed [i][j], where i is the row from the outer data list and j the column. Each
    /// TileEditor.Index holds the same (i, j) pair.
    /// </summary>
    public List<List<TileEditor>> Board
    {
        get { return m_board; }
    }

    // background

    protected List<SpriteElementEditor> m_backgroundTiles = new List<SpriteElementEditor>();
    /// <summary>
    /// Scene editors for the background layer, kept in step with StageData's BackgroundTiles
    /// through their shared Index values.
    /// </summary>
    public List<SpriteElementEditor> BackgroundTiles
    {
        get { return m_backgroundTiles; }
        protected set { m_backgroundTiles = value; }
    }

    // sort to use countIndex on another areas.
    protected List<SpriteElementEditor> m_foregroundTiles = new List<SpriteElementEditor>();
    public List<SpriteElementEditor> ForegroundTiles
    {
        get { return m_foregroundTiles; }
        protected set { m_foregroundTiles = value; }
    }

    /// <summary>
    /// Public setter lets other code move the counter; AddBackgroundTile advances it through this
    /// property.
    /// </summary>
    public int BackgroundCountIndex
    {
        get { return m_backgroundCountIndex; }
        set { m_backgroundCountIndex = value; }
    }

    public int ForegroundCountIndex
    {
        get { return m_foregroundCountIndex; }
        set { m_foregroundCountIndex = value; }
    }

    // states

    public bool Visible
    {
        get { return m_visible; }
        protected set { m_visible = value; }
    }

    /// <summary>
    /// The setter tints the old element white and the new one magenta, so only one element shows
    /// this highlight. Assigning null just clears it. Reassigning the same element tints it white
    /// and then magenta again, leaving it highlighted.
    /// </summary>
    public SpriteElementEditor HighlightedSpriteElementEditor
    {
        get { return m_highlightedSpriteElementEditor; }
        set
        {
            if (m_highlightedSpriteElementEditor != null)
            {
                m_highlightedSpriteElementEditor.TintSprite(Color.white);
            }

            m_highlightedSpriteElementEditor = value;

            if (m_highlightedSpriteElementEditor != null)
            {
                m_highlightedSpriteElementEditor.TintSprite(Color.magenta);
            }
        }
    }

    //----------------
    // life cycle
    //----------------

    void Update()
    {
        // Nothing happens unless both managers exist and the UI is in Board state.
        if (StageEditorManager.Instance != null && UIEditorManager.Instance != null && UIEditorManager.Instance.State == UIManagerState.Board)
        {
            // Background takes priority: when both layers are editable, the else-if means the
            // foreground branch never runs.
            if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Background))
            {
                // Removal of a sprite hit by mouse button 1 is checked before any placement in the
                // same frame.
                LeftClick(true);

                switch (UIEditorManager.Instance.EditState)
                {
                    case UIEditState.Pencil:
                        // The current counter value becomes the new sprite's Index, and
                        // AddBackgroundTile then advances it. For example, with the counter at 3
                        // the sprite gets Index 3 and the counter becomes 4.
                        if (Input.GetMouseButtonDown(0) && MouseInside2DCamera())
                        {
                            AddBackgroundTile(UIEditorManager.Instance.SpriteElementReference, m_backgroundCountIndex, GetWorldMousePosition());
                        }
                        break;
                    // Selector mode adds nothing here; only the removal check above runs.
                    case UIEditState.Selector:
                        break;
                }
            }
            else if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Foreground))
            {
                // Same flow as the background branch, applied to the foreground root and counter.
                LeftClick(false);

                switch (UIEditorManager.Instance.EditState)
                {
                    case UIEditState.Pencil:
                        if (Input.GetMouseButtonDown(0) && MouseInside2DCamera())
                        {
                            AddForegroundTile(UIEditorManager.Instance.SpriteElementReference, m_foregroundCountIndex, GetWorldMousePosition());
                        }
                        break;
                    case UIEditState.Selector:
                        break;
                }
            }
        }
    }

    //-------------------------
    // board
    //-------------------------

    public void CreateBoard(List<List<TileMemberData>> p_gameTiles)
    {
        // CreateBoardByData appends rows to m_board without clearing it, so this is meant for an
        // empty board; ResizeBoard clears first.
        CreateBoardByData(p_gameTiles);
    }

    public void ResizeBoard(List<List<TileMemberData>> p_gameTiles)
    {
        // Only the board grid is destroyed and emptied before the rebuild; the sprite layers and
        // their stage data are left as they are.
        ClearBoard();
        CreateBoardByData(p_gameTiles);
    }

    //---------------------------------------
	// asset
	//---------------------------------------

    public static GameObject getTilePrefab(TileMemberData p_tileMemberData)
    {

        // Null data gets the empty-tile prefab. Otherwise the exact runtime type picks an index
        // from 0 to 10, in the same order GetTileMemberSpriteName uses. For example,
        // DoorTileMemberData gives 4, so GetTilePrefab(4) is returned.
        GameObject tilePrefab = AssetManager.Instance.prefabTileEmpty;

        if (p_tileMemberData == null)
        {
            return tilePrefab;
        }

        // Types not listed below keep 0, so they share the base TileMemberData prefab because
        // GetType comparisons do not match subclasses.
        int typeIndex = 0;
        if (p_tileMemberData.GetType() == typeof(BonusTileMemberData))
        {
            typeIndex = 1;
        }
        else if (p_tileMemberData.GetType() == typeof(CrossroadsTileMemberData))
        {
            typeIndex = 2;
        }
        else if (p_tileMemberData.GetType() == typeof(DeathTileMemberData))
        {
            typeIndex = 3;
        }
        else if (p_tileMemberData.GetType() == typeof(DoorTileMemberData))
        {
            typeIndex = 4;
        }
        else if (p_tileMemberData.GetType() == typeof(MysteryTileMemberData))
        {
            typeIndex = 5;
        }
        else if (p_tileMemberData.GetType() == typeof(PressureTileDoorMemberData))
        {
            typeIndex = 6;
        }
        else if (p_tileMemberData.GetType() == typeof(PressureTileTrapMemberData))
        {
            typeIndex = 7;
        }
        else if (p_tileMemberData.GetType() == typeof(ShortCutTileMemberData))
        {
            typeIndex = 8;
        }
        else if (p_tileMemberData.GetType() == typeof(TrapTileMemberData))
        {
            typeIndex = 9;
        }
        else if (p_tileMemberData.GetType() == typeof(TreasureTileMemberData))
        {
            typeIndex = 10;
        }
        else if (p_tileMemberData.GetType() == typeof(TileMemberData))
        {
            typeIndex = 0;
        }

        // For any non-null data the result comes from GetTilePrefab, never from prefabTileEmpty.
        tilePrefab = AssetManager.Instance.GetTilePrefab(typeIndex);

        return tilePrefab;
    }

    /// <summary>
    /// Maps the exact runtime type to the same slot order as getTilePrefab, indexing TileNames.
    /// Both null data and unlisted types keep EmptyTileName. By contrast, getTilePrefab sends
    /// unlisted types to slot 0.
    /// </summary>
    public static string GetTileMemberSpriteName(TileMemberData p_tileMemberData)
    {
        string spriteName = AssetManager.Instance.EmptyTileName;

        if (p_tileMemberData == null)
        {
            return spriteName;
        }
        else if (p_tileMemberData.GetType() == typeof(BonusTileMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[1];
        }
        else if (p_tileMemberData.GetType() == typeof(CrossroadsTileMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[2];
        }
        else if (p_tileMemberData.GetType() == typeof(DeathTileMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[3];
        }
        else if (p_tileMemberData.GetType() == typeof(DoorTileMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[4];
        }
        else if (p_tileMemberData.GetType() == typeof(MysteryTileMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[5];
        }
        else if (p_tileMemberData.GetType() == typeof(PressureTileDoorMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[6];
        }
        else if (p_tileMemberData.GetType() == typeof(PressureTileTrapMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[7];
        }
        else if (p_tileMemberData.GetType() == typeof(ShortCutTileMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[8];
        }
        else if (p_tileMemberData.GetType() == typeof(TrapTileMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[9];
        }
        else if (p_tileMemberData.GetType() == typeof(TreasureTileMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[10];
        }
        else if (p_tileMemberData.GetType() == typeof(TileMemberData))
        {
            spriteName = AssetManager.Instance.TileNames[0];
        }

        return spriteName;
    }
    
    

    //---------------------------------------
    // sets
    //---------------------------------------

    // """HARD""" set // here is where we must call model update

    // previous
    private void SetPrevious(TileEditor p_origin, TileEditor p_target)
    {
        // Copies the target's grid index into the origin's PreviousTileIndex, with a null target
        // stored as (-1, -1). A null origin is ignored, but a non-null origin must carry
        // TileMemberData.
        if (p_origin == null)
        {
            return;
        }
        if (p_target == null)
        {
            p_origin.TileMemberData.PreviousTileIndex.X = -1;
            p_origin.TileMemberData.PreviousTileIndex.Y = -1;
        }
        else
        {
            p_origin.TileMemberData.PreviousTileIndex.X = p_target.Index.X;
            p_origin.TileMemberData.PreviousTileIndex.Y = p_target.Index.Y;
        }
    }

    // next
    private void SetNext(TileEditor p_origin, TileEditor p_target)
    {
        // Same as SetPrevious but writes NextTileIndex; (-1, -1) marks a tile with no next.
        if (p_origin == null)
        {
            return;
        }
        if (p_target == null)
        {
            p_origin.TileMemberData.NextTileIndex.X = -1;
            p_origin.TileMemberData.NextTileIndex.Y = -1;
        }
        else
        {
            p_origin.TileMemberData.NextTileIndex.X = p_target.Index.X;
            p_origin.TileMemberData.NextTileIndex.Y = p_target.Index.Y;
        }
    }

    // board logic method

    private CrossroadsTileMemberData getCrossroads(TileEditor tile)
    {

        // Uses as, so subclasses of CrossroadsTileMemberData also count; null for any other data.
        CrossroadsTileMemberData data = tile.TileMemberData as CrossroadsTileMemberData;
        return data;
    }

    private ShortCutTileMemberData getShortcut(TileEditor tile)
    {

        // Returns the data as ShortCutTileMemberData or null, so SetPath can spot shortcut tiles.
        ShortCutTileMemberData data = tile.TileMemberData as ShortCutTileMemberData;
        return data;
    }

    /// <summary>
    /// Returns the four orthogonal cells whose TileMemberData is non-null, in the order bottom,
    /// left, top, right. Row 0's length is used as the width for every row, and an empty m_board
    /// throws at m_board[0]. Out-of-range indices give an empty list. For example, (0,0) on a full
    /// 3x3 board gives (1,0) then (0,1).
    /// </summary>
    protected List<TileEditor> FindNeighbors(int indexI, int indexJ)
    {
        List<TileEditor> neighbors = new List<TileEditor>();

        int iLength = m_board.Count;
        int jLength = m_board[0].Count;

        if (indexI >= 0 && indexI < iLength && indexJ >= 0 && indexJ < jLength)
        {
            // bottom
            if (indexI + 1 < iLength && m_board[indexI + 1][indexJ].TileMemberData != null)
            {
                neighbors.Add(m_board[indexI + 1][indexJ]);
            }

            // left
            if (indexJ - 1 >= 0 && m_board[indexI][indexJ - 1].TileMemberData != null)
            {
                neighbors.Add(m_board[indexI][indexJ - 1]);
            }

            // top
            if (indexI - 1 >= 0 && m_board[indexI - 1][indexJ].TileMemberData != null)
            {
                neighbors.Add(m_board[indexI - 1][indexJ]);
            }

            // right
            if (indexJ + 1 < jLength && m_board[indexI][indexJ + 1].TileMemberData != null)
            {
                neighbors.Add(m_board[indexI][indexJ + 1]);
            }
        }

        return neighbors;
    }

    /// <summary>
    /// Sets the path.
    /// 
    /// Extra Reference:
    /// This is a slightly modified (bugs has been fixed) version of the model's logic for path...
    /// Refer to the game model for better understanding
    /// </summary>
    public void SetPath()
    {
        // Marks from any earlier run are cleared so the walk starts from an unvisited grid.
        foreach (List<TileEditor> tiles in m_board)
        {
            foreach (TileEditor tile in tiles)
            {
                tile.isMarked = false;
            }
        }

        Debug.Log("SETPATH");
        // The walk begins at the first Start tile found in row-major order.
        TileEditor currentStartTile = findStartTile();
        List<ShortCutTileMemberData> shortcutsList = new List<ShortCutTileMemberData>();

        // tilesToEvaluate and previousList are parallel queues. Entry k of previousList is the
        // tile the walk came from when it reached entry k of tilesToEvaluate, with null meaning a
        // fresh branch. Every add and remove below is paired to keep them aligned.
        List<TileEditor> tilesToEvaluate = new List<TileEditor>(); ;
        List<TileEditor> previousList = new List<TileEditor>();
        tilesToEvaluate.Add(currentStartTile);
        previousList.Add(null);

        // Cycle until all the tiles are marked, which means all tiles on the path
        // furthermore this cylce is responsable for reseting the tiles to not mark
        // To reset the tiles along with theirs links from next and previous
        // Place a break instruction in the second while below
        uint i = 0;
        // totalRun caps the outer passes; each pass drains the queue and then may queue one
        // shortcut target.
        uint totalRun = 1000;
        // safeLocker is never reset, so it caps the processed heads over the whole call rather
        // than per pass.
        uint safeLocker = 0;
        uint safeMaxIterations = 1000;

        // shortcut
        uint putBackInList = 0;
        // Also shared across passes; it caps the total shortcut-target checks in the search loop
        // below.
        uint maxPutBackInList = 1000;

        for (i = 0; i < totalRun; i++)
        {
            // Work always happens on the head entry [0]. A straight corridor advances by
            // overwriting slot 0, so the queue only grows at crossroads and shortcut targets.
            while (tilesToEvaluate.Count > 0 && safeLocker < safeMaxIterations)
            {
                Debug.Log("Processing tile: " + tilesToEvaluate[0].Index.X + "," + tilesToEvaluate[0].Index.Y);
                // we have a problem..
                if (tilesToEvaluate[0].isMarked == true)
                {
                    // An already-marked head is unmarked and left in place, so the next iteration
                    // processes it afresh; this retry does not advance safeLocker.
                    Debug.Log("[" + tilesToEvaluate[0].Index.X + "," + tilesToEvaluate[0].Index.Y + "] - Already marked -- remove marking and continue...");
                    tilesToEvaluate[0].isMarked = false;
                    continue;
                }

                // Marking before the neighbour scan keeps this tile out of later neighbour sets;
                // the previous link comes from the matching previousList slot.
                tilesToEvaluate[0].isMarked = true;
                SetPrevious(tilesToEvaluate[0], previousList[0]);

                /// evalute special tiles

                // crossroads
                CrossroadsTileMemberData crossroads = getCrossroads(tilesToEvaluate[0]);
                // shortcut
                ShortCutTileMemberData shortcut = getShortcut(tilesToEvaluate[0]);

                /// the way method

                // find following tile
                List<TileEditor> nextTileToEvaluate = FindNeighbors(tilesToEvaluate[0].Index.X, tilesToEvaluate[0].Index.Y);
                // Marked neighbours are dropped so the walk never steps back onto where it came
                // from or onto finished sections. They are gathered first and removed afterwards
                // because a list cannot change while foreach walks it.
                List<TileEditor> removeFromNextToEvaluate = new List<TileEditor>();
                foreach (TileEditor tileToEvaluate in nextTileToEvaluate)
                {
                    if (tileToEvaluate.isMarked)
                    {
                        removeFromNextToEvaluate.Add(tileToEvaluate);
                    }
                }

                foreach (TileEditor tileToRemove in removeFromNextToEvaluate)
                {
                    nextTileToEvaluate.Remove(tileToRemove);
                }

                // A crossroads' alternative exit is taken out of the neighbour set and queued as
                // its own branch, with this tile as its previous; the remaining neighbours decide
                // the main continuation. For example, with unmarked neighbours A (the alternative)
                // and B, A is queued and B becomes the single next. No SetNext is written for A
                // here.
                if (crossroads != null)
                {
                    // AlternativeNextTileIndex must lie inside m_board.
                    TileEditor goalCrossroads = m_board[crossroads.AlternativeNextTileIndex.X][crossroads.AlternativeNextTileIndex.Y];
                    nextTileToEvaluate.Remove(goalCrossroads);

                    previousList.Add(tilesToEvaluate[0]);
                    tilesToEvaluate.Add(goalCrossroads);
                }

                // shortcut? then store
                if (shortcut != null)
                {
                    // Shortcut tiles are only collected here; their targets are walked after the
                    // queue drains, in the outer loop.
                    shortcutsList.Add(shortcut);
                }

                // With exactly one exit, the walk links and advances in place. For example, head
                // (2,3) with only (2,4) open: previous becomes (2,3), (2,3)'s next is set to
                // (2,4), and the head becomes (2,4), which gets (2,3) as its previous on the next
                // iteration.
                if (nextTileToEvaluate.Count == 1)
                {
                    previousList[0] = tilesToEvaluate[0];
                    SetNext(tilesToEvaluate[0], nextTileToEvaluate[0]);
                    tilesToEvaluate[0] = nextTileToEvaluate[0];
                }
                else if (nextTileToEvaluate.Count == 2)
                {
                    // When other branches are queued, as after a crossroads, the head is rotated
                    // to the back so they run first and may mark one of its two exits. The rotated
                    // tile is already marked, so it returns through the unmark-and-retry branch
                    // and is evaluated again. With nothing else queued, the branch is logged and
                    // dropped.
                    Debug.Log("[" + tilesToEvaluate[0].Index.X + "," + tilesToEvaluate[0].Index.Y + "] - 2 neighbors!!!...");

                    // comes from a CROSSROADS! need to be abordated with maximum of care
                    if (tilesToEvaluate.Count > 1)
                    {
                        Debug.Log(" COMES FROM CROSSROADS !!!  Placing evaluation at the end of the processing queue");
                        // put back processing at the end of queue
                        previousList.Add(previousList[0]);
                        tilesToEvaluate.Add(tilesToEvaluate[0]);

                        tilesToEvaluate.RemoveAt(0);
                        previousList.RemoveAt(0);
                    }
                    // something really wrong has happened, error!
                    else
                    {
                        Debug.LogError("ERROR!!! -- Two way path without any Crossroads before...");
                        tilesToEvaluate.RemoveAt(0);
                        previousList.RemoveAt(0);
                    }
                }
                else if (nextTileToEvaluate.Count > 2)
                {
                    // More than two open exits cannot be resolved; the branch is logged and
                    // dropped.
                    Debug.LogError("GENERIC ERROR!!!...");
                    tilesToEvaluate.RemoveAt(0);
                    previousList.RemoveAt(0);
                }
                else
                {
                    // Dead end: if another branch waits and the next queued tile is an orthogonal
                    // neighbour with data, this tile's next is pointed at it. That joins the
                    // branch onto the following one before the head is popped.
                    Debug.Log(" Removing path from processing");
                    if (tilesToEvaluate.Count > 1)
                    {
                        // This neighbour list is not filtered by marks, unlike the one used for
                        // choosing exits.
                        List<TileEditor> primitiv = FindNeighbors(tilesToEvaluate[0].Index.X, tilesToEvaluate[0].Index.Y);

                        foreach (TileEditor tileToEvaluate in primitiv)
                        {
                            if (tileToEvaluate == tilesToEvaluate[1])
                            {
                                Debug.Log("   FORCE SETTING NEXT IN THE CURRENT PROCESSING ");
                                SetNext(tilesToEvaluate[0], tilesToEvaluate[1]);
                                break;
                            }
                        }
                    }

                    tilesToEvaluate.RemoveAt(0);
                    previousList.RemoveAt(0);
                }
                // Counts each evaluated head towards the shared iteration cap.
                safeLocker++;
            }

            // With no shortcuts collected, the path is complete and the outer loop ends;
            // shortcutsList carries over between passes otherwise.
            if (shortcutsList.Count == 0)
            {
                break;
            }

            // used when we have found a interconection done by a shortcut

            TileEditor primitive = null;
            // Pops shortcut targets from the front until one is found unmarked; a marked target
            // was already reached by the walk. The empty-list break comes after the check, so the
            // last popped target is still kept if unmarked. For example, with [A marked, B
            // unmarked], A is popped and discarded, then B is popped and kept. With [A marked]
            // alone, nothing is kept.
            for (bool searching = true; searching && putBackInList < maxPutBackInList; putBackInList++)
            {
                if (primitive == null && shortcutsList.Count > 0)
                {
                    primitive = m_board[shortcutsList[0].TargetIndex.X][shortcutsList[0].TargetIndex.Y];
                    // advance on the list
                    shortcutsList.RemoveAt(0);
                }

                searching = false;

                // decide if the shortcut path is incomplete or already done
                if (primitive != null)
                {
                    if (primitive.isMarked)
                    {
                        primitive = null;
                        searching = true;
                    }
                }
                else
                {
                    searching = true;
                }

                // if there is no more shortcuts on the list we can abort the process
                if (shortcutsList.Count == 0)
                {
                    break;
                }
            }

            /// if not done put it in the path processing
            if (primitive != null)
            {
                // The target starts a fresh branch with a null previous, so its PreviousTileIndex
                // becomes (-1, -1) when the next pass processes it.
                tilesToEvaluate.Add(primitive);
                previousList.Add(null);
            }
        }
    }

    //---------------------------------------
    // clear
    //---------------------------------------

    public void ClearAllLayers()
    {
        // Clears the grid first, then the two sprite layers together with their stage data lists.
        Debug.Log("ClearAllLayers");
        ClearBoard();
        ClearForeground();
        ClearBackground();
    }

    public void ClearBoard()
    {
        // Only scene objects and the m_board list are cleared; no stage data is touched for the
        // grid.
        ClearTransformRoot(m_tilesTransformRoot);
        m_board.Clear();
    }

    public void ClearForeground()
    {
        // Scene objects and the local list are always cleared; the counter and the stage data list
        // are reset only when StageEditorManager and its StageData exist.
        ClearTransformRoot(m_foregroundTransformRoot);
        m_foregroundTiles.Clear();
        if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null)
        {
            ForegroundCountIndex = 0;
            StageEditorManager.Instance.StageData.BoardElements.ForegroundTiles.Clear();
        }
    }

    public void ClearBackground()
    {
        // Background counterpart of ClearForeground, with the same conditions on stage data.
        ClearTransformRoot(m_backgroundTransformRoot);
        m_backgroundTiles.Clear();
        if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null)
        {
            BackgroundCountIndex = 0;
            StageEditorManager.Instance.StageData.BoardElements.BackgroundTiles.Clear();
        }
    }
    
    //---------------------------------------
    // possessive create, destroy
    //---------------------------------------

    // background

    public void ClearHighlightBackgroundSpriteElementEditor(Index p_index)
    {
        // p_index.X is used as a position in m_backgroundTiles, not matched against the Index
        // field; the two agree while list order follows the numbering, as right after
        // setBackgroundTiles.
        if (m_backgroundTiles != null && p_index != null && m_backgroundTiles.Count > (p_index.X))
        {
            m_backgroundTiles[p_index.X].TintSprite(Color.white);
        }
    }

    public void ClearHighlightForegroundSpriteElementEditor(Index p_index)
    {
        // Same positional lookup as the background version, applied to m_foregroundTiles.
        if (m_foregroundTiles != null && p_index != null && m_foregroundTiles.Count > (p_index.X))
        {
            m_foregroundTiles[p_index.X].TintSprite(Color.white);
        }
    }

    public void AddBackgroundTile(SpriteElement p_spriteElement, int p_spriteElementIndex, Vector3 p_spriteElementPosition)
    {
        // A failed guard returns before anything changes, so the counter does not advance.
        if (p_spriteElement == null || (StageEditorManager.Instance == null)
            || (StageEditorManager.Instance.StageData == null)
            || (StageEditorManager.Instance.StageData.BoardElements == null)
            || (StageEditorManager.Instance.StageData.BoardElements.ForegroundTiles == null))
        {
            return;
        }

        // Advancing first means the next placement from Update gets a fresh index, since Update
        // passes the value read before this call.
        BackgroundCountIndex++;
        // Depth comes from the layer root's z, so sprites stack by layer; x and y come from the
        // caller.
        p_spriteElementPosition.z = m_backgroundTransformRoot.position.z;
        SpriteElementEditor spriteElementEditor = CreateSpriteElementEditor(p_spriteElement, p_spriteElementIndex,
                                                                            p_spriteElementPosition, m_backgroundTransformRoot);

        m_backgroundTiles.Add(spriteElementEditor);

        // The stage data record copies the spawned object's world position, sprite and Index, so
        // Remove, Update and Get lookups can match it to the editor by Index.
        StageEditorManager.Instance.StageData.BoardElements.BackgroundTiles.Add
            (new SpriteElement(spriteElementEditor.transform.position, spriteElementEditor.SpriteIndex, spriteElementEditor.Index));
    }

    protected SpriteElementEditor CreateSpriteElementEditor(SpriteElement p_spriteElement, int p_spriteElementIndex,
                                                            Vector3 p_Position, Transform p_parentTransform)
    {
        // The clone is spawned at the position with no rotation, then reparented; assigning
        // transform.parent keeps its world position.
        GameObject newSpriteElementEditorGO
            = Instantiate(m_genericSpriteElementEditor.gameObject, p_Position, Quaternion.identity) as GameObject;
        newSpriteElementEditorGO.transform.parent = p_parentTransform;
        SpriteElementEditor newSpriteElementEditor = newSpriteElementEditorGO.GetComponent<SpriteElementEditor>();

        // Index comes from the argument while SpriteIndex comes from the element, so callers
        // control the numbering.
        newSpriteElementEditor.Index = p_spriteElementIndex;
        newSpriteElementEditor.SpriteIndex = p_spriteElement.SpriteIndex;
        return newSpriteElementEditor;
    }

    /// <summary>
    /// Foreground counterpart of AddBackgroundTile: the same counter, z and stage data steps on the
    /// foreground root.
    /// </summary>
    public void AddForegroundTile(SpriteElement p_spriteElement, int p_spriteElementIndex, Vector3 p_spriteElementPosition)
    {
        if (p_spriteElement == null || (StageEditorManager.Instance == null)
            || (StageEditorManager.Instance.StageData == null)
            || (StageEditorManager.Instance.StageData.BoardElements == null)
            || (StageEditorManager.Instance.StageData.BoardElements.BackgroundTiles == null))
        {
            return;
        }

        ForegroundCountIndex++;
        p_spriteElementPosition.z = m_foregroundTransformRoot.position.z;
        SpriteElementEditor spriteElementEditor = CreateSpriteElementEditor(p_spriteElement, p_spriteElementIndex,
                                                                            p_spriteElementPosition, m_foregroundTransformRoot);

        m_foregroundTiles.Add(spriteElementEditor);

        StageEditorManager.Instance.StageData.BoardElements.ForegroundTiles.Add
            (new SpriteElement(spriteElementEditor.transform.position, spriteElementEditor.SpriteIndex, spriteElementEditor.Index));
    }

    /// <summary>
    /// Finds the first scene editor and the first stage data entry carrying the index. Both are
    /// removed only when both are found, so a one-sided match changes nothing. Exceptions, such as
    /// those from a missing StageEditorManager, are logged and swallowed.
    /// </summary>
    public void RemoveBackgroundTile(int p_spriteElementIndex)
    {
        try
        {
            SpriteElement spriteElementRemove = null;
            SpriteElementEditor spriteElementEditorRemove = null;
            foreach (SpriteElementEditor spriteElement in m_backgroundTiles)
            {
                if (spriteElement.Index == p_spriteElementIndex)
                {
                    spriteElementEditorRemove = spriteElement;
                    break;
                }
            }

            foreach (SpriteElement spriteElement in StageEditorManager.Instance.StageData.BoardElements.BackgroundTiles)
            {
                if (spriteElement.Index == p_spriteElementIndex)
                {
                    spriteElementRemove = spriteElement;
                    break;
                }
            }

            if (spriteElementEditorRemove != null && spriteElementRemove != null)
            {
                StageEditorManager.Instance.StageData.BoardElements.BackgroundTiles.Remove(spriteElementRemove);
                m_backgroundTiles.Remove(spriteElementEditorRemove);
                // The object is destroyed after it has left both lists, so no list keeps a
                // reference to it.
                Destroy(spriteElementEditorRemove.gameObject);

                // The counter restarts at zero only once the layer's data is empty; otherwise
                // indices keep growing past removed ones.
                if (StageEditorManager.Instance.StageData.BoardElements.BackgroundTiles.Count == 0)
                {
                    BackgroundCountIndex = 0;
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Foreground counterpart of RemoveBackgroundTile, with the same matching and reset rules.
    /// </summary>
    public void RemoveForegroundTile(int p_spriteElementIndex)
    {
        try
        {
            SpriteElement spriteElementRemove = null;
            SpriteElementEditor spriteElementEditorRemove = null;
            foreach (SpriteElementEditor spriteElement in m_foregroundTiles)
            {
                if (spriteElement.Index == p_spriteElementIndex)
                {
                    spriteElementEditorRemove = spriteElement;
                    break;
                }
            }

            foreach (SpriteElement spriteElement in StageEditorManager.Instance.StageData.BoardElements.ForegroundTiles)
            {
                if (spriteElement.Index == p_spriteElementIndex)
                {
                    spriteElementRemove = spriteElement;
                    break;
                }
            }

            if (spriteElementEditorRemove != null && spriteElementRemove != null)
            {
                StageEditorManager.Instance.StageData.BoardElements.ForegroundTiles.Remove(spriteElementRemove);
                m_foregroundTiles.Remove(spriteElementEditorRemove);
                Destroy(spriteElementEditorRemove.gameObject);

                if (StageEditorManager.Instance.StageData.BoardElements.ForegroundTiles.Count == 0)
                {
                    ForegroundCountIndex = 0;
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    // refresh

    public void setBackgroundTiles(List<SpriteElement> spriteList)
    {
        // Builds scene editors for a loaded list and renumbers both editor and data 0..n-1 in list
        // order, leaving the counter at n. For example, loaded indices 5, 9 and 12 become 0, 1 and
        // 2, with the counter at 3. Existing editors are not cleared first, and the index passed
        // to CreateSpriteElementEditor is overwritten straight after.
        int spriteCount = spriteList.Count;
        BackgroundCountIndex = 0;

        foreach (SpriteElement spriteElement in spriteList)
        {
            SpriteElementEditor editorSprite = CreateSpriteElementEditor(spriteElement, spriteElement.SpriteIndex, spriteElement.Position,
                                                                         m_backgroundTransformRoot);
            editorSprite.Index = BackgroundCountIndex;
            spriteElement.Index = BackgroundCountIndex; // to make sure its mathing
            m_backgroundTiles.Add(editorSprite);
            BackgroundCountIndex++;
        }
    }

    /// <summary>
    /// Foreground counterpart of setBackgroundTiles, with the same renumbering; the creation index
    /// it passes is likewise overwritten.
    /// </summary>
    public void setForegroundTiles(List<SpriteElement> spriteList)
    {
        int spriteCount = spriteList.Count;
        ForegroundCountIndex = 0;

        foreach (SpriteElement spriteElement in spriteList)
        {
            SpriteElementEditor editorSprite = CreateSpriteElementEditor(spriteElement, spriteElement.Index, spriteElement.Position,
                                                                         m_foregroundTransformRoot);
            editorSprite.Index = ForegroundCountIndex;
            spriteElement.Index = ForegroundCountIndex; // to make sure its mathing
            m_foregroundTiles.Add(editorSprite);
            ForegroundCountIndex++;
        }
    }

    //---------------------------------------
    // possessive visible, editable state
    //---------------------------------------

    public void SetVisible(bool p_visible)
    {
        // Deactivates or activates this whole object and its children, and Unity does not call
        // Update on an inactive object, so editing stops while hidden.
        gameObject.SetActiveRecursively(p_visible);
        Visible = p_visible;
    }

    public void SetBoardVisible(bool p_visible)
    {
        // Each layer toggle switches its root and every child under it, leaving the other layers
        // untouched.
        SetChildrenVisible(m_tilesTransformRoot, p_visible);
    }

    public void SetForegroundVisible(bool p_visible)
    {
        SetChildrenVisible(m_foregroundTransformRoot, p_visible);
    }

    public void SetBackgroundVisible(bool p_visible)
    {
        SetChildrenVisible(m_backgroundTransformRoot, p_visible);
    }

    public void SetBoardEditable(bool p_editable)
    {
        Debug.Log("SetBoardEditable: " + p_editable);
        // Editable means colliders are enabled; Physics.Raycast in LeftClick ignores disabled
        // colliders, so a locked layer cannot be clicked.
        SetChildrenEditable(m_tilesTransformRoot, p_editable);
    }

    public void SetForegroundEditable(bool p_editable)
    {
        SetChildrenEditable(m_foregroundTransformRoot, p_editable);
    }

    public void SetBackgroundEditable(bool p_editable)
    {
        SetChildrenEditable(m_backgroundTransformRoot, p_editable);
    }

    //---------------------------------------
    // possessive modify
    //---------------------------------------

    public void Refresh()
    {
        // updates the sprites and the dropdown index...
        foreach (List<TileEditor> tileList in m_board)
        {
            // Each grid tile refreshes itself first, then every background and foreground sprite
            // editor.
            foreach (TileEditor tile in tileList)
            {
                tile.Refresh();
            }
        }

        foreach (SpriteElementEditor editor in m_backgroundTiles)
        {
            editor.Refresh();
        }

        foreach (SpriteElementEditor editor in m_foregroundTiles)
        {
            editor.Refresh();
        }
    }
    
    /// <summary>
    /// Changes only the stage data position of the first element in the editable layer with a
    /// matching Index; the scene object is not moved here. Background wins when both layers are
    /// editable, and nothing happens when neither is.
    /// </summary>
    public void UpdateSpriteElementPosition(int p_index, Vector3 p_newPosition)
    {
        if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Background))
        {
            foreach (SpriteElement spriteElement in StageEditorManager.Instance.StageData.BoardElements.BackgroundTiles)
            {
                if (spriteElement.Index == p_index)
                {
                    spriteElement.Position = p_newPosition;
                    break;
                }
            }
        }
        else if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Foreground))
        {
            foreach (SpriteElement spriteElement in StageEditorManager.Instance.StageData.BoardElements.ForegroundTiles)
            {
                if (spriteElement.Index == p_index)
                {
                    spriteElement.Position = p_newPosition;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same layer choice as UpdateSpriteElementPosition; null when the index is absent or
    /// no layer is editable.
    /// </summary>
    public SpriteElementEditor GetSpriteElementEditorByIndex(int p_index)
    {
        SpriteElementEditor result = null;
        if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Background))
        {
            foreach (SpriteElementEditor spriteElement in m_backgroundTiles)
            {
                if (spriteElement.Index == p_index)
                {
                    result = spriteElement;
                    break;
                }
            }
        }
        else if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Foreground))
        {
            foreach (SpriteElementEditor spriteElement in m_foregroundTiles)
            {
                if (spriteElement.Index == p_index)
                {
                    result = spriteElement;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the stage data entry rather than the scene editor, using the same layer choice and
    /// null rules.
    /// </summary>
    public SpriteElement GetSpriteElementByIndex(int p_index)
    {
        SpriteElement result = null;
        if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Background))
        {
            foreach (SpriteElement spriteElement in StageEditorManager.Instance.StageData.BoardElements.BackgroundTiles)
            {
                if (spriteElement.Index == p_index)
                {
                    result = spriteElement;
                    break;
                }
            }
        }
        else if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Foreground))
        {
            foreach (SpriteElement spriteElement in StageEditorManager.Instance.StageData.BoardElements.ForegroundTiles)
            {
                if (spriteElement.Index == p_index)
                {
                    result = spriteElement;
                    break;
                }
            }
        }
        return result;
    }

    //---------------------------------------
    // protected methods - setup internal components
    //---------------------------------------

    // get the start tile
    private TileEditor findStartTile()
    {
        // Returns the first Start tile in row-major order or null. The inner break only leaves the
        // column loop, hence the outer check. Row 0's length is used for every row, and an empty
        // board throws.
        TileEditor temp = null;
        int iLength = m_board.Count;
        int jLength = m_board[0].Count;
        for (int i = 0; i < iLength; i++)
        {
            for (int j = 0; j < jLength; j++)
            {
                if (m_board[i][j] != null && m_board[i][j].TileType == Tile.TileType.Start)
                {
                    temp = m_board[i][j];
                    Debug.Log("set start tile");
                    break;
                }
            }

            if (temp != null)
            {
                break;
            }
        }

        return temp;
    }

    /// <summary>
    /// Each TileEditor gets Index (i, j) matching its m_board slot, which SetPath relies on when
    /// indexing m_board. Null data cells still get a TileEditor, without TileMemberData, which
    /// FindNeighbors treats as absent.
    /// </summary>
    protected void CreateBoardByData(List<List<TileMemberData>> p_gameTiles)
    {
        for (int i = 0; i < p_gameTiles.Count; i++)
        {
            m_board.Add(new List<TileEditor>());
        }

        // Cells form a diamond layout. Within a row each column steps (+w/2, +h/2), and each row
        // starts (+w/2, -h/2) from the previous one. For example, with tile size (2,1), (0,1) sits
        // at root+(1,0.5), (1,0) at root+(1,-0.5) and (1,1) at root+(2,0).
        Vector3 tileLineSpawnPosition = Vector3.zero;
        float xHalfTileSize = m_tileSize.x / 2;
        float yHalfTileSize = m_tileSize.y / 2;

        for (int i = 0; i < p_gameTiles.Count; i++)
        {
            Vector3 tileSpawnPosition = Vector3.zero;

            GameObject newTileLineContainer = new GameObject("TileLine_" + i);
            newTileLineContainer.transform.position = m_tilesTransformRoot.position;
            newTileLineContainer.transform.parent = m_tilesTransformRoot;

            for (int j = 0; j < p_gameTiles[i].Count; j++)
            {
                Vector3 finalTileSpawnPosition = tileSpawnPosition + tileLineSpawnPosition + m_tilesTransformRoot.position;
                GameObject newTileObject = Instantiate(m_tileEditor.gameObject, finalTileSpawnPosition, Quaternion.identity) as GameObject;
                newTileObject.name = "Tile_" + i + "_" + j;
                // Reparenting under the row container keeps the computed world position.
                newTileObject.transform.parent = newTileLineContainer.transform;
                TileEditor newTileEditor = newTileObject.GetComponent<TileEditor>();
                newTileEditor.Index = new Index(i, j);

                if (p_gameTiles[i][j] != null)
                {
                    newTileEditor.TileType = p_gameTiles[i][j].TileType;
                    newTileEditor.TileMemberData = p_gameTiles[i][j];
                }

                m_board[i].Add(newTileEditor);
                tileSpawnPosition += new Vector3(xHalfTileSize, yHalfTileSize, 0);

            }

            tileLineSpawnPosition += new Vector3(xHalfTileSize, -yHalfTileSize, 0);
        }
    }

    protected void ClearTransformRoot(Transform p_transformRoot)
    {
        // Children are copied out first because destroying while iterating the transform would
        // alter the set being walked. Destroy takes effect at the end of the frame, and destroying
        // a child also removes its own children.
        List<GameObject> itens = new List<GameObject>();

        foreach (Transform iten in p_transformRoot)
        {
            itens.Add(iten.gameObject);
        }

        itens.ForEach(delegate(GameObject child) { Destroy(child); });
    }

    protected void SetChildrenVisible(Transform p_transformRoot, bool p_visible)
    {
        p_transformRoot.gameObject.SetActiveRecursively(p_visible);
    }

    protected void SetChildrenEditable(Transform p_transformRoot, bool p_editable)
    {
        // GetComponentsInChildren includes the root's own colliders but skips inactive objects, so
        // colliders under a hidden layer keep their state.
        Collider[] childrenColliders = p_transformRoot.GetComponentsInChildren<Collider>();

        if (childrenColliders != null)
        {
            foreach (Collider childCollider in childrenColliders)
            {
                childCollider.enabled = p_editable;
            }
        }
    }

    protected TileMember GetTileMemberPrefabByTileMemberData(TileMemberData p_tileMemberData)
    {
        // Returns the first m_tilesMember entry whose exact type matches the mapped component
        // type. p_tileMemberData must be non-null. Base TileMemberData maps to no type and so
        // yields null.
        TileMember result = null;

        Type teamMemberType = GetEquivalentTileMemberType(p_tileMemberData.GetType());

        foreach (TileMember tileMember in m_tilesMember)
        {
            if (tileMember.GetType() == teamMemberType)
            {
                result = tileMember;
                break;
            }
        }

        return result;
    }

    protected Type GetEquivalentTileMemberType(Type p_tileMemberDataType)
    {
        // Exact-type chain pairing each data type with its tile component; unlisted types,
        // including base TileMemberData, give null.
        Type result = null;
        if (p_tileMemberDataType == typeof(BonusTileMemberData))
        {
            result = typeof(BonusTile);
        }
        else if (p_tileMemberDataType == typeof(CrossroadsTileMemberData))
        {
            result = typeof(CrossroadsTile);
        }
        else if (p_tileMemberDataType == typeof(DeathTileMemberData))
        {
            result = typeof(DeathTile);
        }
        else if (p_tileMemberDataType == typeof(DoorTileMemberData))
        {
            result = typeof(DoorTile);
        }
        else if (p_tileMemberDataType == typeof(MysteryTileMemberData))
        {
            result = typeof(MysteryTile);
        }
        else if (p_tileMemberDataType == typeof(PressureTileDoorMemberData))
        {
            result = typeof(PressureTileDoor);
        }
        else if (p_tileMemberDataType == typeof(PressureTileTrapMemberData))
        {
            result = typeof(PressureTileTrap);
        }
        else if (p_tileMemberDataType == typeof(ShortCutTileMemberData))
        {
            result = typeof(ShortcutTile);
        }
        else if (p_tileMemberDataType == typeof(TrapTileMemberData))
        {
            result = typeof(TrapTile);
        }
        else if (p_tileMemberDataType == typeof(TreasureTileMemberData))
        {
            result = typeof(TreasureTile);
        }
        return result;
    }

    protected void LeftClick(bool p_background)
    {
        // On a mouse button 1 press inside the viewport check, casts a ray from the 2D camera
        // through the cursor. If the first collider hit carries a SpriteElementEditor, that sprite
        // is removed by Index from the chosen layer. Hits on objects without that component do
        // nothing.
        if (Input.GetMouseButtonDown(1) && MouseInside2DCamera())
        {
            Ray ray = CameraManager2D.Instance.MainCamera2D.camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit))
            {
                Debug.Log(raycastHit.collider.gameObject.name);
                SpriteElementEditor spriteElementEditor = raycastHit.collider.gameObject.GetComponent<SpriteElementEditor>();
                if (spriteElementEditor != null)
                {
                    if (p_background)
                    {
                        StageEditorManager.Instance.GameBoardEditor.RemoveBackgroundTile(spriteElementEditor.Index);
                    }
                    else
                    {
                        StageEditorManager.Instance.GameBoardEditor.RemoveForegroundTile(spriteElementEditor.Index);
                    }
                }
            }
        }
    }
    
    //---------------------------------------
    // helper methods
    //---------------------------------------

    public static Vector3 GetWorldMousePosition()
    {
        // Converts the cursor with z left at 0; the Add tile methods replace the z with the layer
        // root's depth.
        Vector3 toReturn = CameraManager2D.Instance.MainCamera2D.camera.ScreenToWorldPoint(Input.mousePosition);
        return toReturn;
    }

    public static bool MouseInside2DCamera()
    {
        // Viewport x and y run from 0 to 1 across the camera's rect; true is returned when x, y
        // and z are each at most 1.
        Vector3 mousePositionViewPort = CameraManager2D.Instance.MainCamera2D.camera.ScreenToViewportPoint(Input.mousePosition);

        if (mousePositionViewPort.x <= 1 && mousePositionViewPort.y <= 1 && mousePositionViewPort.z <= 1)
        {
            return true;
        }

        return false;
    }
}
