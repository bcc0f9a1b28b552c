/*
 * Edits one board sprite element in place. Index is the element's position in the
 * GameBoardEditor's sprite element list. SpriteIndex selects a definition in the stage's scene
 * sprite collection. When the Background or Foreground layer is editable in Selector mode, a
 * left-button touch highlights the element and stores it as the touched index. Later touch moves
 * drag it to the mouse, and each new position is written back through GameBoardEditor. Refresh
 * redraws the sprite, resizes the collider and copies the sprite index back into the matching
 * SpriteElement data.
 */
using UnityEngine;

/// <summary>
/// This class implements an editor sprite element
/// </summary>
[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(BoxCollider))]
public class SpriteElementEditor : TouchableObject
{
	protected int m_index;
	protected tk2dSprite m_sprite;
	
	protected int m_spriteIndex = -1;
	
	public int Index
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
	
	public int SpriteIndex
	{
		get
		{
			return m_spriteIndex;
		}
		set
		{
			// Assigning the current value does nothing, so Refresh runs only on a real change.
			if (m_spriteIndex != value)
			{
				// Unlike Refresh, this reads StageEditorManager and its stage data without null
				// checks, so they must exist when SpriteIndex is changed.
				int maxCollectionSize = StageEditorManager.Instance.StageData.BoardElements.SceneSpriteCollection.spriteDefinitions.Length;
				
				m_spriteIndex = value;
				// The clamp upper bound is the index of the last definition; a negative value
				// becomes 0.
				m_spriteIndex = Mathf.Clamp(m_spriteIndex, 0, maxCollectionSize - 1);
				
				// Redraws the sprite and pushes the clamped index into the stage data.
				Refresh();
			}
		}
	}
	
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
	
	public Vector3 Position
	{
		get
		{
			return transform.position;
		}
		set
		{
			// Without a GameBoardEditor the assignment is ignored and the transform stays where it
			// was.
			if (StageEditorManager.Instance != null && StageEditorManager.Instance.GameBoardEditor != null)
			{
				transform.position = value;
				// Keeps the board's stored position for this element in step with the transform.
				StageEditorManager.Instance.GameBoardEditor.UpdateSpriteElementPosition(Index, transform.position);
			}
		}
	}
	
	/// <summary>
	/// Wraps the integer index with Y set to 0 so it can be compared with
	/// StageEditorManager.TouchedIndex. That comparison is how a move event knows this element is
	/// the one being dragged.
	/// </summary>
	public Index MyIndex
	{
		get
		{
			return new Index(Index, 0);
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		m_sprite = GetComponent<tk2dSprite>();
		
		// These handlers are removed again in OnDestroy.
		OnTouchBegan += OnSpriteElementEditorTouchBegan;
		OnTouchEnded += OnSpriteElementEditorTouchEnded;
		OnTouchMoved += OnSpriteElementEditorTouchMoved;
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		OnTouchBegan -= OnSpriteElementEditorTouchBegan;
		OnTouchEnded -= OnSpriteElementEditorTouchEnded;
		OnTouchMoved -= OnSpriteElementEditorTouchMoved;
	}
	
	/// <summary>
	/// Refresh the sprite element.
	/// </summary>
	public void Refresh()
	{
		if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null && StageEditorManager.Instance.StageData.BoardElements != null && StageEditorManager.Instance.StageData.BoardElements.SceneSpriteCollection != null && StageEditorManager.Instance.GameBoardEditor != null)
		{
			// After setting the sprite, the BoxCollider's x and y extents are matched to the new
			// sprite bounds and its z extent is kept. The touchable area then follows the sprite's
			// size.
			Sprite.SetSprite(StageEditorManager.Instance.StageData.BoardElements.SceneSpriteCollection, m_spriteIndex);
			
			(collider as BoxCollider).extents = new Vector3(m_sprite.GetBounds().extents.x, m_sprite.GetBounds().extents.y, (collider as BoxCollider).extents.z);
			
			SpriteElement element = StageEditorManager.Instance.GameBoardEditor.GetSpriteElementByIndex(Index);
			
			if (element != null)
			{
				element.SpriteIndex = m_spriteIndex;
			}
		}
	}
	
	/// <summary>
	/// Tint the sprite to the specified color.
	/// </summary>
	/// <param name='p_newColor'>
	/// Tint color.
	/// </param>
	public void TintSprite(Color p_newColor)
	{
		if (m_sprite != null)
		{
			m_sprite.color = p_newColor;
		}
	}
	
	protected virtual void OnSpriteElementEditorTouchBegan(TouchableObject.TouchEventArgs p_touchEventArgs)
	{
		if (StageEditorManager.Instance != null && UIEditorManager.Instance != null)
		{
			if (UIEditorManager.Instance.State == UIManagerState.Board)
			{
				// This is a plain equality check against Background or Foreground, not a
				// ContainsEnumType test as in TileEditor.
				if (StageEditorManager.Instance.EditableLayers == BoardEditMode.Background || StageEditorManager.Instance.EditableLayers == BoardEditMode.Foreground)
				{
					switch (UIEditorManager.Instance.EditState)
					{
					case UIEditState.Pencil:
						break;
					case UIEditState.Selector:
						// Only the left button selects. Pencil mode does nothing to sprite
						// elements.
						if (p_touchEventArgs.PressedButtons.Contains(MouseButtons.LeftButton))
						{
							StageEditorManager.Instance.GameBoardEditor.HighlightedSpriteElementEditor = this;
							StageEditorManager.Instance.TouchedIndex = MyIndex;
						}
						break;
					}
				}
			}
		}
	}
	
	protected virtual void OnSpriteElementEditorTouchMoved(TouchableObject.TouchEventArgs p_touchEventArgs)
	{
		if (StageEditorManager.Instance != null && StageEditorManager.Instance.GameBoardEditor != null && UIEditorManager.Instance != null && UIEditorManager.Instance.State == UIManagerState.Board && UIEditorManager.Instance.EditState == UIEditState.Selector)
		{
			if (StageEditorManager.Instance.EditableLayers == BoardEditMode.Background || StageEditorManager.Instance.EditableLayers == BoardEditMode.Foreground)
			{
				if (StageEditorManager.Instance.TouchedIndex.Equals(MyIndex))
				{
					// The world mouse position replaces x and y while the current z is kept, so
					// the element's depth does not change while dragging.
					Vector3 newPosition = GameBoardEditor.GetWorldMousePosition();
					newPosition.z = transform.position.z;

					Position = newPosition;
				}
			}
		}
	}
	
	protected virtual void OnSpriteElementEditorTouchEnded(TouchableObject.TouchEventArgs p_touchEventArgs)
	{
		
	}
}
