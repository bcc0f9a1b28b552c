/*
 * Holds the randomisation settings for a mystery tile. These are chances for what the tile
 * becomes, chances for bonus and trap sub-types, min/max ranges for shield time, refill, damage,
 * snare and slow rounds, and a depth. A 20-row text form shows them, and SetAllVariables parses
 * the edits back on every pass, refreshing the board cell when depth changes. SetInOriginalTile
 * copies everything to the placed MysteryTile, replacing an all-zero group of sub-type chances
 * with 1 each. Clone copies all twenty property values into a new instance.
 */
using UnityEngine;
using System;


[Serializable]
public class MysteryTileMemberData : TileMemberData {

		/// <summary>
		/// Form row 0, parsed as a float and copied to the tile's bonusTileChance.
		/// </summary>
		[SerializeField]
		private float m_bonusTileChance;
		/// <summary>
		/// Form row 1, copied to the tile's trapTileChance.
		/// </summary>
		[SerializeField]
		private float m_trapTileChance;
		/// <summary>
		/// Form row 2, copied to the tile's doubleDiceChance.
		/// </summary>
		[SerializeField]
		private float m_doubleDiceChance;
		/// <summary>
		/// Form row 3, copied to the tile's reverseChance with no fallback.
		/// </summary>
		[SerializeField]
		private float m_reverseChance;
		/// <summary>
		/// Form row 4; one of three bonus sub-type chances that fall back to 1 each when all three
		/// are zero.
		/// </summary>
		[SerializeField]
		private float m_healthBonusChance;
		/// <summary>
		/// Form row 5; the second member of the bonus sub-type group that shares the all-zero
		/// fallback.
		/// </summary>
		[SerializeField]
		private float m_shieldBonusChance;
		/// <summary>
		/// Form row 8; written to the tile's doubleGaugeBonusChance as the third member of the
		/// bonus fallback group.
		/// </summary>
		[SerializeField]
		private float m_doubleGaugeChance;
		/// <summary>
		/// Form row 6; together with the snare chance it forms the trap pair that falls back to 1
		/// each when both are zero.
		/// </summary>
		[SerializeField]
		private float m_trapDamageChance;
		/// <summary>
		/// Form row 7; the other half of the trap pair.
		/// </summary>
		[SerializeField]
		private float m_trapSnareChance;
		[SerializeField]
		private float m_trapSlowChance;
		/// <summary>
		/// Rows 9 and 10 hold the shield time range. Both are stored and copied exactly as parsed;
		/// this class does not compare min with max.
		/// </summary>
		[SerializeField]
		private float m_minShieldTime;
		[SerializeField]
		private float m_maxShieldTime;
		/// <summary>
		/// Rows 11 and 12 hold the integer refill range, parsed with StringToInt.
		/// </summary>
		[SerializeField]
		private int m_minHealthToRefill;
		[SerializeField]
		private int m_maxHealthToRefill;
		/// <summary>
		/// Rows 13 and 14 hold the integer damage range.
		/// </summary>
		[SerializeField]
		private int m_minDamage;
		[SerializeField]
		private int m_maxDamage;
		/// <summary>
		/// Rows 15 and 16; written to the tile's minSnaredRounds and maxSnaredRounds.
		/// </summary>
		[SerializeField]
		private int m_minSnared;
		[SerializeField]
		private int m_maxSnared;
		/// <summary>
		/// Rows 17 and 18; written to the tile's minSlowedRounds and maxSlowedRounds.
		/// </summary>
		[SerializeField]
		private int m_minSlowed;
		[SerializeField]
		private int m_maxSlowed;
		/// <summary>
		/// Form row 19; the only value here whose change triggers a board refresh.
		/// </summary>
		[SerializeField]
		private float m_depth;

		public MysteryTileMemberData () : base()
		{}

		/// <summary>
		/// The properties below are plain pass-throughs used by Clone and SetInOriginalTile. Unlike
		/// SetAllVariables, setting Depth through them never refreshes the board.
		/// </summary>
		public float BonusTileChance {
			get {
				return m_bonusTileChance;
			}
			set {
				m_bonusTileChance = value;
			}
		}

		public float TrapTileChance {
			get {
				return m_trapTileChance;
			}
			set {
				m_trapTileChance = value;
			}
		}

		public float HealthBonusChance
		{
			get
			{
				return m_healthBonusChance;
			}
			set
			{
				m_healthBonusChance = value;
			}
		}

