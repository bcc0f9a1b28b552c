/*
 * Holds the editor settings for a bonus tile: refill amount, shield health and duration, depth and
 * a double-gauge flag. It draws them as an immediate-mode form and pushes them onto the placed
 * BonusTile. Each DrawTileMemberDataUI pass shows the stored values, reads back the edited text
 * and hands it to SetAllVariables, which parses it and refreshes the board cell only when depth or
 * the flag changed. SetInOriginalTile copies the stored values onto the live tile, and Clone
 * builds a detached copy.
 */
using UnityEngine;
using System;

[Serializable]
public class BonusTileMemberData : TileMemberData
{
		[SerializeField]
		private int m_healthToRefill;
		[SerializeField]
		private int m_shieldHealth;
		[SerializeField]
		private float m_shieldTime;
		[SerializeField]
		private float m_depth;
		[SerializeField]
		private bool m_doubleGauge;

		public BonusTileMemberData (): base()
		{}

		public int HealthToRefill
		{
			get
			{
				return m_healthToRefill;
			}
			set
			{
				m_healthToRefill = value;
			}
		}
		public int ShieldHealth
		{
			get
			{
				return m_shieldHealth;
			}
			set
			{
				m_shieldHealth = value;
			}
		}
		public float ShieldTime
		{
			get
			{
				return m_shieldTime;
			}
			set
			{
				m_shieldTime = value;
			}
		}
		public float Depth
		{
			get
			{
				return m_depth;
			}
			set
			{
				m_depth = value;
			}
		}
		public bool DoubleGauge
		{
			get
			{
				return m_doubleGauge;
			}
			set
			{
				m_doubleGauge = value;
			}
		}

		/// <summary>
		/// Runs on every UI pass with the raw text from the form, so refill, shield health and
		/// shield time are overwritten each time. Depth and the flag are compared first because a
		/// change to either needs the board cell at MyIndex redrawn. For example, with stored depth
		/// 2, typing "2" again skips Refresh, while "3" stores the new depth and flag and
		/// refreshes.
		/// </summary>
		private void SetAllVariables (string p_healthToRefill,string p_shieldHealth,string p_shieldTime,string p_depth, bool p_doubleGauge)
		{
				this.m_healthToRefill = StageData.StringToInt(p_healthToRefill);
				this.m_shieldHealth = StageData.StringToInt (p_shieldHealth);
				this.m_shieldTime = StageData.StringToFloat (p_shieldTime);
				float tempDepth = StageData.StringToFloat (p_depth);
				bool tempDoubleGauge = p_doubleGauge;
				if (tempDepth != this.m_depth || tempDoubleGauge != this.m_doubleGauge) {
						this.m_depth = tempDepth;
						this.m_doubleGauge = tempDoubleGauge;
						Index myIndex = this.MyIndex; //DO NOT DELETE
						GameBoardEditor.Instance.Board [myIndex.X] [myIndex.Y].Refresh();
				}
		}

		public override void SetInOriginalTile (TileMember p_tile)
		{
				base.SetInOriginalTile(p_tile);
				// The base data is applied to any tile, but the bonus fields are written only when
				// the tile really is a BonusTile, so other tile types pass through unchanged.
				if (p_tile != null && p_tile is BonusTile) {
						BonusTile tempTile = (BonusTile)p_tile;
						tempTile.healthToRefill = this.HealthToRefill;
						tempTile.shieldHealth = this.ShieldHealth;
						tempTile.shieldTime = this.ShieldTime;
						tempTile.depth = this.Depth;
						tempTile.doubleGauge = this.DoubleGauge;
				}
		}

