/*
 * Describes a breakable wall stone bound to BreakableWallStone with specialization
 * "BreakableWall", and clones itself as the same subtype.
 */
using UnityEngine;

[System.Serializable]
public class BreakableWallStoneData : GameStoneData {

	public BreakableWallStoneData()
		:base( typeof(BreakableWallStone), "BreakableWall" )
	{
	}

	public override GameStoneData Clone ()
	{
		return new BreakableWallStoneData()
		{
			ClassType = this.ClassType,
			SpecializationType = this.SpecializationType,
			BlendColor = this.BlendColor,
		};
	}
}
