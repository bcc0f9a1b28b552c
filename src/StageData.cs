/*
 * Holds one stage's game mode, grid settings, board settings and world name, and rebuilds the live
 * board and grid components to match. Changing KeyType replaces GridElements and BoardElements
 * with the classes for the new mode and carries shared data over through their copy constructors.
 * ReadApplying first chooses the component types for the mode. It then snapshots the current
 * components into the nested holder classes, replaces the components, restores the snapshot onto
 * the new ones and finally applies the stage's own values. StringToFloat and StringToInt are the
 * lenient parsers that the element classes use for editor text.
 */
using UnityEngine;
using System;

public class StageData
{
    //Attributes
    [System.Xml.Serialization.XmlIgnore]
	private GameTypeEnum m_keyType;
	[System.Xml.Serialization.XmlIgnore]
	private GridElements m_gridElements = new GridElements();
	[System.Xml.Serialization.XmlIgnore]
	private BoardElements m_boardElements = new BoardElements();
	/// <summary>
	/// Component types that ReadApplying adds. ApplyStageType sets them from KeyType, so they
	/// change only when ReadApplying runs.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	private System.Type m_boardType = typeof( GameBoardNormal );
	[System.Xml.Serialization.XmlIgnore]
	private System.Type m_gridType = typeof( GameGrid );
    private string m_worldName;

    //Methods
    public StageData()
    {
    }
    
    
    #region Public Properties
    public GameTypeEnum KeyType
	{
		get { return m_keyType; }
		// Setting the current mode again does nothing, so existing mode-specific values survive. A
		// real change rebuilds both element objects. For example, going from TimeChasing to Boss
		// keeps the board size, tile lists and keys but drops the wait time and velocity, and the
		// boss values start at their defaults.
		set { 
            if ( m_keyType == value )
            {
                //There is nothing to change. Same grid.
                return;
            }
            m_keyType = value;

            SetGridElementsAndBoardElements();
        }
	}

	public GridElements GridElements
	{
		get { return this.m_gridElements; }
		set { this.m_gridElements = value; }
	}

	public BoardElements BoardElements
	{
		get { return this.m_boardElements; }
		set { this.m_boardElements = value; }
	}

	[System.Xml.Serialization.XmlIgnore]
	public System.Type BoardType 
	{
		get { return this.m_boardType; }
	}

	[System.Xml.Serialization.XmlIgnore]
	public System.Type GridType 
	{
		get { return this.m_gridType; }
	}

	public string worldName {
		get { return m_worldName; }
		set { m_worldName = value; }
	}
	#endregion
	
	/// <summary>
	/// Does nothing without a StageManager. The order of steps matters. The component types are
	/// chosen first. The old component's references are captured before it is destroyed. The
	/// captured values are restored onto the new component before the stage values and SignEvents
	/// are applied on top.
	/// </summary>
	public void ReadApplying() 
	{
		if ( StageManager.Instance != null )
		{
            GameObject GameBoardObject = StageManager.Instance.GameBoardObject;
			GameObject gameGridObject = StageManager.Instance.GameGridObject;
            
			ApplyStageType();
            
            if ( GameBoardObject != null )
            {
                ImutableBoardElements boardElements = new ImutableBoardElements( GameBoardObject );
                
                // DestroyImmediate removes the component at once, so the GetComponent calls that
                // follow find the newly added component. A plain Destroy would leave the old one
                // in place until the end of the frame.
                DestroyBoardComponents(GameBoardObject);
                GameBoardObject.AddComponent( this.BoardType );
                
                boardElements.SetInNewBoard(GameBoardObject);
				ApplySpecificBoardValues( GameBoardObject );
            }

            if ( gameGridObject != null )
            {
                ImutableGridElements gridElements = new ImutableGridElements( gameGridObject );

                DestroyGridComponents(gameGridObject);
                gameGridObject.AddComponent( this.GridType );

                gridElements.SetInNewGrid( gameGridObject );
				ApplySpecificGridValues( gameGridObject );
            }
		}
    }

	/// <summary>
	/// Stamps the game type, lets the mode's BoardElements push its values, and calls SignEvents
	/// last, once every value is in place. Nothing happens when the component or the elements are
	/// missing.
	/// </summary>
	protected virtual void ApplySpecificBoardValues( GameObject p_boardObject )
	{
		if ( p_boardObject != null )
		{
			GameBoard gameBoardObject = p_boardObject.GetComponent<GameBoard>();

			if ( gameBoardObject != null && this.m_boardElements != null )
			{
				gameBoardObject.GameType = this.m_keyType;
				this.m_boardElements.SetInOriginalBoard( gameBoardObject );
                gameBoardObject.SignEvents();
			}
		}
	}

