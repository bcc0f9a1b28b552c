using System;
using UnityEngine;

/// <summary>
/// Handles data managing for the Board Editor functionalities
/// </summary>
public class StageEditorManager : MonoBehaviour 
{	

	/// <summary>
	/// Setting new stage data redraws only the grid editor; the board editor is not refreshed here.
	/// </summary>
	public StageData StageData
	{
		get
		{
			return m_stageData;
		}
		set
		{
			m_stageData = value;
			//redraw things :D
			m_gameGridEditor.Refresh();
		}
	}
		
	public GameBoardEditor GameBoardEditor
	{
		get
		{
			return m_gameBoardEditor;
		}
	}
	
	public GameGridEditor GameGridEditor 
	{
		get
		{
			return m_gameGridEditor;
		}
	} 
	
	public BoardEditMode VisibleLayers 
	{
		get
		{
			return m_visibleLayers;
		}
		set
		{
			m_visibleLayers = value;
		}
	}

	public BoardEditMode EditableLayers 
	{
		get
		{
			return m_editableLayers;
		}
		set
		{
			// Changing the editable layer drops the current touch so a cell picked on one layer is
			// not edited under another; reassigning the same value keeps it.
			if( m_editableLayers != value )
			{
				TouchedIndex = null;
			}
			m_editableLayers = value;
		}
	}
	
	public Index TouchedIndex 
	{
		get
		{
			return m_touchedIndex;
		}
		set
		{
			m_touchedIndex = value;
		}
	}
	
	/// <summary>
	/// Without a UI manager instance the editor behaves as if it is in grid state.
	/// </summary>
	public UIManagerState State
	{
		get
		{
			if( UIEditorManager.Instance != null )
			{
				return UIEditorManager.Instance.State;
			}
			
			return UIManagerState.Grid;
		}
	}
	
	/// <summary>
	/// Without a UI manager instance the edit tool defaults to pencil.
	/// </summary>
	public UIEditState EditState
	{
		get
		{
			if( UIEditorManager.Instance != null )
			{
				return UIEditorManager.Instance.EditState;
			}
			
			return UIEditState.Pencil;
		}
	}
	
	//Touched Stuff
	public TileMemberData TouchedTileMemberData
	{
		// Returns null when there is no stage data, no touch, the UI is not in board state, or the
		// index is out of range (the lookup exception is swallowed).
		get
		{

			if( StageData != null )
			{
				if( TouchedIndex != null )
				{
					if( State == UIManagerState.Board )
					{
						try
						{
							return StageData.BoardElements.GameTiles[ TouchedIndex.X ][ TouchedIndex.Y ];
						}
						catch
						{
						}
					}
				}
			}

			return null;
		}
	}
	
	public GameStoneData TouchedGameStoneData
	{
		// Mirror of the tile lookup for the grid layer: null unless the UI is in grid state and
		// the index lands inside the stone array.
		get
		{

			if( StageData != null )
			{
				if( TouchedIndex != null )
				{
					if( this.State == UIManagerState.Grid )
					{
						try
						{
							return StageData.GridElements.GameStones[ TouchedIndex.X ][ TouchedIndex.Y ];
						}
						catch
						{
						}
					}
				}
			}

			return null;
		}
	}
	
	public SpriteElementEditor TouchedSpriteElementEditor
	{
		get
		{
			
			if( GameBoardEditor != null )
			{
				if( TouchedIndex != null )
				{
					// Only the X part of the touched index picks the sprite element editor; Y is
					// ignored.
					return m_gameBoardEditor.GetSpriteElementEditorByIndex( m_touchedIndex.X );
				}
			}
			
			return null;
		}
	}
	
	//UI Selected Stuff
	public GameStoneData UiSelectedGameStone
	{
		// Returns a clone so pencil strokes never share one stone instance with the UI selection
		// or with each other.
		get
		{
			
			if( UIEditorManager.Instance != null )
			{
				if( UIEditorManager.Instance.SelectedGameStoneDataForPencil != null )
				{
					return UIEditorManager.Instance.SelectedGameStoneDataForPencil.Clone();
				}
			}
			
			return null;
		}
	}
	
