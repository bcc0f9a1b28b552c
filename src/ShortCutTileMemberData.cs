/*
 * Editor data for a shortcut tile: a target index and a depth. The draw method shows both as text
 * fields. SetAllVariables stores the parsed values and refreshes this tile's cell on the editor
 * board when the depth changes. SetInOriginalTile copies both onto a ShortcutTile.
 */
using UnityEngine;

[System.Serializable]
public class ShortCutTileMemberData : TileMemberData {

	Index m_targetIndex = new Index(0,0);
	public Index TargetIndex {
		set {
			m_targetIndex = value;
		}
		get {
			return m_targetIndex;
		}
	}
	float m_depth;
	public float Depth {
		set {
			m_depth = value;
		}
		get {
			return m_depth;
		}
	}

	/// <summary>
	/// The target is replaced on every pass, but the board cell at MyIndex is refreshed only when
	/// the parsed depth differs from the stored one; typing 2 over 0 triggers one refresh, and
	/// later passes with 2 trigger none.
	/// </summary>
	void SetAllVariables(string p_targetIndexX, string p_targetIndexY, string p_depth) {
		m_targetIndex = new Index(StageData.StringToInt(p_targetIndexX), StageData.StringToInt(p_targetIndexY));
		float convertedDepth = StageData.StringToFloat(p_depth);
		if(convertedDepth != m_depth) {
			m_depth = convertedDepth;
			Index newIndex = MyIndex;
			GameBoardEditor.Instance.Board[newIndex.X][newIndex.Y].Refresh();
		}
	}

	public override void SetInOriginalTile (TileMember p_tile) {
		base.SetInOriginalTile (p_tile);

		// Only a ShortcutTile receives these values.
		if(p_tile != null && p_tile is ShortcutTile) {
			ShortcutTile shortcutTile = (ShortcutTile)p_tile;
			shortcutTile.TargetIndex = TargetIndex;
			shortcutTile.depth = Depth;
		}
	}

	public override Rect DrawTileMemberDataUI (Rect p_referenceRect) {
		Rect rectBoxIndex = new Rect(0,0,75,25);
		
		//LABEL
		Rect rectLabelHealth = new Rect(0, rectBoxIndex.height, 200, 25);
		//VALUE
		Rect rectTextHealth = new Rect(rectLabelHealth.width,rectLabelHealth.y,100, rectLabelHealth.height);
		// The field rows fall at y 25, 50 and 75, so the previous/next rows start at 100 and end
		// at 150, inside the 200-pixel container.
		Rect rectPrevious = new Rect(0,rectTextHealth.y + rectTextHealth.height * 3, 75, 25);
		Rect rectContainer = new Rect(0,p_referenceRect.y, p_referenceRect.width, rectLabelHealth.height * 8);
		
		GUI.BeginGroup (rectContainer);
		DrawIndexUI (rectBoxIndex);
		//indexX
		string indexX = GenericDraw.DrawBoxPlusTextField (rectLabelHealth, rectTextHealth, "targetIndexX", m_targetIndex.X.ToString());
		//indexY
		string indexY = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height, rectLabelHealth.width, rectLabelHealth.height), 
		                                                    new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height, rectTextHealth.width, rectTextHealth.height), 	
		                                                    "targetIndexY", m_targetIndex.Y.ToString());
		//depth
		string depth = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height * 2, rectLabelHealth.width, rectLabelHealth.height), 
		                                                  new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height * 2, rectTextHealth.width, rectTextHealth.height), 	
		                                                  "depth", m_depth.ToString());

		DrawPreviousNext (rectPrevious);
		
		GUI.EndGroup ();
		
		SetAllVariables (indexX, indexY, depth);
		
		return new Rect(rectContainer.x, rectContainer.y + rectContainer.height, rectContainer.width, rectContainer.height);
	}

	public override TileMemberData Clone () {
		ShortCutTileMemberData clone = new ShortCutTileMemberData();

		// A new Index keeps the clone's target separate; tile type and next/previous indices start
		// at their defaults in the clone.
		clone.TargetIndex = new Index(TargetIndex);
		clone.Depth = Depth;

		return clone;
	}
}
