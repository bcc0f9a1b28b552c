using UnityEngine;
using System.Collections.Generic;

public abstract class GameStone : TouchableObject {
    #region Movimentação
    // Classe responsável por fazer pequenos ajustes de posição em pedras
    public class MovementScheduler {

        public GameStone Owner {
            get { return m_owner; }
        }

        public Vector2 InitialPosition {
            get { return m_initialPosition; }
        }

        public Vector2 FinalPosition {
            get { return m_finalPosition; }
        }

        public bool IsPingPong {
            get { return m_isPingPong; }
        }

        public  float FinalTime {
            get { return m_finalTime; }
        }

        public bool CanSquash {
            get { return m_canSquash; }
            set { m_canSquash = value; }
        }

        private Vector2 m_initialPosition = Vector2.zero;
        private Vector2 m_finalPosition = Vector2.zero;
        private GameStone m_owner;
        private bool m_isPingPong;
        private bool m_isPing = true;
        private bool m_canSquash;
        private float m_finalTime;
        private float m_elapsedTime;

        public void SetInitialParameters(GameStone p_owner, Vector2 p_initialPosition,
            Vector2 p_finalPosition, bool p_isPingPong, float p_finalTime)
        {
            m_owner = p_owner;
            m_initialPosition = p_initialPosition;
            m_finalPosition = p_finalPosition;
            m_isPingPong = p_isPingPong;
            m_isPing = true;
            m_finalTime = p_finalTime;
            ApplyInitialLocation();
        }

        public MovementScheduler(GameStone p_owner, Vector2 p_initialPosition,
            Vector2 p_finalPosition, bool p_isPingPong, float p_finalTime, bool p_canSquash)
        {
            SetInitialParameters(p_owner, p_initialPosition, p_finalPosition, p_isPingPong, p_finalTime);
            this.m_canSquash = p_canSquash;
        }

        public MovementScheduler(GameStone p_owner, Vector2 p_initialPosition,
            Vector2 p_finalPosition, bool p_isPingPong, float p_finalTime)
        {
            SetInitialParameters(p_owner, p_initialPosition, p_finalPosition, p_isPingPong, p_finalTime);
        }

        /// <summary>
        /// Apply the initial position as the current position of the stone
        /// </summary>
        public void ApplyInitialLocation()
        {
            m_owner.transform.localPosition = new Vector3(m_initialPosition.x, m_initialPosition.y, m_owner.transform.localPosition.z);
        }

        /// <summary>
        /// I´m here just to make a little correction when the stone don´t stay in the correct place. Yes, this class is necessary sadly.
        /// </summary>
        public bool Update()
        {
            // A finalTime of 0 or less never enters this block, so the division below cannot be by
            // zero and the movement ends at once.
            if (m_owner != null && m_elapsedTime < m_finalTime)
            {
                // Each frame moves a share of the whole displacement equal to its share of
                // finalTime. The last frame is clamped to the time left, so the shares add up to
                // the full distance. Example: finalTime 0.2, deltaTime 0.05, offset (0,-1) moves
                // (0,-0.25) per frame over 4 frames.
                float scale = Mathf.Min(m_finalTime - m_elapsedTime, Time.deltaTime) / m_finalTime;
                if (m_isPing)
                {
                    Vector3 diffPosition = (Vector3)((m_finalPosition - m_initialPosition) * scale);
                    m_owner.transform.localPosition += diffPosition;
                }
                else
                {
                    Vector3 diffPosition = (Vector3)((m_initialPosition - m_finalPosition) * scale);
                    m_owner.transform.localPosition += diffPosition;
                }

                m_elapsedTime += Time.deltaTime;

                // Ping-pong restarts the clock once after the forward leg and then runs the same
                // distance back. Without ping-pong, the first time elapsed reaches finalTime ends
                // the movement.
                if (m_isPingPong)
                {
                    if (m_isPing && m_elapsedTime >= m_finalTime)
                    {
                        m_isPing = false;
                        m_elapsedTime = 0.0f;
                    }
                }

                return false;
            }

            // True means finished. GameStone.Update then clears CurrentMovement.
            return true;
        }

