/*
 * Holds the editable board layout for one stage and pushes it onto a live GameBoard. A grid of
 * TileMemberData is kept sized to Size by FillTiles: the outer list is indexed by X and each inner
 * list by Y. Key names are resolved through AssetManager.Instance into sprite collections and
 * prefabs, and a key that matches nothing falls back to the first registered asset of that kind.
 * Each subclass adds per-mode settings. It copies the shared base state through the base copy
 * constructor, draws its own editor rows in DrawGameModeUI and extends the virtual
 * SetInOriginalBoard, which moves the values onto the board component.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XmlSerializer writes only public read/write members, and most of those here are marked
/// XmlIgnore. In the base class that leaves Size, TilesSpriteCollectionKey and
/// SceneSpriteCollectionKey to be stored. The tile lists and the avatar key exist only in memory.
/// </summary>
[System.Serializable]
public class BoardElements
{
    [XmlIgnore]
    private Index m_size = new Index(0,0);
    [XmlIgnore]
    private List<List<TileMemberData>> m_gameTiles = new List<List<TileMemberData>>();
    [XmlIgnore]
    private List<SpriteElement> m_backgroundTiles = new List<SpriteElement>();
    [XmlIgnore]
    private List<SpriteElement> m_foregroundTiles = new List<SpriteElement>();
    [XmlIgnore]
    private string m_tilesSpriteCollectionKey = string.Empty;
    [XmlIgnore]
    private string m_sceneSpriteCollectionKey = string.Empty;
    [XmlIgnore]
    private string m_avatarPrefabKeyName = string.Empty;
    /// <summary>
    /// Cache of scene sprite names, filled on the first read of SceneSpriteNames.
    /// </summary>
    [XmlIgnore]
    private List<string> m_sceneSpriteNames = new List<string>();
    
    /// <summary>
    /// Public parameterless constructor, which XmlSerializer needs in order to create the object.
    /// It leaves a 0×0 board with empty keys.
    /// </summary>
    public BoardElements()
    {}
    
    /// <summary>
    /// Copies the shared board state from any BoardElements, including a subclass instance.
    /// StageData relies on this when it switches game modes. With a null source the fields keep
    /// their defaults, and FillTiles changes nothing because the default Size is 0×0. The scene
    /// sprite name cache is not copied, so it is rebuilt on its first read.
    /// </summary>
    public BoardElements(BoardElements p_boardElements)
    {
        if(p_boardElements != null)
        {
            this.m_size = p_boardElements.Size;
            // The lists are assigned, not cloned, so the new object and the source edit the same
            // tile and sprite lists.
            this.m_gameTiles = p_boardElements.GameTiles;
            this.m_backgroundTiles = p_boardElements.BackgroundTiles;
            this.m_foregroundTiles = p_boardElements.ForegroundTiles;
            this.m_tilesSpriteCollectionKey = p_boardElements.TilesSpriteCollectionKey;
            this.m_sceneSpriteCollectionKey = p_boardElements.SceneSpriteCollectionKey;
            this.m_avatarPrefabKeyName = p_boardElements.m_avatarPrefabKeyName;
        }
        else
        {
            this.FillTiles();
        }
    }
    
    public Index Size
    {
        // Assigning Size reshapes the grid at once. A non-positive dimension empties it; otherwise
        // FillTiles trims or pads it to match. Example: starting empty, Size = (3,2) gives three
        // inner lists of two nulls each, and a later Size = (2,2) drops the last inner list. When
        // XmlSerializer loads Size, it goes through this setter as well.
        set
        {
            m_size = value;
            if (m_size.X <= 0 || m_size.Y <= 0)
            {
                m_gameTiles.Clear();
            }
            else
            {
                this.FillTiles();
            }
        }
        get { return m_size; }
    }
    [XmlIgnore]
    public List<List<TileMemberData>> GameTiles 
    { 
        set { m_gameTiles = value; }
        get { return m_gameTiles; }
    }
    [XmlIgnore]
    public List<SpriteElement> BackgroundTiles 
    { 
        set { m_backgroundTiles = value; }
        get { return m_backgroundTiles; }
    }
    [XmlIgnore]
    public List<SpriteElement> ForegroundTiles
    {
        set { m_foregroundTiles = value; }
        get { return m_foregroundTiles; }
    }
    public string TilesSpriteCollectionKey
    {
        set { m_tilesSpriteCollectionKey = value; }
        get { return m_tilesSpriteCollectionKey; }
    }
    
    public string SceneSpriteCollectionKey
    {
        set { m_sceneSpriteCollectionKey = value; }
        get { return m_sceneSpriteCollectionKey; }
    }
    [XmlIgnore]
    public string AvatarPrefabKeyName
    {
        set { m_avatarPrefabKeyName = value; }
        get { return m_avatarPrefabKeyName; }
    }
    [XmlIgnore]
    public int TilesSpriteCollectionIndex
    {
        get
        {
            if(AssetManager.Instance != null)
            {
                int spriteCollectionIndex = AssetManager.Instance.GetSpriteCollectionIndexByKeyName(AssetManager.Instance.TileArts, m_tilesSpriteCollectionKey);
                return spriteCollectionIndex;
            }
            else
            {
                return -1;
            }
        }
    }
    [XmlIgnore]
    public tk2dSpriteCollectionData TilesSpriteCollection
    {
        get
        {
            if(AssetManager.Instance != null)
            {
                tk2dSpriteCollectionData spriteCollection = AssetManager.Instance.GetSpriteCollectionByKeyName(AssetManager.Instance.TileArts, m_tilesSpriteCollectionKey);
                // When the key matches nothing, the Data of the first TileArts entry is used
                // instead. The result stays null when the lookup fails and TileArts is empty, or
                // when there is no AssetManager.
                if(spriteCollection == null && AssetManager.Instance.TileArts.Count > 0)
                {
                    spriteCollection = AssetManager.Instance.TileArts[0].Data;
                }
                return spriteCollection;
            }
            
            return null;
        }
    }
    
    [XmlIgnore]
    public tk2dSpriteCollectionData SceneSpriteCollection
    {
        get
        {
            if(AssetManager.Instance != null)
            {
                tk2dSpriteCollectionData spriteCollection = AssetManager.Instance.GetSpriteCollectionByKeyName(AssetManager.Instance.SceneArts, m_sceneSpriteCollectionKey);
                // Same fallback as the tile collection, using the first SceneArts entry.
                if(spriteCollection == null && AssetManager.Instance.SceneArts.Count > 0)
                {
                    spriteCollection = AssetManager.Instance.SceneArts[0].Data;
                }
                return spriteCollection;
            }
            
            return null;
        }
    }
    [XmlIgnore]
    public List<string> SceneSpriteNames
    {
        get
        {
            // Built from the scene collection's sprite definitions and then reused. It is rebuilt
            // only while the list is empty, so a later change to SceneSpriteCollectionKey does not
            // refresh a list that is already filled.
            if(m_sceneSpriteNames == null || m_sceneSpriteNames.Count == 0)
            {
                foreach(tk2dSpriteDefinition spriteDef in this.SceneSpriteCollection.spriteDefinitions)
                {
                    m_sceneSpriteNames.Add(spriteDef.name);
                }
            }
            return m_sceneSpriteNames;
        }
        protected set
        {
            m_sceneSpriteNames = value;
        }
    }
    [XmlIgnore]
    public GameObject AvatarPrefab
    {
        get
        {
            if(AssetManager.Instance != null)
            {
                GameObject avatarPrefab = AssetManager.Instance.GetGameObjectByKeyName(AssetManager.Instance.CharacterPrefabs, m_avatarPrefabKeyName);
                // Falls back to the first CharacterPrefabs entry when AvatarPrefabKeyName matches
                // nothing.
                if(avatarPrefab == null && AssetManager.Instance.CharacterPrefabs.Count > 0)
                {
                    avatarPrefab = AssetManager.Instance.CharacterPrefabs[0].Data;
                }
                return avatarPrefab;
            }
            
            return null;
        }
    }
    
    /// <summary>
    /// Looks up the GameBoard component and forwards it to the virtual overload, so a subclass
    /// override still runs. It does nothing for a null object. A missing component arrives at the
    /// overload as null, which that overload ignores.
    /// </summary>
    public void SetInOriginalBoard(GameObject p_gameObject)
    {
        if(p_gameObject != null)
        {
            GameBoard board = p_gameObject.GetComponent<GameBoard>();
            this.SetInOriginalBoard(board);
        }
    }
    
    /// <summary>
    /// Trims or pads the outer list to Size.X, then trims or pads every inner list to Size.Y.
    /// Removal happens at the end and padding uses null, so existing cells keep their positions as
    /// the board grows or shrinks. Example: going from X=2, Y=3 to X=3, Y=2, a third empty list is
    /// added, the first two lists each lose their last cell, and the new list gets two nulls.
    /// Nothing happens unless both dimensions are positive.
    /// </summary>
    public void FillTiles()
    {
        if(m_size != null && m_size.X > 0 && m_size.Y > 0)
        {
            while(m_gameTiles.Count != m_size.X)
            {
                if(m_gameTiles.Count > m_size.X)
                {
                    m_gameTiles.RemoveAt(m_gameTiles.Count - 1);
                }
                else
                {
                    m_gameTiles.Add(new List<TileMemberData>());
                }
            }
            
            foreach(List<TileMemberData> listTiles in m_gameTiles)
            {
                while(listTiles.Count != m_size.Y)
                {
                    if(listTiles.Count > m_size.Y)
                    {
                        listTiles.RemoveAt(listTiles.Count - 1);
                    }
                    else
                    {
                        listTiles.Add(null);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Scans outer then inner index and compares each cell to the argument with ==. Returns the
    /// first match as Index(outer, inner). Returns null for a null argument, an empty grid or no
    /// match.
    /// </summary>
    public Index GetIndexByTileMemberData(TileMemberData p_tileMemberData)
    {
        if(p_tileMemberData == null || m_gameTiles == null || m_gameTiles.Count == 0)
        {
            return null;
        }
        
        Index indexFound = null;
        for(int i = 0; i < m_gameTiles.Count; i++)
        {
            for(int j = 0; j < m_gameTiles[i].Count; j++)
            {
                if(m_gameTiles[i][j] == p_tileMemberData)
                {
                    indexFound = new Index(i, j);
                    return indexFound;
                }
            }
        }
        
        return indexFound;
    }
    
    /// <summary>
    /// A board passes only if at least one cell holds a Start tile and at least one holds an End
    /// tile. Null cells are skipped, so an empty grid fails. More than one Start or End tile is
    /// still accepted.
    /// </summary>
    public bool ValidateBoard()
    {
        bool validated = true;
        
        bool foundStartTile = false;
        bool foundEndTile = false;
        for(int i = 0; i < m_gameTiles.Count && validated; i++)
        {
            for(int j = 0; j < m_gameTiles[i].Count && validated; j++)
            {
                if(m_gameTiles[i][j] != null && m_gameTiles[i][j].TileType == Tile.TileType.Start)
                {
                    foundStartTile = true;
                }
                if(m_gameTiles[i][j] != null && m_gameTiles[i][j].TileType == Tile.TileType.End)
                {
                    foundEndTile = true;
                }
            }
        }
        
        if(!foundStartTile || !foundEndTile)
        {
            validated = false;
        }
        
        return validated;
    }
    
    /// <summary>
    /// Pushes the stored values onto a live board: the size when it is set, both sprite collections
    /// resolved with their fallbacks, and the AvatarBoard component of the avatar prefab. The
    /// collections are assigned even when they resolve to null. The board's avatar is left
    /// unchanged when no prefab resolves. Each override in this file calls back into this method.
    /// </summary>
    public virtual void SetInOriginalBoard(GameBoard p_board)
    {
        if(p_board != null)
        {
            if(this.Size != null)
            {
                p_board.sizeX = this.Size.X;
                p_board.sizeY = this.Size.Y;
            }
            
            p_board.TilesCollection = this.TilesSpriteCollection;
            p_board.SceneColletion = this.SceneSpriteCollection;
            
            GameObject avatarPrefabStored = this.AvatarPrefab;
            if(avatarPrefabStored != null)
            {
                p_board.avatarPrefab = avatarPrefabStored.GetComponent<AvatarBoard>();
            }
        }
    }
    
    /// <summary>
    /// The base mode draws no fields and returns the rectangle unchanged. The overrides draw their
    /// rows starting at the rectangle's position and return the area directly below, so callers can
    /// stack further controls.
    /// </summary>
    public virtual Rect DrawGameModeUI(Rect p_referenceRect)
    {
        return p_referenceRect;
    }
}

/// <summary>
/// Boss-mode settings: the avatar and boss starting cells, three phase chances and the boss prefab
/// key. All are public read/write properties, so XmlSerializer stores them along with the base
/// values.
/// </summary>
[System.Serializable]
public class BoardElementsBoss : BoardElements
{
    private Index m_avatarTilePosition = new Index(0,0);
    private Index m_bossTilePosition = new Index(0,0);
    /// <summary>
    /// The default phase chances of 30, 30 and 40 add up to 100. Edited values are stored exactly
    /// as they are parsed.
    /// </summary>
    private float m_dodgePhaseChance = 30.0f;
    private float m_attackPhaseChance = 30.0f;
    private float m_hybridPhaseChance = 40.0f;
    private string m_bossPrefabKeyName = string.Empty;
    
    
    public BoardElementsBoss()
    {}
    
    /// <summary>
    /// The base copy runs first. The boss fields are copied only when the source is itself a
    /// BoardElementsBoss; otherwise they keep the defaults. Switching from another mode therefore
    /// starts from cells (0,0), chances 30/30/40 and an empty boss key.
    /// </summary>
    public BoardElementsBoss(BoardElements p_boardElements) : base(p_boardElements)
    {
        if(p_boardElements != null && p_boardElements is BoardElementsBoss)
        {
            BoardElementsBoss auxBoardElements = (BoardElementsBoss)p_boardElements;
            this.m_avatarTilePosition = auxBoardElements.AvatarTilePosition;
            this.m_bossTilePosition = auxBoardElements.BossTilePosition;
            this.m_dodgePhaseChance = auxBoardElements.DodgePhaseChance;
            this.m_attackPhaseChance = auxBoardElements.AttackPhaseChance;
            this.m_hybridPhaseChance = auxBoardElements.HybridPhaseChance;
            this.m_bossPrefabKeyName = auxBoardElements.BossPrefabKeyName;
        }
    }
    
    public Index AvatarTilePosition
    {
        set { m_avatarTilePosition = value; }
        get { return m_avatarTilePosition; }
    }
    
    public Index BossTilePosition
    {
        set { m_bossTilePosition = value; }
        get { return m_bossTilePosition; }
    }
    
    public float DodgePhaseChance
    {
        set { m_dodgePhaseChance = value; }
        get { return m_dodgePhaseChance; }
    }
    
    public float AttackPhaseChance 
    { 
        set { m_attackPhaseChance = value; } 
        get { return m_attackPhaseChance; } 
    }
    
    public float HybridPhaseChance
    {
        set { m_hybridPhaseChance = value; }
        get { return m_hybridPhaseChance; }
    }
    
    public string BossPrefabKeyName
    {
        set { m_bossPrefabKeyName = value; }
        get { return m_bossPrefabKeyName; }
    }
    [XmlIgnore]
    public GameObject BossPrefab
    {
        get
        {
            if(AssetManager.Instance != null)
            {
                // Falls back to the first BossPrefabs entry when the boss key matches nothing.
                GameObject bossPrefab = AssetManager.Instance.GetGameObjectByKeyName(AssetManager.Instance.BossPrefabs, m_bossPrefabKeyName);
                if(bossPrefab == null && AssetManager.Instance.BossPrefabs.Count > 0)
                {
                    bossPrefab = AssetManager.Instance.BossPrefabs[0].Data;
                }
                return bossPrefab;
            }
            
            return null;
        }
    }
    
    /// <summary>
    /// Parses the editor strings back into the fields. StageData.StringToInt and StringToFloat
    /// return 0 for text that does not parse, so an empty field or one holding "a" becomes 0 at
    /// once. The attack chance parameter comes before the dodge chance, which differs from the
    /// field order.
    /// </summary>
    private void SetAllVariables(string p_avatarI, string p_avatarJ,
                                 string p_bossI, string p_bossJ,
                                 string p_attackPhaseChance,
                                 string p_dodgePhaseChance,
                                 string p_hybridPhaseChance,
                                 string p_bossPrefabKeyName)
    {
        m_avatarTilePosition = new Index(StageData.StringToInt(p_avatarI), StageData.StringToInt(p_avatarJ));
        m_bossTilePosition = new Index(StageData.StringToInt(p_bossI), StageData.StringToInt(p_bossJ));
        m_attackPhaseChance = StageData.StringToFloat(p_attackPhaseChance);
        m_dodgePhaseChance = StageData.StringToFloat(p_dodgePhaseChance);
        m_hybridPhaseChance = StageData.StringToFloat(p_hybridPhaseChance);
        m_bossPrefabKeyName = p_bossPrefabKeyName;
    }
    
    /// <summary>
    /// Logs, then applies only the shared base values. The boss cells, phase chances and boss
    /// prefab are not written to the board here.
    /// </summary>
    public override void SetInOriginalBoard(GameBoard p_board)
    {
        Debug.Log("Set Boss Element Inside the Board...");
        base.SetInOriginalBoard(p_board);
    }
    
    /// <summary>
    /// Draws eight label-and-field rows, each 25 high, inside a GUI group anchored at the reference
    /// rectangle. Labels are 200 wide and fields take the next 100; row k sits at y = 25·k inside
    /// the group. Every call parses all fields back into the object. The returned rectangle starts
    /// 200 below the reference: a reference at y = 40 gives y = 240, with the same width and a
    /// height of 200.
    /// </summary>
    public override Rect DrawGameModeUI(Rect p_referenceRect)
    {
        Rect textFieldAndLabelRect = new Rect(0.0f, 0.0f, 200.0f, 25.0f);
        Rect textFieldRect = new Rect(textFieldAndLabelRect.width, 0.0f, 100.0f, 25.0f);
        
        Rect groupRect = new Rect(p_referenceRect.x, p_referenceRect.y, p_referenceRect.width, 8 * textFieldAndLabelRect.height);
        // Controls inside a GUI group are placed relative to the group's top-left corner, which is
        // why the rows start at 0, 0.
        GUI.BeginGroup(groupRect);
        
        string stringAvatarI = GenericDraw.DrawBoxPlusTextField(textFieldAndLabelRect,
                                                                  textFieldRect,
                                                                  "avatarI",
                                                                  m_avatarTilePosition.X.ToString());
        
        string stringAvatarJ = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                   new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height, textFieldRect.width, textFieldRect.height),
                                                                   "avatarJ",
                                                                   m_avatarTilePosition.Y.ToString());
        
        string stringBossI = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height * 2, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                 new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height * 2, textFieldRect.width, textFieldRect.height),
                                                                 "bossI",
                                                                 m_bossTilePosition.X.ToString());
        
        string stringBossJ = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height * 3, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                 new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height * 3, textFieldRect.width, textFieldRect.height),
                                                                 "bossJ",
                                                                 m_bossTilePosition.Y.ToString());
        
        string stringBossKeyName = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height * 4, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                 new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height * 4, textFieldRect.width, textFieldRect.height),
                                                                 "bosskeyname",
                                                                 m_bossPrefabKeyName);
        
        
        string stringAttackPhaseChance = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height * 5, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                 new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height * 5, textFieldRect.width, textFieldRect.height),
                                                                 "attackphasechance",
                                                                 m_attackPhaseChance.ToString());
        
        
        string stringDodgePhaseChance = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height * 6, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                 new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height * 6, textFieldRect.width, textFieldRect.height),
                                                                 "dodgephasechance",
                                                                 m_dodgePhaseChance.ToString());
        
        string stringHybridPhaseChance = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height * 7, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                 new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height * 7, textFieldRect.width, textFieldRect.height),
                                                                 "hybridphasechance",
                                                                 m_hybridPhaseChance.ToString());
        // EndGroup has to pair with the BeginGroup above in the same GUI pass.
        GUI.EndGroup();
        
        // Values are written back only after all rows are drawn. On the next pass each field shows
        // the parsed number converted back to text, so the field shows that converted text from
        // then on.
        this.SetAllVariables(stringAvatarI, stringAvatarJ, stringBossI, stringBossJ, stringAttackPhaseChance, stringDodgePhaseChance, stringHybridPhaseChance, stringBossKeyName);
        return new Rect(groupRect.x, groupRect.y + groupRect.height, groupRect.width, groupRect.height);
    }
}

/// <summary>
/// Time-chasing settings: a wait time, a chasing velocity and the follower prefab key, with the two
/// numbers edited as text.
/// </summary>
[System.Serializable]
public class BoardElementsTimeChasing : BoardElements
{
    private float m_waitTime;
    private float m_chasingVelocity;
    private string m_followerPrefabKeyName = string.Empty;
    //runtimeData
    private string m_waitTimeText = string.Empty;
    private string m_chasingVelocityText = string.Empty;
    
    public BoardElementsTimeChasing()
    {}
    
    /// <summary>
    /// The base copy runs first. The chasing values are copied only from another
    /// BoardElementsTimeChasing. Going through the property setters keeps the text in step with the
    /// numbers. Otherwise both texts stay empty and read as 0.
    /// </summary>
    public BoardElementsTimeChasing(BoardElements p_boardElements) : base(p_boardElements)
    {
        if(p_boardElements != null && p_boardElements is BoardElementsTimeChasing)
        {
            BoardElementsTimeChasing auxBoardElements = (BoardElementsTimeChasing) p_boardElements;
            this.WaitTime = auxBoardElements.WaitTime;
            this.ChasingVelocity = auxBoardElements.ChasingVelocity;
            this.m_followerPrefabKeyName = auxBoardElements.FollowerPrefabKeyName;
        }
    }
    
    /// <summary>
    /// The setter stores the number and its text form. The getter parses the text again on every
    /// read, so whatever is typed in the editor field is what callers get. Empty or unparsable text
    /// reads as 0.
    /// </summary>
    public float WaitTime
    {
        set
        {
            m_waitTime = value;
            m_waitTimeText = m_waitTime.ToString();
        }
        get
        {
            m_waitTime = StageData.StringToFloat(m_waitTimeText);
            return m_waitTime;
        }
    }
    
    /// <summary>
    /// Same text-backed scheme as WaitTime.
    /// </summary>
    public float ChasingVelocity
    {
        set
        {
            m_chasingVelocity = value;
            m_chasingVelocityText = m_chasingVelocity.ToString();
        }
        get
        {
            m_chasingVelocity = StageData.StringToFloat(m_chasingVelocityText);
            return m_chasingVelocity;
        }
    }
    
    public string FollowerPrefabKeyName
    {
        set { m_followerPrefabKeyName = value; }
        get { return m_followerPrefabKeyName; }
    }
    [XmlIgnore]
    public GameObject FollowerPrefab
    {
        get
        {
            if(AssetManager.Instance != null)
            {
                // Falls back to the first FollowerPrefabs entry when the follower key matches
                // nothing.
                GameObject followerPrefab = AssetManager.Instance.GetGameObjectByKeyName(AssetManager.Instance.FollowerPrefabs, m_followerPrefabKeyName);
                if(followerPrefab == null && AssetManager.Instance.FollowerPrefabs.Count > 0)
                {
                    followerPrefab = AssetManager.Instance.FollowerPrefabs[0].Data;
                }
                return followerPrefab;
            }
            
            return null;
        }
    }
    
    /// <summary>
    /// Stores the raw strings without parsing them, so partial input such as "2." or an empty field
    /// stays on screen as typed. Conversion happens only when WaitTime or ChasingVelocity is read.
    /// </summary>
    private void SetAllVariables(string p_waitTime, string p_chasingVelocity, string p_followerPrefabKeyName)
    {
        m_waitTimeText = p_waitTime;
        m_chasingVelocityText = p_chasingVelocity;
        m_followerPrefabKeyName = p_followerPrefabKeyName;
    }
    
    /// <summary>
    /// Only a GameBoardNormal receives the follower component, the wait time and the velocity. The
    /// follower is set only when a prefab resolves. The velocity goes into
    /// followerOrTileFallingVelocity, the same field the collapsing mode writes. Other board types
    /// get just the base values, which are applied after the mode-specific ones.
    /// </summary>
    public override void SetInOriginalBoard(GameBoard p_board)
    {
        if(p_board != null && p_board is GameBoardNormal)
        {
            GameObject followerPrefabStored = this.FollowerPrefab;
            if(followerPrefabStored != null)
            {
                ((GameBoardNormal)p_board).follower = followerPrefabStored.GetComponent<FollowerBoard>();
            }
            ((GameBoardNormal)p_board).waitTime = this.WaitTime;
            ((GameBoardNormal)p_board).followerOrTileFallingVelocity = this.ChasingVelocity;
        }
        
        base.SetInOriginalBoard(p_board);
    }
    
    /// <summary>
    /// Three rows drawn the same way as the boss editor, giving a group height of 75. The raw text
    /// is shown directly in the fields, and the returned rectangle starts 75 below the reference.
    /// </summary>
    public override Rect DrawGameModeUI(Rect p_referenceRect)
    {
        Rect textFieldAndLabelRect = new Rect(0.0f, 0.0f, 200.0f, 25.0f);
        Rect textFieldRect = new Rect(textFieldAndLabelRect.width, 0.0f, 100.0f, 25.0f);
        
        Rect groupRect = new Rect(p_referenceRect.x, p_referenceRect.y, p_referenceRect.width, textFieldAndLabelRect.height * 3);
        GUI.BeginGroup(groupRect);
        
        string stringWaitTime = GenericDraw.DrawBoxPlusTextField(textFieldAndLabelRect,
                                                                  textFieldRect,
                                                                  "WaitTime",
                                                                  m_waitTimeText);
        
        string stringChasingVelocity = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                   new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height, textFieldRect.width, textFieldRect.height),
                                                                   "ChasingVelocity",
                                                                   m_chasingVelocityText);
        
        string stringFollowerKeyName = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height * 2, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                 new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height * 2, textFieldRect.width, textFieldRect.height),
                                                                 "FollowerKeyName",
                                                                 m_followerPrefabKeyName);
        
        
        GUI.EndGroup();
        
        this.SetAllVariables(stringWaitTime, stringChasingVelocity, stringFollowerKeyName);
        return new Rect(groupRect.x, groupRect.y + groupRect.height, groupRect.width, groupRect.height);
    }
}

/// <summary>
/// Time-collapsing settings: a wait time and a collapsing velocity, kept in the same text-backed
/// way as the time-chasing mode.
/// </summary>
[System.Serializable]
public class BoardElementsTimeCollapsing : BoardElements
{
    private float m_waitTime;
    private float m_collapsingVelocity;
    //runtimeData
    private string m_waitTimeText = string.Empty;
    private string m_collapsingVelocityText = string.Empty;
    
    public BoardElementsTimeCollapsing()
    {}
    
    /// <summary>
    /// Copies the two values only from another BoardElementsTimeCollapsing. Coming from any other
    /// mode, their texts start empty and read as 0.
    /// </summary>
    public BoardElementsTimeCollapsing(BoardElements p_boardElements) : base(p_boardElements)
    {
        if(p_boardElements != null && p_boardElements is BoardElementsTimeCollapsing)
        {
            BoardElementsTimeCollapsing auxBoardElements = (BoardElementsTimeCollapsing) p_boardElements;
            this.WaitTime = auxBoardElements.WaitTime;
            this.CollapsingVelocity = auxBoardElements.CollapsingVelocity;
        }
    }
    
    /// <summary>
    /// The getter parses the editor text on every read, and the setter keeps the number and the
    /// text in step.
    /// </summary>
    public float WaitTime
    {
        set
        {
            m_waitTime = value;
            m_waitTimeText = m_waitTime.ToString();
        }
        get
        {
            m_waitTime = StageData.StringToFloat(m_waitTimeText);
            return m_waitTime;
        }
    }
    
    /// <summary>
    /// Same text-backed scheme as WaitTime; unparsable text reads as 0.
    /// </summary>
    public float CollapsingVelocity
    {
        set
        {
            m_collapsingVelocity = value;
            m_collapsingVelocityText = m_collapsingVelocity.ToString();
        }
        get
        {
            m_collapsingVelocity = StageData.StringToFloat(m_collapsingVelocityText);
            return m_collapsingVelocity;
        }
    }
    
    /// <summary>
    /// Stores the raw field text; parsing is deferred to the property getters.
    /// </summary>
    private void SetAllVariables(string p_waitTime, string p_collapsingVelocity)
    {
        m_waitTimeText = p_waitTime;
        m_collapsingVelocityText = p_collapsingVelocity;
    }
    
    /// <summary>
    /// For a GameBoardNormal, writes waitTime and puts the collapsing velocity into
    /// followerOrTileFallingVelocity; no follower is assigned. The base values are applied
    /// afterwards.
    /// </summary>
    public override void SetInOriginalBoard(GameBoard p_board)
    {
        if(p_board != null && p_board is GameBoardNormal)
        {
            GameBoardNormal auxBoard = (GameBoardNormal)p_board;
            auxBoard.waitTime = this.WaitTime;
            auxBoard.followerOrTileFallingVelocity = this.CollapsingVelocity;
        }
        
        base.SetInOriginalBoard(p_board);
    }
    
    /// <summary>
    /// Two rows with a group height of 50. The returned rectangle starts 50 below the reference.
    /// </summary>
    public override Rect DrawGameModeUI(Rect p_referenceRect)
    {
        Rect textFieldAndLabelRect = new Rect(0.0f, 0.0f, 200.0f, 25.0f);
        Rect textFieldRect = new Rect(textFieldAndLabelRect.width, 0.0f, 100.0f, 25.0f);
        
        Rect groupRect = new Rect(p_referenceRect.x, p_referenceRect.y, p_referenceRect.width, textFieldAndLabelRect.height * 2);
        GUI.BeginGroup(groupRect);
        
        string stringWaitTime = GenericDraw.DrawBoxPlusTextField(textFieldAndLabelRect,
                                                                  textFieldRect,
                                                                  "WaitTime",
                                                                  m_waitTimeText);
        
        string stringCollapsingVelocity = GenericDraw.DrawBoxPlusTextField( new Rect(textFieldAndLabelRect.x, textFieldAndLabelRect.y + textFieldAndLabelRect.height, textFieldAndLabelRect.width, textFieldAndLabelRect.height),
                                                                   new Rect(textFieldRect.x, textFieldRect.y + textFieldRect.height, textFieldRect.width, textFieldRect.height),
                                                                   "CollapsingVelocity",
                                                                   m_collapsingVelocityText);
        
        
        GUI.EndGroup();
        
        this.SetAllVariables(stringWaitTime, stringCollapsingVelocity);
        return new Rect(groupRect.x, groupRect.y + groupRect.height, groupRect.width, groupRect.height);
    }
}