	/// <summary>
	/// Grid counterpart: sets the game type and then applies the mode's GridElements values.
	/// Nothing happens when the component or the elements are missing.
	/// </summary>
	protected virtual void ApplySpecificGridValues( GameObject p_gridObject )
	{
		if ( p_gridObject != null )
		{
			GameGrid gameGridObject = p_gridObject.GetComponent<GameGrid>();
			
			if ( gameGridObject != null && this.m_gridElements != null )
			{
				gameGridObject.GameType = this.m_keyType;
				this.m_gridElements.SetInOriginalGrid( gameGridObject );
			}
		}
    }

	/// <summary>
	/// Every branch builds new element objects from the current ones. A mode without its own board
	/// class gets a plain BoardElements, which drops the board fields of the previous mode. For
	/// example, LimitedMoves pairs GridElementsLimitedMoves with a plain BoardElements.
	/// </summary>
	private void SetGridElementsAndBoardElements()
	{
		if ( m_keyType == GameTypeEnum.Boss )
		{			
			this.m_gridElements = new GridElements( m_gridElements );
			this.m_boardElements = new BoardElementsBoss( m_boardElements );
		}
		else if ( m_keyType == GameTypeEnum.LimitedMoves )
		{			
			this.m_gridElements = new GridElementsLimitedMoves( m_gridElements );
			this.m_boardElements = new BoardElements( m_boardElements );
		}
		else if ( m_keyType == GameTypeEnum.Stamina )
		{			
			this.m_gridElements = new GridElementsStamina( m_gridElements );
			this.m_boardElements = new BoardElements( m_boardElements );
		}
		else if ( m_keyType == GameTypeEnum.TimeChasing )
		{			
			this.m_gridElements = new GridElements( m_gridElements );
            this.m_boardElements = new BoardElementsTimeChasing( m_boardElements );
		}
		else if ( m_keyType == GameTypeEnum.TimeCollapsing )
		{			
			this.m_gridElements = new GridElements( m_gridElements );
			this.m_boardElements = new BoardElementsTimeCollapsing( m_boardElements );
		}
		else
		{			
			this.m_gridElements = new GridElements( m_gridElements );
			this.m_boardElements = new BoardElements( m_boardElements );
		}
	}

	private void DestroyBoardComponents( GameObject p_boardObject )
	{
		GameBoard gameBoardObject = p_boardObject.GetComponent<GameBoard>();
		if ( gameBoardObject != null )
		{
			UnityEngine.Object.DestroyImmediate( gameBoardObject );
		}
	}

	private void DestroyGridComponents( GameObject p_gridObject )
	{
		GameGrid gameGridObject = p_gridObject.GetComponent<GameGrid>();
		if ( gameGridObject != null )
		{
			UnityEngine.Object.DestroyImmediate( gameGridObject );
		}
	}

	/// <summary>
	/// Only Boss uses a different board component, GameBoardArena. Every mode uses GameGrid for the
	/// grid.
	/// </summary>
	private void ApplyStageType()
	{		
		if ( m_keyType == GameTypeEnum.Boss )
		{
			this.m_boardType = typeof( GameBoardArena );
			this.m_gridType = typeof( GameGrid );
		}
		else 
		{		
			this.m_boardType = typeof( GameBoardNormal );
			this.m_gridType = typeof( GameGrid );
		}
	}

	/// <summary>
	/// Lenient parse using the current culture. Null, empty or malformed text gives 0 instead of
	/// throwing: "abc" gives 0, and "2.5" gives 2.5 where "." is the decimal separator.
	/// </summary>
	public static float StringToFloat( string p_text )
	{
		float result = 0;
		float.TryParse( p_text, out result );
		return result;
	}

	/// <summary>
	/// Same lenient parse for integers. Text outside the int range, such as "99999999999", also
	/// gives 0.
	/// </summary>
	public static int StringToInt( string p_text )
	{
		int result = 0;
		int.TryParse( p_text, out result );
		return result;
	}
    
	/// <summary>
	/// Snapshot of the GameGrid settings and references that must survive the component swap in
	/// ReadApplying. When built from a missing grid it keeps the defaults below: swap time 0.2, 7×7
	/// positions and an 800×600 size. SetInNewGrid would then write those defaults.
	/// </summary>
	protected class ImutableGridElements 
    {
        //Attributes
        //Grid attributes
		private float m_swapTime = 0.2f;
		private System.Collections.Generic.List<GameGrid.PossibleType> m_possibleStones = new System.Collections.Generic.List<GameGrid.PossibleType>();
		private Index m_numberOfPositions = new Index( 7,7 );
        private Vector2 m_gridSize = new Vector2( 800, 600 );
        private int m_betweenObjectsSpace = 2;
        private int m_stonesDepth = 1;
        private tk2dCamera m_camera2D;
		private NumberSelectorPanel m_numberSelectorPanel;
		private tk2dUIProgressBar m_progressBar;
		private FilledBar m_filledBar;
		private GameTypeEnum m_gameType;
		private UILabel m_limitedMovesLabel;