        /// <summary>
        /// Is secure exit the movement and put the stone in a secure final position.
        /// </summary>
        public void SetToFinalPosition()
        {
            if (m_owner != null)
            {
                // A large negative finalTime makes the next Update report finished at once. The
                // stone is snapped instead of interpolated: ping-pong ends where it started, a
                // one-way movement ends at its target.
                m_finalTime = -99999;
                m_isPing = false;
                if (m_isPingPong)
                {
                    m_owner.transform.localPosition = new Vector3(m_initialPosition.x, m_initialPosition.y, m_owner.transform.localPosition.z);
                }
                else
                {
                    m_owner.transform.localPosition = new Vector3(m_finalPosition.x, m_finalPosition.y, m_owner.transform.localPosition.z);
                }
            }
        }
    }
    #endregion

    #region Propriedades
    private GameGrid m_owner;
    private MovementScheduler m_currentMovement;
    private bool m_indestructible;
    private float m_timeInTrapMode;

    private FXMotionTrail m_fxMotionTrail;
    private tk2dSprite m_sprite;

    /// <summary>
    /// Utilizado pelo Tween para animar.
    /// </summary>
    private TweenScale currentTween;

    // if is destoying by a bomb
    private bool m_blowByBomb = false;


    /// <summary>
    /// Cada classe de pedra deve obrigatóriamente implementar seu tipo, pois é utilizado por match3.
    /// Com exceção de PairStone.
    /// </summary>
    [SerializeField] private string m_objectType = string.Empty;

    /// <summary>
    /// Determines if this tile movable or not.
    /// </summary>
    private bool m_canMove = true;
    #endregion

    #region Serialize functions
    protected GameStone()
        : base() { }

    public bool BlowByBomb
    {
        get { return m_blowByBomb; }
        set { m_blowByBomb = value; }
    }

    public Index MyIndex {
        get 
        {
            if (Owner != null)
            {
                return Owner.FindIndexByObject(this);
            }

            return new Index(-1, -1);
        }
        set {
            if (Owner != null)
            {
                Owner.SetIndex(this, value);
            }
        }
    }

    /// <summary>
    /// Retorna o tamanho da pedra (unidades de transform.scale)
    /// </summary>
    public Vector2 MySize {
        get {
            if (Owner != null)
            {
                Vector2 myOriginalSize = Owner.GetStoneSize();
                Vector3 myGlobalScale = Owner.FindGlobalScale();
                return new Vector2(myOriginalSize.x * myGlobalScale.x, myOriginalSize.y * myGlobalScale.y);
            }

            // Falls back to a 1x1 size when the stone has no grid.
            return new Vector2(1, 1);
        }
    }
	
	public List<GameStone> MyNeighbors {
		get {
			List<GameStone> arrLstNeighbors= new List<GameStone>();
			if (Owner != null)
			{
				arrLstNeighbors = Owner.FindNeighbors (this);
			}

			return arrLstNeighbors;
		}
	}

    public MovementScheduler CurrentMovement {
        get { return m_currentMovement; }
        set
        {
            // A movement being replaced is first snapped to its end, so no stone is left halfway.
            if (m_currentMovement != null) m_currentMovement.SetToFinalPosition(); // destroy previous movement
            
            m_currentMovement = value;
            if (value != null) { // new movement
                // Moves the stone to the new start point right away, before the first
                // interpolation step.
                m_currentMovement.ApplyInitialLocation(); // apply the initial location
                if ((m_fxMotionTrail != null) && (m_sprite != null))
                {
                    if (m_currentMovement.CanSquash)
                    {
                        m_fxMotionTrail.StartTrail(m_sprite);
                    }
                }
            } else { // destroy current movement
                // Clearing the movement lets the grid check whether every stone has settled.
                if (this.Owner != null)
                {
                    Owner.CheckIfAllMovementsFinished();
                }
            }
        }
    }

    public string ObjectType
    {
        get { return m_objectType; }
        set { m_objectType = value; }
    }

    public GameGrid Owner
    {
        get { return m_owner; }
        set { m_owner = value; }
    }

    /// <summary>
    /// Determines if this tile movable or not.
    /// </summary>
    public bool CanMove
    {
        get { return m_canMove; }
        set { m_canMove = value; }
    }

    public bool Indestructible {
        get { return m_indestructible; }
        set 
        {
            m_indestructible = value;
        }
    }

    public float TimeInTrapMode {
        get { return m_timeInTrapMode; }
        set { m_timeInTrapMode = value; }
    }
    #endregion

