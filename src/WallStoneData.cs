/*
 * Stone data bound to WallStone with specialization "Wall".
 */
using UnityEngine;

[System.Serializable]
public class WallStoneData : GameStoneData {

	public WallStoneData()
		:base( typeof(WallStone), "Wall" )
	{
	}
}
