/*
 * Editor data for a trap tile: damage, snared and slowed rounds, a depth, and one of six stone
 * kinds to affect. The selected stone is tracked in two forms: the index m_selected into parallel
 * lists of stone types and names used by the combo box, and the chosen BlowedType itself. Each
 * draw reads the fields and lets the combo box change the selection. SetAllVariables then stores
 * the results and refreshes the board cell when a number changes, and SetInOriginalTile copies
 * everything onto a TrapTile.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class TrapTileMemberData : TileMemberData {

	int m_damage;
	public int Damage {
		set {
			m_damage = value;
		}
		get {
			return m_damage;
		}
	}
	int m_snaredRounds;
	public int SnaredRounds {
		set {
			m_snaredRounds = value;
		}
		get {
			return m_snaredRounds;
		}
	}
	int m_slowedRounds;
	public int SlowedRounds {
		set {
			m_slowedRounds = value;
		}
		get {
			return m_slowedRounds;
		}
	}

	/// <summary>
	/// Ignored by XML; the stone is saved through SpecificStoneStr instead.
	/// </summary>
	GameGrid.BlowedType m_specificStone;
	[XmlIgnore]
	public GameGrid.BlowedType SpecificStone {
		set {
			m_specificStone = value;
		}
		get {
			// When no stone has been set, it falls back to the stone at m_selected, which is 0 on
			// a fresh object.
			if(m_specificStone == null) {
				m_specificStone = m_possibleStones[m_selected];
			}
			return m_specificStone;
		}
	}
	/// <summary>
	/// A public read/write string, so XmlSerializer stores it. Setting it looks the name up among
	/// the six stones and updates both the stone and m_selected; an unknown name leaves both
	/// unchanged.
	/// </summary>
	public string SpecificStoneStr {
		set {
			int auxSelected = 0;
			foreach(GameGrid.BlowedType blowedType in m_possibleStones) {
				if(blowedType.SpecializationType == value) {
					m_specificStone = blowedType;
					m_selected = auxSelected;
					break;
				}
				auxSelected++;
			}
		}
		get {
			if(m_specificStone == null) {
				m_specificStone = m_possibleStones[m_selected];
			}
			return m_specificStone.SpecializationType;
		}
	}
	
	[XmlIgnore]
	List<GameGrid.BlowedType> m_possibleStones;
	[XmlIgnore]
	string[] m_possibleStonesNames;
	[XmlIgnore]
	bool m_showScrollView;
	[XmlIgnore]
	Vector2 m_scrollPosition;
	/// <summary>
	/// Index shared by m_possibleStones and m_possibleStonesNames; the combo box writes it by ref.
	/// </summary>
	[XmlIgnore]
	int m_selected;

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
	/// The two lists are built in the same order, so one index picks matching entries; all six
	/// kinds use NormalStone with different specialization names.
	/// </summary>
	public TrapTileMemberData () {
		List<GameGrid.BlowedType> possibleStones = new List<GameGrid.BlowedType> ();
		
		possibleStones.Add (new GameGrid.BlowedType(typeof(NormalStone), "NormalOne"));
		possibleStones.Add (new GameGrid.BlowedType(typeof(NormalStone), "NormalTwo"));
		possibleStones.Add (new GameGrid.BlowedType(typeof(NormalStone), "NormalThree"));
		possibleStones.Add (new GameGrid.BlowedType(typeof(NormalStone), "NormalFour"));
		possibleStones.Add (new GameGrid.BlowedType(typeof(NormalStone), "NormalFive"));
		possibleStones.Add (new GameGrid.BlowedType(typeof(NormalStone), "NormalSix"));
		
		m_possibleStones = possibleStones;
		m_possibleStonesNames = new string[] {"NormalOne","NormalTwo","NormalThree","NormalFour","NormalFive","NormalSix"};
		m_scrollPosition = Vector2.zero;
	}

	void SetAllVariables(string p_damage, string p_snaredRounds, string p_slowedRounds, string p_depth) {
		// The stone always follows the combo selection, even when no number changed.
		m_specificStone = m_possibleStones [m_selected];
		
		int damageInt = StageData.StringToInt (p_damage);
		int snaredInt = StageData.StringToInt (p_snaredRounds);
		int slowedInt = StageData.StringToInt (p_slowedRounds);
		float convertedDepth = StageData.StringToFloat (p_depth);
		// The numeric fields are stored only when one of them differs, and only then is the board
		// cell at MyIndex refreshed.
		if(convertedDepth != m_depth || damageInt != m_damage || snaredInt != m_snaredRounds || slowedInt != m_slowedRounds) {
			m_depth = convertedDepth;
			m_damage = damageInt;
			m_snaredRounds = snaredInt;
			m_slowedRounds = slowedInt;
			Index newIndex = MyIndex;
			GameBoardEditor.Instance.Board[newIndex.X][newIndex.Y].Refresh();
		}
	}

	public override void SetInOriginalTile (TileMember p_tile) {
		base.SetInOriginalTile (p_tile);
		
		if(p_tile != null && p_tile is TrapTile) {
			TrapTile trapTile = (TrapTile)p_tile;
			trapTile.damage = Damage;
			trapTile.snaredRounds = SnaredRounds;
			trapTile.slowedRounds = SlowedRounds;
			// SpecificStone's getter fills in the stone from m_selected if none was set.
			trapTile.specificStone = SpecificStone;
			trapTile.depth = Depth;
		}
	}
	
	public override Rect DrawTileMemberDataUI (Rect p_referenceRect) {
		Rect rectBoxIndex = new Rect(0,0,75,25);
		
		//LABEL
		Rect rectLabelHealth = new Rect(0, rectBoxIndex.height, 200, 25);
		//VALUE
		Rect rectTextHealth = new Rect(rectLabelHealth.width,rectLabelHealth.y,100, rectLabelHealth.height);
		// The drop-down sits at x 125, y 125 and is 150 wide, with its 25-wide button at x 275.
		Rect rectDropDown = new Rect(rectTextHealth.width + 25 , rectLabelHealth.y + rectLabelHealth.height * 4, 150, rectLabelHealth.height);
		Rect rectBoxDropDown = new Rect(rectDropDown.x + rectDropDown.width, rectDropDown.y, 25, rectDropDown.height);
		// The open list shows half the names at once: 25 * 6 / 2 = 75 pixels tall, and 18 pixels
		// wider than the inner list of six 25-pixel rows.
		Rect rectScrollView = new Rect(rectDropDown.x, rectDropDown.y + rectDropDown.height, 150 + 18, rectDropDown.height * m_possibleStonesNames.Length / 2);
		Rect rectListScrollView = new Rect(0, 0, rectDropDown.width, rectDropDown.height * m_possibleStonesNames.Length);
		Rect rectPrevious = new Rect(0,rectDropDown.y + rectDropDown.height, 75, 25);
		Rect rectContainer = new Rect(0, p_referenceRect.y, p_referenceRect.width, rectLabelHealth.height * 8);

		// Uses the open state from the previous pass, so the container grows from 200 to 275 and
		// the previous/next rows move from 150 to 225 on the draw after the list opens.
		if(m_showScrollView) {
			rectContainer.height += rectScrollView.height; 
			rectPrevious.y += rectScrollView.height;
		}

		GUI.BeginGroup (rectContainer);
		DrawIndexUI (rectBoxIndex);
		//Damage
		string damage = GenericDraw.DrawBoxPlusTextField (rectLabelHealth, rectTextHealth, "damage", m_damage.ToString());
		//Snared Rounds
		string snaredRounds = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height, rectLabelHealth.width, rectLabelHealth.height), 
		                                                        new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height, rectTextHealth.width, rectTextHealth.height), "snaredRounds", m_snaredRounds.ToString());
		//Slowed Rounds
		string slowedRounds = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height * 2, rectLabelHealth.width, rectLabelHealth.height), 
		                                                        new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height * 2, rectTextHealth.width, rectTextHealth.height), "slowedRounds", m_slowedRounds.ToString());
		//Depth
		string depth = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height * 3, rectLabelHealth.width, rectLabelHealth.height), 
		                                                        new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height * 3, rectTextHealth.width, rectTextHealth.height), "depth", m_depth.ToString());
		//Combox box
		GUI.Box (new Rect(0, rectDropDown.y, 125, rectDropDown.height), "SpecificStone");
		// Passed by ref so the combo box can change the open state, scroll position and selection
		// that SetAllVariables and the next pass read.
		GenericDraw.DrawComboBox (rectDropDown, rectBoxDropDown, rectScrollView, rectListScrollView, ref m_showScrollView, ref m_scrollPosition, ref m_selected, m_possibleStonesNames);
		
		DrawPreviousNext (rectPrevious);
		
		GUI.EndGroup ();

		SetAllVariables (damage, snaredRounds, slowedRounds, depth);
		
		return new Rect(rectContainer.x, rectContainer.y + rectContainer.height, rectContainer.width, rectContainer.height);
	}

	public override TileMemberData Clone () {
		TrapTileMemberData clone = new TrapTileMemberData();

		clone.Damage = Damage;
		clone.SnaredRounds = SnaredRounds;
		clone.SlowedRounds = SlowedRounds;
		// The stone object and m_selected are copied unchanged, so the clone's combo box shows the
		// same entry.
		clone.SpecificStone = SpecificStone;
		clone.m_selected = m_selected;
		clone.Depth = Depth;
		
		return clone;
	}
}
