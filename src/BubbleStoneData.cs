/*
 * Stone data bound to BubbleStone with specialization "Bubble".
 */
using UnityEngine;

[System.Serializable]
public class BubbleStoneData : GameStoneData {

	public BubbleStoneData()
		:base( typeof(BubbleStone), "Bubble" )
	{
	}
}