	public TileMemberData UiSelectedTile
	{
		// Cloned for the same reason as the selected stone: each painted cell gets its own tile
		// data.
		get
		{
			
			if( UIEditorManager.Instance != null )
			{
				if( UIEditorManager.Instance.SelectedTileMemberDataForPencil != null )
				{
					return UIEditorManager.Instance.SelectedTileMemberDataForPencil.Clone();
				}
			}
			
			return null;
		}
	}
	
	public bool Visible
	{
		get
		{ 
			return m_visible; 
		}
		set
		{ 
			// Showing turns on only the board editor; hiding turns off both board and grid
			// editors, so the grid editor must be shown separately.
			m_visible = value;
			if( m_visible == true )
			{
				m_cameraEditor.gameObject.active = true;
				GameBoardEditor.SetVisible( true );
			}
			else
			{
				m_cameraEditor.gameObject.active = false;
				GameBoardEditor.SetVisible( false );
				GameGridEditor.SetVisible( false );
			}
		}
	}
	
	public static StageEditorManager Instance
	{
		get
		{
	        if( m_instance == null)
			{
            	// Cached after the first scene search; stays null and is searched again on each
            	// access until an instance exists.
            	m_instance = FindObjectOfType( typeof( StageEditorManager ) ) as StageEditorManager;
			}		
			return m_instance;
		}
	}

	void Awake()
	{
		m_visibleLayers = BoardEditMode.Board | BoardEditMode.Foreground | BoardEditMode.Background;
		// Game content is built up front so the stage manager has board and grid objects, then
		// kept inactive while editing.
		CreateGameContent();
		m_instantiateGameContent.SetActive( false );
	}
	
	void Start()
	{
		// Spawn chances are copied from the live grid's possible stones into the stage data,
		// appended to any chances already there.
		if( StageManager.Instance != null )
		{
			if( StageManager.Instance.GameGrid != null )
			{
				if( StageManager.Instance.GameGrid.PossibleStones != null )
				{
					foreach( GameGrid.PossibleType type in StageManager.Instance.GameGrid.PossibleStones )
					{
						m_stageData.GridElements.Chances.Add( (float)type.Chance );
					}
				}
			}

		}
	}
		
	/// <summary>
	/// Play the Builded Stage
	/// </summary>
	public void Play()
	{
		if(m_stageData != null)
		{
			// Boss stages skip board validation and event signing; other stages must pass
			// validation first.
			if(m_stageData.KeyType == GameTypeEnum.Boss)
			{
				Debug.Log("CALL TEST METHOD");		
				Visible = false;
				
				if( m_instantiateGameContent == null )
				{
					CreateGameContent();
				}

				// Content may be active from a previous play; it is only switched on when
				// inactive.
				if( m_instantiateGameContent.active == false )
				{
					m_instantiateGameContent.SetActive( true );
				}

				// The game camera is set before the stage is initialised from data.
				SetGameCamera();
				
				// The arena picks its boss by the world, which the editor takes from the stage's
				// world name.
				StageManager.Instance.CurrentWorld = WorldContainer.Instance.GetWorldByName( m_stageData.worldName );
				StageManager.Instance.InitStageFromData( m_stageData );
			}
			else
			{
				bool isValid = ValidateBoard();
				
				if( isValid )
				{
					Debug.Log( "CALL TEST METHOD" );				
					Visible = false;
					
					if( m_instantiateGameContent == null )
					{
						CreateGameContent();
					}
					
					if( m_instantiateGameContent.active == false )
					{
						m_instantiateGameContent.SetActive( true );
					}
					
					SetGameCamera();
					
					StageManager.Instance.InitStageFromData( m_stageData );
					// Board events are signed only after the stage is built from the data.
					StageManager.Instance.GameBoard.SignEvents();
				}
				else
				{
					Debug.Log( "INVALID" );
					if( UIEditorManager.Instance != null )
					{
						// An invalid board is reported through the UI flag instead of starting
						// play.
						UIEditorManager.Instance.DrawInvalidBoard = true;
					}
				}
			}
		}
	}
	
	public void BackToEditor()
	{
		Visible = true;
		
		// A boss play-test leaves its arena and the boss HUD up; both are put away.
		if( BossController.Instance.IsBossStage() )
		{
			BossController.Instance.ForceQuit();
			BossController.Instance.DesableBossHud();
		}
		
		// The played instance is destroyed and replaced with a fresh inactive copy so the next
		// play starts from clean content.
		Destroy( m_instantiateGameContent );
		
		CreateGameContent();
		m_instantiateGameContent.SetActive( false );
	}
	
