using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class implements a grid representation of the game logic.
/// </summary>
public class GameGridEditor : MonoBehaviour
{
	/// <summary>
	/// The game stone editor prefab.
	/// </summary>
	[SerializeField]
	private GameObject m_gameStoneEditorPrefab;
	/// <summary>
	/// Is it Visible?
	/// </summary>
	private bool m_visible;
	/// <summary>
	/// Grid of game stone editors
	/// </summary>
	private List<List<GameStoneEditor>> m_gridStones = new List<List<GameStoneEditor>>();
	
	private bool m_showWhoWillBeVisibleInGame = true;
	
	public GameObject GameStoneEditorPrefab
	{
		get
		{
			return m_gameStoneEditorPrefab;
		}
		set
		{
			m_gameStoneEditorPrefab = value;
		}
	}
	
	public Index Size
	{
		get
		{
			// Returns 0 by 0 when stage data is missing, which makes FillToMatchSize empty the
			// grid.
			if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null && StageEditorManager.Instance.StageData.GridElements != null)
			{
				return StageEditorManager.Instance.StageData.GridElements.Size;
			}
			
			return new Index(0, 0);
		}
	}
	
	public bool ShowWhoWillBeVisibleInGame
	{
		get
		{
			return m_showWhoWillBeVisibleInGame;
		}
		set
		{
			m_showWhoWillBeVisibleInGame = value;
			
			RevealVisibleMembers();
		}
	}
	
	public bool Visible
	{
		get
		{
			return m_visible;
		}
		protected set
		{
			m_visible = value;
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Stones are built and tinted as soon as the object wakes.
		StartGame();
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		ClearList();
	}
	
	/// <summary>
	/// Starts the game sprites logic.
	/// </summary>
	public void StartGame()
	{
		Refresh();

		RevealVisibleMembers();
	}
	
	/// <summary>
	/// Clears the list.
	/// </summary>
	public void ClearList()
	{
		foreach (List<GameStoneEditor> list in m_gridStones)
		{
			foreach (GameStoneEditor e in list)
			{
				// Stones may already be destroyed or null; errors are ignored so the lists are
				// always cleared.
				try
				{
					Destroy(e.gameObject);
				}
				catch
				{
				}
			}
			
			list.Clear();
		}
		
		m_gridStones.Clear();
	}
	
	/// <summary>
	/// Creates the game stone.
	/// </summary>
	/// <returns>
	/// The game stone.
	/// </returns>
	/// <param name='p_gridPos'>
	/// Grid position.
	/// </param>
	/// <param name='p_objectType'>
	/// Object type.
	/// </param>
	private GameStoneEditor CreateGameStone(Index p_gridPos, GameObject p_objectType)
	{
		if (p_objectType != null)
		{
			GameObject go = Instantiate(p_objectType) as GameObject;
			// The name encodes the grid position, e.g. GameStone3_1 for column 3, row 1.
			go.name = "GameStone" + p_gridPos.X.ToString() + "_" + p_gridPos.Y.ToString();
			
			if (go != null)
			{
				go.transform.parent = this.transform;
				
				GameStoneEditor stone = go.GetComponent<GameStoneEditor>();
				
				// Without a GameStoneEditor or game grid the stone is returned without owner, size
				// or position.
				if (stone != null && StageManager.Instance != null && StageManager.Instance.GameGrid != null)
				{
					stone.Owner = this;
					stone.AdjustSize(GetStoneSize());
					stone.AdjustLocalPosition(GetStoneLocalPosition(p_gridPos), StageManager.Instance.GameGrid.StonesDepth);
				}
				
				return stone;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Fills to match size.
	/// </summary>
	public void FillToMatchSize()
	{
		// Columns are resized first so the row loop below sees exactly Size.X columns.
		while (m_gridStones.Count != Size.X)
		{
			if (m_gridStones.Count > Size.X)
			{
				// Surplus columns are removed after destroying their stones.
				foreach (GameStoneEditor e in m_gridStones[m_gridStones.Count - 1])
				{
					if (e != null)
					{
						DestroyImmediate(e.gameObject);
					}
				}
				m_gridStones.RemoveAt(m_gridStones.Count - 1);
			}
			else
			{
				m_gridStones.Add(new List<GameStoneEditor>());
			}
		}
		
		for (int i = 0; i < m_gridStones.Count; i++)
		{
			List<GameStoneEditor> list = m_gridStones[i];
			
			while (list.Count != Size.Y)
			{
				if (list.Count > Size.Y)
				{
					GameObject target = list[list.Count - 1].gameObject;
					
					if (target != null)
					{
						// DestroyImmediate removes the stone at once so it is gone before the list
						// shrinks.
						DestroyImmediate(target);
					}
					
					list.RemoveAt(list.Count - 1);
				}
				else
				{
					list.Add(CreateGameStone(new Index(i, list.Count), m_gameStoneEditorPrefab));
				}
			}
		}
	}
	
	/// <summary>
	/// Refresh this instance.
	/// </summary>
	public void Refresh()
	{
		FillToMatchSize();
		
		for (int i = 0; i < m_gridStones.Count; i++)
		{
			List<GameStoneEditor> list = m_gridStones[i];
			
			for (int j = 0; j < list.Count; j++)
			{
				GameStoneEditor e = list[j];
				
				if (e != null)
				{
					e.Refresh();
				}
				else
				{
					list[j] = CreateGameStone(new Index(i, j), m_gameStoneEditorPrefab);
				}
			}
		}
	}

	/// <summary>
	/// Sets the visible.
	/// </summary>
	/// <param name="p_visible">If set to <c>true</c> p_visible.</param>
	public void SetVisible(bool p_visible)
	{
		if (p_visible)
		{
			// Showing activates only this object, then refreshes each stone; hiding deactivates
			// the whole hierarchy.
			gameObject.active = p_visible;

			for (int i = 0; i < m_gridStones.Count; i++)
			{
				for (int j = 0; j < m_gridStones[i].Count; j++)
				{
					m_gridStones[i][j].Refresh();
				}
			}
		}
		else
		{			
			gameObject.SetActiveRecursively(p_visible);
		}
		
		Visible = p_visible;
	}
	
	/// <summary>
	/// Finds the index by object.
	/// </summary>
	/// <returns>
	/// The index by object.
	/// </returns>
	/// <param name='p_object'>
	/// P_object.
	/// </param>
	public Index FindIndexByObject(GameStoneEditor p_object)
	{
		for (int i = 0; i < m_gridStones.Count; i++)
		{
			for (int j = 0; j < m_gridStones[i].Count; j++)
			{
				if (m_gridStones[i][j] == p_object)
				{
					return new Index(i, j);
				}
			}
		}
		
		// (-1, -1) means the stone is not in the grid.
		return new Index(-1, -1);
	}
	
	/// <summary>
	/// Finds the object by index.
	/// </summary>
	/// <returns>
	/// The object by index.
	/// </returns>
	/// <param name='p_index'>
	/// P_index.
	/// </param>
	public GameStoneEditor FindObjectByIndex(Index p_index)
	{
		// An out-of-range or null index returns null instead of throwing.
		try
		{
			return m_gridStones[p_index.X][p_index.Y];
		}
		catch
		{
			return null;
		}
	}
	
	/// <summary>
	/// Finds the global scale of the grid object.
	/// </summary>
	/// <returns>
	/// The global scale.
	/// </returns>
	public Vector3 FindGlobalScale()
	{
		Vector3 scale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
		Transform parentTranf = transform.parent;
		
		while (parentTranf != null)
		{
			// Multiplies local scales up the parent chain; rotation is ignored, so this differs
			// from lossy scale under rotated parents.
			scale = new Vector3(scale.x * parentTranf.localScale.x, scale.y * parentTranf.localScale.y, scale.z * parentTranf.localScale.z);
			
			parentTranf = parentTranf.parent;
		}
		
		return scale;
	}
	
	/// <summary>
	/// Gets the size of the stone.
	/// </summary>
	/// <returns>
	/// The stone size.
	/// </returns>
	public Vector2 GetStoneSize()
	{
		return GetStoneSize(2);
	}
	
	/// <summary>
	/// Gets the size of the stone.
	/// </summary>
	/// <returns>
	/// The stone size.
	/// </returns>
	/// <param name='p_betweenObjectSpaces'>
	/// P_between object spaces.
	/// </param>
	public Vector2 GetStoneSize(int p_betweenObjectSpaces)
	{
		if (StageManager.Instance != null)
		{
			GameGrid grid = StageManager.Instance.GameGrid;
			
			if (grid != null)
			{
				float objectSpace = (float)p_betweenObjectSpaces;
				// Space left after the gaps, shared by the stones. Example: width 100, 5
				// positions, gap 2 gives (100 - 4*2) / 5 = 18.4. A negative result becomes 0.
				float stoneSizeX = Mathf.Max(0.0f, (grid.GridSize.x - (grid.NumberOfPositions.X - 1) * objectSpace) / grid.NumberOfPositions.X);
				float stoneSizeY = Mathf.Max(0.0f, (grid.GridSize.y - (grid.NumberOfPositions.Y - 1) * objectSpace) / grid.NumberOfPositions.Y);
				
				return new Vector2(stoneSizeX, stoneSizeY);
			}
		}
		
		return Vector2.zero;
	}
	
	/// <summary>
	/// Gets the stone local position.
	/// </summary>
	/// <returns>
	/// The stone local position.
	/// </returns>
	/// <param name='p_mappedIndex'>
	/// P_mapped index.
	/// </param>
	public Vector2 GetStoneLocalPosition(Index p_mappedIndex)
	{
		return GetStoneLocalPosition(p_mappedIndex, 2);
	}
	
	/// <summary>
	/// Gets the stone local position.
	/// </summary>
	/// <returns>
	/// The stone local position.
	/// </returns>
	/// <param name='p_mappedIndex'>
	/// P_mapped index.
	/// </param>
	/// <param name='p_betweenObjectSpaces'>
	/// P_between object spaces.
	/// </param>
	public Vector2 GetStoneLocalPosition(Index p_mappedIndex, int p_betweenObjectSpaces)
	{
		if (StageManager.Instance != null)
		{
			GameGrid grid = StageManager.Instance.GameGrid;
			
			if (grid != null)
			{
				Index targetOriginalIndex = GetOriginalIndexByMappedIndex(p_mappedIndex);
				float objectSpace = (float)p_betweenObjectSpaces;
				Vector2 stoneSize = GetStoneSize();
				// Centres the row on x = 0. With stone 18.4 and gap 2 over 5 positions, index 0
				// lands at -40.8 and index 4 at 40.8.
				float positionX = (stoneSize.x + objectSpace) * targetOriginalIndex.X - ((grid.NumberOfPositions.X - 1) * objectSpace + grid.NumberOfPositions.X * stoneSize.x) * 0.5f + (stoneSize.x * 0.5f);
				// Rows are not centred; row 0 sits at y = 0 and each row adds stone height plus
				// gap.
				float positionY = (stoneSize.y + objectSpace) * targetOriginalIndex.Y;
				
				return new Vector2(positionX, positionY);
			}
		}
		
		return Vector2.zero;
	}
	
	/// <summary>
	/// Gets the index of the mapped grid by original grid.
	/// </summary>
	/// <returns>
	/// The mapped index by original index.
	/// </returns>
	/// <param name='p_originalIndex'>
	/// Original grid index.
	/// </param>
	private Index GetMappedIndexByOriginalIndex(Index p_originalIndex)
	{
		if (StageManager.Instance != null)
		{
			GameGrid grid = StageManager.Instance.GameGrid;
			
			if (grid != null)
			{
				// Integer division puts the odd spare column on the right; e.g. data 9 and 6
				// positions give 1 empty on the left.
				int emptyNumberToLeft = (grid.DataSize.X - grid.NumberOfPositions.X) / 2;
				int emptyNumberToDown = (grid.DataSize.Y - grid.NumberOfPositions.Y) / 2;
				Index _mappedIndex = new Index(emptyNumberToLeft, emptyNumberToDown);
				
				if (p_originalIndex != null)
				{
					_mappedIndex.X = p_originalIndex.X + 1 - _mappedIndex.X;
					_mappedIndex.Y = p_originalIndex.Y + 1 - _mappedIndex.Y;
				}
				
				return _mappedIndex;
			}
		}
		
		return new Index(0, 0);
	}
	
	/// <summary>
	/// Gets the index of the original grid by mapped grid.
	/// </summary>
	/// <returns>
	/// The original index by mapped index.
	/// </returns>
	/// <param name='p_mappedIndex'>
	/// Mapped grid index.
	/// </param>
	private Index GetOriginalIndexByMappedIndex(Index p_mappedIndex)
	{
		if (StageManager.Instance != null && p_mappedIndex != null)
		{
			GameGrid grid = StageManager.Instance.GameGrid;
			
			if (grid != null)
			{
				int emptyNumberToLeft = (grid.DataSize.X - grid.NumberOfPositions.X) / 2;
				int emptyNumberToDown = (grid.DataSize.Y - grid.NumberOfPositions.Y) / 2;
				Index _originalIndex = new Index(p_mappedIndex.X, p_mappedIndex.Y);
				
				// Inverse of the mapped-index conversion: with 1 empty on the left, mapped 0
				// becomes original 0 and mapped 1 becomes 1.
				_originalIndex.X += emptyNumberToLeft - 1;
				_originalIndex.Y += emptyNumberToDown - 1;
				
				return _originalIndex;
			}
		}
		
		return new Index(0, 0);
	}
	
	/// <summary>
	/// Reveals the visible members.
	/// </summary>
	private void RevealVisibleMembers()
	{
		if (StageManager.Instance != null && StageManager.Instance.GameGrid != null)
		{
			GameGrid grid = StageManager.Instance.GameGrid;
			
			for (int x = 0; x < Size.X; x++)
			{
				for (int y = 0; y < Size.Y; y++)
				{
					// Indexing may fail if the stone grid is smaller than Size; such cells are
					// skipped.
					try
					{
						Index targetOriginalIndex = GetOriginalIndexByMappedIndex(new Index(x, y));
						
						// Only cells that map inside the playable positions are tinted, and only
						// while the option is on; all others are reset to white.
						if (targetOriginalIndex.X < grid.NumberOfPositions.X && targetOriginalIndex.Y < grid.NumberOfPositions.Y && targetOriginalIndex.X >= 0 && targetOriginalIndex.Y >= 0 && m_showWhoWillBeVisibleInGame)
						{
							m_gridStones[x][y].PaintSprite(new Color(1.0f, 0.5f, 0.5f, 1.0f));
						}
						else
						{
							m_gridStones[x][y].PaintSprite(new Color(1.0f, 1.0f, 1.0f, 1.0f));
						}
					}
					catch
					{
					}
				}
			}
		}
	}
}
