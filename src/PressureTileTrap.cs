/*
 * Pressure switch that, on activation, spawns a TrapTile copy set up from trapData on each grid
 * cell in areaOfEffect. When its timer ends, it fires the trap under the avatar if there is one.
 * It then removes every spawned trap before the switch turns back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class PressureTileTrap : PressureTile {
	public TrapTile trap;
	public Vector2[] areaOfEffect;
	private List<TrapTile> inGameTraps;
	
	[SerializeField] private TrapTileMemberData trapData = new TrapTileMemberData();
	public TrapTileMemberData TrapData { 
		get { 
			return trapData; 
		} 
		set { 
			trapData = value; 
		} 
	}

	void OnEnable(){
		sprite.SetSprite("tileSwitchOn");
	}
	
	protected override void Active(){
		if(trapData != null){
			Debug.Log("damage: " + trapData.Damage + " slowedRounds: " + trapData.SlowedRounds + " snaredRounds: " + trapData.SnaredRounds);
		}
		inGameTraps = new List<TrapTile>();
		
		for(int i=0; i < areaOfEffect.Length; i++){
			
			// Area cells are grid indices. Cells without a tile keep a null place, so inGameTraps[i]
			// stays the trap of areaOfEffect[i].
			Tile tile = StageManager.Instance.GameBoard.GetTileByIndex((int)areaOfEffect[i].x, (int)areaOfEffect[i].y);
			if(tile == null) { inGameTraps.Add(null); continue; }
			Transform trap = (GameObject.Instantiate(this.trap, tile.Position, Quaternion.identity) as TrapTile).transform;
			
			if(trap != null){
				trap.parent = tile.transform;
				trap.localScale = tile.transform.localScale;
				// Values are copied in right after instantiation, before the trap's own Start
				// runs, so Start chooses its visual from these values.
				trap.GetComponent<TrapTile>().damage = trapData.Damage;
				trap.GetComponent<TrapTile>().slowedRounds = trapData.SlowedRounds;
				trap.GetComponent<TrapTile>().snaredRounds = trapData.SnaredRounds;
				inGameTraps.Add(trap.GetComponent<TrapTile>());
			}
		}
		
		base.Active();
	}
	
	protected override void Desactive(){
		for(int i=0; i < areaOfEffect.Length; i++){
			// Only the first area cell holding the avatar triggers a trap.
			if(StageManager.Instance.GameBoard.CheckAvatarPosition((int)areaOfEffect[i].x, (int)areaOfEffect[i].y)){
				// The parameterless ActivateTrap leaves the tile in place, so every spawned trap
				// is removed together below.
				inGameTraps[i].ActivateTrap();
				break;
			}
		}
		
		foreach(TrapTile trapTile in inGameTraps){
			if(trapTile != null){
				Destroy(trapTile.gameObject);
			}
		}
		// Clearing the list lets the next Active build a fresh one.
		inGameTraps = null;
		
		base.Desactive();
	}
}
