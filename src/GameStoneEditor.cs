/*
 * An editor-side touchable grid cell. It asks its owning GameGridEditor for its index and size,
 * fits its sprite and collider to that size, and edits stage data when touched. On a touch in the
 * Grid UI state it records the touched index. In pencil mode it also writes a GameStoneData into
 * the editor's stage data at that index, and Refresh then redraws its child sprites from that data
 * using prefabs found on the live game grid. A stone whose index has a negative coordinate
 * destroys itself in Update.
 */
using UnityEngine;

public class GameStoneEditor : TouchableObject
{
    private GameGridEditor m_owner;
    public GameStoneEditor()
    {
    }
    
    public GameGridEditor Owner
    {
        get { return m_owner; }
        set { m_owner = value; }
    }
    
    /// <summary>
    /// Asks the owner on every read, so the index follows the owner's layout. Without an owner it
    /// returns (-1, -1), which makes Update destroy the object.
    /// </summary>
    public Index MyIndex
    {
        get
        {
            if(Owner != null)
            {
                return Owner.FindIndexByObject(this);
            }
            
            return (new Index(-1, -1));
        }
    }
    
    /// <summary>
    /// Multiplies the owner's stone size by the scale from FindGlobalScale on each axis. For
    /// example, 64×64 at scale (0.5, 0.5) gives 32×32. Without an owner it returns 1×1.
    /// </summary>
    public Vector2 MySize
    {
        get
        {
            if(Owner != null)
            {
                Vector2 vector2D = Owner.GetStoneSize();
                Vector3 vecScale = Owner.FindGlobalScale();
                return (new Vector2(vector2D.x * vecScale.x, vector2D.y * vecScale.y));
            }
            
            return (new Vector2(1.0f, 1.0f));
        }
    }
    
    /// <summary>
    /// Keeps a touch alive when the pointer leaves the collider and hooks up the three touch
    /// handlers. OnDestroy removes the same handlers.
    /// </summary>
    protected virtual void Awake()
    {
        this.CancelTouchWhenMovedOut = false;
        this.OnTouchBegan += this.OnGameStoneTouchBegan;
        this.OnTouchMoved += this.OnGameStoneTouchMoved;
        this.OnTouchEnded += this.OnGameStoneTouchEnded;
    }
    
