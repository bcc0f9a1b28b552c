/*
 * Builds NormalStone data whose specialization string is chosen from a NumberStoneTypes value.
 */
using UnityEngine;

[System.Serializable]
public class NumberStoneData : GameStoneData {

	public NumberStoneData( NumberStoneTypes p_type )
		:base( typeof(NormalStone) )
	{

		// Maps One through Six to "NormalOne" through "NormalSix"; any other value leaves the
		// specialization empty.
		if ( p_type == NumberStoneTypes.One )
		{
			this.SpecializationType = "NormalOne";
		}
		else if ( p_type == NumberStoneTypes.Two )
		{
			this.SpecializationType = "NormalTwo";
		}
		else if ( p_type == NumberStoneTypes.Three )
		{
			this.SpecializationType = "NormalThree";
		}
		else if ( p_type == NumberStoneTypes.Four )
		{
			this.SpecializationType = "NormalFour";
		}
		else if ( p_type == NumberStoneTypes.Five )
		{
			this.SpecializationType = "NormalFive";
		}
		else if ( p_type == NumberStoneTypes.Six )
		{
			this.SpecializationType = "NormalSix";
		}
	}
}
