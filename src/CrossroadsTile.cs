using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fork tile that shows the sprite matching both exits: odd for the alternative branch, even for
/// the main next tile.
/// </summary>
public class CrossroadsTile : TileMember
{
	public Tile OddNextTile;

	public int alternativeNextTileIndexI;
	public int alternativeNextTileIndexJ;

	[Serializable]
	public class TilePosition
	{
		public int I;
		public int J;
	}

	[Serializable]
	public class Sprite
	{
		public GameObject gameObject;
		public Direction oddDirection;
		public Direction evenDirection;
	}

	public enum Direction
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}

	public List<Sprite> sprites;
	private TilePosition me;
	private TilePosition next;
	private TilePosition alternative;

	public Tile AlternativeNextTile
	{
		get
		{
			return StageManager.Instance.GameBoard.GetTileByIndex(this.alternativeNextTileIndexI, this.alternativeNextTileIndexJ);
		}
	}

	private void Start()
	{
		// In the editor the first sprite (index 0) is shown.
		if (inEditMode)
		{
			// Affichage uniquement du sprite que l'on choisira dans l'éditeur (le 0)
			for (int i = 0; i < sprites.Count; i++)
			{
				sprites[i].gameObject.SetActive(i == 0);
			}
		}
		else
		{
			this.CreateReferences();

			List<Sprite> possibles = new List<Sprite>(this.sprites);

			this.RemoveOddTiles(possibles);
			this.RemoveEvenTiles(possibles);

			// Zero or several matches only log a warning; zero then fails on possibles[0] below.
			if (possibles.Count != 1)
			{
				Debug.LogWarning("Error when choosing the CrossroadsTile sprite!", this.gameObject);
			}

			foreach (Sprite sprite in sprites)
			{
				sprite.gameObject.SetActive(sprite == possibles[0]);
			}
		}
	}

	private void CreateReferences()
	{
		// Stage 12 uses BossTile x/y coordinates instead of the Tile indices.
		bool bossMode = StageManager.Instance.CurrentStage == 12;

		// OddNextTile, when set, overrides the index-based alternative.
		Tile parentNextTile = OddNextTile != null ? OddNextTile : AlternativeNextTile;

		if (bossMode)
		{
			BossTile me = transform.parent.GetComponent<BossTile>();

			this.me = new TilePosition()
			{
				I = me.x,
				J = me.y
			};

			BossTile next = transform.parent.GetComponent<Tile>().nextTile.GetComponent<BossTile>();

			this.next = new TilePosition()
			{
				I = next.x,
				J = next.y
			};

			BossTile alternative = parentNextTile.GetComponent<BossTile>();

			this.alternative = new TilePosition()
			{
				I = alternative.x,
				J = alternative.y
			};
		}
		else
		{
			Tile me = transform.parent.GetComponent<Tile>();

			this.me = new TilePosition()
			{
				I = me.IndexI,
				J = me.IndexJ
			};

			Tile next = transform.parent.GetComponent<Tile>().nextTile;

			this.next = new TilePosition()
			{
				I = next.IndexI,
				J = next.IndexJ
			};

			this.alternative = new TilePosition()
			{
				I = parentNextTile.IndexI,
				J = parentNextTile.IndexJ
			};
		}
	}

	private void RemoveOddTiles(List<Sprite> possibles)
	{
		// Est-ce que le tile suivant en bas à droite ?
		if (alternative.I > me.I)
		{
			possibles.RemoveAll(sprite => sprite.oddDirection != Direction.BottomRight);
		}
		// Est-ce que le tile suivant en haut à gauche ?
		else if (alternative.I < me.I)
		{
			possibles.RemoveAll(sprite => sprite.oddDirection != Direction.TopLeft);
		}

		// Est-ce que le tile suivant en haut à droite ?
		if (alternative.J > me.J)
		{
			possibles.RemoveAll(sprite => sprite.oddDirection != Direction.TopRight);
		}
		// Est-ce que le tile suivant en bas à gauche ?
		else if (alternative.J < me.J)
		{
			possibles.RemoveAll(sprite => sprite.oddDirection != Direction.BottomLeft);
		}
	}

	private void RemoveEvenTiles(List<Sprite> possibles)
	{
		// Est-ce que le tile suivant en bas à droite ?
		if (next.I > me.I)
		{
			possibles.RemoveAll(sprite => sprite.evenDirection != Direction.BottomRight);
		}
		// Est-ce que le tile suivant en haut à gauche ?
		else if (next.I < me.I)
		{
			possibles.RemoveAll(sprite => sprite.evenDirection != Direction.TopLeft);
		}

		// Est-ce que le tile suivant en haut à droite ?
		if (next.J > me.J)
		{
			possibles.RemoveAll(sprite => sprite.evenDirection != Direction.TopRight);
		}
		// Est-ce que le tile suivant en bas à gauche ?
		else if (next.J < me.J)
		{
			possibles.RemoveAll(sprite => sprite.evenDirection != Direction.BottomLeft);
		}
	}
}
