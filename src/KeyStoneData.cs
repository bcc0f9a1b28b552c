/*
 * Stone data bound to KeyStone; the parameterless form uses "Key", while the color-only form
 * leaves the specialization empty.
 */
using UnityEngine;

[System.Serializable]
public class KeyStoneData : GameStoneData {

	public KeyStoneData(string p_specializationType,Color p_color)
	:base( typeof (KeyStone), p_specializationType, p_color )
	{
	}
	
	public KeyStoneData(string p_specializationType)
		:base( typeof (KeyStone), p_specializationType )
	{
	}
	
	public KeyStoneData( Color p_color )
		:base( typeof (KeyStone), p_color )
	{
    }

    public KeyStoneData()
        :base(typeof(KeyStone), "Key")
    {
    }
}