	public void CreateGameContent()
	{
		m_instantiateGameContent = GameObject.Instantiate( m_gameContent, transform.position, Quaternion.identity ) as GameObject;	
		// Both children must exist in the prefab; a missing GameBoard or GameGrid throws here.
		StageManager.Instance.GameBoardObject = m_instantiateGameContent.GetComponentInChildren<GameBoard>().gameObject;
		StageManager.Instance.GameGridObject = m_instantiateGameContent.GetComponentInChildren<GameGrid>().gameObject;
	}
	
	public void SetGameCamera()
	{
		try
		{
			// Any failure while finding the camera is only logged, leaving the previous main
			// camera in place.
			tk2dCamera[] cameraArray = m_instantiateGameContent.GetComponentsInChildren<tk2dCamera>();
			
			if( cameraArray != null )
			{
				foreach( tk2dCamera camera in cameraArray )
				{
					// The camera is matched by object name, so renaming it in the prefab breaks
					// this lookup.
					if( camera.name == "GameCamera" )
					{
						CameraManager2D.Instance.MainCamera2D = camera;
						break;
					}
				}
			}
		}
		catch( System.Exception ex )
		{
			Debug.Log( ex );
		}
	}
	
	/// <summary>
	/// Sets the visible state of the view option of each element on the board.
	/// </summary>
	/// <param name="p_layer">layer to set the visible state</param>
	/// <param name="p_visible">Is visible</param>
	public void SetVisibleBoardLayer( BoardEditMode p_layer, bool p_visible )
	{
		// Only an exact single-layer value has an effect; a combined flag value matches none of
		// these checks.
		if( p_layer == BoardEditMode.Board )
		{
			m_gameBoardEditor.SetBoardVisible( p_visible );
		}
		
		if( p_layer == BoardEditMode.Foreground )
		{
			m_gameBoardEditor.SetForegroundVisible( p_visible );
		}
		
		if( p_layer == BoardEditMode.Background )
		{
			m_gameBoardEditor.SetBackgroundVisible( p_visible );
		}
	}
	
	/// <summary>
	/// Sets the editable state of each element on the board.
	/// </summary>
	/// <param name="p_layer">layer to set the editable state</param>
	public void SetEditableBoardLayer( BoardEditMode p_layer )
	{		
		// Exactly one layer becomes editable; combined or other values fall to the default case
		// and change nothing.
		switch(p_layer)
		{
		case BoardEditMode.Board:
			m_gameBoardEditor.SetBoardEditable( true );
			m_gameBoardEditor.SetForegroundEditable( false );
			m_gameBoardEditor.SetBackgroundEditable( false );
			break;
		case BoardEditMode.Foreground:
			m_gameBoardEditor.SetBoardEditable( false );
			m_gameBoardEditor.SetForegroundEditable( true );
			m_gameBoardEditor.SetBackgroundEditable( false );
			break;
		case BoardEditMode.Background:
			m_gameBoardEditor.SetBoardEditable( false );
			m_gameBoardEditor.SetForegroundEditable( false );
			m_gameBoardEditor.SetBackgroundEditable( true );
			break;
		default :
			
			break;
		}
	}
	
	/// <summary>
	/// Resize the Board related to stage data.
	/// </summary>
	/// <param name="p_newSize">P_new size.</param>
	public void ResizeBoard( Index p_newSize )
	{
		// Setting the size is expected to rebuild the tile array that is then handed to the board
		// editor.
		m_stageData.BoardElements.Size = p_newSize;
		
		if( m_gameBoardEditor != null )
		{
			m_gameBoardEditor.ResizeBoard( m_stageData.BoardElements.GameTiles );
		}
	}
	
	/// <summary>
	/// Resize the Grid related to stage data.
	/// </summary>
	/// <param name="p_newSize">P_new size of the grid</param>
	public void ResizeGrid( Index p_newSize )
	{
		m_stageData.GridElements.Size = p_newSize;
		m_gameGridEditor.Refresh();
		// After a grid resize the editor marks which cells will be visible in game.
		m_gameGridEditor.ShowWhoWillBeVisibleInGame = true;
		
	}
	
