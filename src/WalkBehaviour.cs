using UnityEngine;
using System.Collections.Generic;

public class WalkBehaviour : Creature {
    public float walkVelocity;
    public AvatarState State {get{return avatarState;} set { avatarState = value;}}
    public string idleAnimation;
    public string movingAnimation;
    protected AvatarState avatarState;
    protected Tile myBoardPosition;
    public Tile MyBoardPosition {get {return myBoardPosition;}}
    protected Tile goalTile;
    public Tile GoalTile {get{return goalTile;} set{ goalTile = value;}}
    protected Tile finalPosition;
    public Tile FinalPosition {get{return finalPosition;} set { finalPosition = value;}}
    [System.Serializable] // pra poder mostrar no inspector
    public class MovementNumber {
        public int initNumber; // armazena o número de passos do player
        public int currentNumber;  // numero de passos atual
        public MovementNumber(int initNumber, int currentNumber) {
            this.initNumber = initNumber;
            this.currentNumber = currentNumber;
        }
    }
    /// <summary>
    /// Throws if no move count has been queued, because the list indexer is used without a count
    /// check.
    /// </summary>
    public MovementNumber Moves {get { return movements[0];}}
    protected List<MovementNumber> movements = new List<MovementNumber>();
    // Lista de tiles que o avatar vai seguir até chegar a sua posição final
    protected List<Tile> tilesToFollow = new List<Tile>();
    public List<Tile> TilesToFollow { get { return tilesToFollow; } set { tilesToFollow = value; } }
    protected float initMove = -1.0f;
    protected float timeBetweenTiles;

    public event System.Action<Tile> OnPassingTile;
    public event System.Action<Tile> OnLandTile;

    protected virtual void Update() {
        // Walking pauses only while a StageManager exists and blocks interaction. With no
        // StageManager instance the avatar keeps moving.
        if (StageManager.Instance != null && !StageManager.Instance.CanInteract) return; // se não está com interatividade ativa, não anda

        switch (avatarState) {
            case AvatarState.MovingOneByOne:
                ExecuteMovesOneByOne(transform);
                Animate(movingAnimation);
                break;
            case AvatarState.MovingAllAtOnce:
                ExecuteMovesAllAtOnce(transform);
                Animate(movingAnimation);
                break;
            default:
                Animate(idleAnimation);
                break;
        }
    }

    /// Adds a move behaviour based on a number of moves to be executed
    public void InitMove(int moves)
    {
        // Counts are queued, not replaced. GetGoalTileMovingOneByOne uses them oldest first and
        // drops each one once its currentNumber is 0.
        movements.Add(new MovementNumber(moves, moves));
        avatarState = AvatarState.MovingOneByOne;
    }
    
    public void InitMove(List<Tile> newTilesToFollow)
    {
        // The path is appended to any tiles still queued. A null or empty list still switches to
        // MovingAllAtOnce; the next Update then finds no goal and goes Idle without raising
        // OnLandTile.
        if (newTilesToFollow != null && newTilesToFollow.Count > 0)
        {
            foreach (Tile tile in newTilesToFollow)
            {
                tilesToFollow.Add(tile);
            }
            
            // the last tile is where the avatar will land
            finalPosition = newTilesToFollow[newTilesToFollow.Count - 1];
        }
        avatarState = AvatarState.MovingAllAtOnce;
    }

    public void PositionAvatar(Tile target)
    {
        if (target != null)
        {
            myBoardPosition = target;
            // Keeps the current z so the draw depth is preserved.
            transform.position = new Vector3(myBoardPosition.Position.x, myBoardPosition.Position.y, transform.position.z);
            finalPosition = target;
            
            // Placing the avatar directly counts as landing, so OnLandTile listeners run here too.
            if (OnLandTile != null)
                OnLandTile(myBoardPosition);
        }
    }

    /* hook que pega a próxima direção  */
    protected void GetGoalTileMovingOneByOne()
    {
        bool wasSet = false;
        // Drops used-up entries (currentNumber == 0) until one has steps left or the list is
        // empty. A negative count is not 0, so it is still treated as having steps.
        while (!wasSet)
        {
            if (movements != null && movements.Count > 0)
            {
                if (movements[0].currentNumber != 0)
                {
                    wasSet = true;
                    goalTile = StageManager.Instance.GameBoard.GetNextMovement(myBoardPosition, movements[0]);

                }
                else {
                    movements.RemoveAt(0);
                }
            } else {
                goalTile = null;
                wasSet = true;
                break;
            }
        }
    }