		public float ShieldBonusChance
		{
			get
			{
				return m_shieldBonusChance;
			}
			set
			{
				m_shieldBonusChance = value;
			}
		}

		public float TrapDamageChance
		{
			get
			{
				return m_trapDamageChance;
			}
			set
			{
				m_trapDamageChance = value;
			}
		}

		public float TrapSnareChance
		{
			get
			{
				return m_trapSnareChance;
			}
			set
			{
				m_trapSnareChance = value;
			}
		}

		public float DoubleGaugeChance
		{
			get
			{
				return m_doubleGaugeChance;
			}
			set
			{
				m_doubleGaugeChance = value;
			}
		}

		public float DoubleDiceChance {
			get {
				return m_doubleDiceChance;
			}
			set {
				m_doubleDiceChance = value;
			}
		}

		public float ReverseChance {
			get {
				return m_reverseChance;
			}
			set {
				m_reverseChance = value;
			}
		}

		public float MinShieldTime
		{
			get
			{
				return m_minShieldTime;
			}
			set
			{
				m_minShieldTime = value;
			}
		}

		public float MaxShieldTime
		{
			get
			{
				return m_maxShieldTime;
			}
			set
			{
				m_maxShieldTime = value;
			}
		}

		public int MinHealthToRefill
		{
			get
			{
				return m_minHealthToRefill;
			}
			set
			{
				m_minHealthToRefill = value;
			}
		}

		public int MaxHealthToRefill
		{
			get
			{
				return m_maxHealthToRefill;
			}
			set
			{
				m_maxHealthToRefill = value;
			}
		}

		public int MinDamage
		{
			get
			{
				return m_minDamage;
			}
			set
			{
				m_minDamage = value;
			}
		}

		public int MaxDamage
		{
			get
			{
				return m_maxDamage;
			}
			set
			{
				m_maxDamage = value;
			}
		}

		public int MinSnared
		{
			get
			{
				return m_minSnared;
			}
			set
			{
				m_minSnared = value;
			}
		}

		public int MaxSnared
		{
			get
			{
				return m_maxSnared;
			}
			set
			{
				m_maxSnared = value;
			}
		}

		public int MinSlowed
		{
			get
			{
				return m_minSlowed;
			}
			set
			{
				m_minSlowed = value;
			}
		}

		public int MaxSlowed
		{
			get
			{
				return m_maxSlowed;
			}
			set
			{
				m_maxSlowed = value;
			}
		}

		public float Depth {
			get {
				return m_depth;
			}
			set {
				m_depth = value;
			}
		}

		/// <summary>
		/// Takes the raw text of all twenty form fields in a parameter order that differs from the
		/// on-screen row order. A new field must therefore be added at matching positions both in
		/// this signature and in the call at the end of DrawTileMemberDataUI. Chances and shield
		/// times parse as floats and the ranges as ints. Every value is overwritten on each pass,
		/// but only a depth that differs from the stored one refreshes the board cell at MyIndex.
		/// </summary>
		private void SetAllVariables (string p_bonusTileChance, string p_trapTileChance, string p_healthBonusChance, string p_shieldBonusChance,
		                              string p_trapDamageChance, string p_trapSnareChance, string p_doubleGaugeChance, string p_doubleDiceChance, string p_reverseChance,
		                              string p_minShieldTime, string p_maxShieldTime, string p_minHealthToRefill, string p_maxHealthToRefill, string p_minDamage, string p_maxDamage,
		                              string p_minSnared, string p_maxSnared, string p_minSlowed, string p_maxSlowed, string p_depth)
		{
				this.m_bonusTileChance = StageData.StringToFloat(p_bonusTileChance);
				this.m_trapTileChance = StageData.StringToFloat(p_trapTileChance);
				this.m_healthBonusChance = StageData.StringToFloat(p_healthBonusChance);
				this.m_shieldBonusChance = StageData.StringToFloat(p_shieldBonusChance);
				this.m_trapDamageChance = StageData.StringToFloat(p_trapDamageChance);
				this.m_trapSnareChance = StageData.StringToFloat(p_trapSnareChance);
				this.m_doubleGaugeChance = StageData.StringToFloat(p_doubleGaugeChance);
				this.m_doubleDiceChance = StageData.StringToFloat(p_doubleDiceChance);
				this.m_reverseChance = StageData.StringToFloat(p_reverseChance);
				this.m_minShieldTime = StageData.StringToFloat(p_minShieldTime);
				this.m_maxShieldTime = StageData.StringToFloat(p_maxShieldTime);
				this.m_minHealthToRefill = StageData.StringToInt(p_minHealthToRefill);
				this.m_maxHealthToRefill = StageData.StringToInt(p_maxHealthToRefill);
				this.m_minDamage = StageData.StringToInt(p_minDamage);
				this.m_maxDamage = StageData.StringToInt(p_maxDamage);
				this.m_minSnared = StageData.StringToInt(p_minSnared);
				this.m_maxSnared = StageData.StringToInt(p_maxSnared);
				this.m_minSlowed = StageData.StringToInt(p_minSlowed);
				this.m_maxSlowed = StageData.StringToInt(p_maxSlowed);

				// Example: with stored depth 1.5, the text "1.5" parses equal and no refresh
				// happens. "2" stores 2 and calls Refresh on Board[X][Y].
				float tempDepth = StageData.StringToFloat (p_depth);
				if (tempDepth != this.m_depth) {
						this.m_depth = tempDepth;
						Index myIndex = this.MyIndex; //DO NOT DELETE
						GameBoardEditor.Instance.Board [myIndex.X] [myIndex.Y].Refresh();
				}
		}

