using UnityEngine;
using System;

[Serializable]
public class CrossroadsTileMemberData : TileMemberData
{
		[SerializeField]
		private Index m_alternativeNextTileIndex= new Index(0,0);

		public CrossroadsTileMemberData ():base()
		{}

		public Index AlternativeNextTileIndex
		{
				get
				{
						return m_alternativeNextTileIndex;
				}
				set
				{
						m_alternativeNextTileIndex = value;
				}
		}

		/// <summary>
		/// Assigns a newly built Index on every call instead of changing the existing one, so an
		/// Index handed out earlier by the getter keeps its old values.
		/// </summary>
		private void SetAllVariables(string p_alternativeNextTileIndexX,string p_alternativeNextTileIndexY)
		{
				this.m_alternativeNextTileIndex = new Index(StageData.StringToInt(p_alternativeNextTileIndexX), StageData.StringToInt(p_alternativeNextTileIndexY));
		}

		public override void SetInOriginalTile(TileMember p_tile)
		{
				base.SetInOriginalTile(p_tile);
				if(p_tile != null && p_tile is CrossroadsTile)
				{
						CrossroadsTile tempTile = (CrossroadsTile)p_tile;
						tempTile.alternativeNextTileIndexI = this.AlternativeNextTileIndex.X;
						tempTile.alternativeNextTileIndexJ = this.AlternativeNextTileIndex.Y;
				}
		}

		/// <summary>
		/// Layout: index label at y 0, X row at 25, Y row at 50 and previous/next at 75 (25 plus
		/// two field heights), in a panel 125 tall. The returned rect begins right below this
		/// panel.
		/// </summary>
		public override Rect DrawTileMemberDataUI(Rect p_referenceRect)
		{
				Rect IndexLabelRect = new Rect(0,0,75,25);
				Rect alternativeNextTileLabelRect = new Rect(0,IndexLabelRect.height, 200,25);
				Rect alternativeNextTileFieldRect = new Rect(alternativeNextTileLabelRect.width,alternativeNextTileLabelRect.y, p_referenceRect.width - alternativeNextTileLabelRect.width,alternativeNextTileLabelRect.height );
				Rect previousNextRect = new Rect(0f, alternativeNextTileFieldRect.y + alternativeNextTileFieldRect.height * 2, 75,25);

				Rect controlRect = new Rect(0,p_referenceRect.y,p_referenceRect.width, alternativeNextTileLabelRect.height * 5);

			string newAlternativeNextTileIndexXTemp = string.Empty;
			string newAlternativeNextTileIndexYTemp = string.Empty;
			
			GUI.BeginGroup(controlRect);
			this.DrawIndexUI(IndexLabelRect);
			
			newAlternativeNextTileIndexXTemp  = GenericDraw.DrawBoxPlusTextField(alternativeNextTileLabelRect, alternativeNextTileFieldRect, "alternativeNextTileIndexX",this.AlternativeNextTileIndex.X.ToString());
			newAlternativeNextTileIndexYTemp  = GenericDraw.DrawBoxPlusTextField(new Rect(alternativeNextTileLabelRect.x, alternativeNextTileLabelRect.y + alternativeNextTileLabelRect.height, alternativeNextTileLabelRect.width, alternativeNextTileLabelRect.height), 
			                                                                     new Rect(alternativeNextTileFieldRect.x,alternativeNextTileFieldRect.y + alternativeNextTileFieldRect.height, alternativeNextTileFieldRect.width,alternativeNextTileFieldRect.height), 
			                                                                     "alternativeNextTileIndexY",this.AlternativeNextTileIndex.Y.ToString());
			
			this.DrawPreviousNext(previousNextRect);
			
			GUI.EndGroup();
			
			this.SetAllVariables(newAlternativeNextTileIndexXTemp, newAlternativeNextTileIndexYTemp);
			return new Rect(controlRect.x ,controlRect.y + controlRect.height, controlRect.width,controlRect.height);	
		}

		public override TileMemberData Clone ()
		{
				// Builds a new Index from the current one, so the clone and the original do not
				// share the same Index instance.
				return new CrossroadsTileMemberData (){ AlternativeNextTileIndex = new Index(this.AlternativeNextTileIndex)};
		}
}
