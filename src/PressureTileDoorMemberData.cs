/*
 * Stores a pressure tile's timing value and the grid index of a door tile, edits them through
 * three text rows and writes them to the placed PressureTileDoor. SetAllVariables parses the form
 * on each pass, building a new Index from the X and Y text. SetInOriginalTile sets timeTo and
 * DoorToUnlockIndex on the tile, and Clone copies both values, giving the door index a fresh
 * Index.
 */
using UnityEngine;
using System;


[Serializable]
public class PressureTileDoorMemberData : TileMemberData {

		[SerializeField]
		private float m_timeTo;
		/// <summary>
		/// Defaults to (0,0) until the form is edited.
		/// </summary>
		[SerializeField]
		private Index m_doorTileIndex = new Index(0,0);

		public PressureTileDoorMemberData ():base()
		{}

		public float TimeTo
		{
			get
			{
				return m_timeTo;
			}
			set
			{
				m_timeTo = value;
			}
		}

		public Index DoorTileIndex
		{
			get
			{
				return m_doorTileIndex;
			}
			set
			{
				m_doorTileIndex = value;
			}
		}

		/// <summary>
		/// No board refresh happens here; all three values are replaced on every pass.
		/// </summary>
		private void SetAllVariables(string p_timeTo, string p_doorTileIndexX,string p_doorTileIndexY)
		{
				this.m_timeTo = StageData.StringToFloat(p_timeTo);
				this.m_doorTileIndex = new Index(StageData.StringToInt(p_doorTileIndexX), StageData.StringToInt(p_doorTileIndexY));
		}

		public override void SetInOriginalTile (TileMember p_tile)
		{
				base.SetInOriginalTile (p_tile);
				// After the null test the tile is cast straight to PressureTileDoor with no type
				// check, so callers must pass that type.
				if (p_tile != null ) {
						PressureTileDoor tempTile = (PressureTileDoor)p_tile;
						tempTile.timeTo = this.TimeTo;
						// Hands the tile the stored Index object itself, whereas Clone builds a
						// new one.
						tempTile.DoorToUnlockIndex = this.DoorTileIndex;
				}
		}

		public override Rect DrawTileMemberDataUI (Rect p_referenceRect)
		{
				Rect IndexLabelRect = new Rect(0,0,75,25);
				Rect timeToLabelRect = new Rect(0,IndexLabelRect.height,200,25);
				Rect timeToTextFieldRect = new Rect(timeToLabelRect.width,timeToLabelRect.y,100,timeToLabelRect.height);
				// Rows: index at 0, timeTo 25, X 50, Y 75 and previous/next at 100 (25 plus three
				// row heights). The panel is 175 tall, 50 more than the rows use.
				Rect previousNextRect = new Rect(0f, timeToTextFieldRect.y + timeToTextFieldRect.height*3,75,25);
				Rect controlRect = new Rect(0,p_referenceRect.y,p_referenceRect.width,timeToLabelRect.height * 7);

				GUI.BeginGroup(controlRect);
				this.DrawIndexUI(IndexLabelRect);
				string newTimeTo = GenericDraw.DrawBoxPlusTextField(timeToLabelRect, timeToTextFieldRect, "timeTo",this.m_timeTo.ToString());
				string newDoorTileIndexX = GenericDraw.DrawBoxPlusTextField(new Rect(timeToLabelRect.x, timeToLabelRect.y + timeToLabelRect.height, timeToLabelRect.width, timeToLabelRect.height), 
				                                                            new Rect(timeToTextFieldRect.x, timeToTextFieldRect.y +  timeToTextFieldRect.height, timeToTextFieldRect.width, timeToTextFieldRect.height), 
				                                                            "doorTileIndexX",this.m_doorTileIndex.X.ToString());
				string newDoorTileIndexY = GenericDraw.DrawBoxPlusTextField(new Rect(timeToLabelRect.x, timeToLabelRect.y + timeToLabelRect.height * 2, timeToLabelRect.width, timeToLabelRect.height), 
				                                                            new Rect(timeToTextFieldRect.x, timeToTextFieldRect.y +  timeToTextFieldRect.height*2, timeToTextFieldRect.width, timeToTextFieldRect.height), 
				                                                            "doorTileIndexY",this.m_doorTileIndex.Y.ToString());
				
				this.DrawPreviousNext(previousNextRect);
				GUI.EndGroup();
				
				this.SetAllVariables(newTimeTo, newDoorTileIndexX ,newDoorTileIndexY);
				return new Rect(controlRect.x ,controlRect.y + controlRect.height, controlRect.width,controlRect.height);	
		}

		public override TileMemberData Clone ()
		{
				return new PressureTileDoorMemberData () {
						TimeTo = this.TimeTo,
						DoorTileIndex = new Index(this.DoorTileIndex)
				};
		}
}