    #region Métodos overwriteds
    /// <summary>
    /// Inicializa as variaveis
    /// </summary>
    protected virtual void Awake() {
        currentTween = this.gameObject.AddComponent<TweenScale>();

        m_fxMotionTrail = this.GetComponent<FXMotionTrail>();
        m_sprite = this.GetComponentInChildren<tk2dSprite>();

        // if mouse or figer is outside this object, the on relased method will not be called
        this.CancelTouchWhenMovedOut = false;

        this.OnTouchBegan += OnGameStoneTouchBegan;
        this.OnTouchMoved += OnGameStoneTouchMoved;
        this.OnTouchEnded += OnGameStoneTouchEnded;
    }

    protected virtual void OnDestroy() {
        this.OnTouchBegan -= OnGameStoneTouchBegan;
        this.OnTouchMoved -= OnGameStoneTouchMoved;
        this.OnTouchEnded -= OnGameStoneTouchEnded;
    }

    /// <summary>
    /// Utilizado para funcionalidades comuns (pequenos reajustes de posicionamento de pedras etc)
    /// </summary>
    protected override void Update() {
        base.Update();

        // Counts the trap time down to exactly 0 and removes the red mark on the frame it runs
        // out.
        if (this.TimeInTrapMode > 0)
        {
            TimeInTrapMode = Mathf.Max(0, TimeInTrapMode - Time.deltaTime);
            if (TimeInTrapMode <= 0)
            {
                RemoveTrapMark();
            }
        }

        if (this.CurrentMovement != null) // requisita ajustes quando tem alguma animação controlando a posição da pedra
        { 
            // Squash and ending the trail happen only for movements flagged CanSquash. Both happen
            // before the movement is cleared.
            if (CurrentMovement.Update()){  // se está na posição final (ajuste de posição finalizado)
                if (CurrentMovement.CanSquash)
                {
                    this.gameObject.GetComponent<GeneralAnimations>().PlaySquash();

                    if (m_fxMotionTrail != null)
                    {
                        m_fxMotionTrail.EndTrail();
                    }
                }
                CurrentMovement = null; // remove a movimentação atual da pedra
            }
        }
    }

    /// <summary>
    /// usado para trocar de lugar e selecionar elementos
    /// </summary>
    /// <param name="p_touchEventArgs"> evento vindo do toque do usuario </param>
    protected virtual void OnGameStoneTouchBegan(TouchableObject.TouchEventArgs p_touchEventArgs){
        // Touches are refused while the grid rejects clicks, the stone cannot move, no moves are
        // left, or a tutorial waits for a landing. CancelTouch stops any further move and end
        // events for this touch.
        if ((Owner != null && (!Owner.AcceptClick || !CanMove)) || (!StageManager.Instance.HaveMoves || TutorialManager.Instance.HaveTutorialsWaitingForLandTile))
        {
            p_touchEventArgs.CancelTouch = true;
            return;
        }

        if (Owner != null)
        {
            if (Owner.SwitchTwoTiles)
            {
                // Multiplying halves the current alpha on each selection, so a stone touched twice
                // ends at 0.25.
                PaintSprite(new Color(1, 1, 1, 0.5f), true);

                // Fills the first free selection slot. Once both slots are set, further touches
                // only tint.
                if (Owner.SelectedStoneOne == null)
                {
                    Owner.SelectedStoneOne = this;
                }
                else if (Owner.SelectedStoneTwo == null)
                {
                    Owner.SelectedStoneTwo = this;
                }
            }
            else
            {
                PaintSprite(new Color(0.7f, 0.7f, 0.7f, 1));
            }
        }
    }

