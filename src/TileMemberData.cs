/*
 * Base class for the data the stage editor keeps per tile: a tile type, a cached grid index, and
 * next and previous tile indices. Subclasses override DrawTileMemberDataUI to draw their own
 * fields, calling DrawIndexUI and DrawPreviousNext inside their GUI group. They also override
 * SetInOriginalTile to copy their values onto the matching runtime component, which the GameObject
 * overload finds.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class TileMemberData {
	
	Tile.TileType m_tileType = new Tile.TileType();
	/// <summary>
	/// Setting the type also pushes it onto the editor board cell at MyIndex when a
	/// StageEditorManager exists and the index falls within the board; otherwise only this field
	/// changes, and an out-of-range index is logged.
	/// </summary>
	public Tile.TileType TileType {
		set {
			m_tileType = value;
			StageEditorManager stageEditorManager = StageEditorManager.Instance;
			Index index = MyIndex;
			if(stageEditorManager != null && index != null) {
				if(index.X < stageEditorManager.GameBoardEditor.Board.Count && index.Y < stageEditorManager.GameBoardEditor.Board[index.X].Count) {
					stageEditorManager.GameBoardEditor.Board[index.X][index.Y].TileType = m_tileType;
				} else {
					Debug.Log("index wrong");
				}
			}
		}
		get {
			return m_tileType;
		}
	}
	
	/// <summary>
	/// Filled on the first successful lookup and then kept, so later reads skip the search.
	/// </summary>
	Index cacheIndex;
	[XmlIgnore]
	public Index MyIndex {
		get {
			if(cacheIndex == null && StageEditorManager.Instance != null && 
			   StageEditorManager.Instance.StageData != null && StageEditorManager.Instance.StageData.BoardElements != null) {
					   // Stays null, and is retried on the next read, while the manager, stage
					   // data or board elements are missing or the lookup yields null.
					   cacheIndex = StageEditorManager.Instance.StageData.BoardElements.GetIndexByTileMemberData (this);
			}
			return cacheIndex; 
		}
	}

	/// <summary>
	/// Both links default to (-1,-1) until the editor fields set them.
	/// </summary>
	Index m_nextTileIndex = new Index(-1,-1);
	public Index NextTileIndex {
		set {
			m_nextTileIndex = value;
		}
		get {
			return m_nextTileIndex;
		}
	}
	Index m_previousTileIndex = new Index(-1,-1);
	public Index PreviousTileIndex {
		set {
			m_previousTileIndex = value;
		}
		get {
			return m_previousTileIndex;
		}
	}

	/// <summary>
	/// Looks up the TileMember on the object and hands it to the virtual overload; a null object
	/// does nothing.
	/// </summary>
	public void SetInOriginalTile(GameObject p_gameObject) {
		if(p_gameObject != null) {
			TileMember tile = p_gameObject.GetComponent<TileMember> ();
			SetInOriginalTile (tile);
		}
	}

	/// <summary>
	/// Draws four boxes in one row, each the size of p_rectBox: "I", X, "J", Y. Nothing is drawn
	/// while MyIndex is null.
	/// </summary>
	public void DrawIndexUI(Rect p_rectBox) {
		if(MyIndex != null) {
			GUI.Box(p_rectBox, "I");
			GUI.Box(new Rect(p_rectBox.x + p_rectBox.width,p_rectBox.y,p_rectBox.width,p_rectBox.height),MyIndex.X.ToString());
			GUI.Box(new Rect(p_rectBox.x + p_rectBox.width * 2,p_rectBox.y,p_rectBox.width,p_rectBox.height), "J");
			GUI.Box(new Rect(p_rectBox.x + p_rectBox.width * 3,p_rectBox.y,p_rectBox.width,p_rectBox.height), MyIndex.Y.ToString());
		}
	}

	/// <summary>
	/// Does nothing here; subclasses call it first and then copy their own fields.
	/// </summary>
	public virtual void SetInOriginalTile (TileMember p_tile) {
	}

	public virtual Rect DrawTileMemberDataUI (Rect p_referenceRect) {
		Rect rectBoxIndex = new Rect(0,0,75,25);
		Rect rectLabel = new Rect(0, rectBoxIndex.height, 100, rectBoxIndex.height);
		Rect rectPrevious = new Rect(0,rectLabel.y + rectLabel.height * 2, 75, 25);
		Rect rectContainer = new Rect(0,p_referenceRect.y, p_referenceRect.width, rectBoxIndex.height * 5);
		
		// The toggles start from the current type, so checking one switches the type on the same
		// pass and clears the other.
		bool isStart = m_tileType == Tile.TileType.Start;
		bool isEnd = m_tileType == Tile.TileType.End;
		
		
		GUI.BeginGroup (rectContainer);
		DrawIndexUI (rectBoxIndex);
		isStart = GUI.Toggle (rectLabel, isStart, "Start");
		if(isStart && m_tileType != Tile.TileType.Start) {
			isEnd = false;
			this.TileType = Tile.TileType.Start;
		}
		isEnd = GUI.Toggle (new Rect(rectLabel.x, rectLabel.y + rectLabel.height, rectLabel.width, rectLabel.height), isEnd, "End");
		if(isEnd && m_tileType != Tile.TileType.End) {
			isStart = false;
			this.TileType = Tile.TileType.End;
		}
		DrawPreviousNext (rectPrevious);
		
		GUI.EndGroup ();
		
		// With both boxes unchecked the type falls back to Normal. This assignment also runs on
		// every pass while the tile is Normal, pushing the type to the board each time.
		if(!isStart && !isEnd) {
			TileType = Tile.TileType.Normal;
		}

		return new Rect(rectContainer.x, rectContainer.y + rectContainer.height, rectContainer.width, rectContainer.height);
	}

	public void DrawPreviousNext (Rect p_rectBox) {
		string inextI = m_nextTileIndex.X.ToString();
		string inextJ = m_nextTileIndex.Y.ToString();
		string ipreI = m_previousTileIndex.X.ToString();
		string ipreJ = m_previousTileIndex.Y.ToString();
		
		inextI = GenericDraw.DrawBoxPlusTextField (p_rectBox, new Rect(p_rectBox.x + p_rectBox.width,p_rectBox.y,p_rectBox.width,p_rectBox.height), "Next I", inextI);
		
		inextJ = GenericDraw.DrawBoxPlusTextField (new Rect(p_rectBox.x + p_rectBox.width * 2,p_rectBox.y,p_rectBox.width,p_rectBox.height), 
		                                           new Rect(p_rectBox.x + p_rectBox.width * 3,p_rectBox.y,p_rectBox.width,p_rectBox.height), "Next J", inextJ);
		
		ipreI = GenericDraw.DrawBoxPlusTextField (new Rect(p_rectBox.x, p_rectBox.y + p_rectBox.height, p_rectBox.width, p_rectBox.height), 
		                                          new Rect(p_rectBox.x + p_rectBox.width, p_rectBox.y + p_rectBox.height, p_rectBox.width, p_rectBox.height), "Previous I", ipreI);
		
		ipreJ = GenericDraw.DrawBoxPlusTextField (new Rect(p_rectBox.x + p_rectBox.width * 2, p_rectBox.y + p_rectBox.height, p_rectBox.width, p_rectBox.height), 
		                                          new Rect(p_rectBox.x + p_rectBox.width * 3, p_rectBox.y + p_rectBox.height, p_rectBox.width, p_rectBox.height), "Previous J", ipreJ);
		
		m_nextTileIndex.X = StageData.StringToInt (inextI);
		m_nextTileIndex.Y = StageData.StringToInt (inextJ);
		m_previousTileIndex.X = StageData.StringToInt (ipreI);
		m_previousTileIndex.Y = StageData.StringToInt (ipreJ);
	}

	/// <summary>
	/// The base copy carries no fields; every member starts at its default.
	/// </summary>
	public virtual TileMemberData Clone () {
		return new TileMemberData();
	}
}
