/*
 * Describes a bomb stone bound to the BombStone class with specialization "Bomb", and clones
 * itself as the same subtype.
 */
using UnityEngine;

[System.Serializable]
public class BombStoneData : GameStoneData {

	public BombStoneData()
		:base( typeof(BombStone), "Bomb" )
	{
	}

	public override GameStoneData Clone ()
	{
		return new BombStoneData()
		{
			ClassType = this.ClassType,
			SpecializationType = this.SpecializationType,
			BlendColor = this.BlendColor,
		};
	}
}