    /// <summary>
    /// usado para trocar de lugar
    /// </summary>
    /// <param name="p_touchEventArgs"> evento vindo do toque do usuario </param>
    protected virtual void OnGameStoneTouchMoved(TouchableObject.TouchEventArgs p_touchEventArgs){
        if (Owner != null && !Owner.SwitchTwoTiles)
        {
            Index myIndex = MyIndex;
            // An index of -1 means the stone is not on the board, so no swap is tried.
            if (myIndex.X >= 0 && myIndex.Y >= 0)
            {
                Index leftIndex = new Index(myIndex.X - 1, myIndex.Y);
                Index rightIndex = new Index(MyIndex.X + 1, MyIndex.Y);
                // Y + 1 is treated as the row above.
                Index topIndex = new Index(MyIndex.X, MyIndex.Y + 1);
                Index bottomIndex = new Index(MyIndex.X, MyIndex.Y - 1);

                GameStone leftStone = Owner.FindObjectByIndex(leftIndex);
                GameStone rightStone = Owner.FindObjectByIndex(rightIndex);
                GameStone topStone = Owner.FindObjectByIndex(topIndex);
                GameStone bottomStone = Owner.FindObjectByIndex(bottomIndex);

                // Neighbours that cannot move are treated as absent, so no swap is offered toward
                // them.
                if (leftStone != null && !leftStone.CanMove)
                {
                    leftStone = null;
                }
                if (rightStone != null && !rightStone.CanMove)
                {
                    rightStone = null;
                }
                if (topStone != null && !topStone.CanMove)
                {
                    topStone = null;
                }
                if (bottomStone != null && !bottomStone.CanMove)
                {
                    bottomStone = null;
                }

                Vector2 myPosition = transform.position;
                myPosition.y += MySize.y / 2; //because unity decides that pivot is in the middle yz, but we want to shift it into bottom mid

                // Screen-space corners of this stone. A drag past one edge, within that edge's
                // span, picks the neighbour on that side.
                Vector2 leftBottomPoint = Owner.Camera2D.camera.WorldToScreenPoint(new Vector2(myPosition.x - MySize.x / 2, myPosition.y - MySize.y / 2));
                Vector2 leftTopPoint = Owner.Camera2D.camera.WorldToScreenPoint(new Vector2(myPosition.x - MySize.x / 2, myPosition.y + MySize.y / 2));
                Vector2 rightBottomPoint = Owner.Camera2D.camera.WorldToScreenPoint(new Vector2(myPosition.x + MySize.x / 2, myPosition.y - MySize.y / 2));
                Vector2 rightTopPoint = Owner.Camera2D.camera.WorldToScreenPoint(new Vector2(myPosition.x + MySize.x / 2, myPosition.y + MySize.y / 2));

                // Checked in the order left, right, top, bottom, and the first match wins.
                // Cancelling the touch keeps one drag from swapping more than once.
                if (leftStone != null)
                {
                    if ((p_touchEventArgs.CurrentPosition.x < leftBottomPoint.x &&
                        (p_touchEventArgs.CurrentPosition.y >= leftBottomPoint.y && p_touchEventArgs.CurrentPosition.y <= leftTopPoint.y)) 
                        || leftStone.PointInsideObject(p_touchEventArgs.CurrentPosition))
                    {
                        Owner.SwapPositionsChecking(this, leftStone, GameGrid.SwapMove.Left);

                        p_touchEventArgs.CancelTouch = true;
                        // Restores the trap red or plain white after the tint applied when the
                        // touch began.
                        if (m_timeInTrapMode > 0.0f)
                        {
                            PaintSprite(new Color(1, 0f, 0.0f, 1f));
                        }
                        else
                        {
                            PaintSprite(new Color(1f, 1f, 1f, 1f));
                        }
                        return;
                    }
                }

                if (rightStone != null) {
                    if ((p_touchEventArgs.CurrentPosition.x > rightBottomPoint.x &&
                        (p_touchEventArgs.CurrentPosition.y >= rightBottomPoint.y && p_touchEventArgs.CurrentPosition.y <= rightTopPoint.y))
                        || rightStone.PointInsideObject(p_touchEventArgs.CurrentPosition))
                    {
                        Owner.SwapPositionsChecking(this, rightStone, GameGrid.SwapMove.Right);

                        p_touchEventArgs.CancelTouch = true;
                        if (m_timeInTrapMode > 0.0f)
                        {
                            PaintSprite(new Color(1, 0f, 0.0f, 1f));
                        }
                        else
                        {
                            PaintSprite(new Color(1f, 1f, 1f, 1f));
                        }
                        return;
                    }
                }

                if (topStone != null) {
                    if ((p_touchEventArgs.CurrentPosition.y > leftTopPoint.y &&
                        (p_touchEventArgs.CurrentPosition.x >= leftTopPoint.x && p_touchEventArgs.CurrentPosition.x <= rightTopPoint.x))
                        || topStone.PointInsideObject(p_touchEventArgs.CurrentPosition))
                    {
                        Owner.SwapPositionsChecking(this, topStone, GameGrid.SwapMove.Up);

                        p_touchEventArgs.CancelTouch = true;
                        if (m_timeInTrapMode > 0.0f)
                        {
                            PaintSprite(new Color(1, 0f, 0.0f, 1f));
                        }
                        else
                        {
                            PaintSprite(new Color(1f, 1f, 1f, 1f));
                        }
                        return;
                    }
                }

                if (bottomStone != null) {
                    if ((p_touchEventArgs.CurrentPosition.y < leftBottomPoint.y &&
                        (p_touchEventArgs.CurrentPosition.x >= leftBottomPoint.x && p_touchEventArgs.CurrentPosition.x <= rightBottomPoint.x)) 
                        || bottomStone.PointInsideObject(p_touchEventArgs.CurrentPosition))
                    {
                        Owner.SwapPositionsChecking(this, bottomStone, GameGrid.SwapMove.Down);

                        p_touchEventArgs.CancelTouch = true;
                        if (m_timeInTrapMode > 0.0f)
                        {
                            PaintSprite(new Color(1, 0f, 0.0f, 1f));
                        }
                        else
                        {
                            PaintSprite(new Color(1f, 1f, 1f, 1f));
                        }
                        return;
                    }
                }
                
            }
        }
    }

