/*
 * Holds the editor-side settings of a pressure trap tile: a delay, a reference trap whose damage,
 * slowed and snared rounds are copied onward, and a list of grid indices it affects.
 * DrawTileMemberDataUI draws fields for these on each GUI pass, then feeds the edited strings back
 * through SetAllVariables, where a change of trap amount resizes the index list. SetInOriginalTile
 * pushes the stored values onto a PressureTileTrap component. Clone builds a copy whose reference
 * trap and index list are new objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class PressureTileTrapMemberData : TileMemberData {

	float m_timeTo;
	public float TimeTo {
		set {
			m_timeTo = value;
		}
		get {
			return m_timeTo;
		}
	}

	/// <summary>
	/// One entry per affected cell; TrapAmout's setter keeps this count equal to the trap amount by
	/// appending Index(0,0) entries or dropping entries from the end.
	/// </summary>
	List<Index> m_areaOfEffectIndex = new List<Index>();
	public List<Index> AreaOfEffectIndex {
		set {
			m_areaOfEffectIndex = value;
		}
		get {
			return m_areaOfEffectIndex;
		}
	}

	/// <summary>
	/// Only Damage, SlowedRounds, SnaredRounds and SpecificStone of this trap are used, copied onto
	/// the tile's TrapData.
	/// </summary>
	TrapTileMemberData m_referenceTrap = new TrapTileMemberData();
	public TrapTileMemberData ReferenceTrap {
		set {
			m_referenceTrap = value;
		}
		get {
			return m_referenceTrap;
		}
	}

	//keep in mind if you reduce the amount you must remove the correct areaOfEffectIndex
	int m_trapAmout;
	/// <summary>
	/// Clamps to 0..23 before resizing AreaOfEffectIndex, so an entry of 30 gives 23 entries and -4
	/// gives none. Growing appends Index(0,0) and shrinking removes from the end, so the surviving
	/// entries keep their values. The setter is protected, so within this file only SetAllVariables
	/// changes the amount this way.
	/// </summary>
	public int TrapAmout {
		protected set {
			m_trapAmout = value;
			m_trapAmout = Mathf.Clamp(m_trapAmout, 0, 23);
			if(m_trapAmout > m_areaOfEffectIndex.Count) {
				int amountToAdd = m_trapAmout - m_areaOfEffectIndex.Count;
				for(int i = 0; i < amountToAdd; i++) {
					m_areaOfEffectIndex.Add(new Index(0,0));
				}
			}else if(m_trapAmout < m_areaOfEffectIndex.Count) {
				int amountToRemove = m_areaOfEffectIndex.Count - m_trapAmout;
				for(int i = 0; i < amountToRemove && m_areaOfEffectIndex.Count > 0; i++) {
					m_areaOfEffectIndex.RemoveAt(m_areaOfEffectIndex.Count - 1);
				}
			}
		}
		get {
			return m_trapAmout;
		}
	}

	/// <summary>
	/// Parses the strings from the editor fields and runs after every draw, so a new amount typed
	/// this pass resizes the list that the next draw lays out.
	/// </summary>
	void SetAllVariables(string p_timeTo, string p_trapAmount, string p_trapDamage, string p_trapSlowedRounds, string p_trapSnaredRounds) {
		m_timeTo = StageData.StringToFloat(p_timeTo);
		TrapAmout = StageData.StringToInt(p_trapAmount);
		m_referenceTrap.Damage = StageData.StringToInt(p_trapDamage);
		m_referenceTrap.SlowedRounds = StageData.StringToInt(p_trapSlowedRounds);
		m_referenceTrap.SnaredRounds = StageData.StringToInt(p_trapSnaredRounds);
	}

	public override void SetInOriginalTile (TileMember p_tile) {
		base.SetInOriginalTile (p_tile);

		// Only a PressureTileTrap receives these values; any other component is left as the base
		// call left it.
		if(p_tile != null && p_tile is PressureTileTrap) {
			PressureTileTrap pressureTile = (PressureTileTrap)p_tile;
			pressureTile.timeTo = TimeTo;
			// The Index list is converted through Index.ListOfIndexToListOfVector2 and stored on
			// the tile as an array.
			pressureTile.areaOfEffect = Index.ListOfIndexToListOfVector2(AreaOfEffectIndex).ToArray();
			pressureTile.TrapData.Damage = ReferenceTrap.Damage;
			pressureTile.TrapData.SlowedRounds = ReferenceTrap.SlowedRounds;
			pressureTile.TrapData.SnaredRounds = ReferenceTrap.SnaredRounds;
			pressureTile.TrapData.SpecificStone = ReferenceTrap.SpecificStone;
		}
	}

	/// <summary>
	/// Lays out rows 25 pixels high inside one group: the index boxes at y 0; timeTo, Damage,
	/// SlowedRounds, SnaredRounds and trapAmout at y 25 to 125; one row per area entry from y 150;
	/// then the two previous/next rows.
	/// </summary>
	public override Rect DrawTileMemberDataUI (Rect p_referenceRect) {
		int trapAmount = m_trapAmout == 0 ? 1 : m_trapAmout;

		Rect rectBoxIndex = new Rect(0,0,75,25);

		//LABEL
		Rect rectLabelHealth = new Rect(0, rectBoxIndex.height, 200, 25);
		//VALUE
		Rect rectTextHealth = new Rect(rectLabelHealth.width,rectLabelHealth.y,100, rectLabelHealth.height);
		Rect rectLabelColor = new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height * 5, rectLabelHealth.width, rectLabelHealth.height);
		Rect rectTextColor = new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height * 5, rectTextHealth.width, rectTextHealth.height);
		// Height is 25*6 + 25*amount + 50. With an amount of 2 that is 250, which covers the area
		// rows at 150 and 175 and the previous/next rows at 200 and 225.
		Rect rectContainer = new Rect(0,p_referenceRect.y, p_referenceRect.width, rectLabelHealth.height * 6 + rectLabelColor.height * m_trapAmout + 50f);

		GUI.BeginGroup (rectContainer);
		DrawIndexUI (rectBoxIndex);
		//timeTo
		string timeTo = GenericDraw.DrawBoxPlusTextField (rectLabelHealth, rectTextHealth, "timeTo", m_timeTo.ToString());
		//ReferenceTrap.Damage
		string damage = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height, rectLabelHealth.width, rectLabelHealth.height), 
		                                             new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height, rectTextHealth.width, rectTextHealth.height), "Damage", m_referenceTrap.Damage.ToString());
		//ReferenceTrap.SlowedRounds
		string slowedRounds = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height * 2, rectLabelHealth.width, rectLabelHealth.height), 
		                                                   new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height * 2, rectTextHealth.width, rectTextHealth.height), "SlowedRounds", m_referenceTrap.SlowedRounds.ToString());
		//ReferenceTrap.SnaredRounds
		string snaredRounds = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height * 3, rectLabelHealth.width, rectLabelHealth.height), 
		                                                    new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height * 3, rectTextHealth.width, rectTextHealth.height), "SnaredRounds", m_referenceTrap.SnaredRounds.ToString());
		//trap Amount
		string trapAmount2Str = GenericDraw.DrawBoxPlusTextField (new Rect(rectLabelHealth.x,rectLabelHealth.y + rectLabelHealth.height * 4, rectLabelHealth.width, rectLabelHealth.height), 
		                                                    new Rect(rectTextHealth.x,rectTextHealth.y + rectTextHealth.height * 4, rectTextHealth.width, rectTextHealth.height), "trapAmout", m_trapAmout.ToString());
		//AreaOfEffectIndex
		for(int i = 0; i < m_areaOfEffectIndex.Count; i++) {
			// Each area row splits the 300-pixel width into label 100, X field 50, label 100 and Y
			// field 50, placed at x 0, 100, 150 and 250.
			float aux = i;
			float widthBase = rectLabelHealth.width / 2;
			float widthBase2 = rectTextHealth.width / 2;
			float yBase = rectLabelColor.y + aux * rectLabelColor.height;
			float yBase2 = rectTextColor.y + aux * rectTextColor.height;

			string indexX = GenericDraw.DrawBoxPlusTextField(new Rect(rectLabelColor.x,yBase, widthBase, rectLabelColor.height), 
			                                          new Rect(widthBase,yBase2, widthBase2, rectTextColor.height), 
			                                          i.ToString() + " indexX", m_areaOfEffectIndex[i].X.ToString());
			string indexY = GenericDraw.DrawBoxPlusTextField(new Rect(widthBase + widthBase2,yBase, widthBase, rectLabelColor.height), 
			                                          new Rect(widthBase*2 + widthBase2,yBase2, widthBase2, rectTextColor.height), 
			                                          i.ToString() + " indexY", m_areaOfEffectIndex[i].Y.ToString());

			// Writes the parsed pair back on every pass, replacing the Index object held at this
			// slot.
			m_areaOfEffectIndex[i] = new Index(StageData.StringToInt(indexX), StageData.StringToInt(indexY));
		}

		// Placed just below the last area row; with no entries it sits at y 150.
		Rect rectPrevious = new Rect(0, rectTextColor.y + rectTextColor.height * m_areaOfEffectIndex.Count, 75, 25);

		DrawPreviousNext (rectPrevious);

		GUI.EndGroup ();

		// Runs after EndGroup, so every value applied here was read during this same pass.
		SetAllVariables (timeTo, trapAmount2Str, damage, slowedRounds, snaredRounds);

		// Returns a rect starting right below this panel, so the caller can stack the next panel
		// under it.
		return new Rect(rectContainer.x, rectContainer.y + rectContainer.height, rectContainer.width, rectContainer.height);
	}

	public override TileMemberData Clone () {
		PressureTileTrapMemberData clone = new PressureTileTrapMemberData();

		clone.TimeTo = TimeTo;
		// The reference trap goes through its own Clone, so the copy does not share this object.
		clone.ReferenceTrap = ReferenceTrap.Clone() as TrapTileMemberData;
		clone.AreaOfEffectIndex = new List<Index>();

		// Each Index is rebuilt with the copy constructor, so editing the clone's area leaves this
		// list intact.
		foreach(Index index in AreaOfEffectIndex) {
			Index aux = new Index(index);
			clone.AreaOfEffectIndex.Add(aux);
		}
		// Set on the field rather than through TrapAmout, so the list built above is kept exactly
		// as built and no clamp is applied.
		clone.m_trapAmout = m_trapAmout;

		return clone;
	}
}
