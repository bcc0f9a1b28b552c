/*
 * Runs a match-3 board as a Unity component: m_grid holds GameStone objects column-first as
 * m_grid[x][y], filled cell by cell by the StartGame coroutine from m_gameStonesData or from
 * weighted-random prefabs. A swap goes through SwapPositionsChecking, which tests it with
 * BuildWhoWillExplodeList and starts movement schedulers; CheckIfAllMovementsFinished runs
 * ExplodeStones once no stone is moving. Each explosion pass blows matched cells, merges its
 * results into m_afterAllExplosionsEventArg and queues a refill that CheckRefill applies. A pass
 * with nothing to blow ends the cascade through the number selector or FireOnCombo. Update drives
 * the hint, earthquake and free-combination timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cells are addressed m_grid[x][y], with x as the column in 0..NumberOfPositions.X-1 and y as the
/// row; GetStoneLocalPosition puts row 0 at local y 0 and higher rows further up, and a Down refill
/// brings new stones in from rows past the top.
/// </summary>
public class GameGrid : MonoBehaviour
{
    #region EVENTS
    /// <summary>
    /// Raised by FireAfterSelectDice with the accumulated cascade arguments once a number is fixed,
    /// from SelectNumber, from the single-choice path of CallSelectorWindow, or from ForceMove in
    /// Stamina mode.
    /// </summary>
    public event
        System.Action<ExplodeStonesEventArgs> AfterSelectDice;
    /// <summary>
    /// Raised by GaugeFullFilled when addInGauge(float) pushes the gauge to its cap, which is 50 in
    /// Stamina mode and 100 otherwise.
    /// </summary>
    public event
        System.Action OnGaugeFullFilled;
    /// <summary>
    /// Raised only when AcceptClick changes from false to true, so setting it to true while it is
    /// already true does not raise it again.
    /// </summary>
    public event
        System.Action OnReadyToInteract;
    /// <summary>
    /// Raised once for each explosion pass that blew at least one index; FireOnExplodeStonesEvent
    /// increments m_combo before raising it, so handlers see the new pass already counted.
    /// </summary>
    public event
        System.Action<ExplodeStonesEventArgs> OnExplodeStones;
    /// <summary>
    /// Raised when a pass finds nothing to blow; the argument is the accumulated cascade result and
    /// is null when no pass of the cascade blew anything.
    /// </summary>
    public event
        System.Action<ExplodeStonesEventArgs> OnFinishAllExplodes;
    /// <summary>
    /// Receives the remaining move count from UpdateLimitedMovesLabel after a reset, after a valid
    /// swap and when a label is assigned.
    /// </summary>
    public event
        System.Action<int> OnUpdateLimitedMoves;
    /// <summary>
    /// Receives the earthquake countdown as minutes and zero-padded seconds, sent every frame in
    /// Stamina mode only.
    /// </summary>
    public event
        System.Action<string> OnUpdateEarhquakeTime;
    /// <summary>
    /// Receives m_combo, the number of explosion passes since the last FireOnCombo, just before
    /// that counter is reset to 0.
    /// </summary>
    public event
        System.Action<int> OnCombo;
    /// <summary>
    /// Raised at the start of SetNewGrid, after clicks are disabled and before any stone is
    /// destroyed.
    /// </summary>
    public event
        System.Action OnSetNewGrid;
    #endregion
    
    #region TYPES
    /// <summary>
    /// Direction of the current swap and of a refill; RefillStones handles Left and Right per row
    /// and Up and Down per column, and does nothing for None.
    /// </summary>
    public enum SwapMove
    {
        Left,
        Right,
        Up,
        Down,
        None
    }
    
    public enum ScaleMode
    {
        Stretch,
        HorizontalStretch,
        VerticalStretch,
        None
    }
    
    /// <summary>
    /// A prefab with an integer weight; CreateGameStone(Index) sums the Chance values and picks an
    /// entry by weighted random, so an entry with Chance 0 is never picked at random.
    /// </summary>
    [System.Serializable]
    public class PossibleType
    {
        #region ATTRIBUTES

        [SerializeField]
        private GameObject m_stone;
        
        [SerializeField]
        private int m_chance;

        #endregion


        #region PROPERTIES

        public GameObject Stone
        {
            get { return m_stone; }
            set { m_stone = value; }
        }
        
        public int Chance
        {
            get { return m_chance; }
            set { m_chance = value; }
        }

        #endregion
    }
    
    [System.Serializable]
    public class Door
    {
        #region ATTRIBUTES

        /// <summary>
        /// Scene object of the door; CheckDoorNextToAvatar compares it by reference to avoid adding
        /// the same door twice.
        /// </summary>
        public GameObject m_door;
        /// <summary>
        /// Set to true by AddKeysAndLocks once a key stone for this door has been placed on the
        /// grid.
        /// </summary>
        public bool m_createKey;
        /// <summary>
        /// Set to true by AddKeysAndLocks once a lock stone has been placed; a door with both flags
        /// false is the only kind that receives a new pair.
        /// </summary>
        public bool m_createLock;
        /// <summary>
        /// Copied into the ObjectType of the created lock and key stones: "BossKey" for a
        /// BossDoorTile, otherwise the DoorTile's doorType.
        /// </summary>
        public string m_keyAndLockType;
        public Index m_keyIndex;
        public Index m_lockIndex;

        #endregion

        #region METHODS

        public Door (GameObject p_door, string p_keyAndLockType)
        {
            m_door = p_door;
            m_keyAndLockType = p_keyAndLockType;
        }

        #endregion
    }

    /// <summary>
    /// A row or column number paired with how many blown cells fell in it; fillLinesAndCollums
    /// creates one per distinct number, so NumOfElements starts at 1 for the first occurrence.
    /// </summary>
    internal class ListIndex
    {
        #region ATTRIBUTES

        private int m_index;
        private int m_numOfElements = 1;

        #endregion

        #region METHODS
        internal ListIndex (int p_index)
        {
            m_index = p_index;
        }

        #endregion

        #region PROPERTIES

        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        public int NumOfElements
        {
            get { return m_numOfElements; }
            set { m_numOfElements = value; }
        }

        #endregion
    }

    /// <summary>
    /// Records a stone that cannot move together with the index it held before a refill, so
    /// RefillStones can give that index back after the row or column is repacked.
    /// </summary>
    internal class FixedStoneWithIndex
    {
        #region ATTRIBUTES

        private GameStone m_stone;
        private Index m_index;

        #endregion

        #region METHODS
        internal FixedStoneWithIndex (GameStone p_stone, Index p_index)
        {
            m_stone = p_stone;
            m_index = p_index;
        }
        #endregion

        #region PROPERTIES

        public GameStone Stone
        {
            get { return m_stone; }
            set { m_stone = value; }
        }

        public Index Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        #endregion
    }
    
    /// <summary>
    /// A stone's runtime type paired with its ObjectType string; AddBlowedTypeInList treats two
    /// entries as equal only when both parts match.
    /// </summary>
    [System.Serializable]
    public class BlowedType
    {
        #region ATTRIBUTES

        [SerializeField]
        private System.Type m_type;
        
        [SerializeField]
        private string m_specializationType;

        #endregion


        #region METHODS
        
        public BlowedType (System.Type p_type, string p_specializationType)
        {
            m_type = p_type;
            m_specializationType = p_specializationType;
        }

        #endregion


        #region PROPERTIES

        public System.Type Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        
        public string SpecializationType
        {
            get { return m_specializationType; }
            set { m_specializationType = value; }
        }

        public override string ToString ()
        {
            return string.Format ("[Type: {0}, SpecializationType: {1}]", Type, SpecializationType);
        }

        #endregion
    }
    
    /// <summary>
    /// Carries the result of one explosion pass and, in m_afterAllExplosionsEventArg, the merged
    /// result of a whole cascade plus the chosen number and the combo counter.
    /// </summary>
    public class ExplodeStonesEventArgs
    {
        #region ATTRIBUTES

        private List<Index> m_blowedIndexes;
        private List<BlowedType> m_blowedTypes;
        private int m_selectedNumber;
        private int m_comboCounter;
        private int m_blowedTrapAmount;

        #endregion


        #region METHODS
        
        /// <summary>
        /// Leaves both lists null; SelectNumber assigns empty lists right after using this
        /// constructor.
        /// </summary>
        public ExplodeStonesEventArgs ()
        {
            
        }

        /// <summary>
        /// Stores the given list references without copying them, so later additions to either list
        /// are visible through every argument object that shares them.
        /// </summary>
        public ExplodeStonesEventArgs (List<Index> p_blowedIndexes, List<BlowedType> p_blowedTypes)
        {
            m_blowedIndexes = p_blowedIndexes;
            m_blowedTypes = p_blowedTypes;
            m_selectedNumber = 0;
            m_comboCounter = 0;
            m_blowedTrapAmount = 0;
        }

        #endregion


        #region PROPERTIES

        public List<Index> BlowedIndexes
        {
            get { return m_blowedIndexes; }
            set { m_blowedIndexes = value; }
        }
        
        public List<BlowedType> BlowedTypes
        {
            get { return m_blowedTypes; }
            set { m_blowedTypes = value; }
        }
        
        public int SelectedNumber
        {
            get { return m_selectedNumber; }
            set { m_selectedNumber = value; }
        }

        public int ComboCounter
        {
            get { return m_comboCounter; }
            set { m_comboCounter = value; }
        }

        public int BlowedTrapAmount
        {
            get { return m_blowedTrapAmount; }
            set { m_blowedTrapAmount = value; }
        }

        #endregion
    }
    
    /// <summary>
    /// One queued refill: the blown indexes to fill and the direction new stones come from;
    /// ExplodeStones and CheckBombRefill always queue SwapMove.Down.
    /// </summary>
    public class RefillParameters
    {
        public List<Index> m_indexList;
        public SwapMove swapMove;
    }
    
    /// <summary>
    /// One queued explosion result consumed by CheckBombRefill, holding its pass arguments, the
    /// indexes to refill, a cascade argument and the run lengths used for scoring.
    /// </summary>
    public class BombParameters
    {
        public ExplodeStonesEventArgs v_eventArg;
        public List<Index> v_indexesToBlow;
        public ExplodeStonesEventArgs m_afterAllExplosionsEventArg;
        public List<Int32> v_matchedAmounts;
    }
    #endregion

    #region VARIABLES
    public bool m_testFreeCombination;
    /// <summary>
    /// True while a timed free-combination window is open; FreeCombinationFunction closes it once
    /// m_freeCombinationTime seconds have passed since it was set.
    /// </summary>
    private bool m_freeCombination;
    private float m_freeCombinationInitTime;
    private float m_freeCombinationCurrentTime;
    /// <summary>
    /// While true, selected stones are swapped by SwitchTwoStones instead of by the normal swap
    /// path; setting it to false clears both selections.
    /// </summary>
    private bool m_switchTwoTiles;
    private GameStone m_selectedStoneOne;
    private GameStone m_selectedStoneTwo;
    /// <summary>
    /// Length in seconds of the free-combination window, compared against Time.time minus
    /// m_freeCombinationInitTime.
    /// </summary>
    private float m_freeCombinationTime = 5f;
    /// <summary>
    /// Time.time reference for the hint timer; OnEnable seeds it from the stage start time and
    /// ShowPossibleMoves and CallSelectorWindow reset it.
    /// </summary>
    private float m_initTimeToShowPossibleMoves;
    [SerializeField]
    private float m_timeToShowPossibleMoves = 10f;
    private float m_currentTimeToShowPossibleMoves;
    [SerializeField]
    private float m_swapTime = 0.2f;
    [SerializeField]
    private List<PossibleType> m_possibleStones = new List<PossibleType> ();
    [SerializeField]
    private Vector2 m_numberOfPositions = new Vector2 (7, 6);
    [SerializeField]
    private Vector2 m_gridSize = new Vector2 (800, 600);
    [SerializeField]
    private int m_betweenObjectsSpace = 2;
    [SerializeField]
    private int m_stonesDepth = 1;
    [SerializeField]
    private int m_maxAmountOfMoves = 30;
    [SerializeField]
    private int m_minGaugeToPreventEarthquake = 30;
    [SerializeField]
    private float m_timeBetweenEarthquake = 20;

    /// <summary>
    /// Column-major board: the outer list is indexed by x, each inner list by y; cells may hold
    /// null during refills and after SetIndex clears them.
    /// </summary>
    private List<List<GameStone>> m_grid = new List<List<GameStone>> ();
    /// <summary>
    /// Gate for player input; change it through AcceptClick so OnReadyToInteract and the cascade
    /// reset happen.
    /// </summary>
    private bool m_acceptClick = true;
    private SwapMove m_currentMove = SwapMove.Down;

    [SerializeField]
    private tk2dCamera m_camera2D;

    [SerializeField]
    private NumberSelectorPanel m_numberSelectorPanel;

    [SerializeField]
    private tk2dUIProgressBar m_progressBar;
    
    [SerializeField]
    private FilledBar m_filledBar;

    [SerializeField]
    private GameTypeEnum m_gameType;

    /// <summary>
    /// Current gauge fill; addInGauge(float) keeps it at 0 or above and subtracts the cap each time
    /// it is reached.
    /// </summary>
    private float m_gaugeValue = 0f;

    /// <summary>
    /// Seconds between UpdateCameraScissor calls made from UpdateCameraScissorTime.
    /// </summary>
    private float m_timeToUpdateScissors = 10f;

    /// <summary>
    /// Gauge points earned by matches but not yet applied; addInGauge(int) adds to it and
    /// UpdateGaugeValue moves it into the gauge when a combo ends.
    /// </summary>
    private float m_accumulatedGauge = 0f;
    private float m_currentTimeToUpdateScissors = 0f;
    /// <summary>
    /// Merged result of the running cascade; AcceptClick sets it back to null when clicks return
    /// outside a free combination.
    /// </summary>
    private ExplodeStonesEventArgs m_afterAllExplosionsEventArg = null;
    /// <summary>
    /// Explosion passes since the last FireOnCombo; read through Combo, which reports at least 1.
    /// </summary>
    private int m_combo;
    
    [SerializeField]
    private int m_currentAmountOfMoves = 0;

    [SerializeField]
    private UILabel m_limitedMovesLabel;
    
    /// <summary>
    /// Seconds until the next earthquake in Stamina mode; a value of 0 makes UpdateEarthquakeTime
    /// restart the countdown on the next frame.
    /// </summary>
    [SerializeField]
    private float m_currentTimeToNextEarthquake = 0;

    /// <summary>
    /// Doors near the avatar that may need a key and lock pair on the board.
    /// </summary>
    private List<Door> m_doorNextToAvatar = new List<Door>();

    /// <summary>
    /// FIFO of pending refills; CheckRefill applies and removes only the head per call.
    /// </summary>
    List<RefillParameters> refillEvens = new List<RefillParameters>();
    /// <summary>
    /// FIFO of pending explosion results for CheckBombRefill.
    /// </summary>
    List<BombParameters> bombEvents = new List<BombParameters>();

    private Type m_blowedType;
    /// <summary>
    /// ObjectType of the first blown type of the latest pass; addInGauge(int) derives the base
    /// gauge value from it.
    /// </summary>
    private string m_specializaationBlowedType;
    
    /// <summary>
    /// Set once the hint has been shown so Update stops timing; CallSelectorWindow clears it after
    /// each cascade.
    /// </summary>
    private bool m_alreadyShowPossibleMoves = false;
    /// <summary>
    /// Stones currently shaking as a hint, so UnShowPossibleMoves can stop exactly those.
    /// </summary>
    private List<GameStone> m_possibleMoves = new List<GameStone>();

    public tk2dCamera Camera2D
    {
        // Falls back to the CameraManager2D main camera while no camera is assigned.
        get { return m_camera2D != null ? m_camera2D : CameraManager2D.Instance.MainCamera2D; }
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
    public float GaugeValue {
        // The setter clamps negatives to 0; addInGauge and ResetTemporaryValues write the field
        // directly instead.
        set { m_gaugeValue = (value <= 0) ? 0 : value; }
        get { return m_gaugeValue; }
    }

    public float SwapTime
    {
        get { return m_swapTime; }
        set { m_swapTime = value; }
    }
    public List<PossibleType> PossibleStones
    {
        get { return m_possibleStones; }
        set { m_possibleStones = value; }
    }
    public Index NumberOfPositions
    {
        // Builds a new Index from the Vector2 on each read, so changing the returned Index leaves
        // the board size unchanged.
        get { return new Index ( m_numberOfPositions ); }
        set
        {
            if ( value != null )
            {
                m_numberOfPositions = value.ToVector2 ();
            }
            else
            {
                // A null value sets the board to 0 by 0, which makes every grid loop in this class
                // run zero times.
                m_numberOfPositions = new Vector2 ( 0, 0 );
            }
        }
    }
    public Vector2 GridSize
    {
        get { return m_gridSize; }
        set { m_gridSize = value;
            
            // Applies the new size through UpdateCameraScissor straight away instead of waiting
            // for the timer in Update.
            UpdateCameraScissor ();
        }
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
    public bool AcceptClick
    {
        get { return m_acceptClick; }
        set
        {
            // Work runs only on an actual change, so repeated assignments of the same value raise
            // no events.
            if ( m_acceptClick != value )
            {
                m_acceptClick = value;

                if ( m_acceptClick )
                {
                    // During a free combination the cascade result is kept, because
                    // FreeCombinationFunction reads its blown types when the window closes.
                    if ( !m_freeCombination)
                    {
                        m_afterAllExplosionsEventArg = null;
                    }
                    
                    if ( OnReadyToInteract != null )
                        OnReadyToInteract ();
                }
            }
        }
    }
    public SwapMove CurrentMove
    {
        get { return m_currentMove; }
        // Only this class and subclasses set the move; SwapPositionsChecking records it and
        // cascade ends set it back to Down.
        protected set { m_currentMove = value; }
    }
    public ExplodeStonesEventArgs AfterAllExplosionsEventArg
    {
        get { return m_afterAllExplosionsEventArg; }
        protected set { m_afterAllExplosionsEventArg = value; }
    }
    public GameTypeEnum GameType
    {
        get { return m_gameType; }
        set { m_gameType = value; }
    }
    /// <summary>
    /// Never reports 0, so FilledBar.UpdateFillAmount always gets a multiplier of at least 1:
    /// m_combo 0 gives 1, m_combo 3 gives 3.
    /// </summary>
    int Combo
    {
        get {
            if ( m_combo == 0 )
            {
                return 1;
            }

            return m_combo;
        }
    }

    public int MaxAmountOfMoves
    {
        get { return m_maxAmountOfMoves; }
        set { m_maxAmountOfMoves = value; }
    }
    public int CurrentAmountOfMoves
    {
        get { return m_currentAmountOfMoves; }
        set { m_currentAmountOfMoves = value; }
    }
    public UILabel LimitedMovesLabel
    {
        get { return m_limitedMovesLabel; }
        set
        {
            m_limitedMovesLabel = value;

            // Assigning a label immediately raises OnUpdateLimitedMoves with the current count.
            UpdateLimitedMovesLabel ();
        }
    }
    public int MinGaugeToPreventEarthquake
    {
        get { return m_minGaugeToPreventEarthquake; }
        set { m_minGaugeToPreventEarthquake = value; }
    }
    public float TimeBetweenEarthquake
    {
        get { return m_timeBetweenEarthquake; }
        set { m_timeBetweenEarthquake = value; }
    }
    public float CurrentTimeToNextEarthquake
    {
        get { return m_currentTimeToNextEarthquake; }
        set { m_currentTimeToNextEarthquake = value; }
    }

    /// <summary>
    /// Size of the stage data layout, which can be larger than the visible board;
    /// GetStoneDataIndexByOriginalIndex centres the board inside it.
    /// </summary>
    Index m_dataSize = new Index (0, 0);
    /// <summary>
    /// Stage data cells read by StartGame and refills; PopGameStoneDataByIndex sets a cell to null
    /// once read, so each data cell produces at most one stone.
    /// </summary>
    List<List<GameStoneData>> m_gameStonesData = new List<List<GameStoneData>>();
    public Index DataSize
    {
        get { return m_dataSize; }
        set { m_dataSize = value; }
    }
    public List<List<GameStoneData>> GameStonesData
    {
        get { return m_gameStonesData; }
        set { m_gameStonesData = value; }
    }
    #endregion

    #region METHODS
    void OnEnable ()
    {
        // The hint timer starts from the stage start time, so the first hint appears
        // m_timeToShowPossibleMoves seconds after the stage began.
        m_initTimeToShowPossibleMoves = StageManager.Instance.InitStageTime;
    }

    void OnDestroy ()
    {
        // Destroys the stone objects this grid created when the component goes away.
        ClearList ();
    }
    /// <summary>
    /// Per frame: debug keys, hint timer, scissor timer, earthquake countdown, then the
    /// free-combination timer when one is open.
    /// </summary>
    void Update ()
    {
        test();
        
        if (!m_alreadyShowPossibleMoves)
        {
            // Elapsed time since the last reset of the hint timer.
            m_currentTimeToShowPossibleMoves = Time.time - m_initTimeToShowPossibleMoves;

            // The hint waits while clicks are blocked, so it never shows in the middle of a swap
            // or cascade.
            if (
                (m_currentTimeToShowPossibleMoves >= m_timeToShowPossibleMoves)
                && (m_acceptClick)
            )
            {
                ShowPossibleMoves();
                // Restarts the reference time and stops further timing until CallSelectorWindow
                // clears the flag after the next cascade.
                m_initTimeToShowPossibleMoves = Time.time;
                m_alreadyShowPossibleMoves = true;
            }            
        }

        UpdateCameraScissorTime ();
        UpdateEarthquakeTime ();
        
        if(m_freeCombination)
            FreeCombinationFunction();
    }
    
    /// <summary>
    /// Debug keys: M reports and shakes a possible move, B rebuilds the board when nothing is
    /// blowing, and F5 adds 35 to the gauge directly.
    /// </summary>
    private void test()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            List<GameStone> listPossibleMoves = ListPossibleMoves();
            // ListPossibleMoves returns null while stones are blowing, so the key does nothing
            // then.
            if (listPossibleMoves == null)
                return;
            Debug.Log("ListPossibleMovesCount: " + listPossibleMoves.Count);

            if (listPossibleMoves.Count == 0)
            {
                Debug.Log("SetNewGrid");
            }
            else
            {
                ShowPossibleMoves();
            }
        }
        
        if (Input.GetKeyDown(KeyCode.B) && !StageManager.Instance.IsBlowingStones)
        {
            Debug.Log("SetNewGrid");
            SetNewGrid();
        }
        if (Input.GetKeyDown(KeyCode.F5))
            addInGauge(35f);
    }

    /// <summary>
    /// Applies at most one queued refill per call, oldest first; an empty queue makes the call do
    /// nothing.
    /// </summary>
    public void CheckRefill()
    {
        if(refillEvens.Count > 0)
        {
            RefillStones(refillEvens[0].m_indexList, refillEvens[0].swapMove);
            refillEvens.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// Finishes one queued explosion result the same way the tail of ExplodeStones does: merge and
    /// queue a Down refill when something blew, otherwise end the cascade.
    /// </summary>
    public void CheckBombRefill()
    {
        if(bombEvents.Count > 0)
        {
            ExplodeStonesEventArgs eventArg = bombEvents[0].v_eventArg;
            List<Index> indexesToBlow = bombEvents[0].v_indexesToBlow;
            // This local holds the queued entry's value. The finish event and the selector
            // check below therefore use the queued value, not the current field.
            ExplodeStonesEventArgs afterAllExplosionsEventArg = bombEvents[0].m_afterAllExplosionsEventArg;
            List<Int32> matchedAmounts = bombEvents[0].v_matchedAmounts;
            
            // The entry is removed before processing, so anything queued while it runs lands
            // behind the remaining entries.
            bombEvents.RemoveAt(0);
            
            PostMatch3Logic(eventArg);

            // PostMatch3Logic runs first and may change the blown list, so the check reflects the
            // stones' post-match changes.
            if(eventArg.BlowedIndexes.Count > 0)
            {
                UpdateAfterAllExplosionsEventArgs(eventArg);
                FireOnExplodeStonesEvent(eventArg);

                RefillParameters newParameters = new RefillParameters();
                // The refill gets its own copy of the index list, so later edits to the queued
                // list do not affect it.
                newParameters.m_indexList = new List<Index>(indexesToBlow);
                newParameters.swapMove = SwapMove.Down;
                
                refillEvens.Add(newParameters);
            }
            else
            {
                if(OnFinishAllExplodes != null)
                    OnFinishAllExplodes(afterAllExplosionsEventArg);

                if (afterAllExplosionsEventArg != null)
                {
                    CallSelectorWindow();
                }
                else
                {
                    // With no cascade result there is no number to choose, so clicks come back
                    // directly.
                    AcceptClick = true; 
                }

                CurrentMove = SwapMove.Down;

                // Ends a limited-moves stage once the cascade is over and the move count is 0 or
                // below.
                CheckIfGameFinished ();
            }
            
            
            // Scoring runs in both branches, after the cascade state has been updated.
            UpdatePontuation(matchedAmounts);
            
        }
    }

    public void PlaceTraps (int p_amountOfTraps)
    {
        // Traps created through this overload last 5 seconds.
        PlaceTraps (p_amountOfTraps, 5f);
    }

    /// <summary>
    /// Groups every stone by runtime type and ObjectType, keeps groups with at least
    /// p_amountOfTraps stones, picks one at random and turns that many distinct stones in it into
    /// traps; example: 3 traps with groups of 5 and 2 stones uses only the 5-stone group. Zero or
    /// negative amounts, or no group large enough, change nothing.
    /// </summary>
    public void PlaceTraps (int p_amountOfTraps, float p_time)
    {
        if (p_amountOfTraps > 0)
        {
            List<List<GameStone>> v_groups = new List<List<GameStone>> ();

            for (int i = 0; i < NumberOfPositions.X; i++)
            {
                for (int j = 0; j < NumberOfPositions.Y; j++)
                {
                    GameStone v_stone = m_grid [i] [j];
                    bool v_foundGroup = false;

                    foreach (List<GameStone> v_group in v_groups)
                    {
                        // A new group is created only when no existing group matched, so each type
                        // and ObjectType pair has exactly one group and at most one group takes
                        // the stone.
                        if (v_group.Count > 0 && v_group [0].GetType () == v_stone.GetType () && v_group [0].ObjectType.Equals (v_stone.ObjectType))
                        {
                            v_foundGroup = true;
                            v_group.Add (v_stone);
                        }
                    }

                    if (!v_foundGroup)
                    {
                        List<GameStone> v_newGroup = new List<GameStone> ();
                        v_newGroup.Add (v_stone);
                        v_groups.Add (v_newGroup);
                    }
                }
            }

            for (int v_i = 0; v_i < v_groups.Count; v_i++)
            {
                if (v_groups [v_i].Count < p_amountOfTraps)
                {
                    v_groups.RemoveAt (v_i);
                    // Steps back so the element that shifted into the removed slot is also
                    // checked.
                    v_i--;
                }
            }

            if (v_groups.Count > 0)
            {
                int v_groupIndex = UnityEngine.Random.Range (0, v_groups.Count);

                for (int v_i = 0; v_i < p_amountOfTraps; v_i++)
                {
                    int v_stoneIndex = UnityEngine.Random.Range (0, v_groups [v_groupIndex].Count);
                    v_groups [v_groupIndex] [v_stoneIndex].ChangeToTrap (p_time);
                    // Removing the chosen stone from the group keeps the same stone from being
                    // picked twice.
                    v_groups [v_groupIndex].RemoveAt (v_stoneIndex);
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that rebuilds the board, yielding after each cell so creation is spread over
    /// frames while clicks stay blocked.
    /// </summary>
    public IEnumerator StartGame (StageData stageData)
    {
        AcceptClick = false;
        ResetTemporaryValues ();
        // Stones from a previous game are destroyed before the new layout is read.
        ClearList ();

        // DataSize must be set before the loop, because GetStoneDataIndexByOriginalIndex centres
        // the visible board inside it.
        DataSize = stageData.GridElements.Size;

        for (int i = 0; i < NumberOfPositions.X; i++)
        {
            m_grid.Add (new List<GameStone> ());

            for (int j = 0; j < NumberOfPositions.Y; j++)
            {
                // Example: data size 9 by 8 and board 7 by 6 give borders of 1 and 1, so cell
                // (0,0) reads data cell (1,1).
                Index v_dataIndex = GetStoneDataIndexByOriginalIndex (new Index (i, j));
                GameStoneData v_data = PopGameStoneDataByIndex (v_dataIndex);
                // A null data cell, or one with no matching prefab, falls back to a
                // weighted-random stone.
                GameStone v_stone = CreateGameStone (new Index (i, j), v_data);
                m_grid [i].Add (v_stone);

                yield return null;
            }
        }

        // Chance 0 stops later random creation from producing locks or keys; it changes the shared
        // PossibleType entries, so the effect lasts beyond this call.
        SetLocksAndKeysChance (0);
        // Any lock or key that came from stage data is replaced by a random stone.
        RemoveLocksAndKeysFromGrid ();
        // Rerolls cells that would already form lines before the player can act.
        SolveInconsistences ();
        // Waits a second before checking whether any move exists, and rebuilds the board if none
        // does.
        Invoke ("CheckPossibleMoves", 1f);
        // Setting the timer to its period makes the next UpdateCameraScissorTime call run
        // UpdateCameraScissor.
        m_currentTimeToUpdateScissors = m_timeToUpdateScissors;
        AcceptClick = true;
    }

    /// <summary>
    /// Destroys every stone object and empties both the columns and the outer list; exceptions from
    /// Destroy are swallowed so one failure does not stop the rest.
    /// </summary>
    public void ClearList ()
    {
        if (m_grid != null)
        {
            foreach (List<GameStone> v_column in m_grid)
            {
                foreach (GameStone v_stone in v_column)
                {
                    if (v_stone != null)
                    {
                        try
                        {
                            Destroy (v_stone.gameObject);
                        }
                        catch {}
                    }
                }

                v_column.Clear ();
            }

            m_grid.Clear ();
        }
    }
    
    /// <summary>
    /// A stone can count toward a hinted line when it is destructible and its ObjectType is none of
    /// "Wall", "cc" and "Bubble".
    /// </summary>
    private bool CheckStoneAbleToMatch(GameStone p_stone)
    {
        bool ret = false;

        if (p_stone.Indestructible == false &&
             p_stone.ObjectType != "Wall" &&             
             p_stone.ObjectType != "cc" && 
            p_stone.ObjectType != "Bubble")
        {
            ret = true;
        }

        return ret;
    }
    
    /// <summary>
    /// A stone can be the one moved by a hinted swap when it is destructible, its ObjectType is
    /// neither "Wall" nor "cc", and it is not a LockStone; a Bubble passes this test though it
    /// fails the match test.
    /// </summary>
    private bool CheckStoneAbleToMove(GameStone p_stone)
    {
        bool ret = false;
        
        if (p_stone.Indestructible == false && 
             p_stone.ObjectType != "Wall" && 
             p_stone.ObjectType != "cc" &&
             p_stone.GetType () != typeof(LockStone))
        {
            ret = true;
        }
        
        return ret;
    }
    
    /// <summary>
    /// Looks at three consecutive cells of one column and reports a one-swap move when two of them
    /// share an ObjectType and a stone of that type sits beside the remaining cell; the two stones
    /// and that neighbour go into p_stonesToMatch for the hint.
    /// </summary>
    private bool ProcessCanMatch_Vertical(GameStone p_stone1, GameStone p_stone2, GameStone p_stone3, ref List<GameStone> p_stonesToMatch)
    {
        
        if (p_stone1 == null || p_stone2 == null || p_stone3 == null)
        {
            return false;
        }

        // The caller's list is replaced on every non-null call, so a call that finds nothing
        // leaves it empty rather than keeping an earlier result.
        p_stonesToMatch = new List<GameStone>();
        
        // Pair at the bottom: stone 3 must be movable, and a matching stone left of it, right of
        // it or above it could be swapped in; example: column 2 reads A, A, B upward and cell
        // (1,2) is A, so swapping (1,2) with (2,2) completes the line.
        if (p_stone1.ObjectType == p_stone2.ObjectType && CheckStoneAbleToMatch(p_stone1) && CheckStoneAbleToMove(p_stone3))
        {
            //Check stone above        
            bool anotherOneMatches = false;
            
            GameStone anotherOneToMatch = null;

            // Bounds checks keep the neighbour lookups inside the board; the right and above
            // checks run only while no match has been found yet.
            if (p_stone3.MyIndex.X - 1 >= 0 && p_stone3.MyIndex.X - 1 < NumberOfPositions.X)
            {
                anotherOneToMatch = m_grid[p_stone3.MyIndex.X - 1][p_stone3.MyIndex.Y];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }
            
            if (!anotherOneMatches && p_stone3.MyIndex.X + 1 >= 0 && p_stone3.MyIndex.X + 1 < NumberOfPositions.X)
            {
                anotherOneToMatch = m_grid[p_stone3.MyIndex.X + 1][p_stone3.MyIndex.Y];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }

            if (!anotherOneMatches && p_stone3.MyIndex.Y + 1 >= 0 && p_stone3.MyIndex.Y + 1 < NumberOfPositions.Y)
            {
                anotherOneToMatch = m_grid[p_stone3.MyIndex.X][p_stone3.MyIndex.Y + 1];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }
            
            if (anotherOneMatches)
            {
                p_stonesToMatch.Add(p_stone1);
                p_stonesToMatch.Add(p_stone2);
                p_stonesToMatch.Add (anotherOneToMatch);
                
                return true;
            }
            
            
            
        }
        else if (p_stone1.ObjectType == p_stone3.ObjectType && CheckStoneAbleToMatch(p_stone1) && CheckStoneAbleToMove(p_stone2))
        {
            //Check stone beneath
            
            bool anotherOneMatches = false;

            GameStone anotherOneToMatch = null;

            if (p_stone2.MyIndex.X + 1 >= 0 && p_stone2.MyIndex.X + 1 < NumberOfPositions.X)
            {   
                anotherOneToMatch = m_grid[p_stone2.MyIndex.X + 1][p_stone2.MyIndex.Y];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }

            if (!anotherOneMatches && p_stone2.MyIndex.X - 1 >= 0 && p_stone2.MyIndex.X - 1 < NumberOfPositions.X)
            {   
                anotherOneToMatch = m_grid[p_stone2.MyIndex.X - 1][p_stone2.MyIndex.Y];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }
            
            if (anotherOneMatches)
            {
                p_stonesToMatch.Add(p_stone1);
                p_stonesToMatch.Add(p_stone3);
                p_stonesToMatch.Add (anotherOneToMatch);

                return true;
            }
        }
        else if (p_stone2.ObjectType == p_stone3.ObjectType && CheckStoneAbleToMatch(p_stone2) && CheckStoneAbleToMove(p_stone1))
        {
            //Check middle stone        
            bool anotherOneMatches = false;
            
            GameStone anotherOneToMatch = null;

            if (p_stone1.MyIndex.X - 1 >= 0 && p_stone1.MyIndex.X - 1 < NumberOfPositions.X)
            {
                anotherOneToMatch = m_grid[p_stone1.MyIndex.X - 1][p_stone1.MyIndex.Y];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone2.ObjectType;
            }
            
            if (!anotherOneMatches && p_stone1.MyIndex.X + 1 >= 0 && p_stone1.MyIndex.X + 1 < NumberOfPositions.X)
            {
                anotherOneToMatch = m_grid[p_stone1.MyIndex.X + 1][p_stone1.MyIndex.Y];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone2.ObjectType;
            }

            if (!anotherOneMatches && p_stone1.MyIndex.Y - 1 >= 0 && p_stone1.MyIndex.Y - 1 < NumberOfPositions.Y)
            {
                anotherOneToMatch = m_grid[p_stone1.MyIndex.X][p_stone1.MyIndex.Y - 1];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone2.ObjectType;
            }
            
            if (anotherOneMatches)
            {
                p_stonesToMatch.Add(p_stone2);
                p_stonesToMatch.Add(p_stone3);
                p_stonesToMatch.Add (anotherOneToMatch);
                
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Row version of ProcessCanMatch_Vertical: looks at three consecutive cells of one row and
    /// reports a one-swap move as the two matching stones plus the stone that can be swapped in.
    /// </summary>
    private bool ProcessCanMatch_Horizontal(GameStone p_stone1, GameStone p_stone2, GameStone p_stone3, ref List<GameStone> p_stonesToMatch)
    {
        if (p_stone1 == null || p_stone2 == null || p_stone3 == null)
        {
            return false;
        }

        p_stonesToMatch = new List<GameStone>();
        
        // Pair on the left: stone 3 must be movable and a matching stone right of it, below it or
        // above it could be swapped in.
        if (p_stone1.ObjectType == p_stone2.ObjectType && CheckStoneAbleToMatch(p_stone1) && CheckStoneAbleToMove(p_stone3))
        {
            //Check stone right        
            bool anotherOneMatches = false;

            GameStone anotherOneToMatch = null;
            
            if (p_stone3.MyIndex.X + 1 >= 0 && p_stone3.MyIndex.X + 1 < NumberOfPositions.X)
            {
                anotherOneToMatch = m_grid[p_stone3.MyIndex.X + 1][p_stone3.MyIndex.Y];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }
            
            if (!anotherOneMatches && p_stone3.MyIndex.Y - 1 >= 0 && p_stone3.MyIndex.Y - 1 < NumberOfPositions.Y)
            {
                anotherOneToMatch = m_grid[p_stone3.MyIndex.X][p_stone3.MyIndex.Y - 1];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }

            if (!anotherOneMatches && p_stone3.MyIndex.Y + 1 >= 0 && p_stone3.MyIndex.Y + 1 < NumberOfPositions.Y)
            {
                anotherOneToMatch = m_grid[p_stone3.MyIndex.X][p_stone3.MyIndex.Y + 1];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }

            if (anotherOneMatches)
            {
                p_stonesToMatch.Add(p_stone1);
                p_stonesToMatch.Add(p_stone2);
                p_stonesToMatch.Add(anotherOneToMatch);

                return true;
            }
        }
        else if (p_stone1.ObjectType == p_stone3.ObjectType && CheckStoneAbleToMatch(p_stone1) && CheckStoneAbleToMove(p_stone2))
        {
            //Check stone left
            
            bool anotherOneMatches = false;

            GameStone anotherOneToMatch = null;            
            
            if (p_stone2.MyIndex.Y + 1 >= 0 && p_stone2.MyIndex.Y + 1 < NumberOfPositions.Y)
            {   
                anotherOneToMatch = m_grid[p_stone2.MyIndex.X][p_stone2.MyIndex.Y + 1];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }

            if (!anotherOneMatches && p_stone2.MyIndex.Y - 1 >= 0 && p_stone2.MyIndex.Y - 1 < NumberOfPositions.X)
            {   
                anotherOneToMatch = m_grid[p_stone2.MyIndex.X][p_stone2.MyIndex.Y - 1];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone1.ObjectType;
            }
            
            if (anotherOneMatches)
            {
                p_stonesToMatch.Add(p_stone1);
                p_stonesToMatch.Add(p_stone3);
                p_stonesToMatch.Add (anotherOneToMatch);

                return true;
            }
        }
        else if (p_stone2.ObjectType == p_stone3.ObjectType && CheckStoneAbleToMatch(p_stone2) && CheckStoneAbleToMove(p_stone1))
        {
            //Check middle stone        
            bool anotherOneMatches = false;

            GameStone anotherOneToMatch = null;            
            
            if (p_stone1.MyIndex.Y - 1 >= 0 && p_stone1.MyIndex.Y - 1 < NumberOfPositions.Y)
            {
                anotherOneToMatch = m_grid[p_stone1.MyIndex.X][p_stone2.MyIndex.Y - 1];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone2.ObjectType;
            }
            
            if (!anotherOneMatches && p_stone1.MyIndex.Y + 1 >= 0 && p_stone1.MyIndex.Y + 1 < NumberOfPositions.Y)
            {
                anotherOneToMatch = m_grid[p_stone1.MyIndex.X][p_stone2.MyIndex.Y + 1];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone2.ObjectType;
            }

            if (!anotherOneMatches && p_stone1.MyIndex.X - 1 >= 0 && p_stone1.MyIndex.X - 1 < NumberOfPositions.X)
            {
                anotherOneToMatch = m_grid[p_stone1.MyIndex.X - 1][p_stone1.MyIndex.Y];
                anotherOneMatches = anotherOneMatches || anotherOneToMatch.ObjectType == p_stone2.ObjectType;
            }
            
            if (anotherOneMatches)
            {
                p_stonesToMatch.Add(p_stone2);
                p_stonesToMatch.Add(p_stone3);
                p_stonesToMatch.Add (anotherOneToMatch);
                
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Returns null while stones are blowing; otherwise scans column by column from (0,0) and stops
    /// at the first cell where a vertical or horizontal triple yields a move, returning its three
    /// stones, or an empty list when none exists.
    /// </summary>
    private List<GameStone> ListPossibleMoves()
    {
        if (StageManager.Instance.IsBlowingStones)
        {
            return null;
        }
        
        List<GameStone> stonesToMatch = new List<GameStone>();
        
        bool haveMoves = false;
        
        for (int i = 0; (i < NumberOfPositions.X)  &&  (haveMoves == false); ++i)
        {
            for (int j = 0; (j < NumberOfPositions.Y) && (haveMoves == false); ++j)
            {
                // j may go up to NumberOfPositions.Y-3 so that j+2 stays on the board; the
                // horizontal test limits i the same way.
                if (j <= NumberOfPositions.Y - 3 && !haveMoves)
                {
                    haveMoves = ProcessCanMatch_Vertical(m_grid[i][j], m_grid[i][j + 1], m_grid[i][j + 2], ref stonesToMatch);
                }
                
                if (haveMoves == false && i <= NumberOfPositions.X - 3 && !haveMoves)
                {
                    haveMoves = ProcessCanMatch_Horizontal(m_grid[i][j], m_grid[i + 1][j], m_grid[i + 2][j], ref stonesToMatch);
                }
            }
        }

        return stonesToMatch;
    }
    
    /// <summary>
    /// While stones are blowing the check is deferred to a polling coroutine; otherwise a board
    /// with no possible move is rebuilt.
    /// </summary>
    private void CheckPossibleMoves()
    {
        if (StageManager.Instance.IsBlowingStones)
        {
            // Stopping by name first keeps at most one polling coroutine running however often
            // this is called.
            StopCoroutine("CheckPossibleMovesDelayed");
            StartCoroutine("CheckPossibleMovesDelayed");
            return;
        }

        List<GameStone> stonesToMatch = ListPossibleMoves();
        
        if (stonesToMatch != null && stonesToMatch.Count == 0)
        {
            SetNewGrid();
        }
    }

    /// <summary>
    /// Polls every 0.1 seconds until nothing is blowing, then runs the check once.
    /// </summary>
    IEnumerator CheckPossibleMovesDelayed()
    {
        while (StageManager.Instance.IsBlowingStones)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        CheckPossibleMoves ();
    }
    
    /// <summary>
    /// Rebuilds the board in place with clicks blocked: every stone except locks and keys becomes a
    /// new weighted-random stone, ready lines are rerolled, and the move check runs again, which
    /// rebuilds once more if there is still no move.
    /// </summary>
    private void SetNewGrid()
    {
        AcceptClick = false;
        
        if(OnSetNewGrid != null)
        {
            Debug.Log("SetNewGrid: OnSetNewGrid");
            OnSetNewGrid();
        }
                
        for (int i = 0; i < NumberOfPositions.X; i++)
        {
            for (int j = 0; j < NumberOfPositions.Y; j++)
            {
                // Locks and keys keep their cells so door progress survives the reshuffle.
                if (m_grid [i] [j].GetType () != typeof (LockStone) && m_grid [i] [j].GetType () != typeof (KeyStone))
                {
                    Destroy (m_grid [i] [j].gameObject);
                    m_grid [i] [j] = CreateGameStone (new Index (i, j));
                }
            }
        }
        SolveInconsistences ();
        CheckPossibleMoves ();
        AcceptClick = true;
    }
    
    /// <summary>
    /// Editor context-menu helper that sets three cells to prefab 0 to force a match situation; the
    /// fixed cells reach x 4 and y 5, so the board needs at least 5 columns and 6 rows.
    /// </summary>
    [ContextMenu ("AddAPossibleMatch")]
    private void AddAPossibleMatch ()
    {
        Index index1 = new Index (2, 4);
        Index index2 = new Index (index1.X + 1, index1.Y);
        Index index3 = new Index (index1.X + 2, index1.Y + 1);

        Debug.Log ("v_index1: " + index1 + "v_index2: " + index2 + "v_index3: " + index3);

        Destroy (m_grid [index1.X] [index1.Y].gameObject);
        Destroy (m_grid [index2.X] [index2.Y].gameObject);
        Destroy (m_grid [index3.X] [index3.Y].gameObject);

        GameObject possibleMatch = PossibleStones [0].Stone;
        
        m_grid [index1.X] [index1.Y] = CreateGameStone (index1, possibleMatch);
        m_grid [index2.X] [index2.Y] = CreateGameStone (index2, possibleMatch);
        m_grid [index3.X] [index3.Y] = CreateGameStone (index3, possibleMatch);
    }
    
    /// <summary>
    /// Adds a Door entry for each given object not yet tracked: objects with a BossDoorTile get
    /// "BossKey", objects with a DoorTile get its doorType, and any other object is ignored; a null
    /// list changes nothing.
    /// </summary>
    private void CheckDoorNextToAvatar (List<GameObject> p_doors)
    {
        if (p_doors != null)
        {
            if (m_doorNextToAvatar.Count > 0)
            {
                // Membership is checked by comparing the stored door object references.
                foreach (GameObject v_door in p_doors)
            	{
                    bool alreadyExists = false;
        
                    foreach (Door door in m_doorNextToAvatar)
                    {
                        if(v_door == door.m_door)
                        {
                            alreadyExists = true;
                            break;
                        }
                    }
        
                    if(!alreadyExists)
                    {
                        BossDoorTile v_bossDoorTile = v_door.GetComponent <BossDoorTile> ();
            
                        if (v_bossDoorTile != null)
                        {
                            m_doorNextToAvatar.Add(new Door(v_door, "BossKey"));
                        }
                        else
                        {
                            DoorTile v_doorTile = v_door.GetComponent <DoorTile> ();
            
                            if (v_doorTile != null)
                            {
                                m_doorNextToAvatar.Add(new Door(v_door, v_doorTile.doorType));
                            }
                        }
                    }
            	}
            }
            else
            {
                foreach (GameObject v_door in p_doors)
                {
                    BossDoorTile v_bossDoorTile = v_door.GetComponent <BossDoorTile> ();
            
                    if (v_bossDoorTile != null)
                    {
                        m_doorNextToAvatar.Add(new Door(v_door, "BossKey"));
                        continue;
                    }
                    else
                    {
                        DoorTile v_doorTile = v_door.GetComponent <DoorTile> ();
            
                        if (v_doorTile != null)
                        {
                            m_doorNextToAvatar.Add(new Door(v_door, v_doorTile.doorType));
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Stores the stones of the first possible move and starts their shake animation; while stones
    /// are blowing the list is emptied and nothing shakes.
    /// </summary>
    private void ShowPossibleMoves()
    {
        m_possibleMoves = ListPossibleMoves();

        if (m_possibleMoves == null)
        {
            m_possibleMoves = new List<GameStone>();
            return;
        }
        
        foreach (var item in m_possibleMoves)
        {
            GeneralAnimations anim = item.GetComponent<GeneralAnimations>();
            if (anim != null)
            {
                anim.ShakeStone(true);
            }
        }
    }
    /// <summary>
    /// Stops the shake on the stones from the last hint, skipping destroyed ones, and empties the
    /// list so a second call does nothing.
    /// </summary>
    private void UnShowPossibleMoves()
    {
        if (m_possibleMoves != null && m_possibleMoves.Count > 0)
        {
            foreach (GameStone item in m_possibleMoves)
            {
                if (item != null)
                {
                    GeneralAnimations anim = item.GetComponent<GeneralAnimations>();
                    if (anim != null)
                    {
                        anim.ShakeStone(false);
                    }    
                }
                
            }
            
            m_possibleMoves.Clear();
        }
    }

    /// <summary>
    /// Trims the door list: strips null entries, then removes entries whose object has no DoorTile
    /// and locked doors still missing a created key or lock.
    /// </summary>
    public void DesableLockerInstantiation ()
    {
        if(m_doorNextToAvatar != null && m_doorNextToAvatar.Count > 0)
        {
            for(Int32 v_i = 0;v_i < m_doorNextToAvatar.Count;v_i++)
            {
                // Each Remove(null) removes at most one null entry.
                m_doorNextToAvatar.Remove(null);
            }

            if(m_doorNextToAvatar.Count <= 0)
                return ;

            List<Door> v_listToRemove = new List<Door>();

            foreach(Door v_doorListed in m_doorNextToAvatar)
            {
                if(v_doorListed != null && v_doorListed.m_door.GetComponent<DoorTile>() != null)
                {
                    if(v_doorListed.m_door.GetComponent<DoorTile>().Locked)
                    {
                        if(!v_doorListed.m_createKey || !v_doorListed.m_createLock)
                        {
                            v_listToRemove.Add(v_doorListed);
                        }    
                    }
                }
                else
                {
                    v_listToRemove.Add(v_doorListed);
                }
            }

            for(Int32 v_i = 0;v_i < v_listToRemove.Count;v_i++)
            {
                m_doorNextToAvatar.Remove(v_listToRemove[v_i]);
            }
            
        }
    }

    public void CloseNumberSelectorPanel ()
    {
        if (NumberSelectorPanel != null)
		{
            NumberSelectorPanel.ClosePanel ();
		}
    }

    /// <summary>
    /// Setting it to true also records Time.time as the start of the window.
    /// </summary>
    public bool FreeCombination
    {
        get { return m_freeCombination; }
        set
        {
            m_freeCombination = value;

			if (m_freeCombination)
			{
				m_freeCombinationInitTime = Time.time;
			}
        }
    }
    public float FreeCombinationTime
    {
        get { return m_freeCombinationTime; }
        set
        {
            m_freeCombinationTime = value;
        }
    }

    public float FreeCombinationInitTime
    {
        get { return m_freeCombinationInitTime; }
        set { m_freeCombinationInitTime = value; }
    }

    public float FreeCombinationCurrentTime
    {
        get { return m_freeCombinationCurrentTime; }
        set { m_freeCombinationCurrentTime = value; }
    }

    public bool SwitchTwoTiles
    {
        get { return m_switchTwoTiles; }
        set
        {
            m_switchTwoTiles = value;

            // Leaving switch mode clears both selections, which paints any selected stone white
            // again.
            if (!m_switchTwoTiles)
            {
                SelectedStoneOne = null;
                SelectedStoneTwo = null;
            }
        }
    }
    
    public GameStone SelectedStoneOne
    {
        get { return m_selectedStoneOne; }
        set
        {
            //Desselecionando
            if (value == null && m_selectedStoneOne != null)
            {
                m_selectedStoneOne.PaintSprite(Color.white);
            }

            m_selectedStoneOne = value;
        }
    }
    
    public GameStone SelectedStoneTwo
    {
        get { return m_selectedStoneTwo; }
        set
        {
            //Desselecionando
            if (value == null && m_selectedStoneTwo != null)
            {
                m_selectedStoneTwo.PaintSprite(Color.white);
            }
            
            m_selectedStoneTwo = value;

            // Assigning the second stone while the first is set performs the switch immediately,
            // so SelectedStoneOne has to be assigned first.
            if (m_selectedStoneOne != null && m_selectedStoneTwo != null)
            {
                SwitchTwoStones();
            }
        }
    }
    
    /// <summary>
    /// If any key or lock exists anywhere on the board, removes them all, rerolls ready lines and
    /// checks for possible moves; otherwise does nothing.
    /// </summary>
    public void CheckForUselessLocks ()
    {
        bool deleteLocks = false;
        
        for (int i = 0; i < m_grid.Count; i++)
        {
            for (int j = 0; j < m_grid[i].Count; j++)
            {
                if (m_grid[i][j] != null)
                {
                    if (m_grid[i][j].gameObject.GetComponent<KeyStone> () != null || m_grid[i][j].gameObject.GetComponent<LockStone> () != null)
                    {
                        deleteLocks = true;
                        // Only exits the row loop; the flag check below leaves the column loop.
                        break; 
                    }
                }
            }
            
            if (deleteLocks)
            {
                RemoveLocksAndKeysFromGrid ();
                SolveInconsistences ();
                CheckPossibleMoves ();
                break;                
            }
        }
    }

    /// <summary>
    /// Linear search by reference; returns (-1,-1) when the stone is not on the board.
    /// </summary>
    public Index FindIndexByObject (GameStone p_object)
    {
        for (int i = 0; i < m_grid.Count; i++)
        {
            for (int j = 0; j < m_grid[i].Count; j++)
            {
                if (m_grid [i] [j] == p_object)
                {
                    return new Index (i, j);
                }
            }
        }

        return new Index (-1, -1);
    }
    
    /// <summary>
    /// Out-of-range or null indexes give null, since the exception from the list lookup is caught.
    /// </summary>
    public GameStone FindObjectByIndex (Index p_index)
    {
        try
        {
            return m_grid [p_index.X] [p_index.Y];
        }
        catch
        {
            return null;
        }
    }
    
    /// <summary>
    /// Divides the grid area between cells after removing the gaps; example: 800 by 600, 7 by 6
    /// cells and a gap of 2 give (800-12)/7 = 112.57 by (600-10)/6 = 98.33, never below 0.
    /// </summary>
    public Vector2 GetStoneSize ()
    {
        float stoneWidth = Mathf.Max (0, (GridSize.x - ((NumberOfPositions.X - 1) * BetweenObjectsSpace)) / NumberOfPositions.X);
        float stoneHeight = Mathf.Max (0, (GridSize.y - ((NumberOfPositions.Y - 1) * BetweenObjectsSpace)) / NumberOfPositions.Y);
        
        return new Vector2 ( stoneWidth, stoneHeight);    
    }
    
    public Vector2 GetStoneLocalPosition (Index p_gridIndex)
    {
        Vector2 v_stoneSize = GetStoneSize ();
        
        // Centres the row on x 0: with cell width 112.57 and gap 2 the row spans 800, so x 0 maps
        // to -400 + 56.29 = -343.71 and x 6 maps to +343.71.
        float posX = (v_stoneSize.x + m_betweenObjectsSpace) * p_gridIndex.X - (((NumberOfPositions.X - 1) * m_betweenObjectsSpace + NumberOfPositions.X * v_stoneSize.x) * 0.5f) + v_stoneSize.x * 0.5f;
        // Rows start at local y 0 and step up by cell height plus gap: y 5 maps to 5 * 100.33 =
        // 501.67.
        float posY = (v_stoneSize.y + m_betweenObjectsSpace) * p_gridIndex.Y;
        
        return new Vector2 (posX, posY );
    }
    
    /// <summary>
    /// Exchanges the two stones' MyIndex values, builds the explode list and exchanges them back,
    /// so the indexes are restored whatever the result; a valid swap also marks StageManager as
    /// blowing stones.
    /// </summary>
    public bool IsAValidSwap (GameStone v_first, GameStone v_second)
    {
        if (v_first != null && v_second != null)
        {
            SwapIndexes (v_first, v_second);

            List<Index> stonesToMatch = BuildWhoWillExplodeList();

            SwapIndexes (v_first, v_second);

            if(stonesToMatch.Count > 0)
            {

                if (StageManager.Instance != null)
                {
                    StageManager.Instance.IsBlowingStones = true;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Exchanges only the MyIndex values; either stone being null leaves both unchanged.
    /// </summary>
    public void SwapIndexes (GameStone v_first, GameStone v_second)
    {
        if (v_first != null && v_second != null)
        {
            Index v_a = v_first.MyIndex;
            Index v_b = v_second.MyIndex;
            v_first.MyIndex = v_b;
            v_second.MyIndex = v_a;
        }
    }

    /// <summary>
    /// Records the move and blocks clicks, then animates a valid swap with index updates or an
    /// invalid swap with p_isInvalidMove set.
    /// </summary>
    public void SwapPositionsChecking (GameStone v_first, GameStone v_second, SwapMove p_move)
    {
        CurrentMove = p_move;
        AcceptClick = false;

        if( IsAValidSwap (v_first, v_second) )
        {
            SwapValidPositions (v_first, v_second);
        }
        else
        {
            SwapInvalidPositions (v_first, v_second);
        }
    }
    
    /// <summary>
    /// Clears the stone's old cell and puts it in the new one; negative coordinates skip that half,
    /// and out-of-range exceptions are swallowed.
    /// </summary>
    public void SetIndex (GameStone p_stone, Index p_index)
    {
        if (p_stone != null)
        {
            try
            {
                Index lastIndex = p_stone.MyIndex;
                
                if(lastIndex.X >= 0 && lastIndex.Y >= 0)
                    m_grid[lastIndex.X] [lastIndex.Y] = null;
                
                if (p_index.X >= 0 && p_index.Y >= 0)
                    m_grid [p_index.X] [p_index.Y] = p_stone;
            }
            catch{}
        }
    }
    
    /// <summary>
    /// Destinations off the board are ignored; for a valid move MyIndex is updated before the
    /// scheduler starts, and for an invalid one MyIndex keeps its old value.
    /// </summary>
    public void StartStoneMovement (GameStone p_stone, Index p_index, bool p_isInvalidMove)
    {
        if (p_stone != null && p_index.X >= 0 && p_index.Y >= 0 && p_index.X < NumberOfPositions.X && p_index.Y < NumberOfPositions.Y)
        {
            Vector2 currentPosition = new Vector2 (p_stone.transform.localPosition.x, p_stone.transform.localPosition.y);
            Vector2 destination = GetStoneLocalPosition (p_index);
            
            if (p_isInvalidMove == false)
            {
                p_stone.MyIndex = p_index;
                
            }
            
            p_stone.CurrentMovement = new GameStone.MovementScheduler (p_stone, currentPosition, destination, p_isInvalidMove, m_swapTime);
        }
    }

    /// <summary>
    /// Same as StartStoneMovement, but flags the squash effect whenever the stone's current local
    /// position differs from its destination.
    /// </summary>
    public void StartStoneMovementWithSquash (GameStone p_stone, Index p_index, bool p_isInvalidMove)
    {
        if (p_stone != null && p_index.X >= 0 && p_index.Y >= 0 && p_index.X < NumberOfPositions.X && p_index.Y < NumberOfPositions.Y)
        {
            Vector2 currentPosition = new Vector2 (p_stone.transform.localPosition.x, p_stone.transform.localPosition.y);
            Vector2 destination = GetStoneLocalPosition (p_index);
            
            bool willMakeJuice = false;
            
            if(currentPosition != destination)
            {
                willMakeJuice = true;
            }
            
            if (p_isInvalidMove == false)
            {
                p_stone.MyIndex = p_index;
            }
            
            p_stone.CurrentMovement = new GameStone.MovementScheduler (p_stone, currentPosition, destination, p_isInvalidMove, m_swapTime, willMakeJuice);
        }
    }

    /// <summary>
    /// Adds the type only when no entry has the same runtime type and ObjectType, keeping the list
    /// free of duplicates.
    /// </summary>
    public void AddBlowedTypeInList (List<BlowedType> p_blowedTypes, BlowedType p_typeToAdd)
    {
        foreach (BlowedType v_type in p_blowedTypes)
        {
            if(v_type.Type == p_typeToAdd.Type && v_type.SpecializationType == p_typeToAdd.SpecializationType)
            {
                return;
            }
        }

        p_blowedTypes.Add(p_typeToAdd);
    }
    
    /// <summary>
    /// Returns the DiceNumber of the first NormalStone prefab whose ObjectType equals the argument,
    /// or 0 when there is none; callers treat 0 as no choice.
    /// </summary>
    public int DiceValue (string p_specializationType)
    {
        foreach (var v_item in m_possibleStones)
        {
            GameObject tempStone = v_item.Stone;
            GameStone stone = tempStone.GetComponent <GameStone> ();
            if (stone is NormalStone && stone.ObjectType.Equals (p_specializationType))
                return ((NormalStone)stone).DiceNumber;
        }

        return 0;
    }

    /// <summary>
    /// Multiplies local scales from this object up to the root; rotation is not taken into account.
    /// </summary>
    public Vector3 FindGlobalScale ()
    {
        Vector3 result = new Vector3 (transform.localScale.x, transform.localScale.y, transform.localScale.z);

        for (Transform aux = transform.parent; aux != null; aux = aux.parent)
        {
            result = new Vector3 (result.x * aux.localScale.x, result.y * aux.localScale.y, result.z * aux.localScale.z);
        }

        return result;
    }
    
    /// <summary>
    /// Collects the distinct types of the up to 8 surrounding stones; example: cell (0,0) has only
    /// 3 neighbours on the board, and an index off the board gives an empty list.
    /// </summary>
    public List<BlowedType> FindNeighborsTypes (Index p_index)
    {
        List<BlowedType> returnTypes = new List<BlowedType>();
        
        if(p_index.X >= 0 && p_index.X < NumberOfPositions.X && p_index.Y >= 0 && p_index.Y < NumberOfPositions.Y)
        {
            for(int i = -1;i <= 1;i++)
            {
                for(int j = -1;j <= 1;j++)
                {   
                    if(i == 0 && j == 0)
                        continue;
                    
                    if(NumberOfPositions.X > p_index.X + i && NumberOfPositions.Y > p_index.Y + j && p_index.X + i >= 0 && p_index.Y + j >= 0)
                    {
                        GameStone v_stoneAux = m_grid[p_index.X + i][p_index.Y + j];
                        
                        if(v_stoneAux != null)
                        {
                            AddBlowedTypeInList(returnTypes, new BlowedType(v_stoneAux.GetType(), v_stoneAux.ObjectType));
                        }
                    }
                }       
            }                
        }
        
        return returnTypes;
    }

    public List<GameStone> FindNeighbors (GameStone p_stone)
    {
        if (p_stone != null)
        {
            return FindNeighbors (p_stone.MyIndex);
        }

        return new List<GameStone>();
    }
    
    /// <summary>
    /// Returns the non-null stones among the 8 surrounding cells that lie on the board; an index
    /// off the board gives an empty list.
    /// </summary>
    public List<GameStone> FindNeighbors (Index p_index)
    {
        List<GameStone> neighbours = new List<GameStone>();

        if(p_index.X >= 0 && p_index.X < NumberOfPositions.X && p_index.Y >= 0 && p_index.Y < NumberOfPositions.Y)
        {
            for(int i = -1;i <= 1;i++)
            {
                for(int j = -1;j <= 1;j++)
                {   
                    if(i == 0 && j == 0)
                        continue;

                    if(NumberOfPositions.X > p_index.X + i && NumberOfPositions.Y > p_index.Y + j && p_index.X + i >= 0 && p_index.Y + j >= 0)
                    {
                        GameStone v_stoneAux = m_grid[p_index.X + i][p_index.Y + j];
                        
                        if(v_stoneAux != null)
                        {
                            neighbours.Add(v_stoneAux);
                        }
                    }
                }       
            }                
        }
        
        return neighbours;
    }
    
    /// <summary>
    /// Adds the index only when it is on the board and no entry with the same X and Y exists.
    /// </summary>
    public void AddInResultList (List<Index> p_resultList, Index p_index)
    {
        if (!ExistsInResultList (p_resultList, p_index) && p_index.X >= 0 && p_index.X < NumberOfPositions.X && p_index.Y >= 0 && p_index.Y < NumberOfPositions.Y)
        {
            p_resultList.Add (p_index);
        }
    }
    
    /// <summary>
    /// Compares coordinates rather than references, so two separate Index objects for one cell
    /// count as the same.
    /// </summary>
    public static bool ExistsInResultList (List<Index> p_resultList, Index p_index)
    {
        foreach (Index index in p_resultList)
        {
            if (index.X == p_index.X && index.Y == p_index.Y)
            {
                return true;
            }
        }
        
        return false;
    }
    #endregion

    #region VIRTUAL_METHODS
    /// <summary>
    /// Resets the gauge and its bar to 0 and the move count to its maximum, then shows the moves
    /// label only in LimitedMoves and Stamina modes.
    /// </summary>
    protected virtual void ResetTemporaryValues ()
    {
        //Gauge
        m_gaugeValue = 0;
        m_filledBar.SetInitialFillAmount(m_gaugeValue);

        //LimitedMoves
        CurrentAmountOfMoves = m_maxAmountOfMoves;
        UpdateLimitedMovesLabel ();
        if (m_limitedMovesLabel != null)
        {
            m_limitedMovesLabel.gameObject.SetActive (false);
            
            if (m_gameType == GameTypeEnum.LimitedMoves || m_gameType == GameTypeEnum.Stamina)
            {
                m_limitedMovesLabel.gameObject.SetActive (true);
            }
        }
    }
    
    protected virtual void UpdateLimitedMovesLabel ()
    {
        if (OnUpdateLimitedMoves != null)
        {
            OnUpdateLimitedMoves (m_currentAmountOfMoves);
        }        
    }
    
    /// <summary>
    /// Formats the countdown as minutes and zero-padded seconds; example: 75.4 seconds gives "1:15"
    /// and 9 seconds gives "0:09".
    /// </summary>
    protected virtual void UpdateStaminaLabel ()
    {
        if (GameType != GameTypeEnum.Stamina)
        {
            return;
        }

        int v_minutes = (int)(m_currentTimeToNextEarthquake / 60);
        int v_seconds = (int)(m_currentTimeToNextEarthquake % 60);
        
        string v_minutesText = v_minutes.ToString ();
        string v_secondsText = v_seconds < 10 ? "0" + v_seconds.ToString () : v_seconds.ToString ();

        if (OnUpdateEarhquakeTime != null)
        {
            OnUpdateEarhquakeTime (v_minutesText + ":" + v_secondsText);
        }
    }

    public GameObject GetPrefabByType (Type p_type)
    {
        // An empty specialization with the flag off matches on runtime type alone, whatever the
        // prefab's ObjectType is.
        return InternalGetPrefabByTypeAndSpecializationType(p_type, string.Empty, false);
    }

    public GameObject GetPrefabByTypeAndSpecializationType (Type p_type, string p_specializationType)
    {
        return InternalGetPrefabByTypeAndSpecializationType (p_type, p_specializationType, true);
    }

    public List<GameObject> GetPrefabsListByType (Type p_type)
    {
        return InternalGetPrefabsListByTypeAndSpecializationType (p_type, string.Empty, false);
    }

    public List<GameObject> GetPrefabsListByTypeAndSpecializationType (Type p_type, string p_specializationType)
    {
        return InternalGetPrefabsListByTypeAndSpecializationType (p_type, p_specializationType, true);
    }

    /// <summary>
    /// Offsets a board index by half the size difference between data and board; integer division
    /// truncates toward 0, so data of 6 columns and a board of 7 gives a border of 0, and a null
    /// index returns the border alone.
    /// </summary>
    private Index GetStoneDataIndexByOriginalIndex (Index p_index)
    {
        int v_border_x = (m_dataSize.X - NumberOfPositions.X) / 2;
        int v_border_y = (m_dataSize.Y - NumberOfPositions.Y) / 2;
        Index result = new Index (v_border_x, v_border_y);

        if (p_index != null)
        {
            result.X += p_index.X;
            result.Y += p_index.Y;
        }

        return result;
    }

    /// <summary>
    /// Returns the data at the index and sets the cell to null so it is used only once; indexes
    /// outside the data, including negative ones, give null.
    /// </summary>
    private GameStoneData PopGameStoneDataByIndex (Index p_initialIndex)
    {
        GameStoneData v_result = null;

        try
        {
            GameStoneData v_data = m_gameStonesData[p_initialIndex.X][p_initialIndex.Y];
                
            if (v_data != null)
            {   
                v_result = v_data;
                m_gameStonesData[p_initialIndex.X][p_initialIndex.Y] = null;
            }
        }
        catch
        {
        }

        return v_result;
    }

    /// <summary>
    /// Scans the data cells beyond the start along the axis matching the move, and consumes the
    /// first non-empty one; example: Down from (3,8) tries (3,9), (3,10) and so on up to the last
    /// data row.
    /// </summary>
    private GameStoneData PopNextGameStoneDataByIndex (Index p_initialIndex, SwapMove p_move)
    {
        GameStoneData v_result = null;

        try
        {
            if (p_move == SwapMove.Left)
            {
                for (int i = p_initialIndex.X + 1; i < m_dataSize.X; i++)
                {
                    v_result = PopGameStoneDataByIndex (new Index (i, p_initialIndex.Y));
                    if (v_result != null)
                        break;
                }
            }
            else if (p_move == SwapMove.Right)
            {
                for (int i = p_initialIndex.X - 1; i >= 0; i--)
                {
                    v_result = PopGameStoneDataByIndex (new Index (i, p_initialIndex.Y));
                    if (v_result != null)
                        break;
                }
            }
            else if (p_move == SwapMove.Down)
            {
                for (int i = p_initialIndex.Y + 1; i < m_dataSize.Y; i++)
                {
                    v_result = PopGameStoneDataByIndex (new Index (p_initialIndex.X, i));
                    if (v_result != null)
                        break;
                }
            }
            else if (p_move == SwapMove.Up)
            {
                for (int i = p_initialIndex.Y - 1; i >= 0; i--)
                {
                    v_result = PopGameStoneDataByIndex (new Index (p_initialIndex.X, i));
                    if (v_result != null)
                    	break;
                }
            }
        }
        catch
        {
        }

        return v_result;
    }

    /// <summary>
    /// Returns the first prefab from the filtered list, or null when none matches.
    /// </summary>
    private GameObject InternalGetPrefabByTypeAndSpecializationType (Type p_type, string p_specializationType, bool p_useSpecializationType)
    {
        List<GameObject> v_items = InternalGetPrefabsListByTypeAndSpecializationType (p_type, p_specializationType, p_useSpecializationType);
        
        GameObject result = null;

        if (v_items != null && v_items.Count > 0)
        {
            result = v_items[0];
        }

        return result;
    }

    /// <summary>
    /// Requires the exact runtime type, so subclasses do not match, and with the flag set also an
    /// equal ObjectType; a null type gives an empty list.
    /// </summary>
    private List<GameObject> InternalGetPrefabsListByTypeAndSpecializationType (Type p_type, string p_specializationType, bool p_useSpecializationType)
    {
        List<GameObject> v_listToReturn = new List<GameObject> ();
        
        if (p_type != null)
        {
            foreach (PossibleType v_item in m_possibleStones)
            {
                GameObject v_stone = v_item.Stone;
                
                if (v_stone != null)
                {
                    GameStone v_component = v_stone.GetComponent <GameStone> ();

                    if (v_component != null)
                    {
                        if ((v_component.GetType () == p_type && v_component.ObjectType == p_specializationType && p_useSpecializationType) || (v_component.GetType () == p_type && !p_useSpecializationType))
                        {
                            v_listToReturn.Add (v_stone);
                        }
                    }
                }
            }
        }

        return v_listToReturn;
    }

    /// <summary>
    /// Calls UpdateCameraScissor once every m_timeToUpdateScissors seconds, counted with
    /// Time.deltaTime.
    /// </summary>
    private void UpdateCameraScissorTime ()
    {
        if (m_currentTimeToUpdateScissors >= m_timeToUpdateScissors)
        {
            m_currentTimeToUpdateScissors = 0;
            UpdateCameraScissor ();
        }
        else
        {
            m_currentTimeToUpdateScissors += Time.deltaTime;
        }
    }

    /// <summary>
    /// In Stamina mode counts down each frame; reaching 0 triggers CallEarthquake, and the next
    /// frame restarts the countdown; example: with 20 seconds between quakes and a value of 0 at
    /// start, the first frame sets it to 20.
    /// </summary>
    private void UpdateEarthquakeTime ()
    {
        if (GameType == GameTypeEnum.Stamina)
        {
            if (m_currentTimeToNextEarthquake > 0)
            {
                m_currentTimeToNextEarthquake = Mathf.Max (0, m_currentTimeToNextEarthquake - Time.deltaTime);

                if (m_currentTimeToNextEarthquake <= 0)
                {
                    CallEarthquake ();
                }
            }
            else
            {
                m_currentTimeToNextEarthquake = m_timeBetweenEarthquake;
            }

            UpdateStaminaLabel ();
        }
    }

    /// <summary>
    /// Fraction of the gauge cap: in Stamina mode a gauge of 25 gives 25/50 = 0.5, in other modes
    /// 25/100 = 0.25; negative fractions become 0.
    /// </summary>
    private float GetGaugePercent ()
    {
        float val = 1f;

        if ( GameType == GameTypeEnum.Stamina ) {
            val = m_gaugeValue / 50f;
        } else {
            val = m_gaugeValue / 100f;
        }

        if ( val < 0f ) {
            val = 0f;
        } else if ( val > 1f ) {
            val = 1f - val;
        }

        return val;
    }

    private void GaugeFullFilled ()
    {
        if (GameType == GameTypeEnum.Stamina)
        {
            // In Stamina mode a full gauge forces a move of 1 before the event is raised.
            ForceMove ( 1 );
        }
      
        if (OnGaugeFullFilled != null)
        {
            OnGaugeFullFilled ();
        }
    }

    /// <summary>
    /// Stamina mode only: fills the cascade result with p_amount as the chosen number and fires
    /// AfterSelectDice, creating an empty result if none exists.
    /// </summary>
    private void ForceMove (int p_amount)
    {
        if (GameType == GameTypeEnum.Stamina)
        {
            if (m_afterAllExplosionsEventArg == null)
			{
				m_afterAllExplosionsEventArg = new ExplodeStonesEventArgs (new List<Index> (), new List<BlowedType> ());
			}
            
			m_afterAllExplosionsEventArg.SelectedNumber = p_amount;
            
            FireAfterSelectDice (m_afterAllExplosionsEventArg);
        }
    }

    /// <summary>
    /// A gauge below the threshold forces a move of -1; the threshold is subtracted in every case,
    /// clamped at 0; example: gauge 20 and threshold 30 force -1 and leave the gauge at 0.
    /// </summary>
    private void CallEarthquake ()
    {
        if (GaugeValue < m_minGaugeToPreventEarthquake)
        {
            ForceMove (-1);
        }

        addInGauge ((float)(-m_minGaugeToPreventEarthquake));
    }

    private void FireOnExplodeStonesEvent (ExplodeStonesEventArgs eventArgs)
    {
        m_combo += 1;

        if (OnExplodeStones != null)
        {
            OnExplodeStones (eventArgs);
        }
    }

    /// <summary>
    /// Outside Stamina mode the combo is closed first, which also applies the pending gauge points,
    /// before handlers see the chosen number.
    /// </summary>
    private void FireAfterSelectDice (ExplodeStonesEventArgs eventArgs)
    {
        if (GameType != GameTypeEnum.Stamina)
        {
            FireOnCombo ();
        }

        if (AfterSelectDice != null)
        {
            AfterSelectDice (eventArgs);
        }
    }

    /// <summary>
    /// Reports the combo count, applies the pending gauge points, then resets the count, so OnCombo
    /// sees the value from before the reset.
    /// </summary>
    private void FireOnCombo ()
    {
        if (OnCombo != null)
        {
            OnCombo (m_combo);
        }

        UpdateGaugeValue ();

        m_combo = 0;
    }

    /// <summary>
    /// Moves the points gathered during the cascade into the gauge in one call.
    /// </summary>
    private void UpdateGaugeValue ()
    {
        addInGauge ( m_accumulatedGauge);
        
        m_accumulatedGauge = 0f;
    }

	private void UpdateCameraScissor ()
	{
	}

    /// <summary>
    /// Computes gauge points for a run of p_matchedAmount stones from the latest blown ObjectType:
    /// "NormalOne" to "NormalSix" give 1 to 6, others 0; a run of 3 gives the base, 4 gives 1.5
    /// times and 5 gives twice, any other length 0; example: "NormalFour" with 4 gives 6.
    /// </summary>
    public void addInGauge( int p_matchedAmount )
    {
        if (PontuationManager.Instance != null)
        {
            PontuationManager.Instance.MakeAMatch();
        }

        float val = 0f;
        float fillVal = 0f;

        if(m_specializaationBlowedType == "NormalOne")
        {
            fillVal = 1f;
        }
        else if(m_specializaationBlowedType == "NormalTwo")
        {
            fillVal = 2f;
        }
        else if(m_specializaationBlowedType == "NormalThree")
        {
            fillVal = 3f;
        }
        else if(m_specializaationBlowedType == "NormalFour")
        {
            fillVal = 4f;
        }
        else if(m_specializaationBlowedType == "NormalFive")
        {
            fillVal = 5f;
        }
        else if(m_specializaationBlowedType == "NormalSix")
        {
            fillVal = 6f;
        }

        if(p_matchedAmount == 3)
        {
            val = fillVal;
        }
        else if(p_matchedAmount == 4)
        {
            val = fillVal + (fillVal / 2f);
        }
        else if(p_matchedAmount == 5)
        {
            val = fillVal + ((fillVal / 2f) * 2);
        }
        
        // Points are only accumulated here; they reach the gauge when FireOnCombo runs
        // UpdateGaugeValue.
        m_accumulatedGauge += val;

        MissionController.Instance.CheckMission( fillVal );
    }

    /// <summary>
    /// Applies a gauge change at once, clamped at 0; on reaching the cap it raises the full event
    /// and subtracts the cap once, so 130 outside Stamina mode becomes 30.
    /// </summary>
    public void addInGauge( float p_value )
    {
        m_gaugeValue = Mathf.Max ( 0f, m_gaugeValue + p_value );

        if ( GameType == GameTypeEnum.Stamina )
		{
			if (this.m_gaugeValue >= 50f)
			{
                // GaugeFullFilled runs before the subtraction, so anything it triggers still sees
                // the gauge at or above the cap.
                GaugeFullFilled ();

                m_gaugeValue -= 50f;
                m_filledBar.SetInitialFillAmount(0);
			}
        }
        else
        {
            if (this.m_gaugeValue >= 100f)
			{
                GaugeFullFilled ();

                m_gaugeValue -= 100f;
                
                m_filledBar.SetInitialFillAmount(0);
			}
        }
        
        // Updates the bar with the current fraction and a combo multiplier of at least 1.
        m_filledBar.UpdateFillAmount(GetGaugePercent(), Combo);
    }

    private void CheckIfGameFinished ()
    {
        if (m_gameType == GameTypeEnum.LimitedMoves && m_currentAmountOfMoves <= 0)
        {
            StageManager.Instance.HaveMoves = false;
        }
    }
    
    #endregion

    #region PRIVATE_METHODS

    /// <summary>
    /// Returns the position of the entry holding p_value, or -1 when none does.
    /// </summary>
    private int FindValueIndexInList (List<ListIndex> p_list, int p_value)
    {
        for(int v_i = 0;v_i < p_list.Count;v_i++)
        {
            if (p_list [v_i].Index == p_value)
            {
                return v_i;
            }
        }
        
        return -1;
    }

    /// <summary>
    /// Counts blown cells per column and per row; example: (2,0), (2,1) and (3,1) give columns 2
    /// with 2 and 3 with 1, and rows 0 with 1 and 1 with 2.
    /// </summary>
    private void fillLinesAndCollums (ref List<ListIndex> p_lines, ref List<ListIndex> p_columns, List<Index> p_blowedIndexes)
    {
        foreach(Index v_indexBlown in p_blowedIndexes)
        {
            int result = FindValueIndexInList (p_columns, v_indexBlown.X);
            
            if(result >= 0)
            {
                p_columns [result].NumOfElements++;
            }
            else
            {
                p_columns.Add (new ListIndex (v_indexBlown.X));
            }

            result = FindValueIndexInList (p_lines, v_indexBlown.Y);
            
            if(result >= 0)
            {
                p_lines [result].NumOfElements++;
            }
            else
            {
                p_lines.Add (new ListIndex (v_indexBlown.Y));
            }
        }
    }

    /// <summary>
    /// For every row or column containing a blown cell: collects its surviving stones in order,
    /// clears its cells, tops it up with new stones created past the entry edge, writes the list
    /// back packed from index 0, restores the indexes of stones that cannot move and animates each
    /// stone to its MyIndex.
    /// </summary>
    private void RefillStones(List<Index> p_blowedIndexes, SwapMove p_move)
    {
        List<ListIndex> v_lines = new List<ListIndex>();
        List<ListIndex> v_columns = new List<ListIndex>();
        
        fillLinesAndCollums(ref v_lines, ref v_columns, p_blowedIndexes);

        if(p_move == SwapMove.Right || p_move == SwapMove.Left)
        {
            for(int v_i = 0;v_i < v_lines.Count;v_i++)
            {
                ListIndex v_line = v_lines[v_i];
                
                List<GameStone> aux = new List<GameStone>();

                List<FixedStoneWithIndex> listOfIndexesFixed = new List<FixedStoneWithIndex>();
                
                // Despite its name, v_y runs over x positions along the row.
                for(int v_y = 0;v_y < NumberOfPositions.X; v_y++)
                {
                    if(m_grid[v_y][v_line.Index] != null)
                    {
                        aux.Add(m_grid[v_y][v_line.Index]);

                        if (!m_grid[v_y] [v_line.Index].CanMove)
                        {
                            listOfIndexesFixed.Add(new FixedStoneWithIndex(m_grid[v_y] [v_line.Index], m_grid[v_y] [v_line.Index].MyIndex));
                        }

                    }
                    // Every cell of the row is cleared first so the write-back below starts from
                    // an empty row.
                    m_grid[v_y] [v_line.Index] = null;
                }

                int v_indexOfOldestStone = 0;
                while(aux.Count < NumberOfPositions.X)
                {
                    // Left creates stones past the right edge and appends them, Right creates them
                    // past the left edge and inserts them in front; example: 7 columns with 2
                    // missing, Left, creates stones at x 7 and 8 and the 5 survivors pack into x 0
                    // to 4.
                    Index v_indexToIncrease = p_move == SwapMove.Left ? new Index(NumberOfPositions.X + v_indexOfOldestStone, v_line.Index) :  new Index(-1 - v_indexOfOldestStone, v_line.Index);
                    Index v_dataIndex = GetStoneDataIndexByOriginalIndex (v_indexToIncrease);
                    GameStoneData v_dataToUse = PopNextGameStoneDataByIndex (v_dataIndex, p_move);
                    GameStone v_newGameStone = CreateGameStone (v_indexToIncrease, v_dataToUse);

                    if(p_move == SwapMove.Left)
                    {
                        aux.Add(v_newGameStone);
                    }
                    else
                    {
                        aux.Insert(0, v_newGameStone);
                    }

                    v_indexOfOldestStone++;
                }
                
                for(int v_y = 0;v_y < aux.Count;v_y++)
                {
                    try
                    {
                        GameStone v_gameStone = aux[v_y];

                        // After topping up, the list length equals the row length, so every cell
                        // of the row is written.
                        m_grid[v_y] [v_line.Index] = v_gameStone;
                    }
                    catch {}
                }
                
                for(int v_j = 0;v_j < listOfIndexesFixed.Count;v_j++) //After Refill stone order again
                {
                    if(listOfIndexesFixed[v_j].Index != null)
                    {
                        // Exchanges MyIndex between the stone now sitting at the recorded index
                        // and the fixed stone, so the fixed stone's MyIndex points back to its
                        // recorded cell; m_grid cells are not exchanged here.
                        SwapIndexes(FindObjectByIndex(listOfIndexesFixed[v_j].Index), listOfIndexesFixed[v_j].Stone);
                    }   
                }

                for(int v_y = 0;v_y < aux.Count;v_y++)
                {
                    try
                    {
                        GameStone v_gameStone = aux[v_y];
                        if(v_gameStone != null)
                        {
                            // Each stone moves to whatever MyIndex it holds; destinations off the
                            // board are ignored by StartStoneMovement.
                            StartStoneMovement(v_gameStone, v_gameStone.MyIndex, false);
                        }
                    }
                    catch {}
                }
                
            }
        }
        else if(p_move == SwapMove.Up || p_move == SwapMove.Down)
        {
            // Column version of the row refill above, animated with the squash variant.
            for(int v_i = 0;v_i < v_columns.Count;v_i++)
            {
                ListIndex v_column = v_columns[v_i];
                
                
                List<GameStone> aux = new List<GameStone>();
                
                List<FixedStoneWithIndex> listOfIndexesFixed = new List<FixedStoneWithIndex>();
                
                for(int v_x = 0;v_x < NumberOfPositions.Y; v_x++)
                {
                    if(m_grid[v_column.Index][v_x]  != null)
                    {
                        aux.Add(m_grid[v_column.Index][v_x]);

                        if (!m_grid[v_column.Index][v_x].CanMove)
                        {
                            listOfIndexesFixed.Add(new FixedStoneWithIndex(m_grid[v_column.Index] [v_x], m_grid[v_column.Index] [v_x].MyIndex));
                        }


                    }
                    m_grid[v_column.Index][v_x] = null;
                }

                int v_indexOfOldestStone = 0;
                
                while(aux.Count < NumberOfPositions.Y)
                {
                    // Down creates stones above the top row and appends them: with 6 rows and 2
                    // blown, the 4 survivors keep their order in rows 0 to 3 and stones created at
                    // y 6 and 7 become rows 4 and 5; Up inserts stones from below instead.
                    Index v_indexToIncrease = p_move == SwapMove.Down ? new Index(v_column.Index, NumberOfPositions.Y + v_indexOfOldestStone) : new Index(v_column.Index, -1 - v_indexOfOldestStone);
                    Index v_dataIndex = GetStoneDataIndexByOriginalIndex (v_indexToIncrease);
                    GameStoneData v_dataToUse = PopNextGameStoneDataByIndex (v_dataIndex, p_move);
                    GameStone v_newGameStone = CreateGameStone (v_indexToIncrease, v_dataToUse);

                    if(p_move == SwapMove.Down)
                    {
                        aux.Add(v_newGameStone);
                    }
                    else
                    {
                        aux.Insert(0, v_newGameStone);
                    }

                    v_indexOfOldestStone++;
                }


                for(int v_y = 0;v_y < aux.Count;v_y++)
                {
                    try
                    {
                        GameStone v_gameStone = aux[v_y];
                        m_grid[v_column.Index][v_y] = v_gameStone;
                    }
                    catch {}
                }
                
                
                for(int v_j = 0;v_j < listOfIndexesFixed.Count;v_j++) //After Refill stone order again
                {
                    if(listOfIndexesFixed[v_j].Index != null)
                    {
                        SwapIndexes(FindObjectByIndex(listOfIndexesFixed[v_j].Index), listOfIndexesFixed[v_j].Stone);
                    }   
                }
                
                for(int v_y = 0;v_y < aux.Count;v_y++)
                {
                    try
                    {
                        GameStone v_gameStone = aux[v_y];
                        if(v_gameStone != null)
                            StartStoneMovementWithSquash(v_gameStone, v_gameStone.MyIndex, false);
                    }
                    catch {}
                }
            }           
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so (y+2, y+3) always returns y+2.
    /// </summary>
    private int GetKeyIndex (int p_min, int p_max)
    {
        return UnityEngine.Random.Range (p_min, p_max);
    }

    /// <summary>
    /// Takes the doors near the avatar from the game board, either for the final position or the
    /// current one, and adds a key and lock pair when any door is tracked.
    /// </summary>
    public void CheckAndAddKeysAndLocks (bool afterFinalPosition = true)
    {
        if ( afterFinalPosition )
        {
            CheckDoorNextToAvatar ( StageManager.Instance.GameBoard.ListNextDoorsAfterFinalPosition () );
        }
        else
        {
           CheckDoorNextToAvatar ( StageManager.Instance.GameBoard.ListNextDoors () );
        }

        if (m_doorNextToAvatar == null || m_doorNextToAvatar.Count == 0)
        {
            return;
        }

        AddKeysAndLocks (m_doorNextToAvatar);

    }

    /// <summary>
    /// Same as the overload above, but with an explicit door list instead of one from the game
    /// board.
    /// </summary>
    public void CheckAndAddKeysAndLocks (List<GameObject> doors)
    {
        CheckDoorNextToAvatar (doors);

        if (m_doorNextToAvatar == null || m_doorNextToAvatar.Count == 0)
        {
            return;
        }

        AddKeysAndLocks (m_doorNextToAvatar);
    }
    
    /// <summary>
    /// Places one lock and key pair for the first door that has neither yet: the lock goes at a
    /// random cell and the key two rows above it in the same column.
    /// </summary>
    private void AddKeysAndLocks (List<Door> doors)
    {

        foreach (Door v_door in doors)
        {
            if ( v_door.m_createLock == false && v_door.m_createKey == false )
            {
                // Example: with 6 rows this is 3, so the lock row is drawn from 0 to 2 and the key
                // lands on row 2 to 4; the lock column is drawn from 0 to NumberOfPositions.X-2
                // since the upper bound is excluded.
                int lineToExclude = NumberOfPositions.Y - 3;
            
                Index lockIndex = new Index ();
                int v_keyIndex;
                Index keyIndex = new Index ();
                
                bool foundGoodIndex = false;
                while (!foundGoodIndex)
                {
             
                    lockIndex = new Index ( UnityEngine.Random.Range (0, NumberOfPositions.X - 1), UnityEngine.Random.Range (0, lineToExclude));

                    v_keyIndex = GetKeyIndex (lockIndex.Y + 2, lockIndex.Y + 3);

                    keyIndex = new Index ( lockIndex.X, v_keyIndex);

                    // The loop sets foundGoodIndex as soon as the lock cell itself passes
                    // CheckStoneAbleToMove; the cells above it decide nothing once that is set.
                    for (int v_i = lockIndex.Y; v_i < keyIndex.Y; v_i++ )
                    {
                        if (!CheckStoneAbleToMove (m_grid [lockIndex.X] [v_i]))
                        {
                            break;
                        }
                        else
                        {
                            foundGoodIndex = true;
                        } 
                    }
                }   
                
                
                
                GameStone lockObject = CreateGameStone (lockIndex, GetPrefabByType (typeof(LockStone)));                
                LockStone objectAsLock = lockObject.GetComponent<LockStone> ();
                // Lock and key share the door's type string, which is how they are paired.
                objectAsLock.ObjectType = v_door.m_keyAndLockType;
                v_door.m_createLock = true;
                v_door.m_lockIndex = lockIndex;
                // The old stone is destroyed and replaced in m_grid so the cell holds exactly one
                // stone.
                Destroy (m_grid [lockIndex.X] [lockIndex.Y].gameObject);
                m_grid [lockIndex.X] [lockIndex.Y] = lockObject;
                
                GameStone keyObject = CreateGameStone (keyIndex, GetPrefabByType (typeof(KeyStone)));
                KeyStone objectAsKey = keyObject.GetComponent<KeyStone> ();
                objectAsKey.ObjectType = v_door.m_keyAndLockType;
                v_door.m_createKey = true;
                v_door.m_keyIndex = keyIndex;
                Destroy (m_grid [keyIndex.X] [keyIndex.Y].gameObject);
                m_grid [keyIndex.X] [keyIndex.Y] = keyObject;

                // At most one door receives a pair per call.
                break;
            }
        }

    }
    
    /// <summary>
    /// Animates each stone toward the other's cell as an invalid move, so MyIndex values stay
    /// unchanged.
    /// </summary>
    private void SwapInvalidPositions (GameStone p_first, GameStone p_second)
    {
        if ( p_first != null && p_second != null)
        {
            Index indexOfFirst = p_first.MyIndex;
            Index indexOfSecond = p_second.MyIndex;
            
            StartStoneMovement (p_first, indexOfSecond, true);
            
            StartStoneMovement (p_second, indexOfFirst, true);
        }
    }

    /// <summary>
    /// A valid swap uses up one move before the animation; when the count reaches 0 or below the
    /// stage is told there are no moves left.
    /// </summary>
    private void SwapValidPositions (GameStone p_first, GameStone p_second)
    {
        if ( p_first != null && p_second != null)
        {
            CurrentAmountOfMoves--;
            UpdateLimitedMovesLabel ();

            Index indexOfFirst = p_first.MyIndex;
            Index indexOfSecond = p_second.MyIndex;
            
            StartStoneMovement (p_first, indexOfSecond, false);
            
            StartStoneMovement (p_second, indexOfFirst, false);

            if (CurrentAmountOfMoves <= 0)
            {
                StageManager.Instance.HaveMoves = false;
            }
        }
    }

    /// <summary>
    /// Replaces every stone with a KeyStone or LockStone component by a new weighted-random stone
    /// at the same cell.
    /// </summary>
    private void RemoveLocksAndKeysFromGrid ()
    {
        for (int i = 0; i < m_grid.Count; i++)
        {
            for (int j = 0; j < m_grid[i].Count; j++)
            {
                if (m_grid[i][j] != null)
                {
                    if (m_grid[i][j].gameObject.GetComponent<KeyStone> () != null || m_grid[i][j].gameObject.GetComponent<LockStone> () != null)
                    {
                        Destroy (m_grid[i][j].gameObject);
                        m_grid[i][j] = CreateGameStone (new Index (i, j));
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Sets the weight of every lock or key prefab entry; the entries are shared objects, so later
    /// random creation uses the new weight.
    /// </summary>
    private void SetLocksAndKeysChance (int p_chance)
    {
        foreach (var item in m_possibleStones)
        {
            if (item.Stone.GetComponent<LockStone> () != null || item.Stone.GetComponent<KeyStone> () != null)
            {
                item.Chance = p_chance;    
            }
        }
    }
    
    /// <summary>
    /// Rerolls stones in ready lines for up to 10 passes; any lines left after that are handed to
    /// CheckIfAllMovementsFinished, which may explode them.
    /// </summary>
    private void SolveInconsistences ()
    {
        List<Index> v_whoWillExplode = BuildWhoWillExplodeList ();
        
        // The explode list is rebuilt after each pass, so the loop ends early once the board has
        // no lines.
        for (int i = 0, MAX = 10; v_whoWillExplode.Count > 0 && i < MAX; v_whoWillExplode = BuildWhoWillExplodeList (), i ++)
        {
            for (int j = 0; j < v_whoWillExplode.Count; j++)
            {
                List<BlowedType> neighBoursType = FindNeighborsTypes (v_whoWillExplode [j]);
                List<int> possible = new List<int> ();

                foreach (BlowedType v_type in neighBoursType)
                {
                    for (int k = 0; k < m_possibleStones.Count; k++)
                    {
                        PossibleType possibleTypeObjet = m_possibleStones[k];

                        if (possibleTypeObjet != null)
                        {
                            GameObject itemObject = possibleTypeObjet.Stone;

                            if (itemObject != null)
                            {
                                GameStone gameStoneObj = itemObject.GetComponent <GameStone> ();

                                // A NormalStone prefab qualifies when its ObjectType differs from
                                // at least one neighbour type, so it is excluded only when every
                                // neighbour shares its type; example: neighbours A and B leave
                                // both A and B prefabs as candidates.
                                if (gameStoneObj != null && gameStoneObj.GetType () == typeof (NormalStone) && gameStoneObj.ObjectType != v_type.SpecializationType && !possible.Contains (k))
                                {
                                    possible.Add (k);
                                }
                            }
                        }   
                    }
                }

                // With no candidates the cell keeps its stone and a later pass may try again.
                if (m_possibleStones.Count > 0 && possible.Count > 0)
                {
                    int valToChange = possible [UnityEngine.Random.Range (0, possible.Count)];
                    
                    GameStone gs = m_grid [v_whoWillExplode[j].X] [v_whoWillExplode[j].Y];

                    if(gs != null)
                    {
                        DestroyObject (gs.gameObject);
                    }
                    
                    if(m_possibleStones[valToChange] != null)
                    {
                        m_grid [v_whoWillExplode[j].X] [v_whoWillExplode[j].Y] = CreateGameStone (v_whoWillExplode [j], m_possibleStones [valToChange].Stone);
                    }
                }
            }
        }
        
        if (v_whoWillExplode.Count > 0)
            CheckIfAllMovementsFinished (); 
    }

    /// <summary>
    /// Weighted random choice: example chances [5, 0, 3] give a total of 8 and a roll in 1..8,
    /// where 1 to 5 pick entry 0 and 6 to 8 pick entry 2; zero-chance entries are skipped, and when
    /// all chances are 0 nothing is found and null is returned.
    /// </summary>
    private GameStone CreateGameStone (Index p_gridPos)
    {
        int gauge = 0;
        
        for (int i = 0; i < PossibleStones.Count; i++)
        {
            if(PossibleStones[i] != null)
            {
                gauge += PossibleStones [i].Chance;
            }
        }
        
        int value = gauge <= 0 ? -1 : UnityEngine.Random.Range (1, gauge + 1);
        
        int passing = 0;
        int found = -1;

        for (int i = 0; i < PossibleStones.Count; i++)
        {
            if (PossibleStones [i] != null)
            {
                passing += PossibleStones [i].Chance;

                if (value <= passing && PossibleStones [i].Chance > 0)
                {
                    found = i;
                    break;
                }
            }
        }
        return CreateGameStone (p_gridPos, found);
    }

    /// <summary>
    /// An out-of-range number, including the -1 for no choice, gives null.
    /// </summary>
    private GameStone CreateGameStone (Index p_gridPos, int p_objectNumber)
    {
        if (p_objectNumber >= 0 && p_objectNumber < m_possibleStones.Count)
            return CreateGameStone (p_gridPos, m_possibleStones [p_objectNumber].Stone);

        return null;
    }

    /// <summary>
    /// Instantiates the prefab under this grid at unit scale and sizes and places it for the given
    /// cell; returns null when the prefab has no GameStone component.
    /// </summary>
    private GameStone CreateGameStone (Index p_gridPos, GameObject p_objectType)
    {
        if (p_objectType != null)
        {
            GameObject newObject = Instantiate (p_objectType) as GameObject;
            if (newObject != null)
            {
                newObject.transform.parent = this.transform;
				newObject.transform.localScale = new Vector3 ( 1F, 1F, 1F );
                GameStone stone = newObject.GetComponent <GameStone> ();
                
                if (stone != null)
                {
                    stone.Owner = this;
                    stone.Camera2D = this.Camera2D;
                    stone.AdjustSize (GetStoneSize ());
                    stone.AdjustLocalPosition (GetStoneLocalPosition (p_gridPos), StonesDepth);
                }
                
                return stone;
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Picks the prefab from stage data: a NormalStone by type and ObjectType, any other class by
    /// type alone; keys and locks also take the data's ObjectType and tint.
    /// </summary>
    public GameStone CreateGameStone (Index p_gridPos, GameStoneData p_objectData)
    {
        GameStone v_result = null;
        
        if (StageManager.Instance != null && p_objectData != null)
        {
            // Prefab lookups go through the grid registered with StageManager, not necessarily
            // this instance.
            GameGrid v_gameGrid = StageManager.Instance.GameGrid;
            
            if (v_gameGrid != null)
            {
                GameObject v_newObjPrefab = null;
                
                if (p_objectData.ClassType == typeof (NormalStone))
                {
                    v_newObjPrefab = v_gameGrid.GetPrefabByTypeAndSpecializationType (p_objectData.ClassType, p_objectData.SpecializationType);
                }
                else
                {
                    v_newObjPrefab = v_gameGrid.GetPrefabByType (p_objectData.ClassType);
                    
                    
                }
                
                if (v_newObjPrefab != null)
                {
                    v_result = CreateGameStone (p_gridPos, v_newObjPrefab);

                    if (v_result != null)
                    {
                        if (p_objectData.ClassType == typeof (KeyStone) || p_objectData.ClassType == typeof (LockStone))
                        {
                            v_result.ObjectType = p_objectData.SpecializationType;
                            
                            tk2dSprite v_tk2dSprite = v_result.gameObject.GetComponent <tk2dSprite> ();
                            
                            if (v_tk2dSprite != null)
                            {
                                v_tk2dSprite.color = p_objectData.BlendColor;
                            }
                        }
                    }
                }
            }
        }
        
        // Missing data, a missing StageManager or no matching prefab all fall back to a
        // weighted-random stone.
        if (v_result == null) //Default behavior
        {
            v_result = CreateGameStone(p_gridPos);
        }
        
        return v_result;
    }

    public List<Index> BuildWhoWillExplodeList ()
    {
        return BuildWhoWillExplodeList(null);
    }

    /// <summary>
    /// Collects matched cells column by column and then row by row into one list; the list passed
    /// in receives the run lengths reported by the stones.
    /// </summary>
    public List<Index> BuildWhoWillExplodeList (List<int> p_matchedAmounts)
    {
        List<Index> resultList = new List<Index> ();

        CheckMatched3Grid (ref resultList, true, p_matchedAmounts);
        CheckMatched3Grid (ref resultList, false, p_matchedAmounts);

        return resultList;
    }
    
    /// <summary>
    /// Returns early while any stone still has a movement, so the explosion pass runs only once
    /// every stone has come to rest.
    /// </summary>
    public void CheckIfAllMovementsFinished ()
    {
        for (int i = 0; i < NumberOfPositions.X; i++)
        {
            for (int j = 0; j < NumberOfPositions.Y; j++)
            {
                GameStone stone = m_grid[i] [j];
                
                if (stone != null && stone.CurrentMovement != null)
                {
                    return;
                }  
            }   
        }
        
        ExplodeStones ();
    }
    
    private void CheckMatched3Grid (ref List<Index> p_resultList, bool p_isCollumCheck)
    {
        CheckMatched3Grid(ref p_resultList, p_isCollumCheck, null);
    }

    /// <summary>
    /// Walks every column or every row and lets each stone extend or close the current run through
    /// the shared lastItem and passing values; an empty cell resets both so runs never span a gap.
    /// </summary>
    private void CheckMatched3Grid (ref List<Index> p_resultList, bool p_isCollumCheck, List<int> p_matchedAmounts)
    {
        int maxComparationForeach = p_isCollumCheck ? NumberOfPositions.X : NumberOfPositions.Y;
        int otherCycle = p_isCollumCheck ? NumberOfPositions.Y : NumberOfPositions.X;

        for (int j = 0; j < maxComparationForeach; j++)
        {
            GameStone lastItem = null;
            int passing = 0;

            for (int i = 0; i < otherCycle; i++)
            {
                GameStone actualStone = p_isCollumCheck ? m_grid[j] [i] : m_grid[i] [j];
                
                if (actualStone != null)
                {
                    actualStone.MatchedStones (ref p_resultList, ref lastItem, ref passing, p_isCollumCheck, p_matchedAmounts);
                }
                else
                {
                    lastItem = null;
                    passing = 0;
                }
            }
        }
    }
    
    /// <summary>
    /// Stores the chosen number in the cascade result, creating an empty one if needed, fires
    /// AfterSelectDice and gives clicks back.
    /// </summary>
    public void SelectNumber (int p_number)
    {
        BoardCameraHelper.MakeAMatch ();
        
        if (m_afterAllExplosionsEventArg == null) 
        {
            m_afterAllExplosionsEventArg = new ExplodeStonesEventArgs ();
            m_afterAllExplosionsEventArg.BlowedIndexes = new List<Index> ();
            m_afterAllExplosionsEventArg.BlowedTypes = new List<BlowedType> ();
            m_afterAllExplosionsEventArg.SelectedNumber = p_number;
        }

        if (m_afterAllExplosionsEventArg != null)
        {   
            m_afterAllExplosionsEventArg.SelectedNumber = p_number;

            FireAfterSelectDice (m_afterAllExplosionsEventArg);
            AcceptClick = true;
        }
    }

    /// <summary>
    /// Repeats full board sweeps until no stone asks for another post-match check, so one stone's
    /// change can trigger checks on stones already visited.
    /// </summary>
    private void PostMatch3Logic (ExplodeStonesEventArgs p_eventArg)
    {
        bool willCheckMatch = true;

        while (willCheckMatch)
        {   
            willCheckMatch = false;

            for (int j = 0; j < NumberOfPositions.X; j++)
            {
                for (int i = 0; i < NumberOfPositions.Y; i++)
                {
                    if (m_grid [j] [i] != null && m_grid [j] [i].MustCheckPostMatch3Again (p_eventArg))
                    {
                        willCheckMatch = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs BeforeBlow on every blown cell, detects bubbles next to any blown stone, blows each
    /// stone and plays one sound; returns true when any blown stone was blown by a bomb.
    /// </summary>
    private bool BlowStones(ExplodeStonesEventArgs p_eventArg)
    {
        bool willExplode = false;

        bool isNearBubbles = false;

        int v_blowedIndexesCount = p_eventArg.BlowedIndexes.Count;
        
        //Necessary to negate changement between index expression, change v_blowedIndexesCount value for restart "ForCycle"
        for (int i = 0; i < v_blowedIndexesCount; i++)
        {
            Index actualIndex = p_eventArg.BlowedIndexes [i];

            GameStone actualObject = FindObjectByIndex (actualIndex);

            if (actualObject != null && actualObject.MyIndex.X > -1 && actualObject.MyIndex.Y > -1)
            {
                actualObject.BeforeBlow (p_eventArg);
            }

            if(v_blowedIndexesCount != p_eventArg.BlowedIndexes.Count)
            {
                v_blowedIndexesCount = p_eventArg.BlowedIndexes.Count;
                // When BeforeBlow changes the list length the bound is refreshed and i is reset;
                // after the increment the walk continues from index 1.
                i = 0;
            }
        }

        if(v_blowedIndexesCount > 0 )
        {
            foreach(Index v_blowedIndex in p_eventArg.BlowedIndexes)
            {
                GameStone gameStone = FindObjectByIndex (v_blowedIndex);
                if(gameStone != null)
                {
                    List<GameStone> v_neighbors = gameStone.MyNeighbors;
                    foreach(GameStone v_neighbor in v_neighbors)
                    {
                        // Bubbles are recognised by runtime type name.
                        if(v_neighbor.GetType ().ToString() == "BubbleStone")
                        {
                            isNearBubbles = true;
                            break;
                        }
                    }
                    
                    if(isNearBubbles)
                        break;
                }
            }
        }
        
        for (int i = 0; i < v_blowedIndexesCount; i++)
        {
            Index actualIndex = p_eventArg.BlowedIndexes [i];
            
            GameStone actualObject = FindObjectByIndex (actualIndex);
            
            if (actualObject != null && actualObject.MyIndex.X > -1 && actualObject.MyIndex.Y > -1)
            {   
                actualObject.Blow ();

                if (actualObject.BlowByBomb)
                {
                    willExplode = true;
                }
            }
        }
        
        if(p_eventArg.BlowedTypes.Count > 0)
        {
            if(!willExplode)
            {
                // Without a bomb the sound follows the runtime type of the first blown type; with
                // one, the bomb sound plays instead.
                PlayMatchStoneSound(isNearBubbles, p_eventArg.BlowedTypes[0].Type.ToString());
            }
            else
            {
                SoundFXManager.Play ( "Match3Bomb" );
            }
        }
        
        return willExplode;
    }
    
    /// <summary>
    /// With bubbles nearby, the bubble sound plays first and the number or coin sound is delayed by
    /// its length; other stone types play nothing after it.
    /// </summary>
    private void PlayMatchStoneSound(bool p_haveBubbles, string p_stoneType)
    {
        if(p_haveBubbles)
        {
            Debug.Log("p_haveBubbles");
            SoundFXManager.Play("Match3Bubbles" );
            float v_delayTime = SoundFXManager.GetAudioLength("Match3Bubbles");
            switch(p_stoneType)
            {
                case "NormalStone":
                    SoundFXManager.PlayDelayed ( "Match3Numbers", v_delayTime );
                    break;
                case "CoinStone":
                    SoundFXManager.PlayDelayed ( "Match3Coins", v_delayTime );
                    break;
                default:
                    //Do nothing
                    break;
            }
        }
        else
        {
            switch(p_stoneType)
            {
                case "NormalStone":
                    SoundFXManager.Play ( "Match3Numbers" );
                    break;
                case "CoinStone":
                    SoundFXManager.Play ( "Match3Coins" );
                    break;
                default:
                    //Do nothing
                    break;
            }
        }
    }

    /// <summary>
    /// The first pass of a cascade adopts the pass's lists as shared references; later passes add
    /// their indexes and types without duplicates and add their trap count.
    /// </summary>
    private void UpdateAfterAllExplosionsEventArgs (ExplodeStonesEventArgs p_eventArgs)
    {
        if ( p_eventArgs != null )
        {
            if ( m_afterAllExplosionsEventArg == null )
            {
                m_afterAllExplosionsEventArg = new ExplodeStonesEventArgs ( p_eventArgs.BlowedIndexes, p_eventArgs.BlowedTypes );
            
                m_afterAllExplosionsEventArg.BlowedTrapAmount = p_eventArgs.BlowedTrapAmount;
            }
            else
            {
                m_afterAllExplosionsEventArg.BlowedTrapAmount += p_eventArgs.BlowedTrapAmount;
            
                foreach ( Index v_indexBlown in p_eventArgs.BlowedIndexes )
                {
                    AddInResultList ( m_afterAllExplosionsEventArg.BlowedIndexes, v_indexBlown );
                }
            
                foreach ( BlowedType v_typeBlowTheStone in p_eventArgs.BlowedTypes )
                {
                    AddBlowedTypeInList ( m_afterAllExplosionsEventArg.BlowedTypes, v_typeBlowTheStone );
                }
            }
        }
    }

    /// <summary>
    /// Ends a cascade: outside Stamina mode and free combination it offers the distinct dice values
    /// of the blown types, otherwise it closes the combo; afterwards it checks for moves, clears
    /// the hint and restarts the hint timer.
    /// </summary>
    private void CallSelectorWindow ()
    {
        if (GameType != GameTypeEnum.Stamina && m_afterAllExplosionsEventArg != null && !m_freeCombination )
        {
            List<int> v_availableChoices = new List<int> ();
            
            foreach(BlowedType v_type in m_afterAllExplosionsEventArg.BlowedTypes)
            {
                int v_diceVal = DiceValue (v_type.SpecializationType);
                
                if(v_diceVal > 0 && !v_availableChoices.Contains(v_diceVal))
                {
                    v_availableChoices.Add(v_diceVal);
                }
            }

            // Two or more values open a popup and clicks stay blocked until SelectNumber runs;
            // example: blown types with dice numbers 2 and 5 give a popup with [2, 5].
            if (v_availableChoices.Count >= 2 && m_numberSelectorPanel != null)
            {
                if (UIMenuManager.Instance != null)
                {
                    UIMenuManager.Instance.OpenSelectNumberPopUp (v_availableChoices);
                }
                else if (UIInGameLevelEditor.Instance != null)
                {
                    UIInGameLevelEditor.Instance.OpenSelectNumberPopUp (v_availableChoices);
                }
            }
            else
{
                // A single value is chosen automatically; with none, no number event fires and
                // clicks simply return.
                if (v_availableChoices.Count >= 1)
                {
                    m_afterAllExplosionsEventArg.SelectedNumber = v_availableChoices[0];
                    FireAfterSelectDice (m_afterAllExplosionsEventArg);
                }
 
                if (StageManager.Instance != null)
                {
                    StageManager.Instance.IsBlowingStones = false;
                }
                
                AcceptClick = true;
            }
        }
        else
        {
            if (StageManager.Instance != null)
            {
                StageManager.Instance.IsBlowingStones = false;
            }
            FireOnCombo ();
            AcceptClick = true;
        }

        CheckPossibleMoves();
        UnShowPossibleMoves();
        m_initTimeToShowPossibleMoves = Time.time;
        m_alreadyShowPossibleMoves = false;
    }
    
    /// <summary>
    /// Sorts the run lengths ascending and, while the combo counter is 0, scores only the smallest
    /// run and removes it; example: [5, 3] becomes [3, 5], scores 3 and leaves [5].
    /// </summary>
    private void ComputePontuation (List<int> p_matchedAmounts , ref int p_comboCounter)
    {
        if(p_matchedAmounts != null)
        {
            p_matchedAmounts.Sort();
            if(p_matchedAmounts.Count > 0 && p_comboCounter == 0)
            {
                addInGauge(p_matchedAmounts[0]);
                p_matchedAmounts.RemoveAt(0);
            }
        }
    }
    
    /// <summary>
    /// Scores only when a cascade result exists, so a cascade that blew nothing scores nothing.
    /// </summary>
    private void UpdatePontuation (List<int> p_matchedAmounts)
    {
        if(m_afterAllExplosionsEventArg != null)
        {
            int v_comboCounter = m_afterAllExplosionsEventArg.ComboCounter;

            ComputePontuation (p_matchedAmounts, ref v_comboCounter);

            m_afterAllExplosionsEventArg.ComboCounter = v_comboCounter;
        }
    }

    /// <summary>
    /// One explosion pass: finds matched cells with their run lengths, blows them and either queues
    /// a Down refill or, when nothing blew, ends the cascade.
    /// </summary>
    private void ExplodeStones ()
    {
        // check the total matched amounts 
        List<int> v_matchedAmounts= new List<int>();
        
        List<Index> v_blowedIndexes = BuildWhoWillExplodeList (v_matchedAmounts);
        List<BlowedType> v_blowedTypes = new List<BlowedType> ();
        ExplodeStonesEventArgs v_eventArg = new ExplodeStonesEventArgs (v_blowedIndexes, v_blowedTypes);

        bool willExplodeAtLeastOne = BlowStones (v_eventArg);
        
        if (v_eventArg != null && v_eventArg.BlowedTypes != null && v_eventArg.BlowedTypes.Count > 0)
        {
            // The first blown type decides the base gauge value used by addInGauge(int).
            m_blowedType = v_eventArg.BlowedTypes [0].Type;
            m_specializaationBlowedType = v_eventArg.BlowedTypes [0].SpecializationType;
        }
        
        PostMatch3Logic (v_eventArg);

        if( v_eventArg.BlowedIndexes.Count > 0 )
        {
            UpdateAfterAllExplosionsEventArgs (v_eventArg);

            FireOnExplodeStonesEvent ( v_eventArg );

            RefillParameters newParameters = new RefillParameters();
            newParameters.m_indexList = new List<Index>(v_blowedIndexes);
            newParameters.swapMove = SwapMove.Down;
            
            // The refill is queued rather than applied; CheckRefill performs it later.
            refillEvens.Add(newParameters);
        }
        else
        {
            if(OnFinishAllExplodes != null)
                OnFinishAllExplodes(m_afterAllExplosionsEventArg);

            if (m_afterAllExplosionsEventArg != null)
            {
                CallSelectorWindow ();
            }
            else
            {
                AcceptClick = true; 
            }

            CurrentMove = SwapMove.Down;

            CheckIfGameFinished ();
        }
        
        // Scoring runs after the cascade state is updated, in both branches.
        UpdatePontuation (v_matchedAmounts);
    }

    /// <summary>
    /// Offers all six numbers in the popup with clicks blocked; with no number selector panel
    /// assigned, nothing happens.
    /// </summary>
    public void FreeMove()
    {
        if (m_numberSelectorPanel != null)
		{
			List<int> availableChoices = new List<int>{ 1, 2, 3, 4, 5, 6 };

			AcceptClick = false;

            UIMenuManager.Instance.OpenSelectNumberPopUp ( availableChoices );
		}
    }
    
    /// <summary>
    /// In switch mode, exchanges positions and MyIndex of the two selected stones directly, without
    /// animation, only when the switch would not create a line; otherwise both selections are
    /// cleared.
    /// </summary>
    public void SwitchTwoStones()
    {
        if (m_selectedStoneOne != null && m_selectedStoneTwo != null)
        {
            if (!CheckWillExplode ())
            {
                Index firstIndex = m_selectedStoneOne.MyIndex;
                Vector3 firstPosition = m_selectedStoneOne.transform.position;

                m_selectedStoneOne.transform.position = m_selectedStoneTwo.transform.position;
                m_selectedStoneOne.MyIndex = m_selectedStoneTwo.MyIndex;

                m_selectedStoneTwo.transform.position = firstPosition;
                m_selectedStoneTwo.MyIndex = firstIndex;
                
                
                // The hint is cleared when a hinted stone moved, since the old hint may no longer
                // hold.
                if ( m_possibleMoves.Contains(m_selectedStoneOne) || m_possibleMoves.Contains(m_selectedStoneTwo) )
                {
                    UnShowPossibleMoves ();
                }

                CheckPossibleMoves ();
                
                
                // Leaving switch mode clears both selections.
                SwitchTwoTiles = false;
                
            }
            else
            {
                SelectedStoneOne = null;
                SelectedStoneTwo = null;
            }
        }
    }
    /// <summary>
    /// Once the window has run its full length it closes and, when a cascade result exists, opens
    /// the popup with the distinct dice values of its blown types while clicks stay blocked.
    /// </summary>
    private void FreeCombinationFunction()
    {
        m_freeCombinationCurrentTime = Time.time - m_freeCombinationInitTime;
        
        if (m_freeCombinationCurrentTime >= m_freeCombinationTime)
        {
            m_freeCombinationCurrentTime = 0;
            
            m_freeCombination = false;

            if (m_afterAllExplosionsEventArg != null)
            {
                List<int> v_availableChoices = new List<int> ();
            
                foreach(BlowedType v_type in m_afterAllExplosionsEventArg.BlowedTypes)
                {
                    int v_diceVal = DiceValue (v_type.SpecializationType);
                    
                    if(v_diceVal > 0 && !v_availableChoices.Contains(v_diceVal))
                    {
                        v_availableChoices.Add(v_diceVal);
                    }
                }
                
                AcceptClick = false;
                
                UIMenuManager.Instance.OpenSelectNumberPopUp (v_availableChoices);
            }
        }
    }

    /// <summary>
    /// Tests the row and column through both destination cells, so a line formed by either stone
    /// counts.
    /// </summary>
    private bool CheckWillExplode()
    {
        bool isCombination = false;
        
        bool v_lineSelectedOne = CheckWillExplodeInLine(m_selectedStoneOne, m_selectedStoneTwo.MyIndex);
        bool v_columnSelectedOne = CheckWillExplodeInColumn(m_selectedStoneOne, m_selectedStoneTwo.MyIndex);
        
        bool v_lineSelectedTwo = CheckWillExplodeInLine(m_selectedStoneTwo, m_selectedStoneOne.MyIndex);
        bool v_columnSelectedTwo = CheckWillExplodeInColumn(m_selectedStoneTwo, m_selectedStoneOne.MyIndex);
        
        isCombination = v_lineSelectedOne || v_columnSelectedOne || v_lineSelectedTwo || v_columnSelectedTwo;
        
        return isCombination;
    }
    
    /// <summary>
    /// Builds the ObjectType sequence of the destination column from two rows below to two rows
    /// above the target as if the switch had happened, and reports a run of 3 or more; example:
    /// target row 2 on a 6-row board covers rows 0 to 4.
    /// </summary>
    private bool CheckWillExplodeInColumn(GameStone p_stoneToSwitch, Index p_newPosInGrid)
    {
        bool explode = false;
        
        //!!An index of a position of a stone means !x!:!y!
        int minIndex = Mathf.Clamp(p_newPosInGrid.Y - 2, 0, NumberOfPositions.Y - 1);
        int maxIndex = Mathf.Clamp(p_newPosInGrid.Y + 2, 0, NumberOfPositions.Y - 1);

        List<string> objectList = new List<string>();
                
        for(int i = minIndex; i <= maxIndex; i++)
        {
            string currentStoneType;

            if (i == p_newPosInGrid.Y)
            {
                currentStoneType = p_stoneToSwitch.ObjectType;
            }
            else if (i == p_stoneToSwitch.MyIndex.Y && p_newPosInGrid.X == p_stoneToSwitch.MyIndex.X)
            {
                // The moving stone's old cell in the same column shows the stone currently at the
                // target, since the two exchange places.
                currentStoneType = m_grid[p_newPosInGrid.X][p_newPosInGrid.Y].ObjectType;
            }
            else
            {
                currentStoneType = m_grid[p_newPosInGrid.X][i].ObjectType;
            }
            
            objectList.Add(currentStoneType);
        }

        if (objectList != null)
        {
            int count = 1;
            for (int i = 0; i < objectList.Count - 1; i++)
            {
                if (objectList[i] == objectList[i + 1])
                {
                    count++;
                    if (count >= 3)
                    {
                        explode = true;
                        break;
                    }   
                }
                else
                {
                    count = 1;
                }
            }
        }
        
        return explode;
    }
    
    /// <summary>
    /// Row version of CheckWillExplodeInColumn, covering two columns on either side of the target.
    /// </summary>
    private bool CheckWillExplodeInLine(GameStone p_stoneToSwitch, Index p_newPosInGrid)
    {
        bool explode = false;

        //!!An index of a position of a stone means !x!:!y! 
        int minIndex = Mathf.Clamp(p_newPosInGrid.X - 2, 0, NumberOfPositions.X - 1);
        int maxIndex = Mathf.Clamp(p_newPosInGrid.X + 2, 0, NumberOfPositions.X - 1);

        List<string> objectList = new List<string>();
        
        for(int i = minIndex; i <= maxIndex; i++)
        {
            string currentStoneType;
            if (i == p_newPosInGrid.X)
            {
                currentStoneType = p_stoneToSwitch.ObjectType;
            }
            else if (i == p_stoneToSwitch.MyIndex.X && p_newPosInGrid.Y == p_stoneToSwitch.MyIndex.Y)
            {
                currentStoneType = m_grid[p_newPosInGrid.X][p_newPosInGrid.Y].ObjectType;
            }
            else
            {
                currentStoneType = m_grid[i][p_newPosInGrid.Y].ObjectType;
            }
            objectList.Add(currentStoneType);
        }

        if (objectList != null)
        {
            int count = 1;
            for (int i = 0; i < objectList.Count - 1; i++)
            {
                if (objectList[i] == objectList[i + 1])
                {
                    count++;
                                        
                    if (count >= 3)
                    {
                        explode = true;
                        break;
                    }   
                }
                else
                {
                    count = 1;
                }
            }
        }
        return explode;
    }

    /// <summary>
    /// Replaces every CoinStone with one of the first five possible stones, and runs one explosion
    /// pass after all replacements.
    /// </summary>
    public void GoldToMovement()
    {
            List<GameStone> v_goldStoneList = new List<GameStone>();
            List<Index> v_goldStoneIndexsList = new List<Index>();

            for (int i = 0; i < m_grid.Count; i++)
            {
                for (int j = 0; j < m_grid[i].Count; j++)
                {
                    if (m_grid[i][j].GetType () == typeof (CoinStone))
                    {
                        v_goldStoneIndexsList.Add(new Index(i, j));                        
                        v_goldStoneList.Add(m_grid[i][j]);
                    }
                }
            }

            for (int i = 0; i < v_goldStoneIndexsList.Count; i++)
            {
                GameStone newStone;
                // The int overload of Random.Range excludes 5, so the draw uses entries 0 to 4 and
                // needs at least five entries in the catalogue.
                int randomizedNum = UnityEngine.Random.Range (0, 5);
                // The new stone is placed at the coin's world position and then reparented under
                // the coin's parent.
                newStone = (Instantiate(m_possibleStones[randomizedNum].Stone.gameObject, v_goldStoneList[i].transform.position, Quaternion.identity) as GameObject).GetComponent<GameStone>();
                newStone.AdjustSize (v_goldStoneList[i].MySize);
				newStone.MyIndex = v_goldStoneList [i].MyIndex;
				newStone.Owner = v_goldStoneList [i].Owner;
                newStone.transform.parent = v_goldStoneList[i].transform.parent;
                m_grid[v_goldStoneIndexsList[i].X][v_goldStoneIndexsList[i].Y] = newStone;
                Destroy (v_goldStoneList[i].gameObject);
            }

            // Only a board where at least one coin was replaced gets an explosion pass.
            if (v_goldStoneIndexsList.Count > 0)
            {
                ExplodeStones();
            }
    }
    #endregion
 
}