		/// <summary>
		/// Copies everything onto the mystery tile.
		/// </summary>
		public override void SetInOriginalTile (TileMember p_tile)
		{
				// The base data is applied to any tile; the mystery settings are written only when
				// the tile is a MysteryTile.
				base.SetInOriginalTile (p_tile);
				if (p_tile != null && p_tile is MysteryTile) {
						MysteryTile tempTile = (MysteryTile)p_tile;
						tempTile.bonusTileChance = this.BonusTileChance;
						tempTile.trapTileChance = this.TrapTileChance;
						tempTile.doubleDiceChance = this.DoubleDiceChance;
						// Checking if there are chances for all bonus types, if not fixing the value to the default ones
						if(this.HealthBonusChance == 0f && this.ShieldBonusChance == 0f && this.DoubleGaugeChance == 0f){
							// When all three are zero, the tile gets 1 for health, shield and
							// double gauge alike.
							tempTile.healthBonusChance = tempTile.shieldBonusChance = tempTile.doubleGaugeBonusChance = 1f;
						}else{
							// The fallback is all-or-nothing: for example, 0, 0 and 0.5 take this
							// branch and leave health and shield at 0 on the tile.
							tempTile.healthBonusChance = this.HealthBonusChance;
							tempTile.shieldBonusChance = this.ShieldBonusChance;
							tempTile.doubleGaugeBonusChance = this.DoubleGaugeChance;
						}
						// Checking if there are chances for all breadcrumb's types, if not fixing the value to the default ones
						if(this.TrapDamageChance == 0f && this.TrapSnareChance == 0f){
							// Both zero become 1 each. A single non-zero value, e.g. damage 0 and
							// snare 0.3, takes the else branch and is copied unchanged.
							tempTile.trapDamageChance = tempTile.trapSnareChance = 1f;
						}else{
							tempTile.trapDamageChance = this.TrapDamageChance;
							tempTile.trapSnareChance = this.TrapSnareChance;
						}
						// The remaining values, including reverse chance, every range and depth,
						// are copied with no fallback, so zeros reach the tile as zeros.
						tempTile.reverseChance = this.ReverseChance;
						tempTile.minShieldTime = this.MinShieldTime;
						tempTile.maxShieldTime = this.MaxShieldTime;
						tempTile.minHealthToRefill = this.MinHealthToRefill;
						tempTile.maxHealthToRefill = this.MaxHealthToRefill;
						tempTile.minDamage = this.MinDamage;
						tempTile.maxDamage = this.MaxDamage;
						tempTile.minSnaredRounds = this.MinSnared;
						tempTile.maxSnaredRounds = this.MaxSnared;
						tempTile.minSlowedRounds = this.MinSlowed;
						tempTile.maxSlowedRounds = this.MaxSlowed;
						tempTile.depth = this.Depth;
				}
		}

