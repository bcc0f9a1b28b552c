/*
 * Draws the stage editor's side panel with Unity's immediate-mode GUI and holds the editor's
 * current tab, edit mode and pencil selections. Each OnGUI pass draws the tab strip, then a scroll
 * view in which the active tab's fields are handed by ref to UIFile, UIGameMode, UIBoardEditor or
 * UIGridEditor. After each drawer returns, the values it changed are written back into
 * StageEditorManager. Update turns the Y and T keys into one-step moves of the pencil selection or
 * of the touched sprite's index, kept within list bounds. Assigning State swaps which of the board
 * and grid editors is visible, and onStageLoaded must run after StageData is replaced so the
 * panel's cached sizes, game mode and tab match the new stage.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

[ExecuteInEditMode]
public class UIEditorManager : MonoBehaviour {

	/// <summary>
	/// Awake moves x so the 300-wide tab strip sits against the right edge of the screen.
	/// </summary>
	public Rect m_rectTabs = new Rect(0,0,300,25);
	/// <summary>
	/// Awake docks this rect to the right edge and stretches it down to the bottom under the tabs;
	/// on a 1920x1080 screen it becomes x 1602, height 1055.
	/// </summary>
	public Rect m_rectVisibleScrollView = new Rect(0,25,318,960);
	/// <summary>
	/// Content area of the scroll view, in scroll-view coordinates; it is 300 wide against the
	/// 318-wide visible rect, and scrolling only starts when its 960 height exceeds the visible
	/// height.
	/// </summary>
	public Rect m_rectScrollView = new Rect(0,0,300,960);

	protected UIManagerState m_state;
	protected UIEditState m_editState;

	protected Vector2 m_scrollPosition;

	/// <summary>
	/// SelectedTab indexes this array, so the order fixes tab positions; onStageLoaded relies on
	/// index 3 being Grid.
	/// </summary>
	protected UIManagerState[] m_tabNames = new UIManagerState[]{UIManagerState.File,UIManagerState.GameMode,UIManagerState.Board,UIManagerState.Grid};
    protected int m_selectedTab = 0;

    /// <summary>
    /// After a load, UIFile copies this value into the save name, so a following save writes back
    /// under the loaded key.
    /// </summary>
    protected string m_loadArchiveName = "level";//key sin extension
    protected string m_saveArchiveName = "level";//key sin extension
	protected string m_worldName = "world";

    /// <summary>
    /// UIFile shows the inconsistent board popup while this is true and clears it when the popup is
    /// dismissed.
    /// </summary>
    protected bool m_drawInvalidBoard = false;

	#region GameMode
	protected bool m_gameModeshowScrollView = false;
	protected Vector2 m_gameModeScrollPosition;
	protected int m_gameModeSelected = 0;
	
	/// <summary>
	/// onStageLoaded maps each stage KeyType to an index in this array, and UIGameMode writes the
	/// entry at the selected index back into StageData.KeyType, so the two must keep the same
	/// order.
	/// </summary>
	protected GameTypeEnum[] m_gameMode = new GameTypeEnum[]{GameTypeEnum.Normal,GameTypeEnum.LimitedMoves,GameTypeEnum.TimeChasing,GameTypeEnum.TimeCollapsing,GameTypeEnum.Stamina,GameTypeEnum.Fight,GameTypeEnum.Boss};
	#endregion
	
	#region Board
	protected Index m_tempBoardSize = new Index(0,0);

	protected int m_selectedTileForPencil = 0;

	protected List<TileMemberData> m_tilesMemberDataReference = new List<TileMemberData>()
	{
		new TileMemberData(),
		new BonusTileMemberData(),
		new CrossroadsTileMemberData(),
		new DeathTileMemberData(),
		new DoorTileMemberData(),
		new MysteryTileMemberData(),
		new PressureTileDoorMemberData(),
		new PressureTileTrapMemberData(),
		new ShortCutTileMemberData(),
		new TrapTileMemberData(),
		new TreasureTileMemberData()
	};
	/// <summary>
	/// Set by UIBoardEditor through ref; SelectedTileMemberDataForPencil matches it against
	/// AssetManager.TileNames to choose which tile type to create.
	/// </summary>
	protected string m_selectedTileName = string.Empty;
	
	protected SpriteElement m_spriteElementReference = new SpriteElement();
	

	protected bool m_showScrollViewTileCollection = false;
	protected Vector2 m_scrollPositionTileCollection;
    protected int m_selectedTileCollection = 0;

    protected bool m_showScrollViewSceneCollection = false;
    protected Vector2 m_scrollPositionSceneCollection;
    protected int m_selectedSceneCollection = 0;
    

    protected int m_selectedSprite = 0;
   
    protected Vector2 m_spriteScrollPosition = Vector3.zero;
    #endregion

    #region Grid
    protected Index m_tempGridSize = new Index(0,0);

    protected bool m_drawStoneChances = false;
	
	protected int m_selectedStoneForPencil = 0;
	/// <summary>
	/// Update caps m_selectedStoneForPencil by the count of m_gameStoneDataUIContentReference, not
	/// of this list, so the getter below stays in range only while that list has no more than these
	/// 13 entries.
	/// </summary>
	protected List<GameStoneData> m_gameStoneDataReference = new List<GameStoneData>()
	{
		new NumberStoneData(NumberStoneTypes.One),
		new NumberStoneData(NumberStoneTypes.Two),
		new NumberStoneData(NumberStoneTypes.Three),
		new NumberStoneData(NumberStoneTypes.Four),
		new NumberStoneData(NumberStoneTypes.Five),
		new NumberStoneData(NumberStoneTypes.Six),
		new BombStoneData(),
		new BubbleStoneData(),
		new CoinStoneData(),
		new KeyStoneData(),
		new BreakableWallStoneData(),
		new LockStoneData(),
		new WallStoneData()
	};
	/// <summary>
	/// Serialized, so its labels come from the inspector; UIGridEditor draws them as the stone
	/// choices for the pencil.
	/// </summary>
	[SerializeField]protected List<GUIContent> m_gameStoneDataUIContentReference = new List<GUIContent>();
    #endregion

#region accessors
	public int SelectedTab
	{
		get { return m_selectedTab; }
		// Writing the tab also assigns State, so the stored tab index and the editor state cannot
		// drift apart.
		protected set 
		{ 
			m_selectedTab = value; 
			State = m_tabNames[m_selectedTab]; 
		}
	}
	
	public UIManagerState State
	{
		get { return m_state; }
		set 
		{ 
			// Side effects run only on a real change while a StageEditorManager exists; otherwise
			// the value is just stored, and switching to File or GameMode leaves both editors'
			// visibility as it was.
			if (value != m_state && StageEditorManager.Instance != null)
			{
				
				// Any earlier touched cell is cleared on every real tab change.
				StageEditorManager.Instance.TouchedIndex = null;

				if (value == UIManagerState.Board)
				{
					// The camera editor can be missing, so the reset is guarded before the board
					// layer is shown.
					CameraEditor cameraEditor = CameraManager2D.Instance.GetCameraEditor();

					if (cameraEditor != null)
						cameraEditor.BackToInitialPosition();
					
					// Board shows only the board editor; each call is skipped when the visibility
					// already matches.
					if (StageEditorManager.Instance.GameGridEditor.Visible)
						StageEditorManager.Instance.SetVisibleGameGridEditor(false);
					
					if (!StageEditorManager.Instance.GameBoardEditor.Visible)
						StageEditorManager.Instance.SetVisibleGameBoardEditor(true);
				}
				else if (value == UIManagerState.Grid)
				{
					CameraEditor cameraEditor = CameraManager2D.Instance.GetCameraEditor();
					
					if (cameraEditor != null)
						cameraEditor.BackToInitialPosition();
					
					if (StageEditorManager.Instance.GameBoardEditor.Visible)
						StageEditorManager.Instance.SetVisibleGameBoardEditor(false);
					
					if (!StageEditorManager.Instance.GameGridEditor.Visible)
						StageEditorManager.Instance.SetVisibleGameGridEditor(true);
				}
			}

			// Stored after the side effects, so the comparison above always sees the previous
			// state.
			m_state = value; 
		}
	}

	public UIEditState EditState
	{
		get { return m_editState; }
		set { m_editState = value; }
	}
	public TileMemberData SelectedTileMemberDataForPencil
	{
		get
		{
			// Maps the selected name by its position in AssetManager.TileNames to a new instance
			// of the matching type, e.g. the name at index 4 gives a new DoorTileMemberData. A
			// name matching none of the first eleven entries returns null. Each read creates a
			// fresh object, and TileNames must hold enough entries to reach the matching one.
			if(AssetManager.Instance.TileNames[0] == m_selectedTileName)
				return new TileMemberData();
			else if(AssetManager.Instance.TileNames[1] == m_selectedTileName)
				return new BonusTileMemberData();
			else if(AssetManager.Instance.TileNames[2] == m_selectedTileName)
				return new CrossroadsTileMemberData();
			else if(AssetManager.Instance.TileNames[3] == m_selectedTileName)
				return new DeathTileMemberData();
			else if(AssetManager.Instance.TileNames[4] == m_selectedTileName)
				return new DoorTileMemberData();
			else if(AssetManager.Instance.TileNames[5] == m_selectedTileName)
				return new MysteryTileMemberData();
			else if(AssetManager.Instance.TileNames[6] == m_selectedTileName)
				return new PressureTileDoorMemberData();
			else if(AssetManager.Instance.TileNames[7] == m_selectedTileName)
				return new PressureTileTrapMemberData();
			else if(AssetManager.Instance.TileNames[8] == m_selectedTileName)
				return new ShortCutTileMemberData();
			else if(AssetManager.Instance.TileNames[9] == m_selectedTileName)
				return new TrapTileMemberData();
			else if(AssetManager.Instance.TileNames[10] == m_selectedTileName)
				return new TreasureTileMemberData();
			else
				return null;
		}
	}

	public SpriteElement SpriteElementReference
	{
		get { return m_spriteElementReference;	}
	}
	
	public GameStoneData SelectedGameStoneDataForPencil
	{
		get
		{
			// No bounds check here; the index is kept in range only by Update and by
			// UIGridEditor's writes through ref.
			return m_gameStoneDataReference[m_selectedStoneForPencil];
		}
	}

    public bool DrawInvalidBoard
    {
        get { return m_drawInvalidBoard; }
        set { m_drawInvalidBoard = value; }
    }
#endregion

    #region initialization

    /// <summary>
	/// Makes singleton instance
	/// </summary>
	private static UIEditorManager m_instance;

	/// <summary>
	/// Gets singleton instance
	/// </summary>
	public static UIEditorManager Instance
	{
		get
		{
			// Lazy lookup cached after the first hit; while no instance exists in the scene the
			// search repeats on every access.
			if (m_instance == null)
				m_instance = FindObjectOfType(typeof(UIEditorManager)) as UIEditorManager;
			
			return m_instance;
		}
	}

    /// <summary>
    /// Docks the panel to the current screen size and seeds the temporary size fields from the live
    /// editor, so the size inputs start at the real grid and board sizes.
    /// </summary>
    void Awake()
    {
		m_rectTabs.x = Screen.width - m_rectTabs.width;
		m_rectVisibleScrollView.x = Screen.width-m_rectVisibleScrollView.width;
		m_rectVisibleScrollView.height = Screen.height - m_rectTabs.height;
		
		if (StageEditorManager.Instance!=null)
		{
			m_tempGridSize = new Index(StageEditorManager.Instance.GameGridEditor.Size);
			m_tempBoardSize = new Index(StageEditorManager.Instance.StageData.BoardElements.Size);
		}
	}

	#endregion

	// Update is called once per frame
	void Update () 
	{
		// Y steps forward and T steps back, clamped to 0 through count-1; with 13 stone labels the
		// index stops at 12 and at 0.
		if (State == UIManagerState.Grid && m_editState == UIEditState.Pencil)
		{
			if (Input.GetKeyDown(KeyCode.Y) && m_gameStoneDataUIContentReference.Count-1>m_selectedStoneForPencil)
			{
				m_selectedStoneForPencil++;
			}
			if (Input.GetKeyDown(KeyCode.T) && 0<m_selectedStoneForPencil)
			{
				m_selectedStoneForPencil--;
			}
		}
		else if (State == UIManagerState.Board)
		{
			// On the Board tab the keys act on whichever layer is editable, and layers other than
			// Background, Foreground and Board are ignored.
			switch(StageEditorManager.Instance.EditableLayers)
			{
			
				case BoardEditMode.Background:
					
					// In Pencil mode the keys move m_selectedSprite, the scene sprite to paint,
					// bounded by the last index of SceneSpriteNames.
					if (m_editState == UIEditState.Pencil)
					{
					
						if (Input.GetKeyDown(KeyCode.Y) && StageEditorManager.Instance!=null && StageEditorManager.Instance.StageData!=null && StageEditorManager.Instance.StageData.BoardElements!=null)
						{
							int a = StageEditorManager.Instance.StageData.BoardElements.SceneSpriteNames.Count-1;
							if (a>m_selectedSprite)
							{
								m_selectedSprite++;
							}
						}
						if (Input.GetKeyDown(KeyCode.T) && 0<m_selectedSprite)
						{
							m_selectedSprite--;
						}
					}
					else if (m_editState == UIEditState.Selector)
					{
						// In Selector mode the keys change the touched sprite element's
						// SpriteIndex directly, using the same upper bound, so the placed sprite
						// itself changes.
						if (Input.GetKeyDown(KeyCode.Y) && StageEditorManager.Instance!=null && StageEditorManager.Instance.StageData!=null && StageEditorManager.Instance.StageData.BoardElements!=null && StageEditorManager.Instance.TouchedSpriteElementEditor!=null)
						{
							int a = StageEditorManager.Instance.StageData.BoardElements.SceneSpriteNames.Count-1;
							if (a>StageEditorManager.Instance.TouchedSpriteElementEditor.SpriteIndex)
							{
								StageEditorManager.Instance.TouchedSpriteElementEditor.SpriteIndex += 1;
							}
						}
						if (Input.GetKeyDown(KeyCode.T) && StageEditorManager.Instance.TouchedSpriteElementEditor!=null && 0<StageEditorManager.Instance.TouchedSpriteElementEditor.SpriteIndex)
						{
							StageEditorManager.Instance.TouchedSpriteElementEditor.SpriteIndex -= 1;
						}
					}
					break;
					
				// Same handling as Background, applied while the foreground layer is editable.
				case BoardEditMode.Foreground:
					
					if (m_editState == UIEditState.Pencil)
					{
						
						if (Input.GetKeyDown(KeyCode.Y) && StageEditorManager.Instance!=null && StageEditorManager.Instance.StageData!=null && StageEditorManager.Instance.StageData.BoardElements!=null)
						{
							int a = StageEditorManager.Instance.StageData.BoardElements.SceneSpriteNames.Count-1;
							if (a>m_selectedSprite)
							{
								m_selectedSprite++;
							}
						}
						if (Input.GetKeyDown(KeyCode.T) && 0<m_selectedSprite)
						{
							m_selectedSprite--;
						}
					}
					else if (m_editState == UIEditState.Selector)
					{
						if (Input.GetKeyDown(KeyCode.Y) && StageEditorManager.Instance!=null && StageEditorManager.Instance.StageData!=null && StageEditorManager.Instance.StageData.BoardElements!=null && StageEditorManager.Instance.TouchedSpriteElementEditor!=null)
						{
							int a = StageEditorManager.Instance.StageData.BoardElements.SceneSpriteNames.Count-1;
							if (a>StageEditorManager.Instance.TouchedSpriteElementEditor.SpriteIndex)
							{
								StageEditorManager.Instance.TouchedSpriteElementEditor.SpriteIndex += 1;
							}
						}
						if (Input.GetKeyDown(KeyCode.T) && StageEditorManager.Instance.TouchedSpriteElementEditor!=null && 0<StageEditorManager.Instance.TouchedSpriteElementEditor.SpriteIndex)
						{
							StageEditorManager.Instance.TouchedSpriteElementEditor.SpriteIndex -= 1;
						}
					}
					break;
					
				case BoardEditMode.Board:
					
				if (m_editState == UIEditState.Pencil)
				{
					
					// The tile pencil index is bounded by the tile names known to AssetManager.
					if (Input.GetKeyDown(KeyCode.Y) && AssetManager.Instance.TileNames.Count-1>m_selectedTileForPencil)
					{
						m_selectedTileForPencil++;
					}
					if (Input.GetKeyDown(KeyCode.T) && 0<m_selectedTileForPencil)
					{	
						m_selectedTileForPencil--;
					}
				}
						break;
			}
		}
	}
	
	/// <summary>
	/// Unity can call OnGUI several times per frame, once per GUI event, so the whole panel is
	/// rebuilt on each call.
	/// </summary>
	void OnGUI()
	{
		DrawUI();
	}
	
	protected void DrawUI()
	{
		DrawTabsUI();
		
		// Everything drawn until EndScrollView uses content coordinates, which is why each drawer
		// starts its group at 0,0.
		m_scrollPosition = GUI.BeginScrollView(m_rectVisibleScrollView,m_scrollPosition,m_rectScrollView);
		
		GUI.Box(new Rect(0,0,m_rectScrollView.width,m_rectScrollView.height),string.Empty);

		switch (m_state)
		{
			case UIManagerState.File:

				if (StageEditorManager.Instance!=null)
				{


					// While the editor is hidden, for example during play, the File tab shows only
					// the button that returns to the editor.
					if (StageEditorManager.Instance.Visible)
						UIFile.DrawUI(ref m_loadArchiveName,ref m_saveArchiveName,ref m_drawInvalidBoard,ref m_worldName);
					else
						UIFile.DrawBackToEditorUI();
				}
			break;
				
			case UIManagerState.GameMode:

				UIGameMode.DrawUI(ref m_gameModeshowScrollView,ref m_gameModeScrollPosition,ref m_gameModeSelected,m_gameMode);

			break;
				
			case UIManagerState.Board:
				BoardEditMode visibleLayers = BoardEditMode.None;
				BoardEditMode editableLayers = BoardEditMode.None;
				TileMemberData tmdtouched= null;

				// Local copies let the code detect after the call whether the drawer picked a
				// different art collection.
				int tileCollection = m_selectedTileCollection;
				int sceneCollection = m_selectedSceneCollection;
				bool refresh = false;

				if (StageEditorManager.Instance!=null)
				{
					visibleLayers = StageEditorManager.Instance.VisibleLayers;
					editableLayers = StageEditorManager.Instance.EditableLayers;
					tmdtouched = StageEditorManager.Instance.TouchedTileMemberData;
				}
				// The drawer edits the layer flags and collection indices through ref on locals;
				// they are pushed back below.
				UIBoardEditor.DrawUI(ref m_tempBoardSize,ref visibleLayers,ref editableLayers,ref m_selectedTileForPencil,ref m_selectedTileName,tmdtouched,
				                     ref m_spriteElementReference,
				                     ref m_showScrollViewTileCollection,ref m_scrollPositionTileCollection,
				                     	ref tileCollection,
				                     ref m_showScrollViewSceneCollection,ref m_scrollPositionSceneCollection,
				                     	ref sceneCollection,
				                     ref m_selectedSprite,ref m_spriteScrollPosition);

				// Layer choices are written back on every pass, changed or not.
				StageEditorManager.Instance.VisibleLayers = visibleLayers;
				StageEditorManager.Instance.EditableLayers = editableLayers;

				// A new tile collection index stores that art's key in the stage, e.g. choosing
				// index 2 stores TileArts[2].Key.
				if(tileCollection!=m_selectedTileCollection)
				{
					refresh = true;
					m_selectedTileCollection = tileCollection;
					StageEditorManager.Instance.StageData.BoardElements.TilesSpriteCollectionKey = AssetManager.Instance.TileArts[m_selectedTileCollection].Key;
				}

				if(sceneCollection!=m_selectedSceneCollection)
				{
					refresh = true;
					m_selectedSceneCollection=sceneCollection;
					StageEditorManager.Instance.StageData.BoardElements.SceneSpriteCollectionKey = AssetManager.Instance.SceneArts[m_selectedSceneCollection].Key;
				}

				// A single refresh covers both collection changes, even when both happen in the
				// same pass.
				if(refresh)
					StageEditorManager.Instance.GameBoardEditor.Refresh();
			break;
				
			case UIManagerState.Grid:
				// The grid drawer may edit or replace the chances list through ref, so it is
				// assigned back to the stage afterwards.
				List<float> chances = StageEditorManager.Instance.StageData.GridElements.Chances;
				
				GameStoneData gsdtouched = null;

				if (StageEditorManager.Instance!=null)
				{
					gsdtouched = StageEditorManager.Instance.TouchedGameStoneData;
				}
				
				UIGridEditor.DrawUI(ref m_tempGridSize ,ref chances,m_gameStoneDataUIContentReference,ref m_selectedStoneForPencil,ref gsdtouched ,ref m_drawStoneChances);
				StageEditorManager.Instance.StageData.GridElements.Chances = chances;
			break;
		}
		
		// Must pair with BeginScrollView on every pass, so every case falls through to here
		// instead of returning early.
		GUI.EndScrollView();
	}
	
	protected void DrawTabsUI()
	{
		GUI.BeginGroup(m_rectTabs);
		
		// Tab labels are the enum names, rebuilt on every call.
		string[] _names = new string[m_tabNames.Length];
		for (var i = 0;i<m_tabNames.Length;i++)
		{
			_names[i] = m_tabNames[i].ToString();
		}
		
		// Only while the editor is visible does a click change the tab; otherwise the grid is
		// still drawn but its result is ignored, freezing the tabs.
		if (StageEditorManager.Instance != null && StageEditorManager.Instance.Visible) 
			SelectedTab = GUI.SelectionGrid(new Rect(0,0,m_rectTabs.width,m_rectTabs.height),m_selectedTab,_names,_names.Length);
		else
			GUI.SelectionGrid(new Rect(0,0,m_rectTabs.width,m_rectTabs.height),m_selectedTab,_names,_names.Length);
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Q or 1 selects Pencil and E or 2 selects Selector, then two stacked toggles are drawn in a
	/// 50-high group at the reference y. The returned rect sits directly below it: a reference at y
	/// 100 and width 300 gives a group at 0,100,300,50 and returns 0,150,300,50.
	/// </summary>
	public static Rect DrawPencilAndSelector(Rect p_referenceRect)
	{
		if (Instance==null)
			return p_referenceRect;
		
		if (Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown (KeyCode.Alpha1)) 
			Instance.EditState = UIEditState.Pencil;
		if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown (KeyCode.Alpha2)) 
			Instance.EditState = UIEditState.Selector;
		
		Rect _referenceRectToDraw = new Rect(0,0,100,25);
		Rect _rect = new Rect(0,p_referenceRect.y,p_referenceRect.width,_referenceRectToDraw.height*2);
		bool _pencil = (Instance.EditState==UIEditState.Pencil);
		
		GUI.BeginGroup(_rect);
		
		// The toggles work as a pair: Selector is drawn with the opposite of Pencil's value, so
		// only one appears checked and clicking either sets the edit state.
		if(GUI.Toggle(_referenceRectToDraw,_pencil,"Pencil"))
		{
			_pencil=true;
			Instance.EditState = UIEditState.Pencil;
		}

		if(GUI.Toggle(new Rect(_referenceRectToDraw.x,_referenceRectToDraw.y+_referenceRectToDraw.height,_referenceRectToDraw.width,_referenceRectToDraw.height)
		              ,!_pencil,"Selector"))
		{
			_pencil=false;
			Instance.EditState = UIEditState.Selector;
		}	
		
		GUI.EndGroup();
		
		return new Rect(_rect.x,_rect.y+_rect.height,_rect.width,_rect.height);
	}

	/// <summary>
	/// Resyncs the panel and both editors with the StageData that was just assigned. A KeyType with
	/// no matching branch leaves the previous game mode selection in place.
	/// </summary>
	public void onStageLoaded ()
	{
		StageData _stageData = StageEditorManager.Instance.StageData;
		
		GameTypeEnum _key = _stageData.KeyType;
		
		if(_key == GameTypeEnum.Normal)
		{
			m_gameModeSelected = 0;
		}
		else if (_key == GameTypeEnum.LimitedMoves)
		{
			m_gameModeSelected = 1;
		}
		else if (_key == GameTypeEnum.TimeChasing)
		{
			m_gameModeSelected = 2;
		}
		else if (_key == GameTypeEnum.TimeCollapsing)
		{
			m_gameModeSelected = 3;
		}
		else if (_key == GameTypeEnum.Stamina)
		{
			m_gameModeSelected = 4;
		}
		else if (_key == GameTypeEnum.Fight)
		{
			m_gameModeSelected = 5;
		}
		else if (_key == GameTypeEnum.Boss)
		{
			m_gameModeSelected = 6;
		}

		// The editors are resized to the loaded sizes before the layer tiles are set.
		StageEditorManager.Instance.ResizeGrid(_stageData.GridElements.Size);
		StageEditorManager.Instance.ResizeBoard(_stageData.BoardElements.Size);
		
		StageEditorManager.Instance.GameBoardEditor.setBackgroundTiles(_stageData.BoardElements.BackgroundTiles);
		StageEditorManager.Instance.GameBoardEditor.setForegroundTiles(_stageData.BoardElements.ForegroundTiles);
		
		// Both editors are hidden first so the State setter then shows only the grid when the
		// state actually changes.
		StageEditorManager.Instance.SetVisibleGameBoardEditor(false);
		StageEditorManager.Instance.SetVisibleGameGridEditor(false);
		
		State = UIManagerState.Grid;
		// Index 3 of m_tabNames is Grid, so the tab strip matches the state set just above.
		SelectedTab = 3;
		
		// The temporary size fields are reset so the size inputs show the loaded stage and not
		// earlier edits.
		m_tempGridSize = new Index(_stageData.GridElements.Size);
		m_tempBoardSize = new Index(_stageData.BoardElements.Size); 
		// A null world name becomes an empty string so the world name text field always receives a
		// string.
		m_worldName = _stageData.worldName==null?string.Empty:_stageData.worldName;


	}
}