    protected virtual void OnGameStoneTouchEnded(TouchableObject.TouchEventArgs p_touchEventArgs){
        if (m_timeInTrapMode > 0.0f)
        {
            PaintSprite(new Color(1, 0f, 0.0f, 1f));
        }
        else
        {
            // In pick-two mode the selection tint is kept after release.
            if (Owner != null && !Owner.SwitchTwoTiles)
            {
                PaintSprite(new Color(1f, 1f, 1f, 1f));
            }
        }   
    }

    /// <summary>
    /// Troca as cores da pedra e ativa a trap timer
    /// </summary>
    public void ChangeToTrap(float p_time){
        // The red tint lasts until Update counts TimeInTrapMode down to 0.
        TimeInTrapMode = p_time;
        PaintSprite(new Color(1, 0f, 0.0f, 1f));
    }

    public void RemoveTrapMark()
    {
        TimeInTrapMode = 0f;
        PaintSprite(new Color(1f, 1f, 1f, 1f));
    }

    /// <summary>
    /// Usado para adicionar uma pedra em peças identicas em posição coluna/linha, para então ser destruida depois.
    /// </summary>
    /// <param name="p_resultList"> lista de blocos ; é passada por referencia de chamado em chamado de recursividade </param>
    /// <param name="p_lastMatchedStone"> última pedra matchada; é passada por referencia de chamado em chamado de recursividade </param>
    /// <param name="p_amountMatched"> A quantidade matchada, a princípio esse variavel não teria que ser passada por referencia, mas é usada para mensurar o total de matches na coluna/linha 
    /// </param>
    public virtual void MatchedStones(ref List<Index> p_resultList, ref GameStone p_lastMatchedStone, ref int p_amountMatched, bool p_isCollumCheck, List<int> p_matchedAmounts){
        p_lastMatchedStone = null;
        p_amountMatched = 0;
    }

    /// <summary>
    /// Apenas para codar futuramente pedras que interagem com outras pedras na 3x3.
    /// </summary>
    /// <returns>Retorna se podemos ou não executar o checkpostmatch3 e apenas destruir as pedras em match3 novamente.</returns>
    public virtual bool MustCheckPostMatch3Again(GameGrid.ExplodeStonesEventArgs p_eventArgs){
        return false;
    }
    #endregion

    #region explosão
    public virtual void Blow() {
        if (!Indestructible)
        {
            // Setting the index to -1 removes the stone from the grid before its animation ends.
            this.MyIndex = new Index(-1, -1); // avisa ao tabuleiro que ela não está mais contida em nenhum indice
            if (!m_blowByBomb)
            {
                this.gameObject.GetComponent<GeneralAnimations>().PlaySideStretch();
                currentTween = this.GetComponent<GeneralAnimations>().currentTween;

                // Player will pay the attention when call this method. So, don't forget to change for actions class if you rename this method.
                currentTween.callWhenFinished = "DestroyGameStone";
            }
            else  // it is destroying by a bomb            
            {
                // Stones hit by a bomb get the explosion animation and skip the tween callback set
                // above.
                this.gameObject.GetComponent<GeneralAnimations>().PlatStoneExplosion();
            }
        }

    }


    /// <summary>
    /// Se trata de uma função que o Unity vai chamar quando o Tween terminar a animação
    /// A sacada aqui é, para as pedras que vão ser destruídas pela bomba, ter tempo para
    /// executar a animação de explosão 
    /// </summary>
    private void DestroyGameStoneEndAnimation()
    {
        this.DestroyGameStone();
    }