	/// <summary>
	/// Validate the Board <description> if all the tiles are valid for play  </description>
	/// </summary>
	/// <returns>If valid</returns>
	public bool ValidateBoard()
	{
		bool value = m_stageData.BoardElements.ValidateBoard();

		return value;
	}
	
	/// <summary>
	/// Sets the visible of the visual editor of the board
	/// </summary>
	/// <param name="p_visible">P_visible.</param>
	public void SetVisibleGameBoardEditor( bool p_visible )
	{
		if( m_gameBoardEditor != null )
		{
			m_gameBoardEditor.SetVisible( p_visible );
		}
	}
	
	/// <summary>
	/// Sets the visible of the visual editor of the grid
	/// </summary>
	/// <param name="p_visible">Is Visible</param>
	public void SetVisibleGameGridEditor( bool p_visible )
	{	
		if( m_gameGridEditor != null )
		{
			m_gameGridEditor.SetVisible( p_visible );
		}
	}
	
	/// <summary>
	/// Subtract the enum types.
	/// </summary>
	/// <returns>The new enum value</returns>
	/// <param name="p_originalValue">Original enum value.</param>
	/// <param name="p_subValue">Value to be subtracted.</param>
	public static BoardEditMode SubEnumType( BoardEditMode p_originalValue, BoardEditMode p_subValue )
	{
		// Clears the bits of p_subValue, e.g. Board|Foreground minus Foreground keeps Board. The
		// sign bit is never in the mask, and a negative p_subValue gives a wrong mask.
		int mask = int.MaxValue - (int)p_subValue;
       	BoardEditMode val = (BoardEditMode) ((int)p_originalValue & mask);
		
		return val;
	}
	
	/// <summary>
	/// Adds the enum types. The same as BoardEditMode value = valA | valB;
	/// </summary>
	/// <returns>The new enum value.</returns>
	/// <param name="p_originalValue">Original enum value.</param>
	/// <param name="p_addValue">Value to be added.</param>
	public static BoardEditMode AddEnumType( BoardEditMode p_originalValue, BoardEditMode p_addValue )
	{
       	BoardEditMode val = p_originalValue | p_addValue;
		
		return val;
	}
	
	/// <summary>
	/// Check if a enum value contains a enum value <description> the same as (valA & valB) == valB</description>
	/// </summary>
	/// <returns><c>true</c>, if enum type was contained, <c>false</c> otherwise.</returns>
	/// <param name="p_originalValue">Original value.</param>
	/// <param name="p_compairValue">Compair value.</param>
	public static bool ContainsEnumType( BoardEditMode p_originalValue, BoardEditMode p_compairValue )
	{
		// True when every bit of the compared value is present; a zero compared value is always
		// contained.
		if( ( p_originalValue & p_compairValue ) == p_compairValue )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Gets the draw game mode UI.
	/// </summary>
	/// <param name="p_referenceRect">P_reference rect.</param>
	public void GetDrawGameModeUI( Rect p_referenceRect )
	{
		Rect referenceRect;
		// The board draws its controls first and returns the rect the grid controls are placed
		// from.
		referenceRect = m_stageData.BoardElements.DrawGameModeUI( p_referenceRect );
		m_stageData.GridElements.DrawGameModeUI( referenceRect );
	}
	
	#region Private

	[SerializeField]
	private GameBoardEditor m_gameBoardEditor;
	[SerializeField]
	private GameGridEditor m_gameGridEditor;
	[SerializeField]
	private GameObject m_gameContent;
	[SerializeField]
	private CameraEditor m_cameraEditor;


	//Play mode
	private GameObject m_instantiateGameContent;
	
	//Editor Mode
	private BoardEditMode m_visibleLayers = BoardEditMode.Board | BoardEditMode.Foreground | BoardEditMode.Background;
	private BoardEditMode m_editableLayers = BoardEditMode.Board;
	
	//Stage Data
	private StageData m_stageData = new StageData();
	
	//Editor Actions
	private Index m_touchedIndex;
	
	//Editor visible
	private bool m_visible = true;

	#endregion
	
	private static StageEditorManager m_instance = null;
}
