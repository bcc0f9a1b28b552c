/*
 * Parses its grid coordinates from its own name split on underscores, so "Tile_3_5" gives x 3 and
 * y 5. It then registers with the BossBoard on its grandparent; a name with fewer than three parts
 * throws.
 */
using UnityEngine;

public class BossTile : MonoBehaviour 
{
	public int x;

	public int y;
	
	private void Awake()
	{
		Debug.Log("Awaking tile...");

		string[] words	= this.name.Split(new char[]{'_'});
		x				= System.Convert.ToInt32(words[1]);
		y				= System.Convert.ToInt32(words[2]);

		transform.parent.parent.GetComponent<BossBoard>().RegisterTile(this);
	}
}