        //Methods
        public ImutableGridElements( GameObject p_gridObject )
        {
            if ( p_gridObject != null )
            {
				GameGrid grid = p_gridObject.GetComponent<GameGrid>();
				Initialize( grid );
            }
        }

		public ImutableGridElements( GameGrid p_grid )
		{
			Initialize( p_grid );
		}
        
        #region Public Properties
		public float SwapTime 
		{
			get { return this.m_swapTime; }
			set { this.m_swapTime = value; }
		}
		
		public System.Collections.Generic.List<GameGrid.PossibleType> PossibleStones 
		{
			get { return m_possibleStones; }
			set { m_possibleStones = value; }
		}
		
		public Index NumberOfPositions
		{
			get { return m_numberOfPositions; }
			set { m_numberOfPositions = value; }
		}
		
		public Vector2 GridSize
		{
			get { return m_gridSize; }
			set { m_gridSize = value; }
		}
		
		public int BetweenObjectsSpace
		{
			get { return m_betweenObjectsSpace; }
			set { m_betweenObjectsSpace = value; }
		}
		
		public int StonesDepth
		{
			get { return m_stonesDepth; }
			set { m_stonesDepth = value; }
		}
		
		public tk2dCamera Camera2D
		{
			get { return m_camera2D; }
			set { m_camera2D = value; }
		}
		
		public NumberSelectorPanel NumberSelectorPanel
		{
			get { return m_numberSelectorPanel; }
			set { m_numberSelectorPanel = value; }
		}
		
		public tk2dUIProgressBar ProgressBar
		{
			get { return m_progressBar; }
			set { m_progressBar = value; }
		}
		
		public FilledBar FilledBar
		{
			get { return m_filledBar; }
			set { m_filledBar = value; }
		}
		
		public GameTypeEnum GameType
		{
			get { return m_gameType; }
			set { m_gameType = value; }
		}
		
		public UILabel LimitedMovesLabel
		{
			get { return m_limitedMovesLabel; }
			set { m_limitedMovesLabel = value; }
		}
        #endregion
        
		/// <summary>
		/// Copies each value or reference as the grid's getters return it. With a null grid, the
		/// defaults stay.
		/// </summary>
		private void Initialize( GameGrid p_grid )
		{
			if ( p_grid != null )
			{
				this.m_swapTime = p_grid.SwapTime;
				this.m_possibleStones = p_grid.PossibleStones;
				this.m_numberOfPositions = p_grid.NumberOfPositions;
				this.m_gridSize = p_grid.GridSize;
				this.m_betweenObjectsSpace = p_grid.BetweenObjectsSpace;
				this.m_stonesDepth = p_grid.StonesDepth;
				this.m_camera2D = p_grid.Camera2D;
				this.m_numberSelectorPanel = p_grid.NumberSelectorPanel;
				this.m_progressBar = p_grid.ProgressBar;
				this.m_filledBar = p_grid.FilledBar;
				this.m_gameType = p_grid.GameType;
				this.m_limitedMovesLabel = p_grid.LimitedMovesLabel;
			}
		}


        public void SetInNewGrid( GameObject p_gridObject )
        {
            if ( p_gridObject != null )
            {
                GameGrid grid = p_gridObject.GetComponent<GameGrid>();
                this.SetInNewGrid( grid );
            }
        }

		/// <summary>
		/// Writes back the same set of values that Initialize reads. Does nothing for a null grid.
		/// </summary>
		public void SetInNewGrid( GameGrid p_grid )
		{
            if ( p_grid != null )
            {
                p_grid.SwapTime = this.SwapTime;
                p_grid.PossibleStones = this.PossibleStones;
                p_grid.NumberOfPositions = this.NumberOfPositions;
                p_grid.GridSize = this.GridSize;
                p_grid.BetweenObjectsSpace = this.BetweenObjectsSpace;
                p_grid.StonesDepth = this.StonesDepth;
                p_grid.Camera2D = this.Camera2D;
                p_grid.NumberSelectorPanel = this.NumberSelectorPanel;
                p_grid.ProgressBar = this.ProgressBar;
                p_grid.FilledBar = this.FilledBar;
				p_grid.GameType = this.GameType;
				p_grid.LimitedMovesLabel = this.LimitedMovesLabel;
            }
		}
    }
    