    protected override void Update()
    {
        base.Update();
        // Checked every frame after the base touch update, so a stone that loses its index is
        // destroyed in that same frame.
        if(MyIndex.X < 0 || MyIndex.Y < 0)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
    
    protected virtual void OnDestroy()
    {
        this.OnTouchBegan -= this.OnGameStoneTouchBegan;
        this.OnTouchMoved -= this.OnGameStoneTouchMoved;
        this.OnTouchEnded -= this.OnGameStoneTouchEnded;
    }
    
    /// <summary>
    /// Resets each child sprite's scale to 1 and measures its size as twice the untrimmed extents.
    /// It then scales the sprite so it spans the requested size. Example: a sprite 64 wide aimed at
    /// 32 gets an x scale of 0.5.
    /// </summary>
    public void AdjustChildSize(Vector2 p_newSize)
    {
        foreach(Transform child in this.transform)
        {
            tk2dSprite spriteChild = child.gameObject.GetComponent<tk2dSprite>();
            if(spriteChild != null)
            {
                spriteChild.scale = new Vector3(1.0f, 1.0f, 1.0f);
                Vector2 oldSize = new Vector2(spriteChild.GetUntrimmedBounds().extents.x, spriteChild.GetUntrimmedBounds().extents.y);
                oldSize *= 2.0f;
                spriteChild.scale = new Vector3(p_newSize.x / oldSize.x, p_newSize.y / oldSize.y, spriteChild.scale.z);
            }
        }
    }
    
    /// <summary>
    /// Fits the root sprite to the new size. Then it centres the box collider, matches the
    /// collider's x and y size while keeping its z, and finally resizes the child sprites. Nothing
    /// happens when the object has no tk2dSprite.
    /// </summary>
    public void AdjustSize(Vector2 p_newSize)
    {
        tk2dSprite sprite = this.gameObject.GetComponent<tk2dSprite>();
        if(sprite != null)
        {
            Vector2 oldSize = new Vector2(sprite.GetUntrimmedBounds().extents.x, sprite.GetUntrimmedBounds().extents.y);
            oldSize *= 2.0f;
            sprite.scale = new Vector3(p_newSize.x / oldSize.x, p_newSize.y / oldSize.y, sprite.scale.z);
            BoxCollider collider = this.GetComponent<BoxCollider>();
            if(collider != null)
            {
                collider.center = new Vector3(0, 0, collider.center.z);
                collider.size = new Vector3(p_newSize.x, p_newSize.y, collider.size.z);
            }
            
            this.AdjustChildSize(p_newSize);
        }
    }
    
    /// <summary>
    /// The depth becomes the local z coordinate.
    /// </summary>
    public void AdjustLocalPosition(Vector2 p_newLocalPosition, int p_depth)
    {
        this.transform.localPosition = new Vector3(p_newLocalPosition.x, p_newLocalPosition.y, p_depth);
    }
    
    public void PaintSprite(Color p_color)
    {
        tk2dSprite sprite = this.gameObject.GetComponent<tk2dSprite>();
        if(sprite != null)
        {
            sprite.color = p_color;
        }
    }
    
    /// <summary>
    /// Reactivates the stone, then reloads each child's sprite from the stage data stored at this
    /// stone's index. Normal stones find their prefab by class and specialization; other classes
    /// find it by class only. A child is hidden when the cell is null or no prefab matches. It is
    /// left as it is when a manager, the stage data or an in-range index is missing.
    /// </summary>
    public void Refresh()
    {
        this.gameObject.active = true;
        foreach(Transform child in this.transform)
        {
            tk2dSprite spriteChild = child.GetComponent<tk2dSprite>();
            if (StageManager.Instance != null &&
                StageManager.Instance.GameGrid != null &&
                StageEditorManager.Instance != null &&
                StageEditorManager.Instance.StageData != null)
            {
                GridElements gridStageData = StageEditorManager.Instance.StageData.GridElements;
                GameGrid gameGridReference = StageManager.Instance.GameGrid;
                if (this.MyIndex != null && this.MyIndex.X >= 0 &&
                    this.MyIndex.X < gridStageData.Size.X && this.MyIndex.Y >= 0 &&
                    this.MyIndex.Y < gridStageData.Size.Y)
                {
                    GameStoneData gameStoneData = gridStageData.GameStones[this.MyIndex.X][this.MyIndex.Y];
                    GameObject gameStonePrefab = null;
                    if (gameStoneData != null)
                    {
                        gameStonePrefab = (gameStoneData.ClassType == typeof(NormalStone)) ? gameGridReference.GetPrefabByTypeAndSpecializationType(gameStoneData.ClassType, gameStoneData.SpecializationType) : gameGridReference.GetPrefabByType(gameStoneData.ClassType);
                    }

                    if (gameStonePrefab != null)
                    {
                        child.gameObject.active = true;
                        tk2dSprite sprite = gameStonePrefab.GetComponentInChildren<tk2dSprite>();
                        if (sprite != null)
                        {
                            // The transform scale is reset so the child carries only the sprite
                            // scale that AdjustChildSize sets.
                            child.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            spriteChild.spriteId = sprite.spriteId;
                            if(this.Owner != null)
                            {
                                this.AdjustChildSize(this.Owner.GetStoneSize());
                            }
                        }
                    }
                    else
                    {
                        child.gameObject.active = false;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Acts only while the UI is in the Grid state. The left button stores the selected
    /// GameStoneData object itself, so every cell painted with it shares that one instance. Any
    /// other button stores a new default GameStoneData. Errors while writing, such as an index
    /// outside the stage grid, are logged instead of being thrown.
    /// </summary>
    protected virtual void OnGameStoneTouchBegan(TouchEventArgs p_touchEventArgs)
    {
        if(StageEditorManager.Instance != null && UIEditorManager.Instance != null && UIEditorManager.Instance.State == UIManagerState.Grid)
        {
            StageEditorManager.Instance.TouchedIndex = this.MyIndex;
            if (StageEditorManager.Instance.EditState == UIEditState.Pencil &&
                StageEditorManager.Instance.StageData != null &&
                this.MyIndex != null)
            {
                try
                {
                    GameStoneData gameStoneData = (p_touchEventArgs.PressedButtons.Contains(MouseButtons.LeftButton)) ?
                                                  StageEditorManager.Instance.UiSelectedGameStone :
                                                  new GameStoneData();
                    StageEditorManager.Instance.StageData.GridElements.GameStones[this.MyIndex.X][this.MyIndex.Y] = gameStoneData;
                    this.Refresh();
                }
                catch (System.Exception exception)
                {
                    Debug.Log(exception);
                }
            }
        }
    }
    
    protected virtual void OnGameStoneTouchMoved(TouchEventArgs p_touchEventArgs)
    {
    }
    
    protected virtual void OnGameStoneTouchEnded(TouchEventArgs p_touchEventArgs)
    {
    }
}
