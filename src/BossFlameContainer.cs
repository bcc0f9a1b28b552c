/*
 * Spawns stationary, self-expiring flames on tiles as children of this object and keeps them in a
 * list for tile lookups. A flame leaves the list when it reports its own expiry. Clear and
 * disabling destroy them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossFlameContainer : MonoBehaviour 
{
	public GameObject prefabBossFlame;

	public List<GameObject> flameList = new List<GameObject>();

	private void OnDisable()
	{
		foreach ( GameObject flame in flameList )
		{
			if ( flame != null )
			{
				Destroy(flame);
			}
		}

		flameList.Clear();
	}

	// Automatically destruct self
	public void CreateAutoDestructFlame( Tile tile, float secondsToFlamesStay )
	{
		GameObject flame	= Instantiate( prefabBossFlame, tile.Position, Quaternion.identity ) as GameObject;

		flameList.Add(flame);

		// Each flame is set to stand still, expire after the given seconds, and then notify this
		// object through FlameAutoDestructSelf.
		flame.GetComponent<BossFlame>().AutoDestroy 							= true;
		flame.GetComponent<BossFlame>().timeCountDownAutoDetructionSec			= secondsToFlamesStay;
		flame.GetComponent<BossFlame>().MoveTowardPlayer						= false;

		flame.GetComponent<BossFlame>().targetMessage							= this.gameObject;

		flame.GetComponent<BossFlame>().currentTile								= tile;
		
		flame.transform.parent 													= this.transform;
	}

	public bool isTileInflames( Tile tile )
	{
		foreach ( GameObject flame in flameList )
		{
			// Matches by tile reference; the first flame on that tile ends the search.
			if ( tile == flame.GetComponent<BossFlame>().currentTile )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The list is emptied at once while each object lingers for timeout seconds, so isTileInflames
	/// returns false immediately afterward.
	/// </summary>
	public void Clear( float timeout )
	{
		// Destroy flames
		foreach ( GameObject flame in flameList )
		{
			if ( flame != null )
			{
				Destroy(flame, timeout);
			}
		}
		
		// Remove from list
		flameList.Clear();
	}

	// Called by BossFlame
	private void FlameAutoDestructSelf(GameObject go)
	{
		Debug.Log("AutoDestruct Flame Called!!!");

		// Remove from list
		flameList.Remove(go);
	}
}