		/// <summary>
		/// Twenty rows of 25 units follow the index label, with row k at y = 25 + 25k. Depth (row
		/// 19) therefore sits at 500 and previous/next at 525, in a panel 575 tall. Text fields are
		/// a fixed 100 wide beside 200-wide labels.
		/// </summary>
		public override Rect DrawTileMemberDataUI (Rect p_referenceRect)
		{
				Rect IndexLabelRect = new Rect(0,0,75,25);
				Rect optionLabelRect = new Rect(0,IndexLabelRect.height,200,25);
				Rect optionTextFieldRect = new Rect(optionLabelRect.width,optionLabelRect.y,100,optionLabelRect.height);
				Rect previousNextRect = new Rect(0f, optionTextFieldRect.y + optionTextFieldRect.height*20,75,25);
				Rect controlRect = new Rect(0,p_referenceRect.y,p_referenceRect.width,optionLabelRect.height * 23);
				// Each temporary starts empty and is assigned by its text field below before
				// SetAllVariables reads it.
				string newBonusTileChanceTemp = string.Empty;
				string newTrapTileChanceTemp = string.Empty;
				string newHealthBonusChanceTemp = string.Empty;
				string newShieldBonusChanceTemp = string.Empty;
				string newTrapDamageChanceTemp = string.Empty;
				string newTrapSnareChanceTemp = string.Empty;
				string newDoubleGaugeChanceTemp = string.Empty;
				string newDoubleDiceChanceTemp = string.Empty;
				string newReverseChanceTemp = string.Empty;
				string newMinShieldTimeTemp = string.Empty;
				string newMaxShieldTimeTemp = string.Empty;
				string newMinHealthToRefillTemp = string.Empty;
				string newMaxHealthToRefillTemp = string.Empty;
				string newMinDamageTemp = string.Empty;
				string newMaxDamageTemp = string.Empty;
				string newMinSnaredTemp = string.Empty;
				string newMaxSnaredTemp = string.Empty;
				string newMinSlowedTemp = string.Empty;
				string newMaxSlowedTemp = string.Empty;
				string newDepthTemp = string.Empty;
				
				GUI.BeginGroup(controlRect);
				this.DrawIndexUI(IndexLabelRect);
				
				// Rows on screen run as follows: tile chances, then double dice and reverse, then
				// bonus and trap sub-type chances, then the min/max ranges and depth. Values
				// travel in named variables, so this order need not match the SetAllVariables
				// parameters.
				newBonusTileChanceTemp = GenericDraw.DrawBoxPlusTextField(optionLabelRect, optionTextFieldRect, "bonusTileChance",this.m_bonusTileChance.ToString());
				newTrapTileChanceTemp = GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height, optionLabelRect.width, optionLabelRect.height), 
				                                                         new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                         "trapTileChance",this.m_trapTileChance.ToString());

				newDoubleDiceChanceTemp = GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 2, optionLabelRect.width, optionLabelRect.height), 
				                                                           new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 2, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                           "doubleDiceChance",this.m_doubleDiceChance.ToString());
				newReverseChanceTemp = GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 3, optionLabelRect.width, optionLabelRect.height), 
				                                                        new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 3, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                        "reverseChance",this.m_reverseChance.ToString());

				// Rows 4 to 8 hold the sub-type chances that SetInOriginalTile checks for the
				// all-zero fallback, with trap damage and snare (rows 6 and 7) placed between
				// shield and double gauge.
				newHealthBonusChanceTemp = GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 4, optionLabelRect.width, optionLabelRect.height), 
				                                                            new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 4, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                            "healthBonusChance",this.m_healthBonusChance.ToString());
				
				newShieldBonusChanceTemp = GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 5, optionLabelRect.width, optionLabelRect.height), 
				                                                            new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 5, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                            "shieldBonusChance",this.m_shieldBonusChance.ToString());

				newTrapDamageChanceTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 6, optionLabelRect.width, optionLabelRect.height), 
				                                                          new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 6, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                          "trapDamageChance",this.m_trapDamageChance.ToString());
								
				newTrapSnareChanceTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 7, optionLabelRect.width, optionLabelRect.height), 
				                                                         new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 7, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                         "trapSnareChance",this.m_trapSnareChance.ToString());

				newDoubleGaugeChanceTemp = GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 8, optionLabelRect.width, optionLabelRect.height), 
				                                                            new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 8, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                            "doubleGaugeChance",this.m_doubleGaugeChance.ToString());

				// Each min row sits directly above its max row from row 9 through row 18, so
				// paired bounds are edited side by side.
				newMinShieldTimeTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 9, optionLabelRect.width, optionLabelRect.height), 
				                                                       new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 9, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                       "minShieldTime",this.m_minShieldTime.ToString());
				newMaxShieldTimeTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 10, optionLabelRect.width, optionLabelRect.height), 
				                                                       new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height *10 , optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                       "maxShieldTime",this.m_maxShieldTime.ToString());

				newMinHealthToRefillTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 11, optionLabelRect.width, optionLabelRect.height), 
				                                                           new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 11, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                           "minHealthToRefill",this.m_minHealthToRefill.ToString());

				newMaxHealthToRefillTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 12, optionLabelRect.width, optionLabelRect.height), 
				                                                           new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 12, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                           "maxHealthToRefill",this.m_maxHealthToRefill.ToString());
				newMinDamageTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 13, optionLabelRect.width, optionLabelRect.height), 
				                                                   new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 13, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                   "minDamage",this.m_minDamage.ToString());
				newMaxDamageTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 14, optionLabelRect.width, optionLabelRect.height), 
				                                                   new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 14, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                   "maxDamage",this.m_maxDamage.ToString());

				newMinSnaredTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 15, optionLabelRect.width, optionLabelRect.height), 
				                                                   new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 15, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                   "minSnared",this.m_minSnared.ToString());
				newMaxSnaredTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 16, optionLabelRect.width, optionLabelRect.height), 
				                                                   new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 16, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                   "maxSnared",this.m_maxSnared.ToString());

				newMinSlowedTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 17, optionLabelRect.width, optionLabelRect.height), 
				                                                   new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 17, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                   "minSlowed",this.m_minSlowed.ToString());
				newMaxSlowedTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 18, optionLabelRect.width, optionLabelRect.height), 
				                                                   new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 18, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                                   "maxSlowed",this.m_maxSlowed.ToString());

				newDepthTemp= GenericDraw.DrawBoxPlusTextField(new Rect(optionLabelRect.x, optionLabelRect.y + optionLabelRect.height * 19, optionLabelRect.width, optionLabelRect.height), 
				                                               new Rect(optionTextFieldRect.x, optionTextFieldRect.y +  optionTextFieldRect.height * 19, optionTextFieldRect.width, optionTextFieldRect.height), 
				                                               "depth",this.m_depth.ToString());

				// Previous/next sits at 525, directly below the depth row at 500.
				this.DrawPreviousNext(previousNextRect);
				
				GUI.EndGroup();
				
				// Argument order here must mirror the SetAllVariables signature exactly. Every
				// argument is a plain string, so two swapped arguments would store each value
				// under the other's name without any error.
				this.SetAllVariables(newBonusTileChanceTemp, newTrapTileChanceTemp, newHealthBonusChanceTemp, newShieldBonusChanceTemp,
				                     newTrapDamageChanceTemp, newTrapSnareChanceTemp, newDoubleGaugeChanceTemp, newDoubleDiceChanceTemp, newReverseChanceTemp,
				                     newMinShieldTimeTemp, newMaxShieldTimeTemp, newMinHealthToRefillTemp, newMaxHealthToRefillTemp, newMinDamageTemp, newMaxDamageTemp,
				                     newMinSnaredTemp, newMaxSnaredTemp, newMinSlowedTemp, newMaxSlowedTemp, newDepthTemp);
				// Returns a rect starting 575 below this panel's top, for the caller's next panel.
				return new Rect(controlRect.x ,controlRect.y + controlRect.height, controlRect.width,controlRect.height);	
		}

		/// <summary>
		/// Fills a new instance through all twenty property setters; these store values without
		/// touching the board.
		/// </summary>
		public override TileMemberData Clone ()
		{
				return new MysteryTileMemberData () {
						BonusTileChance = this.BonusTileChance,
						TrapTileChance = this.TrapTileChance,
						HealthBonusChance = this.HealthBonusChance,
						ShieldBonusChance = this.ShieldBonusChance,
						TrapDamageChance = this.TrapDamageChance,
						TrapSnareChance = this.TrapSnareChance,
						DoubleGaugeChance = this.DoubleGaugeChance,
						DoubleDiceChance = this.DoubleDiceChance,
						ReverseChance = this.ReverseChance,
						MinShieldTime = this.MinShieldTime,
						MaxShieldTime = this.MaxShieldTime,
						MinHealthToRefill = this.MinHealthToRefill,
						MaxHealthToRefill = this.MaxHealthToRefill,
						MinDamage = this.MinDamage,
						MaxDamage = this.MaxDamage,
						MinSnared = this.MinSnared,
						MaxSnared = this.MaxSnared,
						MinSlowed = this.MinSlowed,
						MaxSlowed = this.MaxSlowed,
						Depth = this.Depth
				};
		}
}
