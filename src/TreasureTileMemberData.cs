/*
 * Editor data for a treasure tile: bonus gold, bonus score, a free power-up flag and a depth. The
 * draw method shows these as text fields and a toggle, and SetAllVariables stores the parsed
 * values. SetInOriginalTile copies them onto a TreasureTile.
 */
using UnityEngine;

[System.Serializable]
public class TreasureTileMemberData : TileMemberData {

	int m_bonusGold;
	public int BonusGold {
		set {
			m_bonusGold = value;
		}
		get {
			return m_bonusGold;
		}
	}
	int m_bonusScore;
	public int BonusScore {
		set {
			m_bonusScore = value;
		}
		get {
			return m_bonusScore;
		}
	}
	bool m_freePowerUp;
	public bool FreePowerUp {
		set {
			m_freePowerUp = value;
		}
		get {
			return m_freePowerUp;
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
	/// Gold, score and the flag are overwritten on every pass.
	/// </summary>
	void SetAllVariables(string p_bonusGold, string p_bonusScore, bool p_freePowerUp, string p_depth) {
		m_bonusGold = StageData.StringToInt (p_bonusGold);
		m_bonusScore = StageData.StringToInt (p_bonusScore);
		m_freePowerUp = p_freePowerUp;
		float convertedDepth = StageData.StringToFloat (p_depth);
		// Only a change of depth refreshes the board cell at MyIndex; editing gold or score alone
		// does not.
		if(convertedDepth != m_depth) {
			m_depth = convertedDepth;
			Index newIndex = MyIndex;
			GameBoardEditor.Instance.Board[newIndex.X][newIndex.Y].Refresh();
		}
	}

	public override void SetInOriginalTile (TileMember p_tile) {
		base.SetInOriginalTile (p_tile);

		// Only a TreasureTile receives these values; any other component is left as the base call
		// left it.
		if(p_tile != null && p_tile is TreasureTile) {
			TreasureTile treasureTile = (TreasureTile)p_tile;
			treasureTile.bonusGold = BonusGold;
			treasureTile.bonusScore = BonusScore;
			treasureTile.freePowerUp = FreePowerUp;
			treasureTile.depth = Depth;
		}
	}

	public override Rect DrawTileMemberDataUI (Rect p_referenceRect) {
		Rect rectBoxIndex = new Rect(0,0,75,25);
		
		//LABEL
		Rect rectLabelHealth = new Rect(0, rectBoxIndex.height, 200, 25);
		//VALUE
		Rect rectTextHealth = new Rect(rectLabelHealth.width,rectLabelHealth.y,100, rectLabelHealth.height);
		// The field and toggle rows at y 25 to 100 put the previous/next rows at 125 and 150,
		// ending at 175 inside the 200-pixel container.
		Rect rectPrevious = new Rect(0,rectTextHealth.y + rectTextHealth.height * 4, 75, 25);
		Rect rectContainer = new Rect(0,p_referenceRect.y, p_referenceRect.width, rectLabelHealth.height * 8);
		
		GUI.BeginGroup (rectContainer);
		DrawIndexUI (rectBoxIndex);
		//BonusGold
		string bonusGold = GenericDraw.DrawBoxPlusTextField (rectLabelHealth, rectTextHealth, "bonusGold", m_bonusGold.ToString());
		//BonusScore
		string bonusScore = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height, rectLabelHealth.width, rectLabelHealth.height), 
		                                                          new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height, rectTextHealth.width, rectTextHealth.height), "bonusScore", m_bonusScore.ToString());
		//FreePowerUp
		bool isFreePowerUp = GUI.Toggle (new Rect(rectLabelHealth.x ,rectLabelHealth.y + rectLabelHealth.height * 2, rectLabelHealth.width, rectLabelHealth.height), m_freePowerUp, "freePowerUp");
		//Depth
		string depth = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height * 3, rectLabelHealth.width, rectLabelHealth.height), 
		                                                          new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height * 3, rectTextHealth.width, rectTextHealth.height), "depth", m_depth.ToString());
		
		DrawPreviousNext (rectPrevious);
		
		GUI.EndGroup ();
		
		SetAllVariables (bonusGold, bonusScore, isFreePowerUp, depth);
		
		return new Rect(rectContainer.x, rectContainer.y + rectContainer.height, rectContainer.width, rectContainer.height);
	}

	/// <summary>
	/// Only treasure fields are copied; tile type and next/previous indices keep their defaults in
	/// the clone.
	/// </summary>
	public override TileMemberData Clone () {
		TreasureTileMemberData clone = new TreasureTileMemberData();
		
		clone.BonusGold = BonusGold;
		clone.BonusScore = BonusScore;
		clone.FreePowerUp = FreePowerUp;
		clone.Depth = Depth;

		return clone;
	}
}
