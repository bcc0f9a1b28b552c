/*
 * Stone data bound to LockStone; the parameterless and color-only forms leave the specialization
 * empty, and the tint defaults to white.
 */
using UnityEngine;

[System.Serializable]
public class LockStoneData : GameStoneData {
	
	public LockStoneData(string p_specializationType,Color p_color)
	:base( typeof (LockStone), p_specializationType, p_color )
	{
	}
	
	public LockStoneData(string p_specializationType)
		:base( typeof (LockStone), p_specializationType )
	{
	}
	
	public LockStoneData( Color p_color )
		:base( typeof (LockStone), p_color )
	{

	}
	
	public LockStoneData()
		:base( typeof (LockStone))
	{
		
	}
}