    /// <summary>
    /// Board counterpart of the grid snapshot. It captures the tile template, tile size, tile
    /// members, avatar prefab, transform roots, camera and scene sprite from a GameBoard so they
    /// survive the replacement of its component.
    /// </summary>
    protected class ImutableBoardElements
    {
        //Attributes
        private Vector2	m_tileSize = new Vector2(0,0);
        private Tile m_tile;
        public System.Collections.Generic.List<TileMember> m_tilesMember = new System.Collections.Generic.List<TileMember>();
        public AvatarBoard m_avatarPrefab;
        private Transform m_tilesTransformRoot;
        private Transform m_backgroundTransformRoot;
        private Transform m_foregroundTransformRoot;
        private BoardCamera m_boardCamera;
        private tk2dSprite m_genericSceneSprite;
        
        //Methods
        public ImutableBoardElements( GameObject p_boardObject )
        {
            if ( p_boardObject != null )
            {
                GameBoard gameBoardObject = p_boardObject.GetComponent<GameBoard>();
				Initialize( gameBoardObject );
            }
        }

		public ImutableBoardElements( GameBoard p_board )
		{
			Initialize( p_board );
		}
        
        #region Public Properties
        public Tile Tile
		{
			get { return m_tile; }
			set { m_tile = value; }
		}
		
		public Vector2 TileSize
		{
			get { return m_tileSize; }
			set { m_tileSize = value; }
		}
		
		public System.Collections.Generic.List<TileMember> TilesMember
		{
			get { return m_tilesMember; }
			set { m_tilesMember = value; }
		}
		
		public AvatarBoard AvatarPrefab
		{
			get { return m_avatarPrefab; }
			set { m_avatarPrefab = value; }
		}
		
		public Transform TilesTransformRoot
		{
			get { return m_tilesTransformRoot; }
			set { m_tilesTransformRoot = value; }
		}
		
		public Transform BackgroundTransformRoot
		{
			get { return m_backgroundTransformRoot; }
			set { m_backgroundTransformRoot = value; }
		}
		
		public Transform ForegroundTransformRoot
		{
			get { return m_foregroundTransformRoot; }
			set { m_foregroundTransformRoot = value; }
		}
		
		public BoardCamera BoardCamera
		{
			get { return m_boardCamera; }
			set { m_boardCamera = value; }
		}
		
		public tk2dSprite GenericSceneSprite
		{
			get { return m_genericSceneSprite; }
			set { m_genericSceneSprite = value; }
		}
        #endregion
        
		/// <summary>
		/// With a null board the fields keep their defaults: a zero tile size, an empty member list
		/// and null references.
		/// </summary>
		private void Initialize( GameBoard p_board )
		{
			if ( p_board != null )
			{
				this.m_tile = p_board.tile;
				this.m_tileSize = p_board.tileSize;
				this.m_tilesMember = p_board.TilesMember;
				this.m_avatarPrefab = p_board.avatarPrefab;
				this.m_backgroundTransformRoot = p_board.BackgroundTransformRoot;
				this.m_foregroundTransformRoot = p_board.ForegroundTransformRoot;
				this.m_tilesTransformRoot = p_board.TilesTransformRoot;
				this.m_boardCamera = p_board.BoardCamera;
				this.m_genericSceneSprite = p_board.GenericSceneSprite;
			}
		}
        
        public void SetInNewBoard( GameObject p_boardObject )
        {
            if ( p_boardObject != null )
            {
				GameBoard board = p_boardObject.GetComponent<GameBoard>();
				this.SetInNewBoard( board );
            }
        }

		/// <summary>
		/// Restores all nine captured values onto the new board. The later SetInOriginalBoard call
		/// overwrites avatarPrefab when the stage's avatar key resolves to a prefab.
		/// </summary>
		public void SetInNewBoard( GameBoard p_board )
		{
			if ( p_board != null )
			{
				p_board.tile = this.Tile;
				p_board.tileSize = this.TileSize;
				p_board.TilesMember = this.TilesMember;
				p_board.avatarPrefab = this.AvatarPrefab;
				p_board.BackgroundTransformRoot = this.BackgroundTransformRoot;
				p_board.ForegroundTransformRoot = this.ForegroundTransformRoot;
				p_board.TilesTransformRoot = this.TilesTransformRoot;
				p_board.BoardCamera = this.BoardCamera;
				p_board.GenericSceneSprite = this.GenericSceneSprite;
			}
        }
    }
}
