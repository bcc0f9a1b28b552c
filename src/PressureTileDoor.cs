/*
 * Pressure switch that unlocks a door tile while it is active and locks the door again when the
 * switch turns back on.
 */
using UnityEngine;

public class PressureTileDoor : PressureTile {
	[SerializeField] private Tile doorToUnlock;
	[SerializeField] private Index doorToUnlockIndex;
	
	public Tile DoorToUnlock {
		get {
			// When no reference was serialized, the door tile is looked up from its grid index and
			// the result is cached.
			if(doorToUnlock == null && StageManager.Instance != null ) {
				doorToUnlock = StageManager.Instance.GameBoard.GetTileByIndex(doorToUnlockIndex.X, doorToUnlockIndex.Y);
			}
			return doorToUnlock;
		}
		set {
			doorToUnlock = value;
		}
	}
	
	
	public Index DoorToUnlockIndex {
		get {
			return doorToUnlockIndex;
		}
		set {
			doorToUnlockIndex = value;
		}
	}
	
	protected override bool CanDeactivate {
		get {
			GameBoardNormal gameBoard = StageManager.Instance.GameBoard as GameBoardNormal;
			// The switch stays active while the avatar stands on the door tile or is headed to it,
			// so the door is not relocked under the avatar.
			return gameBoard.avatarInGame.MyBoardPosition != DoorToUnlock && gameBoard.avatarInGame.GoalTile != DoorToUnlock; 
		}
	}
	
	void Start(){
		if(DoorToUnlock != null && DoorToUnlock.Door != null){
			DoorToUnlock.Door.UseTimerFX = true;
		}
	}
	
	protected override void Active(){
		if(DoorToUnlock != null && DoorToUnlock.Door != null){
			DoorToUnlock.Door.Locked = false;
		}
		base.Active();
	}
	
	protected override void Desactive(){
		Debug.Log("Desactivating Switch...");
		if(DoorToUnlock != null && DoorToUnlock.Door != null) {
			DoorToUnlock.Door.Locked = true;
		}
		base.Desactive();
	}
}