    /* hook que pega a próxima direção  */
    protected void GetGoalTileMovingAllAtOnce()
    {
        if (tilesToFollow != null && tilesToFollow.Count > 0) {
            goalTile = tilesToFollow[0];
            tilesToFollow.RemoveAt(0);
        } else {
            goalTile = null;
        }
    }

    protected virtual void ExecuteMovesOneByOne(Transform avatarTransform) {
        // some distance from current position to goal position, but I getting near from object position of the goal position it will go to the next tile.
        if (goalTile == null) {
            GetGoalTileMovingOneByOne();
            // A goal that is already empty on entry goes Idle without raising OnLandTile.
            if (goalTile == null) {
                avatarState = AvatarState.Idle;
            }
        }
        else if (Vector2.Distance(avatarTransform.position, goalTile.Position) > 0.1f)
        {
            // flip the sprite in the left/right direction
            if (avatarTransform.position.x  > goalTile.Position.x ) m_direction = CreatureDirection.Left;
            else m_direction = CreatureDirection.Right;

            Vector3 nextPosition = new Vector3(goalTile.Position.x, goalTile.Position.y, avatarTransform.position.z); // mantém o valor de z como está no componente

            avatarTransform.position = Vector3.MoveTowards(avatarTransform.position, nextPosition, walkVelocity * Time.deltaTime); // desloca o avatar para a nova posição

            // -1 marks that no step toward this tile has been timed yet. The first moving frame
            // records the start time, which timeBetweenTiles later uses.
            if (Mathf.Approximately(initMove, -1.0f))
            {
                initMove = Time.time;
            }
        } 
        else {
            // Every reached tile raises OnPassingTile. The last tile raises OnPassingTile first
            // and then OnLandTile.
            myBoardPosition = goalTile;
            if (OnPassingTile != null)
                OnPassingTile(myBoardPosition);

            // If don´t have goalTile is because this is the end of the line. So change to Idle state.
            GetGoalTileMovingOneByOne();
            if (goalTile == null)
                {
                if (OnLandTile != null)
                    OnLandTile(myBoardPosition);
                avatarState = AvatarState.Idle;
                }
            // If a tile was reached without any moving frame, initMove is still -1. The result is
            // then Time.time + 1, for example 12.5 gives 13.5.
            timeBetweenTiles = Time.time - initMove;
            initMove = -1.0f;
        }
    }

    protected virtual void ExecuteMovesAllAtOnce(Transform avatarTransform) {
        // some distance from current position to goal position, but I getting near from object position of the goal position it will go to the next tile.
        if (goalTile == null)
        {
            GetGoalTileMovingAllAtOnce();
            if (goalTile == null)
            {
                avatarState = AvatarState.Idle;
            }
        }
        else if (Vector2.Distance(avatarTransform.position, goalTile.Position) > 0.1f)
        {
            // flip the sprite in the left/right direction
            if (avatarTransform.position.x > goalTile.Position.x) m_direction = CreatureDirection.Left;
            else m_direction = CreatureDirection.Right;

            Vector3 nextPosition = new Vector3(goalTile.Position.x, goalTile.Position.y, avatarTransform.position.z); // mantém o valor de z como está no componente

            avatarTransform.position = Vector3.MoveTowards(avatarTransform.position, nextPosition, walkVelocity * Time.deltaTime); // desloca o avatar para a nova posição

            if (Mathf.Approximately(initMove, -1.0f))
            {
                initMove = Time.time;
            }
        }
        else
        {
            myBoardPosition = goalTile;
            if (OnPassingTile != null)
                OnPassingTile(myBoardPosition);

            // If don´t have goalTile is because this is the end of the line. So change to Idle state.
            GetGoalTileMovingAllAtOnce();
            if (goalTile == null)
            {
                if (OnLandTile != null)
                    OnLandTile(myBoardPosition);

                avatarState = AvatarState.Idle;
            }
            
            timeBetweenTiles = Time.time - initMove;
            initMove = -1.0f;
        }
    }

    public enum AvatarState {Idle, MovingOneByOne, MovingAllAtOnce}
}
