/*
 * Keeps a door tile's type string, tint color and depth, edits them through a five-row text form
 * and applies them to the placed DoorTile and its tk2dSprite. On each draw pass the typed strings
 * go to SetAllVariables, which clamps each color channel into 0–1 with alpha fixed at 1. It
 * refreshes the board cell only when depth changed. Clone copies the three values into a new
 * instance.
 */
using UnityEngine;
using System;

[Serializable]
public class DoorTileMemberData : TileMemberData {
		[SerializeField]
		private float m_depth;
		/// <summary>
		/// New door data starts with the type text "None" and a white tint.
		/// </summary>
		[SerializeField]
		private string m_objectType = "None";
		[SerializeField]
		private Color m_blendColor = Color.white;

		public DoorTileMemberData () : base()
		{}

		public string ObjectType
		{
			get
			{
				return m_objectType;
			}
			set
			{
				m_objectType = value;
			}
		}

		public Color BlendColor
		{
			get
			{
				return m_blendColor;
			}
			set
			{
				m_blendColor = value;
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

		private void SetAllVariables (string p_objectType, string p_blendColorR, string p_blendColorG, string p_blendColorB, string p_depth)
		{
				this.m_objectType = p_objectType;
				// Each channel is parsed and then clamped, e.g. "1.7" becomes 1 and "-0.2" becomes
				// 0. Alpha is always forced to 1, so this form cannot set transparency.
				this.m_blendColor = new Color(Mathf.Clamp01(StageData.StringToFloat(p_blendColorR)),Mathf.Clamp01(StageData.StringToFloat(p_blendColorG)),Mathf.Clamp01(StageData.StringToFloat(p_blendColorB)), 1); //obtaining the real rgb values

				float tempDepth = StageData.StringToFloat (p_depth);
				// Only a depth change triggers a board refresh; type and color are stored without
				// one.
				if (tempDepth != this.m_depth) {
						this.m_depth = tempDepth;
						Index myIndex = this.MyIndex; //DO NOT DELETE
						GameBoardEditor.Instance.Board [myIndex.X] [myIndex.Y].Refresh();
				}
		}

		public override void SetInOriginalTile (TileMember p_tile)
		{
				base.SetInOriginalTile (p_tile);
				if (p_tile != null && p_tile is DoorTile) {
						DoorTile tempTile = (DoorTile)p_tile;
						tempTile.doorType = ObjectType;
						// The tint is applied only if the door's GameObject has a tk2dSprite.
						// Without one, the color is skipped while type and depth still apply.
						tk2dSprite sprite = tempTile.gameObject.GetComponent<tk2dSprite> ();
						if (sprite != null) {
								sprite.color = BlendColor;
						}
						tempTile.depth = Depth;
				}
		}

		/// <summary>
		/// Rows are 25 tall: index at y 0, type 25, red 50, green 75, blue 100, depth 125 and
		/// previous/next 150, in a panel 200 tall. Text fields are a fixed 100 wide beside 200-wide
		/// labels.
		/// </summary>
		public override Rect DrawTileMemberDataUI (Rect p_referenceRect)
		{
				Rect IndexLabelRect = new Rect (0, 0, 75, 25);
				Rect objectTypeLabelRect = new Rect (0, IndexLabelRect.height, 200, 25);
				Rect objectTypeTextFieldRect = new Rect (objectTypeLabelRect.width, objectTypeLabelRect.y, 100, objectTypeLabelRect.height);
				Rect previousNextRect = new Rect (0f, objectTypeTextFieldRect.y + objectTypeTextFieldRect.height * 5, 75, 25);
				Rect controlRect = new Rect (0, p_referenceRect.y, p_referenceRect.width, objectTypeLabelRect.height * 8);

				string newObjectTypeTemp = string.Empty;
				string newBlendColorRTemp = string.Empty;
				string newBlendColorGTemp = string.Empty;
				string newBlendColorBTemp = string.Empty;
				string newDepthTemp = string.Empty;
				
				GUI.BeginGroup (controlRect);
				this.DrawIndexUI (IndexLabelRect);
				newObjectTypeTemp = GenericDraw.DrawBoxPlusTextField (objectTypeLabelRect, objectTypeTextFieldRect, "objectType", this.m_objectType);
				// The field shows the stored, already clamped channel, so an out-of-range entry
				// snaps back into 0–1 on the next pass.
				newBlendColorRTemp = GenericDraw.DrawBoxPlusTextField (
						new Rect (objectTypeLabelRect.x, objectTypeLabelRect.y + objectTypeLabelRect.height, objectTypeLabelRect.width, objectTypeLabelRect.height), 
						new Rect (objectTypeTextFieldRect.x, objectTypeTextFieldRect.y + objectTypeTextFieldRect.height, objectTypeTextFieldRect.width, objectTypeTextFieldRect.height), 
						"blendColorR", this.m_blendColor.r.ToString ());
				newBlendColorGTemp = GenericDraw.DrawBoxPlusTextField (
						new Rect (objectTypeLabelRect.x, objectTypeLabelRect.y + objectTypeLabelRect.height * 2, objectTypeLabelRect.width, objectTypeLabelRect.height), 
						new Rect (objectTypeTextFieldRect.x, objectTypeTextFieldRect.y + objectTypeTextFieldRect.height * 2, objectTypeTextFieldRect.width, objectTypeTextFieldRect.height), 
						"blendColorG", this.m_blendColor.g.ToString ());
				newBlendColorBTemp = GenericDraw.DrawBoxPlusTextField (
						new Rect (objectTypeLabelRect.x, objectTypeLabelRect.y + objectTypeLabelRect.height * 3, objectTypeLabelRect.width, objectTypeLabelRect.height), 
						new Rect (objectTypeTextFieldRect.x, objectTypeTextFieldRect.y + objectTypeTextFieldRect.height * 3, objectTypeTextFieldRect.width, objectTypeTextFieldRect.height), 
						"blendColorB", this.m_blendColor.b.ToString ());
				
				newDepthTemp = GenericDraw.DrawBoxPlusTextField (
						new Rect (objectTypeLabelRect.x, objectTypeLabelRect.y + objectTypeLabelRect.height * 4, objectTypeLabelRect.width, objectTypeLabelRect.height), 
						new Rect (objectTypeTextFieldRect.x, objectTypeTextFieldRect.y + objectTypeTextFieldRect.height * 4, objectTypeTextFieldRect.width, objectTypeTextFieldRect.height), 
						"depth", this.m_depth.ToString ());
				this.DrawPreviousNext (previousNextRect);
				GUI.EndGroup ();
				
				this.SetAllVariables (newObjectTypeTemp, newBlendColorRTemp, newBlendColorGTemp, newBlendColorBTemp , newDepthTemp);
				return new Rect (controlRect.x, controlRect.y + controlRect.height, controlRect.width, controlRect.height);	
		}

		/// <summary>
		/// Copies type, tint and depth; Color is a struct, so the clone gets its own color value.
		/// </summary>
		public override TileMemberData Clone ()
		{
				return new DoorTileMemberData () {
						ObjectType = this.ObjectType,
						BlendColor = this.BlendColor,
						Depth = this.Depth
				};
		}
}