		/// <summary>
		/// Lays out rows 25 units tall inside a group: index at y 0, refill 25, shield health 50,
		/// shield time 75, depth 100, toggle 125 and previous/next 150, in a panel 200 tall. The
		/// returned rect starts just below this panel so the caller can stack the next one.
		/// </summary>
		public override Rect DrawTileMemberDataUI (Rect p_referenceRect)
		{
				Rect IndexLabelRect = new Rect (0f, 0f, 75f, 25f);
				Rect healthRefillLabelRect = new Rect (0f, IndexLabelRect.height, 200f, 25f);
				// Text fields fill whatever width remains after the 200-wide label, e.g. a
				// 350-wide reference leaves 150.
				Rect healthRefillTextFieldRect = new Rect (healthRefillLabelRect.width, healthRefillLabelRect.y, p_referenceRect.width - healthRefillLabelRect.width, healthRefillLabelRect.height);
				Rect doubleGaugeToggleRect = new Rect (0f, healthRefillLabelRect.height * 5, healthRefillLabelRect.width, healthRefillLabelRect.height);
				Rect previousNextRect = new Rect (0f, doubleGaugeToggleRect.y + doubleGaugeToggleRect.height, 75f, 25f);


				Rect controlRect = new Rect (0f, p_referenceRect.y, p_referenceRect.width, healthRefillLabelRect.height * 8);

				string newHealthToRefillTemp = string.Empty;
				string newShieldHealthTemp = string.Empty;
				string newShieldTimeTemp = String.Empty;
				string newDepthTemp = String.Empty;
				bool newDoubleGaugeTemp = false;

				// Rects drawn inside the group are relative to controlRect, so only the group
				// itself follows p_referenceRect.y; its x is always 0.
				GUI.BeginGroup (controlRect);
				this.DrawIndexUI (IndexLabelRect);
				newHealthToRefillTemp = GenericDraw.DrawBoxPlusTextField (healthRefillLabelRect, healthRefillTextFieldRect, "healthToRefill", this.m_healthToRefill.ToString ());

				newShieldHealthTemp = GenericDraw.DrawBoxPlusTextField (
						new Rect (healthRefillLabelRect.x, healthRefillLabelRect.y + healthRefillLabelRect.height, healthRefillLabelRect.width, healthRefillLabelRect.height), 
						new Rect (healthRefillTextFieldRect.x, healthRefillTextFieldRect.y + healthRefillTextFieldRect.height, healthRefillTextFieldRect.width, healthRefillTextFieldRect.height), 
						"shieldHealth", this.m_shieldHealth.ToString ());
				
				newShieldTimeTemp = GenericDraw.DrawBoxPlusTextField (
						new Rect (healthRefillLabelRect.x, healthRefillLabelRect.y + healthRefillLabelRect.height * 2, healthRefillLabelRect.width, healthRefillLabelRect.height), 
						new Rect (healthRefillTextFieldRect.x, healthRefillTextFieldRect.y + healthRefillTextFieldRect.height * 2, healthRefillTextFieldRect.width, healthRefillTextFieldRect.height), 
						"shieldTime", this.m_shieldTime.ToString ());

				newDepthTemp = GenericDraw.DrawBoxPlusTextField (
						new Rect (healthRefillLabelRect.x, healthRefillLabelRect.y + healthRefillLabelRect.height * 3, healthRefillLabelRect.width, healthRefillLabelRect.height), 
						new Rect (healthRefillTextFieldRect.x, healthRefillTextFieldRect.y + healthRefillTextFieldRect.height * 3, healthRefillTextFieldRect.width, healthRefillTextFieldRect.height), 
						"depth", this.m_depth.ToString ());

				newDoubleGaugeTemp = GUI.Toggle (doubleGaugeToggleRect, m_doubleGauge, "doubleGauge");

				this.DrawPreviousNext (previousNextRect);
				GUI.EndGroup ();

				// The edited strings are applied only after the whole form is drawn, so every
				// field in this pass showed the values from before the edit.
				this.SetAllVariables (newHealthToRefillTemp, newShieldHealthTemp, newShieldTimeTemp, newDepthTemp, newDoubleGaugeTemp);
				return new Rect (controlRect.x, controlRect.y + controlRect.height, controlRect.width, controlRect.height);
		}

		/// <summary>
		/// Copies only the five values declared in this class; base-class state comes from the
		/// parameterless constructor.
		/// </summary>
		public override TileMemberData Clone ()
		{
				return new BonusTileMemberData () {
						HealthToRefill = this.HealthToRefill,
						ShieldHealth = this.ShieldHealth,
						ShieldTime = this.ShieldTime,
						Depth = this.Depth,
						DoubleGauge = this.DoubleGauge
				};
		}
}
