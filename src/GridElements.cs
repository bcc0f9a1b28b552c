using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Grid layout for a stage: size, a column-by-row table of stones and spawn chances.
/// </summary>
[System.Serializable]
public class GridElements {
	
	[XmlIgnore]
	Index m_size = new Index(16, 16);
	[XmlIgnore]
	List<List<GameStoneData>> m_gameStones = new List<List<GameStoneData>>();
	[XmlIgnore]
	List<float> m_chances = new List<float>();

	public GridElements() {
		FillGameStones ();
	}

	public GridElements(GridElements p_gridElements) {
		if(p_gridElements != null) {
			this.m_size = p_gridElements.Size;
			// Shares the source's lists instead of copying them, so edits to either grid show in
			// both.
			this.m_gameStones = p_gridElements.GameStones;
			this.m_chances = p_gridElements.Chances;
		} else {
			FillGameStones();
		}
	}
	
	public Index Size {
		set {
			m_size = value;
			// Changing size reshapes the stone table straight away.
			FillGameStones();
		}
		get {
			return m_size;
		}
	}
	
	[XmlIgnore]
	public List<List<GameStoneData>> GameStones {
		set {
			m_gameStones = value;
			FillGameStones();
		}
		get {
			return m_gameStones;
		}
	}
	
	[XmlIgnore]
	public List<float> Chances {
		set {
			m_chances = value;
		}
		get {
			return m_chances;
		}
	}
	
	public void FillGameStones () {
		// Pads or trims the outer list to Size.X and each inner list to Size.Y, keeping existing
		// entries; a size of 0 empties it, with a null or negative size nothing changes.
		if(m_size != null && m_size.X >= 0 && m_size.Y >= 0) {
			while(m_gameStones.Count != m_size.X) {
				if(m_gameStones.Count > m_size.X) {
					m_gameStones.RemoveAt(m_gameStones.Count -1);
				} else {
					m_gameStones.Add(new List<GameStoneData>());
				}
			}
			
			foreach(List<GameStoneData> gameStonesX in m_gameStones) {
				while(gameStonesX.Count != m_size.Y) {
					if(gameStonesX.Count > m_size.Y) {
						gameStonesX.RemoveAt(gameStonesX.Count - 1);
					} else {
						gameStonesX.Add(new GameStoneData());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true only when the grid has at least one key and one lock and every door has at
	/// least one key and one lock of that door's type.
	/// </summary>
	public bool CheckKeysAndLocks (List<DoorTileMemberData> p_doorsInBoard) {
		bool haveKeysAndLocks = true;
		bool someKey = false;
		bool someLock = false;
		//	Create lists for keys and locks.
		List<GameStoneData> keys = new List<GameStoneData>();
		List<GameStoneData> locks = new List<GameStoneData>();
		
		//	Search keys and locks.
		for (int x = 0; x < m_gameStones.Count && haveKeysAndLocks; x++) {
			if(m_gameStones[x] != null) {
				foreach(GameStoneData stone in m_gameStones[x]) {
					if(stone.ClassType == typeof(KeyStone)) {
						keys.Add (stone);
					} else if(stone.ClassType == typeof(LockStone)){
						locks.Add (stone);
					}
				}
			}
		}
		
		//	Checks if and items are a keys and if is a lock.
		if(keys != null && keys.Count > 0 && locks != null && locks.Count > 0) {
			Debug.Log("HAVE KEY AND LOCK ON GRID");
			//	Checks gate availables.
			foreach (DoorTileMemberData gate in p_doorsInBoard) {
				someKey = false;
				someLock = false;
				//	Checks a correspondent key.
				foreach(GameStoneData key in keys) {
					// Stops at the first key of this door's type.
					if(gate.ObjectType == key.SpecializationType) {
						Debug.Log("HAVE CORRESPONDENT KEY");
						someKey = true;
						break;
					}
				}
				//	Checks a correspondent lock.
				foreach(GameStoneData lockS in locks) {
					if(gate.ObjectType == lockS.SpecializationType) {
						Debug.Log("HAVE CORRESPONDENT LOCK");
						someLock = true;
						break;
					}
				}
				if(!someKey || !someLock) {
					haveKeysAndLocks = false;
				}
			}
		} else {
			Debug.Log("HAVENT KEY AND LOCK ON GRID");
			haveKeysAndLocks = false;
		}
		
		// With no doors both flags stay false, so the result is false.
		if(!someKey || !someLock){
			haveKeysAndLocks = false;
		}
		
		return haveKeysAndLocks;
	}
	
	public virtual void SetInOriginalGrid(GameGrid p_grid) {
		if(p_grid != null) {
			//	Set chances.
			for(int i = 0; i < p_grid.PossibleStones.Count; i++) {
				GameGrid.PossibleType possibleType = p_grid.PossibleStones[i];
				if(Chances.Count > i) {
					// Chances are floats but the grid takes ints, so 12.7 becomes 12; extra grid
					// types keep their own chance.
					possibleType.Chance = (int)m_chances[i];
				}
			}
			//	Set data size.
			p_grid.DataSize = Size;
			//	Set game stones.
			List<List<GameStoneData>> gameStones = new List<List<GameStoneData>>();
			for(int i = 0; i < GameStones.Count; i++) {
				gameStones.Add (new List<GameStoneData>());
				for(int j = 0; j < GameStones[i].Count; j++) {
					// Null stones are skipped, so that column ends up shorter than in the source.
					if(GameStones[i][j] != null) {
						gameStones[i].Add(GameStones[i][j].Clone ());
					}
				}
			}
			p_grid.GameStonesData = gameStones;
		}
	}
	
	public virtual Rect DrawGameModeUI(Rect p_referenceRect) {

		return p_referenceRect;
	}
}
