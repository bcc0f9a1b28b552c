/*
 * Moves the avatar along a board made of linked tiles and runs the board's timed modes. SetPath
 * links each tile to its previous and next tile, starting from the Start tile. AfterSelectDice
 * turns a matched dice value into a signed move count and applies the reverse, modifier,
 * double-roll and injury rules. MoveAvatar then has CalculateFinalPosition work out the landing
 * tile and starts the walk, whose single steps come from GetNextMovement. Passing and landing
 * callbacks record the tiles walked, fire events and run tile actions. In TimeChasing a follower
 * is released after a delay, and in TimeCollapsing the recorded tiles fall one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameBoardNormal : GameBoard
{
	/// <summary>
	/// Set to the avatar's board position in Start; nothing else in this class writes it.
	/// </summary>
	public Tile tileToGo;

	public float waitTime;

	/// <summary>
	/// Used in two ways: as the follower's walk speed in TimeChasing, and as the number of seconds
	/// between falling tiles in TimeCollapsing.
	/// </summary>
	public float followerOrTileFallingVelocity;

	public FollowerBoard follower;

	/// <summary>
	/// Tiles the avatar has passed, in order, with no two sharing grid indices. In TimeCollapsing
	/// it is also the order in which tiles fall.
	/// </summary>
	public List<Tile> followerPath = new List<Tile>();

	public List<Tile> teleportPath = new List<Tile>();

	public bool m_testGoBackPowerUp;

	public Tile startTile;

	/// <summary>
	/// Direction of the last step chosen by GetNextMovement.
	/// </summary>
	public bool isForward;

	/// <summary>
	/// Index into followerPath of the next tile to fall.
	/// </summary>
	private int m_pathCounter;

	/// <summary>
	/// False during the initial waitTime delay of either timed mode; true once the mode has
	/// started.
	/// </summary>
	private bool startMode;

	private int lastSelectedNumber = -1;

	private bool m_trapCancel;

	/// <summary>
	/// One-shot flag: the next dice result is negated, then the flag clears.
	/// </summary>
	private bool reverseMovement;

	/// <summary>
	/// Time.time at which the current delay or fall interval began.
	/// </summary>
	private float initTime;

	private float currentTime;

	/// <summary>
	/// Set by the first AfterSelectDice of a stage. FallingGroundMode waits for it, so tiles start
	/// falling only after the player's first match.
	/// </summary>
	private bool alreadyMakeFirstMatch;

	/// <summary>
	/// One-shot flag set by DoubleDiceRoll and consumed by the next MoveAvatar.
	/// </summary>
	private bool doubleDiceRoll;

	private List<Tile> tilesToTint = new List<Tile>();

	public event Action<Tile> OnAvatarPassingTile;

	public event Action<Tile> OnAvatarLandTile;

	public event Action<MysteryTile.MysteryResult> OnSolveMystery;

	public event Action<int> OnStartSnareAvatar;

	public event Action<int> OnUpdateSnareAvatar;

	public bool ReverseMovement
	{
		get
		{
			return this.reverseMovement;
		}
		set
		{
			this.reverseMovement = value;
		}
	}

	public bool TrapCancel
	{
		get
		{
			return this.m_trapCancel;
		}
		set
		{
			this.m_trapCancel = value;
		}
	}

	protected override void Awake()
	{
	}

	protected override void Start()
	{
		// Gives the delay timer a starting time before InitBoardByData runs.
		this.initTime = StageManager.Instance.InitStageTime;
		if (this.avatarInGame != null)
		{
			this.tileToGo = this.avatarInGame.MyBoardPosition;
		}
	}

	protected override void Update()
	{
		// While the stage does not accept interaction, neither base updates nor mode timers run,
		// so the timed modes are paused.
		if (StageManager.Instance != null && !StageManager.Instance.CanInteract)
		{
			return;
		}
		base.Update();
		this.GameModes();
	}

	protected override void OnDestroy()
	{
		// Clears every subscriber list so a destroyed board no longer holds or calls its
		// listeners.
		this.OnAvatarPassingTile = null;
		this.OnAvatarLandTile = null;
		this.OnSolveMystery = null;
		this.OnStartSnareAvatar = null;
		this.OnUpdateSnareAvatar = null;
		base.OnDestroy();
	}

	public void MoveAvatarDebug(int m_moves)
	{
		// Records the value as a dice result would, then moves without the AfterSelectDice checks.
		this.lastSelectedNumber = m_moves;
		this.MoveAvatar(m_moves);
	}

	public override void ClearInGameBoard()
	{
		base.ClearInGameBoard();
		if (this.follower != null)
		{
			UnityEngine.Object.Destroy(this.follower.gameObject);
		}
	}

	public override void InitBoard()
	{
	}

	public override void RetryLevel()
	{
		this.avatarInGame.PositionAvatar(this.startTile);
	}

	public override void InitBoardByData(List<List<TileMemberData>> p_gameTiles, List<SpriteElement> p_backgroundTiles, List<SpriteElement> p_foregroundTiles)
	{
		// Reset here so each loaded stage waits for its own first match before tiles fall.
		this.alreadyMakeFirstMatch = false;
		base.InitBoardByData(p_gameTiles, p_backgroundTiles, p_foregroundTiles);
		this.startTile = this.findStartTile();
		this.FindDoors();
		this.InstantiateAvatar(this.startTile);
		// The follower field first holds a prefab reference. It is replaced by a new instance
		// parented next to the tile root, placed on the start tile, and given the start tile as
		// its path origin.
		if (this.GameType == GameTypeEnum.TimeChasing)
		{
			if (this.follower != null)
			{
				this.follower = (UnityEngine.Object.Instantiate(this.follower.gameObject, this.m_tilesTransformRoot.position, Quaternion.identity) as GameObject).GetComponent<FollowerBoard>();
				this.follower.transform.parent = this.m_tilesTransformRoot.parent;
				this.follower.walkVelocity = this.followerOrTileFallingVelocity;
				this.follower.PositionAvatar(this.startTile);
				this.followerPath.Clear();
				this.followerPath.Add(this.startTile);
			}
		}
		else if (this.GameType == GameTypeEnum.TimeCollapsing)
		{
			// The start tile is the first entry in followerPath, so it is the first tile to fall.
			this.followerPath.Add(this.startTile);
		}
		this.m_boardCamera.ForceTargetPosition();
		this.m_boardCamera.ApplyZoomFactor();
		this.initTime = StageManager.Instance.InitStageTime;
	}

	/// <summary>
	/// Picks one step and updates moves in place. A positive currentNumber counts down toward zero,
	/// and a negative one counts up toward zero. When forward motion is blocked, the sign of the
	/// remaining count is flipped, so later calls walk the other way. Example: currentNumber 4
	/// becomes 3; if nextTile is locked and previousTile is standing, it becomes -3 and later calls
	/// step back through -2, -1, 0.
	/// </summary>
	public override Tile GetNextMovement(Tile avatarPosition, WalkBehaviour.MovementNumber moves)
	{
		Tile tile = null;
		if (moves.currentNumber > 0)
		{
			moves.currentNumber--;
			CrossroadsTile crossroadsTile = this.CheckCrossroads(avatarPosition);
			// At a crossroads the parity of the original roll chooses the branch. An even roll
			// keeps the main next tile, or bounces back if that tile is locked. An odd roll takes
			// AlternativeNextTile, so a roll of 3 takes the alternative branch and a roll of 4
			// does not.
			if (crossroadsTile != null)
			{
				bool isEvenRoll = moves.initNumber % 2 == 0;
				if (isEvenRoll && avatarPosition.nextTile != null && !avatarPosition.nextTile.Locked)
				{
					tile = avatarPosition.nextTile;
					this.isForward = true;
				}
				else if (isEvenRoll)
				{
					// If the previous tile is missing or fallen, tile stays null and no step is
					// taken.
					if (avatarPosition.previousTile != null && !avatarPosition.previousTile.Fallen)
					{
						moves.currentNumber = -moves.currentNumber;
						tile = avatarPosition.previousTile;
						this.isForward = false;
					}
				}
				else
				{
					tile = crossroadsTile.AlternativeNextTile;
					this.isForward = true;
				}
			}
			else if (avatarPosition.nextTile != null && !avatarPosition.nextTile.Locked)
			{
				tile = avatarPosition.nextTile;
				this.isForward = true;
			}
			else if (avatarPosition.previousTile != null && !avatarPosition.previousTile.Fallen)
			{
				moves.currentNumber = -moves.currentNumber;
				tile = avatarPosition.previousTile;
				this.isForward = false;
			}
		}
		else
		{
			// Walking backward: a locked or fallen previous tile turns the walk forward for the
			// remaining count.
			moves.currentNumber++;
			if (avatarPosition.previousTile != null && !avatarPosition.previousTile.Locked && !avatarPosition.previousTile.Fallen)
			{
				tile = avatarPosition.previousTile;
				this.isForward = false;
			}
			else
			{
				moves.currentNumber = -moves.currentNumber;
				tile = avatarPosition.nextTile;
				this.isForward = true;
			}
		}
		return tile;
	}

	/// <summary>
	/// Scans column by column and returns the first Start tile found, or null if the board has
	/// none.
	/// </summary>
	private Tile findStartTile()
	{
		Tile result = null;
		for (int i = 0; i < this.sizeX; i++)
		{
			for (int j = 0; j < this.sizeY; j++)
			{
				if (this.board[i][j] != null && this.board[i][j].m_type == Tile.TileType.Start)
				{
					result = this.board[i][j];
					break;
				}
			}
			if (result != null)
			{
				break;
			}
		}
		return result;
	}

	private CrossroadsTile getCrossroads(Tile tile)
	{
		CrossroadsTile crossroadsTile = null;
		foreach (TileMember tileMember in tile.InGameTilesMember)
		{
			crossroadsTile = (tileMember as CrossroadsTile);
			if (crossroadsTile != null)
			{
				break;
			}
		}
		return crossroadsTile;
	}

	private ShortcutTile getShortcut(Tile tile)
	{
		ShortcutTile shortcutTile = null;
		foreach (TileMember tileMember in tile.InGameTilesMember)
		{
			shortcutTile = (tileMember as ShortcutTile);
			if (shortcutTile != null)
			{
				break;
			}
		}
		return shortcutTile;
	}

	/// <summary>
	/// Builds the previous/next chain by walking outward from the start tile. pendingTiles and
	/// pendingPrevious are parallel lists: entry k is a tile still to process and the tile it was
	/// reached from. The head is processed in place. Once the list empties, an unvisited shortcut
	/// target is queued as a new chain with no previous tile, until no shortcut targets remain.
	/// </summary>
	protected override void SetPath()
	{
		this.startTile = this.findStartTile();
		List<ShortcutTile> shortcuts = new List<ShortcutTile>();
		List<Tile> pendingTiles = new List<Tile>();
		List<Tile> pendingPrevious = new List<Tile>();
		pendingTiles.Add(this.startTile);
		pendingPrevious.Add(null);
		for (;;)
		{
			while (pendingTiles.Count > 0)
			{
				// A head that is already marked is only unmarked here, and it is processed again
				// on the next pass.
				if (pendingTiles[0].isMarked)
				{
					pendingTiles[0].isMarked = false;
				}
				else
				{
					pendingTiles[0].isMarked = true;
					pendingTiles[0].previousTile = pendingPrevious[0];
					CrossroadsTile crossroads = this.getCrossroads(pendingTiles[0]);
					ShortcutTile shortcut = this.getShortcut(pendingTiles[0]);
					// Neighbours already on the walked chain are removed, so only unvisited tiles
					// count as continuations.
					List<Tile> neighbors = this.FindNeighbors(pendingTiles[0].IndexI, pendingTiles[0].IndexJ);
					List<Tile> markedNeighbors = new List<Tile>();
					foreach (Tile _tile in neighbors)
					{
						if (_tile.isMarked)
						{
							markedNeighbors.Add(_tile);
						}
					}
					foreach (Tile item in markedNeighbors)
					{
						neighbors.Remove(item);
					}
					// The crossroads' alternative branch is queued as its own walk, with this tile
					// as its previous, so it does not count as a second neighbour here.
					if (crossroads != null)
					{
						neighbors.Remove(crossroads.AlternativeNextTile);
						pendingPrevious.Add(pendingTiles[0]);
						pendingTiles.Add(crossroads.AlternativeNextTile);
					}
					if (shortcut != null)
					{
						shortcuts.Add(shortcut);
					}
					// A single open neighbour continues the chain: the head is replaced by that
					// neighbour in place rather than queued.
					if (neighbors.Count == 1)
					{
						pendingPrevious[0] = pendingTiles[0];
						pendingTiles[0].nextTile = neighbors[0];
						pendingTiles[0] = neighbors[0];
					}
					else if (neighbors.Count == 2)
					{
						// With two open neighbours the head is rotated to the back of the list, so
						// other pending walks run first. If it is the only entry, it is dropped.
						if (pendingTiles.Count > 1)
						{
							pendingPrevious.Add(pendingPrevious[0]);
							pendingTiles.Add(pendingTiles[0]);
							pendingTiles.RemoveAt(0);
							pendingPrevious.RemoveAt(0);
						}
						else
						{
							pendingTiles.RemoveAt(0);
							pendingPrevious.RemoveAt(0);
						}
					}
					else
					{
						if (neighbors.Count > 2)
						{
							// More than two open neighbours is no path: the head is dropped.
							pendingTiles.RemoveAt(0);
							pendingPrevious.RemoveAt(0);
							continue;
						}
						// A dead end links to the next pending tile only if that tile is a grid
						// neighbour. This joins a chain that was split earlier.
						if (pendingTiles.Count > 1)
						{
							List<Tile> currentNeighbors = this.FindNeighbors(pendingTiles[0].IndexI, pendingTiles[0].IndexJ);
							foreach (Tile neighbor in currentNeighbors)
							{
								if (neighbor == pendingTiles[1])
								{
									pendingTiles[0].nextTile = pendingTiles[1];
									break;
								}
							}
						}
						pendingTiles.RemoveAt(0);
						pendingPrevious.RemoveAt(0);
					}
				}
			}
			if (shortcuts.Count == 0)
			{
				break;
			}
			// Takes shortcut targets in the order they were found and skips any that are missing
			// or already marked. If the last target is marked, tile is null and nothing is queued,
			// so the next pass ends the loop.
			Tile tile = null;
			bool searching = true;
			while (searching)
			{
				if (tile == null && shortcuts.Count > 0)
				{
					tile = this.GetTile(shortcuts[0].TargetIndex.X, shortcuts[0].TargetIndex.Y);
					shortcuts.RemoveAt(0);
				}
				searching = false;
				if (tile != null)
				{
					if (tile.isMarked)
					{
						tile = null;
						searching = true;
					}
				}
				else
				{
					searching = true;
				}
				if (shortcuts.Count == 0)
				{
					break;
				}
			}
			if (tile != null)
			{
				pendingTiles.Add(tile);
				pendingPrevious.Add(null);
			}
		}
	}

	protected override void OnExplodeStones(GameGrid.ExplodeStonesEventArgs eventArgs)
	{
		base.OnExplodeStones(eventArgs);
		// Each blown stone that matches the snare's required specialization counts toward freeing
		// the avatar. Two matches clear the snare: SnaredRounds is set to -1 and listeners are
		// told.
		foreach (GameGrid.BlowedType blowedType in eventArgs.BlowedTypes)
		{
			if (this.avatarInGame.SpecificStoneToMatch != null && blowedType != null && blowedType.SpecializationType == this.avatarInGame.SpecificStoneToMatch.SpecializationType)
			{
				this.avatarInGame.MatchedSpecificStone++;
				if (this.avatarInGame.MatchedSpecificStone >= 2)
				{
					this.avatarInGame.MatchedSpecificStone = 0;
					this.avatarInGame.SpecificStoneToMatch = null;
					this.avatarInGame.SnaredRounds = -1;
					if (this.OnUpdateSnareAvatar != null)
					{
						this.OnUpdateSnareAvatar(this.avatarInGame.SnaredRounds);
					}
				}
			}
			// Each blown key stone unlocks at most one locked door of its type.
			if (this.doors != null && this.doors.Count > 0 && blowedType.Type == typeof(KeyStone))
			{
				this.UnlockDoorPermanent(blowedType.SpecializationType);
			}
		}
	}

	protected override void AfterSelectDice(GameGrid.ExplodeStonesEventArgs eventArgs)
	{
		if (StageManager.Instance.IsPlaying)
		{
			// The TimeCollapsing delay timer restarts at the first match, so waitTime counts from
			// there and not from stage load.
			if (!this.alreadyMakeFirstMatch)
			{
				this.alreadyMakeFirstMatch = true;
				if (this.GameType == GameTypeEnum.TimeCollapsing)
				{
					this.initTime = Time.time;
				}
			}
			// Injury rounds count down once per dice result, before the move is made.
			if (this.avatarInGame.AvatarInjured == AvatarBoard.InjuredState.Slowed)
			{
				this.avatarInGame.SlowedRounds--;
			}
			if (this.avatarInGame.AvatarInjured == AvatarBoard.InjuredState.Snared)
			{
				this.avatarInGame.SnaredRounds--;
				if (this.OnUpdateSnareAvatar != null)
				{
					this.OnUpdateSnareAvatar(this.avatarInGame.SnaredRounds);
				}
			}
			// A snared avatar with no moves left loses at once. Otherwise the move goes ahead, and
			// MoveAvatar ignores it while the avatar is snared.
			if (this.avatarInGame.AvatarInjured == AvatarBoard.InjuredState.Snared && !StageManager.Instance.HaveMoves)
			{
				this.FinishStageWithLoss(NewFlowController.LoseGameReason.NoMoreMoves);
			}
			else
			{
				this.lastSelectedNumber = eventArgs.SelectedNumber;
				int moves = 0;
				// The modifier is added after negation. Example: roll 4, modifier 1, reverse set
				// gives -4 + 1 = -3, three steps backward.
				if (this.reverseMovement)
				{
					this.reverseMovement = false;
					moves = -eventArgs.SelectedNumber + this.NextMoveModifier;
					this.MoveAvatar(moves);
				}
				else
				{
					moves = eventArgs.SelectedNumber + this.NextMoveModifier;
					this.MoveAvatar(moves);
				}
				this.NextMoveModifier = 0;
			}
		}
	}

	protected override void MoveAvatar(int moves)
	{
		// Doubling happens before the snare check, so a pending double roll is used up even when a
		// snared avatar does not move.
		if (this.doubleDiceRoll)
		{
			moves *= 2;
			this.doubleDiceRoll = false;
		}
		if (this.avatarInGame.AvatarInjured == AvatarBoard.InjuredState.Snared)
		{
			return;
		}
		if (this.avatarInGame.AvatarInjured == AvatarBoard.InjuredState.Slowed)
		{
			moves = this.SlowMovement(2, moves);
		}
		// The same value is passed as both the initial and the current count, so crossroads parity
		// comes from the full roll.
		this.CalculateFinalPosition(this.avatarInGame.FinalPosition, new WalkBehaviour.MovementNumber(moves, moves));
		StageManager.Instance.GameGrid.CheckAndAddKeysAndLocks(true);
		this.avatarInGame.InitMove(moves);
	}

	/// <summary>
	/// Simulates the walk step by step using the same branch rules as GetNextMovement, without
	/// changing the tiles or the count. Example: roll 3 from a crossroads takes AlternativeNextTile
	/// first, then follows nextTile twice. The result is highlighted and stored in
	/// avatarInGame.FinalPosition; every path returns null.
	/// </summary>
	protected override List<Tile> CalculateFinalPosition(Tile avatarPosition, WalkBehaviour.MovementNumber moves)
	{
		// A zero count, a missing start tile or a snared avatar leaves FinalPosition unchanged.
		if (avatarPosition == null || moves.currentNumber == 0 || this.avatarInGame.AvatarInjured == AvatarBoard.InjuredState.Snared)
		{
			return null;
		}
		Tile tile = avatarPosition;
		int steps = Mathf.Abs(moves.currentNumber);
		bool isEvenRoll = moves.initNumber % 2 == 0;
		bool forward;
		if (moves.currentNumber < 0)
		{
			forward = false;
		}
		else
		{
			forward = true;
		}
		for (int i = 0; i < steps; i++)
		{
			if (forward)
			{
				CrossroadsTile crossroadsTile = this.CheckCrossroads(tile);
				if (crossroadsTile != null)
				{
					if (isEvenRoll)
					{
						if (tile.nextTile != null && !tile.nextTile.Locked)
						{
							tile = tile.nextTile;
						}
						else if (!tile.previousTile.Fallen)
						{
							forward = false;
							tile = tile.previousTile;
						}
					}
					else
					{
						tile = crossroadsTile.AlternativeNextTile;
					}
				}
				else if (tile.nextTile != null && !tile.nextTile.Locked)
				{
					tile = tile.nextTile;
				}
				else if (tile.previousTile != null && !tile.previousTile.Fallen)
				{
					forward = false;
					tile = tile.previousTile;
				}
			}
			else if (tile.previousTile != null && !tile.previousTile.Locked && !tile.previousTile.Fallen)
			{
				tile = tile.previousTile;
			}
			else
			{
				forward = true;
				tile = tile.nextTile;
			}
		}
		if (tile != null)
		{
			this.HighlightFinalPosition(tile);
			this.VerifyTypeOfFinalPosition(tile);
			this.avatarInGame.FinalPosition = tile;
		}
		return null;
	}

	protected override void OnPassingTile(Tile tile)
	{
		// Passed tiles are added to the shared path for both timed modes, so the follower and the
		// falling ground trace the route the avatar took.
		if (this.GameType == GameTypeEnum.TimeChasing || this.GameType == GameTypeEnum.TimeCollapsing)
		{
			this.AddPlayerPathInFollowerPath(tile);
		}
		if (this.OnAvatarPassingTile != null)
		{
			this.OnAvatarPassingTile(tile);
		}
		tile.ExecuteAllPassingActions();
		// After a pressure-plate door acts, the landing tile is worked out again from the current
		// position and remaining moves, since a door may have opened or closed on the route.
		if (tile.ContainsTileMember("PressureTileDoor"))
		{
			this.CalculateFinalPosition(this.avatarInGame.MyBoardPosition, this.avatarInGame.Moves);
		}
	}

	protected override void OnLandTile(Tile tile)
	{
		if (tile.m_type == Tile.TileType.End)
		{
			this.FinishStageWithVictory();
		}
		else
		{
			if (tile.ContainsTileMember("MysteryTile"))
			{
				// The handler is attached each time the avatar lands here, after removing any copy
				// that a landing without a solve (invincible) left, so one solve reaches it once.
				tile.GetComponentInChildren<MysteryTile>().OnMysterySolve -= new Action<MysteryTile, MysteryTile.MysteryResult>(this.HandleOnMysterySolve);
				tile.GetComponentInChildren<MysteryTile>().OnMysterySolve += new Action<MysteryTile, MysteryTile.MysteryResult>(this.HandleOnMysterySolve);
			}
			if (this.GameType == GameTypeEnum.TimeChasing || this.GameType == GameTypeEnum.TimeCollapsing)
			{
				this.AddTeleportTileInTeleportPath(tile);
			}
			if (this.OnAvatarLandTile != null)
			{
				this.OnAvatarLandTile(tile);
			}
			tile.ExecuteAllLandActions();
			// In LimitedMoves the stage is lost when the landing leaves no moves, after the tile's
			// own land actions have run.
			if (this.GameType == GameTypeEnum.LimitedMoves && !StageManager.Instance.HaveMoves)
			{
				this.FinishStageWithLoss(NewFlowController.LoseGameReason.NoMoreMoves);
			}
		}
		tile.TintTile(Color.white, false);
		// Waits three frames before checking shortcut locks, so the land actions started above
		// have run first.
		base.StartCoroutine(this.CheckLandTile(tile));
	}

	private void HandleOnMysterySolve(MysteryTile mt, MysteryTile.MysteryResult result)
	{
		// The result is forwarded even when mt is null. Only the unsubscribe needs the tile.
		if (this.OnSolveMystery != null)
		{
			this.OnSolveMystery(result);
		}
		if (mt == null)
		{
			return;
		}
		// Detaches after one solve. The next landing attaches the handler again.
		mt.OnMysterySolve -= new Action<MysteryTile, MysteryTile.MysteryResult>(this.HandleOnMysterySolve);
	}

	/// <summary>
	/// Compares grid indices, not references, so a different Tile object at the same cell counts as
	/// a duplicate.
	/// </summary>
	public bool CheckListRedundancy(List<Tile> p_tileList, Tile p_tile)
	{
		bool result = false;
		foreach (Tile tile in p_tileList)
		{
			if (tile.IndexI == p_tile.IndexI && tile.IndexJ == p_tile.IndexJ)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	public void AddPlayerPathInFollowerPath(Tile tile)
	{
		if (tile != null)
		{
			bool alreadyInPath = false;
			alreadyInPath = this.CheckListRedundancy(this.followerPath, tile);
			if (!alreadyInPath)
			{
				this.followerPath.Add(tile);
				if (this.GameType == GameTypeEnum.TimeChasing && this.follower != null)
				{
					// A new path tile in TimeChasing sets the follower moving again toward it.
					this.follower.m_moving = true;
				}
			}
		}
	}

	/// <summary>
	/// Only shortcut tiles are recorded, each cell at most once.
	/// </summary>
	private void AddTeleportTileInTeleportPath(Tile tile)
	{
		if (tile.ContainsTileMember("ShortcutTile"))
		{
			bool alreadyInPath = false;
			if (this.teleportPath.Count != 0)
			{
				alreadyInPath = this.CheckListRedundancy(this.teleportPath, tile);
				if (!alreadyInPath)
				{
					this.teleportPath.Add(tile);
				}
			}
			else
			{
				this.teleportPath.Add(tile);
			}
		}
	}

	protected void VerifyTypeOfFinalPosition(Tile finalPosition)
	{
		if (finalPosition.m_type == Tile.TileType.End)
		{
		}
	}

	protected CrossroadsTile CheckCrossroads(Tile currentTile)
	{
		if (currentTile == null)
		{
			return null;
		}
		CrossroadsTile crossroadsTile = null;
		foreach (TileMember tileMember in currentTile.InGameTilesMember)
		{
			crossroadsTile = tileMember.GetComponent<CrossroadsTile>();
			if (crossroadsTile != null)
			{
				return crossroadsTile;
			}
		}
		return crossroadsTile;
	}

	protected void UnlockDoorPermanent(string doorType)
	{
		foreach (DoorTile doorTile in this.doors)
		{
			if (doorTile.doorType == doorType && doorTile.Locked)
			{
				doorTile.Locked = false;
				break;
			}
		}
	}

	/// <summary>
	/// Relinks the alternative branch as a single chain. Each step takes the first neighbour other
	/// than the tile it came from, and the walk stops at an End tile or at a dead end.
	/// </summary>
	protected void SetAlternativePath(Tile p_currentTile, CrossroadsTile p_cross)
	{
		Tile tile = p_cross.AlternativeNextTile;
		while (tile != null && tile.m_type != Tile.TileType.End)
		{
			tile.previousTile = p_currentTile;
			List<Tile> neighbors = this.FindNeighbors(tile.IndexI, tile.IndexJ);
			neighbors.Remove(tile.previousTile);
			if (neighbors != null && neighbors.Count > 0)
			{
				neighbors[0].previousTile = tile;
				tile.nextTile = neighbors[0];
				p_currentTile = tile;
				tile = tile.nextTile;
			}
			else
			{
				tile = null;
				p_currentTile = null;
			}
		}
	}

	protected void GameModes()
	{
		// Runs once per frame through Update while the stage is playing, and only for the two
		// timed modes.
		if (StageManager.Instance.IsPlaying)
		{
			switch (this.GameType)
			{
			case GameTypeEnum.TimeChasing:
				this.FollowerMode();
				break;
			case GameTypeEnum.TimeCollapsing:
				this.FallingGroundMode();
				break;
			}
		}
	}

	protected void FollowerMode()
	{
		// Once startMode is set, this method does nothing more; the follower keeps the permission
		// it was given.
		if (!(this.follower != null) || this.startMode)
		{
			return;
		}
		this.currentTime = Time.time - this.initTime;
		if (this.currentTime >= this.waitTime)
		{
			this.startMode = true;
			this.follower.m_canMove = true;
			this.initTime = Time.time;
			this.currentTime = 0f;
		}
	}

	/// <summary>
	/// Two phases. First it waits waitTime seconds after the first match. Then, every
	/// followerOrTileFallingVelocity seconds, it drops the next tile of followerPath. Example:
	/// waitTime 3 and velocity 1.5 drop the first tile about 4.5 s after the first match and the
	/// second about 6 s after it. If the counter catches up with the path, the clock still resets,
	/// and the next tile added is dropped on a later tick.
	/// </summary>
	protected void FallingGroundMode()
	{
		if (!this.alreadyMakeFirstMatch)
		{
			return;
		}
		if (!this.startMode)
		{
			this.currentTime = Time.time - this.initTime;
			if (this.currentTime >= this.waitTime)
			{
				this.startMode = true;
				this.m_pathCounter = 0;
				this.initTime = Time.time;
				this.currentTime = 0f;
			}
		}
		else if (this.followerPath != null && this.followerPath.Count > 0)
		{
			this.currentTime = Time.time - this.initTime;
			if (this.currentTime >= this.followerOrTileFallingVelocity)
			{
				if (this.m_pathCounter < this.followerPath.Count)
				{
					this.followerPath[this.m_pathCounter].Fallen = true;
					base.StartCoroutine("FallingGroundCheckDelayed", this.followerPath[this.m_pathCounter]);
					this.m_pathCounter++;
				}
				this.initTime = Time.time;
				this.currentTime = 0f;
			}
		}
	}

	private IEnumerator FallingGroundCheckDelayed(Tile tile)
	{
		// Gives the avatar 1.2 s after a tile is marked fallen; the stage is lost only if the
		// avatar is still on that tile.
		yield return new WaitForSeconds(1.2f);
		if (tile == this.avatarInGame.MyBoardPosition)
		{
			this.FinishStageWithLoss(NewFlowController.LoseGameReason.GroundFell);
		}
		yield break;
	}

	private IEnumerator CheckLandTile(Tile tile)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (tile.ContainsTileMember("ShortcutTile"))
		{
			StageManager.Instance.GameGrid.DesableLockerInstantiation();
			StageManager.Instance.GameGrid.CheckForUselessLocks();
		}
		yield break;
	}

	public Tile GetTile(int iTarget, int jTarget)
	{
		// Index 0 in either axis is outside the accepted range here, unlike TeleportAvatar.
		if (iTarget > 0 && iTarget < this.board.Count && jTarget > 0 && jTarget < this.board[iTarget].Count)
		{
			return this.board[iTarget][jTarget];
		}
		return null;
	}

	public void TeleportAvatar(int iTarget, int jTarget)
	{
		if (iTarget >= 0 && iTarget < this.board.Count && jTarget >= 0 && jTarget < this.board[iTarget].Count)
		{
			this.avatarInGame.PositionAvatar(this.board[iTarget][jTarget]);
		}
	}

	public void DeathTileAction()
	{
		this.FinishStageWithLoss(NewFlowController.LoseGameReason.LandOnDeathTile);
	}

	public void SnareAvatar(int snaredRounds, GameGrid.BlowedType specificStoneToMatch)
	{
		this.avatarInGame.AvatarInjured = AvatarBoard.InjuredState.Snared;
		this.avatarInGame.SnaredRounds = snaredRounds;
		this.avatarInGame.SpecificStoneToMatch = specificStoneToMatch;
		// Listeners are told only when the snare lasts at least one round.
		if (this.avatarInGame.SnaredRounds > 0 && this.OnStartSnareAvatar != null)
		{
			this.OnStartSnareAvatar(this.avatarInGame.SnaredRounds);
		}
	}

	public void SlowAvatar(int slowedRounds)
	{
		this.avatarInGame.AvatarInjured = AvatarBoard.InjuredState.Slowed;
		// Slowed rounds add to any rounds already left rather than replacing them.
		this.avatarInGame.SlowedRounds += slowedRounds;
	}

	public void DoubleGauge()
	{
		Grid.addInGauge(Grid.GaugeValue);
	}

	public void DoubleDiceRoll()
	{
		this.doubleDiceRoll = true;
	}

	/// <summary>
	/// Looks up to three tiles ahead along nextTile, then up to three back along previousTile, for
	/// a treasure or bonus tile. A hit ahead wins. The avatar is placed on the hit and its land
	/// actions run; if there is no hit, nothing happens.
	/// </summary>
	public void GoToTresor()
	{
		Tile myBoardPosition = this.avatarInGame.MyBoardPosition;
		Tile tile = null;
		Tile candidate = myBoardPosition.nextTile;
		for (int i = 0; i < 3 && tile == null; i++)
		{
			if (candidate != null)
			{
				if (candidate.ContainsTileMember("TreasureTile") || candidate.ContainsTileMember("BonusTile"))
				{
					tile = candidate;
					break;
				}
				candidate = candidate.nextTile;
			}
			else
			{
				break;
			}
		}
		candidate = myBoardPosition.previousTile;
		for (int j = 0; j < 3 && tile == null; j++)
		{
			if (candidate != null)
			{
				if (candidate.ContainsTileMember("TreasureTile") || candidate.ContainsTileMember("BonusTile"))
				{
					tile = candidate;
					break;
				}
				candidate = candidate.previousTile;
			}
			else
			{
				break;
			}
		}
		if (tile != null)
		{
			this.avatarInGame.PositionAvatar(tile);
			this.avatarInGame.MyBoardPosition.ExecuteAllLandActions();
		}
	}
}
