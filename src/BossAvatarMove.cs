/*
 * Moves the boss-stage avatar along a chain of linked tiles in response to dice selections from
 * the grid. OnEnable puts the avatar on startTile, points the board camera at it and subscribes to
 * avatar and grid events, and OnDisable removes those subscriptions. AfterSelectDice turns the
 * selected number into a path, walking forward until a closed door or the end of the chain turns
 * it back, and then hands the path to the avatar. Landing and passing run the tile's actions, and
 * a door with an unused key within six tiles is passed to the grid's key-and-lock check.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossAvatarMove : MonoBehaviour {
	
	public BossController bossController;
	public AvatarBoard avatarBoard;
	
	
	/*
	 * UI Stuff
	 */
	
	private GameGrid gameGrid;
	
	public Tile startTile;
	
	/*
	 * Start
	 */
	void OnEnable()
	{
		// Read from the BossController on each enable, so ActivateBoss must set grid and
		// gameBoardArena before this node becomes active.
		gameGrid = bossController.grid;
		
		SetAvatar();
		
		bossController.gameBoardArena.BoardCamera.m_avatarTransform = avatarBoard.transform;
		bossController.gameBoardArena.BoardCamera.ForceTargetPosition();
		bossController.gameBoardArena.BoardCamera.ApplyZoomFactor();
		
		
		Debug.Log("Set Signing events...");
		avatarBoard.OnPassingTile += OnPassingTile;
		avatarBoard.OnLandTile  += OnLandTile ;
		
		gameGrid.AfterSelectDice += AfterSelectDice;
		gameGrid.OnExplodeStones += OnExplodeStones;
	}
	
	void OnDisable()
	{
		avatarBoard.OnPassingTile -= OnPassingTile;
		avatarBoard.OnLandTile  -= OnLandTile;
		
		gameGrid.AfterSelectDice -= AfterSelectDice;
		gameGrid.OnExplodeStones -= OnExplodeStones;
	}
	

	/// <summary>
	/// Puts the avatar back to idle with no queued path or goal, then places it on startTile;
	/// RestartBoss also calls this.
	/// </summary>
	public void SetAvatar()
	{
		avatarBoard.State = WalkBehaviour.AvatarState.Idle;
		avatarBoard.TilesToFollow.Clear();
		avatarBoard.GoalTile = null;
		
		avatarBoard.PositionAvatar(startTile);
		
	}
	
	private void OnPassingTile (Tile t)
	{
		//Just let the tile know you're passing by. It might activate something as sugar will activate its sweet additional spin.
		t.ExecuteAllPassingActions();
	}
	
	/*
	 * when a avatar is going to land on a new tile, executed when the avatar is placed (2/2)
	 */
	private void OnLandTile (Tile t)
	{
		//Just let the tile know you're landing on. This will make it add rewards or anything.
		t.ExecuteAllLandActions();
		
		//check if the tiles ahead is a door
		CheckIsDoor6SpacesAhead();
	}
	
	/**
	 * Check if the tiles ahead is a door
	 */
	private void CheckIsDoor6SpacesAhead()
	{
		// Scans at most six tiles, starting one past the avatar, reading only the first in-game
		// member of each tile and keeping the first door it finds.
		Tile testTile = avatarBoard.MyBoardPosition.nextTile;
		BossDoorTile doorTile = null;
		bool found = false;
		for(int i=0;i<6;i++)
		{
			if(testTile == null || found) break;
			BossDoorTile tileDoor = testTile.InGameTilesMember[0] as BossDoorTile;
			if(tileDoor != null && tileDoor.IsDoor) {
				doorTile = tileDoor;
				found = true;
			}
			testTile = testTile.nextTile;
		}
		
		if(found) 
		{
			// A door whose key has already been used is not passed to the grid again.
			if( ! doorTile.IsKeyUsed)
			{
				Debug.Log ("[BossAvatarMove] CheckIsDoor6SpacesAhead: Adding a door");
				GameGrid gameGrid = StageManager.Instance.GameGrid;
				List<GameObject> go = new List<GameObject>();
				go.Add(doorTile.gameObject);
				gameGrid.CheckAndAddKeysAndLocks(go);
			}
			else
			{
				Debug.Log ("[BossAvatarMove] CheckIsDoor6SpacesAhead: door already opened or isnt a door");
			}
		}
	}
	
	private void AfterSelectDice (GameGrid.ExplodeStonesEventArgs eventArgs)
	{
		Debug.Log("@@@@@@@@@@@ AfterSelectDice");
		
		if ( GetComponent<BossAnimation>().IsDead || GetComponent<BossAnimation>().IsBossWin )
			return;
		
		Debug.Log ("AfterSelectDice: " + (eventArgs.SelectedNumber - 1).ToString () );
		
		// NextMoveModifier is added here and reset to zero at the end, so it affects only one
		// move.
		int walkCount = eventArgs.SelectedNumber - 1 + StageManager.Instance.GameBoard.NextMoveModifier;
		
		// Starting from FinalPosition chains this move onto the end of a path still in progress;
		// if there is none, the walk starts at the current tile.
		Tile target = avatarBoard.FinalPosition;
		if (target == null)
		{
		    target = avatarBoard.MyBoardPosition;
		}
		
		List<Tile> movementTiles = new List<Tile>();
		
		bool directionIsForward = true;
		// Runs walkCount + 1 steps, which equals the selected number plus the modifier; for
		// example, a selection of 3 with modifier 0 gives walkCount 2 and three steps.
		for (int i = 0; i <= walkCount; i++)
		{
		    if (!directionIsForward && target.previousTile != null)
		    {
		        target = target.previousTile;
		        movementTiles.Add(target);
		    }
		    else if (directionIsForward && target.nextTile != null)
		    {
		        BossDoorTile t = target.nextTile.InGameTilesMember[0] as BossDoorTile;
		        // The walk may go forward unless the next tile is a door whose key has not been
		        // used.
		        if (t == null || !t.IsDoor || t.IsKeyUsed)
		        {
			        CrossroadsTile c = target.InGameTilesMember[0] as CrossroadsTile;
			        // On a crossroads tile an even step count keeps to nextTile and an odd count
			        // takes OddNextTile; the three-step example above takes OddNextTile.
			        if (c == null || (walkCount + 1) % 2 == 0)
			        {
				        target = target.nextTile;
				        movementTiles.Add(target);
			        }
			        else
			        {
				        target = c.OddNextTile;
				        movementTiles.Add(target);
			        }
		        }
		        else
		        {
			        // Once reversed, the walk never turns forward again during this move, and it
			        // stops early if there is no previous tile.
			        directionIsForward = false;
			        if (target.previousTile == null) break;
			        target = target.previousTile;
			        movementTiles.Add(target);
		        }
		    }
		    else
		    {
		        directionIsForward = false;
		        if (target.previousTile == null) break;
		        target = target.previousTile;
		        movementTiles.Add(target);
		    }
		}
		
		avatarBoard.InitMove(movementTiles);
		
		//Check if the tile next to it is a door
		CheckIsDoor6SpacesAhead();
		
		StageManager.Instance.GameBoard.NextMoveModifier = 0;
	}
	
	private void OnExplodeStones (GameGrid.ExplodeStonesEventArgs eventArgs)
	{
		Debug.Log ("OnExplodeStones: " + (eventArgs.SelectedNumber -1).ToString () );
	}
	
	
	/// <summary>
	/// Reached by name through BossController.UseKey's SendMessage; walks forward from the current
	/// tile with no step limit and unlocks the first door whose key is unused.
	/// </summary>
	private void UseKey ()
	{
		Debug.Log ("[BossAvatarMove] UseKey");
		//To open a door it should find the next door tile and then set the IsKeyUsed in BossDoorTitle
		Tile testWhichDoorTile = avatarBoard.MyBoardPosition;
		BossDoorTile doorTile = null;
		while( doorTile == null && testWhichDoorTile != null)
		{
			BossDoorTile tileDoor = testWhichDoorTile.GetComponentInChildren<BossDoorTile>();
			if(tileDoor != null && tileDoor.IsDoor && ! tileDoor.IsKeyUsed) {
				Debug.Log ("[BossAvatarMove] UseKey: Found a door to open!!");
				doorTile = tileDoor;
			}
			testWhichDoorTile = testWhichDoorTile.nextTile;
		}
		
		if(doorTile != null) {
			Debug.Log ("[BossAvatarMove] UseKey: Use Key Activated!!!!");
			doorTile.Locked = false;
			doorTile.IsKeyUsed = true;
		}
	}
	
	private void ShortcutTileTeleportAvatar ( Tile target )
	{
		Debug.Log ("Shortcut!!!!");
		avatarBoard.PositionAvatar(target);
	}
}
