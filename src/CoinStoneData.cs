/*
 * Stone data bound to CoinStone with specialization "Coin".
 */
using UnityEngine;

[System.Serializable]
public class CoinStoneData : GameStoneData {

	public CoinStoneData()
		:base( typeof(CoinStone), "Coin" )
	{
	}
}
