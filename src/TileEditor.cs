/*
 * Edits one board tile. Index locates its TileMemberData in the stage's GameTiles grid, and the
 * getter and setter read and write that slot directly. Refresh hides this object's own renderer
 * and replaces its children with the prefab that GameBoardEditor picks for the tile data. It then
 * puts the instance's TileMember into edit mode and rebuilds the diamond-shaped mesh collider. In
 * Pencil mode the left button writes the UI-selected tile and the right button clears it. Dragging
 * paints every other tile the mouse passes over by raycasting from the mouse position. In Selector
 * mode a touch records this tile as the touched index.
 */
using UnityEngine;

/// <summary>
/// Tile editor class.
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
public class TileEditor : TouchableObject
{
	protected Tile.TileType m_tileType;
	protected Index m_index;
	protected tk2dSprite m_sprite;
	protected MeshCollider meshCollider;
	protected Vector3[] meshColliderPositions;
	protected Mesh meshColliderMesh;
	
	public bool isMarked = false;
	
	/// <summary>
	/// Gets or sets the type of the tile.
	/// </summary>
	/// <value>
	/// The type of the tile.
	/// </value>
	public Tile.TileType TileType
	{
		get
		{
			return m_tileType;
		}
		set
		{
			m_tileType = value;
			
			// The tint marks tile roles: Start is green, End is red, and every other type is
			// white.
			if (m_tileType == Tile.TileType.Start)
			{
				TintSprite(Color.green);
			}
			else if (m_tileType == Tile.TileType.End)
			{
				TintSprite(Color.red);
			}
			else
			{
				TintSprite(Color.white);
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the index.
	/// </summary>
	/// <value>
	/// The index.
	/// </value>
	public Index Index
	{
		get
		{
			return m_index;
		}
		set
		{
			m_index = value;
		}
	}
	/// <summary>
	/// Gets or sets the tile member data.
	/// </summary>
	/// <value>
	/// The tile member data.
	/// </value>
	public TileMemberData TileMemberData
	{
		get
		{
			// Returns null whenever any link in the stage data chain is null or Index lies outside
			// the GameTiles grid.
			if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null && StageEditorManager.Instance.StageData.BoardElements != null && StageEditorManager.Instance.StageData.BoardElements.GameTiles != null && Index != null && StageEditorManager.Instance.StageData.BoardElements.GameTiles.Count > Index.X && StageEditorManager.Instance.StageData.BoardElements.GameTiles[Index.X].Count > Index.Y && Index.X >= 0 && Index.Y >= 0)
			{
				return StageEditorManager.Instance.StageData.BoardElements.GameTiles[Index.X][Index.Y];
			}
			
			return null;
		}
		set
		{
			if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null && StageEditorManager.Instance.StageData.BoardElements != null && StageEditorManager.Instance.StageData.BoardElements.GameTiles != null && Index != null && StageEditorManager.Instance.StageData.BoardElements.GameTiles.Count > Index.X && StageEditorManager.Instance.StageData.BoardElements.GameTiles[Index.X].Count > Index.Y && Index.X >= 0 && Index.Y >= 0)
			{
				TileMemberData temp = value;
				// When the value is a subclass of TileMemberData rather than the base type, both
				// its TileType and this editor's tint are reset to Normal before it is stored.
				if(temp != null && temp.GetType() != typeof(TileMemberData))
				{
					temp.TileType = Tile.TileType.Normal;
					TileType = Tile.TileType.Normal;
				}
				StageEditorManager.Instance.StageData.BoardElements.GameTiles[Index.X][Index.Y] = temp;
				// Rebuilds the child visual so it matches the data just stored, including null for
				// an erased tile.
				Refresh();
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the sprite.
	/// </summary>
	/// <value>
	/// The sprite.
	/// </value>
	public tk2dSprite Sprite
	{
		get
		{
			return m_sprite;
		}
		set
		{
			m_sprite = value;
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		Sprite = GetComponent<tk2dSprite>();

		OnTouchBegan += OnTileEditorTouchBegan;
		OnTouchEnded += OnTileEditorTouchEnded;
		OnTouchMoved += OnTileEditorTouchMoved;
	}
	
	private void Start()
	{
		// Refresh runs in Start rather than Awake, so an Index assigned right after instantiation
		// is already set.
		Refresh();
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		OnTouchBegan -= OnTileEditorTouchBegan;
		OnTouchEnded -= OnTileEditorTouchEnded;
		OnTouchMoved -= OnTileEditorTouchMoved;
	}
	
	/// <summary>
	/// Refresh this instance.
	/// </summary>
	public void Refresh()
	{
		if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null && StageEditorManager.Instance.StageData.BoardElements != null && StageEditorManager.Instance.StageData.BoardElements.GameTiles != null && Index != null && StageEditorManager.Instance.StageData.BoardElements.GameTiles.Count > Index.X && StageEditorManager.Instance.StageData.BoardElements.GameTiles[Index.X].Count > Index.Y && Index.X >= 0 && Index.Y >= 0)
		{
			// The tile's own sprite renderer is hidden. Only the instantiated prefab child is
			// seen, and the sprite is kept for its bounds and tint.
			GetComponent<MeshRenderer>().enabled = false;
			
			TileMemberData tileMemberData = StageEditorManager.Instance.StageData.BoardElements.GameTiles[Index.X][Index.Y];
			
			GameObject go = GameBoardEditor.getTilePrefab(tileMemberData);
			
			// Removes the previous visual before the new prefab instance is added as a child.
			foreach(Transform child in this.transform)
			{
				Destroy(child.gameObject);
			}
			
			Transform tt = (Instantiate(go) as GameObject).transform;
			tt.parent = transform;
			tt.localPosition = Vector3.zero;
			
			if(tt.GetComponentInChildren<TileMember>() != null)
			{
				// The TileMember is searched for in the instance's children as well as the
				// instance itself. It is switched to edit mode before EditRefresh receives the
				// tile data.
				tt.GetComponentInChildren<TileMember>().inEditMode = true;
				tt.GetComponentInChildren<TileMember>().EditRefresh(tileMemberData);
			}
			
			// The collider is rebuilt from the sprite's untrimmed bounds on every refresh.
			RefreshCollider();
		}
	}
	
	public void RefreshCollider()
	{
		// Reuses an existing MeshCollider and adds one only if missing. The Mesh object is also
		// kept and cleared between calls.
		meshCollider = GetComponent<MeshCollider>();
		
		if(meshCollider == null)
		{
			meshCollider = gameObject.AddComponent<MeshCollider>();
		}
		
		if(meshColliderMesh == null)
		{
			meshColliderMesh = new Mesh();
		}
		
		meshColliderMesh.Clear();
		
		// The four vertices are the top, right, left and bottom points of the untrimmed bounds.
		// For example, center (0,0) and extents (32,16) give (0,16), (32,0), (-32,0) and (0,-16).
		meshColliderPositions = new Vector3[4]{
			new Vector3(m_sprite.GetUntrimmedBounds().center.x,
                    		m_sprite.GetUntrimmedBounds().extents.y,
                    		.0f),
			new Vector3(m_sprite.GetUntrimmedBounds().extents.x,
                    		m_sprite.GetUntrimmedBounds().center.y,
                    		.0f),
			new Vector3(-m_sprite.GetUntrimmedBounds().extents.x,
                    		m_sprite.GetUntrimmedBounds().center.y,
                    		.0f),
			new Vector3(m_sprite.GetUntrimmedBounds().center.x,
                    		-m_sprite.GetUntrimmedBounds().extents.y,
                    		.0f),
		};

        meshColliderMesh.vertices = meshColliderPositions;
        // Two triangles, top-right-left and right-bottom-left, form a diamond, so touches outside
        // the diamond miss this tile.
        meshColliderMesh.triangles = new int[] {0, 1, 2, 1, 3, 2};

        meshCollider.sharedMesh.RecalculateBounds();
        meshCollider.sharedMesh = meshColliderMesh;
	}
	
	public TileEditor MovingTouch(Vector2 p_point)
	{
		TileEditor touch = null;
		
		if (Camera2D != null)
		{
			Camera c = Camera2D.camera;
			
			if (c != null)
			{
				// Converts the camera's normalized viewport rect into pixels. For example, on a
				// 1024×768 screen a rect of (0.5, 0, 0.5, 1) covers x from 512 to 1024.
				Rect cameraArea = new Rect(Screen.width * c.rect.x, Screen.height * c.rect.y, Screen.width * c.rect.width, Screen.height * c.rect.height);
				
				if (cameraArea.Contains(p_point))
				{
					Ray ray = c.ScreenPointToRay(p_point);
					RaycastHit hit;
					
					// Casts up to 1000 units. The result is the TileEditor on the hit object, or
					// null if nothing was hit or the point is outside the camera area.
					if (Physics.Raycast(ray, out hit, 1000f))
					{
						touch = hit.transform.GetComponent<TileEditor>();
					}
				}
			}
		}
		
		return touch;
	}
	
	public void TintSprite(Color p_newColor)
	{
		if (m_sprite != null)
		{
			m_sprite.color = p_newColor;
		}
	}
	
	protected virtual void OnTileEditorTouchBegan(TouchableObject.TouchEventArgs p_touchEventArgs)
	{
		if (StageEditorManager.Instance != null && UIEditorManager.Instance != null)
		{
			if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Board) && UIEditorManager.Instance.State == UIManagerState.Board)
			{
				switch (UIEditorManager.Instance.EditState)
				{
				case UIEditState.Pencil:
					// Right is checked first, so holding both buttons erases the tile.
					if (p_touchEventArgs.PressedButtons.Contains(MouseButtons.RightButton))
					{
						TileMemberData = null;
					}
					else if (p_touchEventArgs.PressedButtons.Contains(MouseButtons.LeftButton))
					{
						TileMemberData = StageEditorManager.Instance.UiSelectedTile;
					}
					break;
				case UIEditState.Selector:
					// Records this tile as the touched index and clears any highlighted sprite
					// element, so tiles and sprite elements are not selected at the same time.
					StageEditorManager.Instance.TouchedIndex = Index;
					StageEditorManager.Instance.GameBoardEditor.HighlightedSpriteElementEditor = null;
					break;
				}
			}
		}
	}
	
	protected virtual void OnTileEditorTouchMoved(TouchableObject.TouchEventArgs p_touchEventArgs)
	{
		if (StageEditorManager.Instance != null && UIEditorManager.Instance != null)
		{
			// Painting while dragging happens only in Pencil mode, and only when the Board layer
			// is among the editable layers.
			if (StageEditorManager.ContainsEnumType(StageEditorManager.Instance.EditableLayers, BoardEditMode.Board) && UIEditorManager.Instance.State == UIManagerState.Board && UIEditorManager.Instance.EditState == UIEditState.Pencil)
			{
				TileEditor touch = null;

				touch = MovingTouch(Input.mousePosition);

				// The touched tile itself was already painted on touch begin, so only other tiles
				// under the mouse are changed here.
				if (touch != null && touch != this)
				{
					if (p_touchEventArgs.PressedButtons.Contains(MouseButtons.RightButton))
					{
						touch.TileMemberData = null;
					}
					else
					{
						// Any button state other than a held right button paints the selected
						// tile.
						touch.TileMemberData = StageEditorManager.Instance.UiSelectedTile;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Left empty, so releasing a touch changes nothing.
	/// </summary>
	protected virtual void OnTileEditorTouchEnded(TouchableObject.TouchEventArgs p_touchEventArgs)
	{
		
	}
}