    public virtual void BeforeBlow(GameGrid.ExplodeStonesEventArgs p_eventArg){
        if (Owner != null)
        {
            // Each trapped stone adds one to the trap count of this explosion.
            if (p_eventArg != null && TimeInTrapMode > 0)
            {
                p_eventArg.BlowedTrapAmount++;
            }
            Owner.AddBlowedTypeInList(p_eventArg.BlowedTypes, new GameGrid.BlowedType(this.GetType(), ObjectType));
            Owner.AddInResultList(p_eventArg.BlowedIndexes, MyIndex);
        }
    }

    public virtual void BeforeBlow(GameGrid.ExplodeStonesEventArgs p_eventArg, bool bomb)
    {
        if (Owner != null)
        {
            // Marks the stone for the bomb branch of Blow and for the delayed refill in
            // DestroyGameStone.
            m_blowByBomb = true;
            if (p_eventArg != null && TimeInTrapMode > 0)
            {
                p_eventArg.BlowedTrapAmount++;
            }
            Owner.AddBlowedTypeInList(p_eventArg.BlowedTypes, new GameGrid.BlowedType(this.GetType(), ObjectType));
            Owner.AddInResultList(p_eventArg.BlowedIndexes, MyIndex);
        }
    }
    #endregion

    #region Funções genéricas
    /// <summary>
    /// Ajusta o transform.scale da pedra, para que ela seja atualizada para o tamanho especificado em p_newSize
    /// </summary>
    /// <param name="p_newSize"> novo tamanho da pedra </param>
    public void AdjustSize(Vector2 p_newSize) {
        tk2dSprite currentSprite = this.gameObject.GetComponentInChildren<tk2dSprite>();

        if (currentSprite != null)
        {
            // get current bouds of the sprite
            Vector2 boundsSize = new Vector2(currentSprite.GetUntrimmedBounds().extents.x, currentSprite.GetUntrimmedBounds().extents.y);
            boundsSize *= 2.0f;

            // update sprite size
            currentSprite.scale = new Vector3(p_newSize.x / boundsSize.x, p_newSize.y / boundsSize.y, currentSprite.scale.z);

            // update collider size
            BoxCollider stoneCollider = this.GetComponent<BoxCollider>();
            if (stoneCollider != null)
            {
                stoneCollider.size = new Vector3(p_newSize.x, p_newSize.y, stoneCollider.size.z);
                // Centring the collider at half its height puts its bottom on the pivot, matching
                // the bottom-mid pivot used for touches.
                stoneCollider.center = new Vector3(stoneCollider.center.x, stoneCollider.size.y / 2.0f, stoneCollider.center.z);
            }
        }
    }

    public void AdjustLocalPosition(Vector2 p_newLocalPosition, int p_depth){
        this.transform.localPosition = new Vector3(p_newLocalPosition.x, p_newLocalPosition.y, p_depth);
    }

    public void PaintSprite(Color p_color) {
        tk2dSprite currentSprite = this.gameObject.GetComponentInChildren<tk2dSprite>();

        if (currentSprite != null) {
            currentSprite.color = p_color;
        }
    }

    public void PaintSprite(Color p_color, bool p_multiply)
    {
        tk2dSprite currentSprite = this.gameObject.GetComponentInChildren<tk2dSprite>();

        if (currentSprite != null)
        {
            if (p_multiply)
            {
                currentSprite.color *= p_color;
            }
            else
            {
                currentSprite.color = p_color;
            }
        }
    }

    /// <summary>
    /// Está função é usada como uma das funções de callback passada ao Tween
    /// </summary>
    private void DestroyGameStone() {      
            GameObject.DestroyObject(this.gameObject);
            if (this.BlowByBomb || (this.GetType() == typeof(BombStone)))
            {
                // For bomb destruction the refill is invoked by name after 0.3 s, leaving time for
                // the explosion to play.
                StageManager.Instance.GameGrid.Invoke("CheckRefill", 0.3f);
            }
            else
            {
                StageManager.Instance.GameGrid.CheckRefill();
            }   
    }

    private void DestroyGameStoneByBomb()
    {
        GameObject.DestroyObject(this.gameObject);
        StageManager.Instance.GameGrid.CheckBombRefill();
    }

    private void CheckRefillAndDestroyGemStones()
    {
        
    }
    #endregion
}
