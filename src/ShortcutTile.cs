/*
 * Teleport tile that marks its target tile's sprite at start and moves the avatar there on
 * landing. The target is either a serialized Tile or the tile at TargetIndex, and the icon is
 * pushed forward by depth.
 */
using UnityEngine;

public class ShortcutTile : TileMember {
	public Tile targetTile;
	public GameObject targetMessage;
	public float depth;
	
	private Index targetIndex = new Index(0, 0);
	public Index TargetIndex {
		get {
			return targetIndex;
		}
		set {
			targetIndex = value;
		}
	}
	
	public void Start(){
		if (!inEditMode) {
			
			if (!targetTile) {
				// Falls back to the grid index when no target tile was serialized. TargetIndex
				// defaults to (0, 0).
				targetTile = StageManager.Instance.GameBoard.GetTileByIndex(targetIndex.X, targetIndex.Y);
			} 
			
			if (targetTile) {
				targetTile.TileMemberSprite.SetSprite("tileShortcutTarget");
			} else {
				Debug.LogError("Missing TargetTile");
			}
			
		} 
		
		Vector3 pos = transform.GetChild(0).GetChild(0).localPosition;
		pos.z = -10f - depth;
		transform.GetChild(0).GetChild(0).localPosition = pos;
	}
	
	public void OnEnable(){
		if(inEditMode){
			Start();
		}
	}

	public override void LandAction ()
	{
		if(targetTile != null && targetMessage != null){
			SoundFXManager.Play("BoardShortcut");
			Debug.Log("Teleporting ShortCut!!!!");
			// With both a target tile and a message receiver set, the target is passed by message
			// name. Otherwise the avatar is teleported straight to targetIndex.
			targetMessage.SendMessage("ShortcutTileTeleportAvatar", targetTile);
			
		}else if(targetIndex != null){
			(StageManager.Instance.GameBoard as GameBoardNormal).avatarInGame.Teleport(targetIndex);
		}
	}
	
	public override void EditRefresh(TileMemberData tmd ){
		ShortCutTileMemberData shortCutTileMemberData = tmd as ShortCutTileMemberData;
		depth = shortCutTileMemberData.Depth;
		Start();
	}
}
