/*
 * Tile data with no settings of its own: its form shows only the tile index and the previous/next
 * controls, and Clone returns a fresh empty instance.
 */
using UnityEngine;
using System;

[Serializable]
public class DeathTileMemberData : TileMemberData
{
		public DeathTileMemberData ():base()
		{
		}

		public override TileMemberData Clone ()
		{
				DeathTileMemberData deathTileMemberData = new DeathTileMemberData ();
				return deathTileMemberData;
		}

		public override Rect DrawTileMemberDataUI (Rect p_referenceRect)
		{
				Rect IndexLabelRect = new Rect(0,0,75,25);
				Rect previousNextRect = new Rect(0f, IndexLabelRect.y + IndexLabelRect.height,75,25);
				// Fixed at 300 wide regardless of the reference width; height is 25 + 25 + 2 × 25
				// = 100.
				Rect controlRect = new Rect(0,p_referenceRect.y,300, IndexLabelRect.height + previousNextRect.y + previousNextRect.height* 2);

				GUI.BeginGroup(controlRect);
				this.DrawIndexUI(IndexLabelRect);
				this.DrawPreviousNext(previousNextRect);
				GUI.EndGroup();

				return new Rect(controlRect.x ,controlRect.y + controlRect.height, controlRect.width,controlRect.height);	
		}
}
