/*
 * Stores boss-stage tiles in a jagged grid indexed [x][y], growing rows and padding with null as
 * needed, and appends each registration to a flat list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BossBoard : MonoBehaviour {
	
	public List<List<Tile>> board = new List<List<Tile>>();
	
	public List<Tile> allValidTiles = new List<Tile>();
	
	public void RegisterTile(BossTile t)
	{
		while (board.Count <= t.x)
		{
			board.Add( new List<Tile>() );	
		}
		
		while (board[t.x].Count <= t.y)
		{
			board[t.x].Add( null );	
		}

		board[t.x][t.y] = t.GetComponent<Tile>();
		allValidTiles.Add(t.GetComponent<Tile>());
	}

}
