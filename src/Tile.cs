/*
 * Board cell that links to the next and previous tiles, keeps grid indices and owns the tile
 * members placed on it. AddTileMember instantiates member prefabs under the tile and remembers any
 * door, which Locked then consults, while the two Execute methods forward player movement to each
 * member. Start sets up the start or end marker by tile type, and TintTile, PlaceNumber and
 * ClearNumber change the look of the tile and its first member. Fallen and Break add a
 * SwitchBrokenTile component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Tile : MonoBehaviour {
	
	public TileType m_type;
	public tk2dSprite sprite;
	public Tile nextTile;
	public Tile previousTile;
	public bool isMarked;

	private int m_indexI;
	private int m_indexJ;
	[SerializeField]
	private DoorTile door;
	[SerializeField]
	private bool fallen;

	public tk2dSprite m_startSprite;
	public tk2dSprite m_endSprite;

	[SerializeField]
	private List<TileMember> m_inGameTilesMember = new List<TileMember>();
	
	public enum TileType
	{
		[XmlEnumAttribute("Normal")]
		Normal,
		[XmlEnumAttribute("Start")]
		Start,
		[XmlEnumAttribute("End")]
		End
	}
	
	#region accessor
	public Vector3 Position {
		get {
			return transform.position;
		}
	}

	public DoorTile Door
	{
		get
		{
			return door;
		}
	}

	public List<TileMember> InGameTilesMember {
		get {
			return m_inGameTilesMember;
		}
	}

	public int IndexI {
		get {
			return m_indexI;
		}
		set {
			m_indexI = value;
		}
	}

	public int IndexJ {
		get {
			return m_indexJ;
		}
		set {
			m_indexJ = value;
		}
	}

	public bool Fallen {
		get {
			return fallen;
		}
		set {
			// Each set to true adds another SwitchBrokenTile; false only stores the flag.
			fallen = value;
			if (fallen) {
				this.gameObject.AddComponent(typeof(SwitchBrokenTile));
			}
		}
	}

	public bool Locked
	{
		get
		{
			// No door means never locked; a door also reports unlocked while the player is
			// invincible.
			if(door!=null)
			{
				return door.Locked;
			}
			else
			{
				return false;
			}
		}
	}

	public tk2dSprite TileMemberSprite
	{
		get
		{
			if (m_inGameTilesMember != null && m_inGameTilesMember.Count > 0)
			{
				return m_inGameTilesMember[0].sprite;
			}
			return null;
		}
	}
#endregion

#region init
	#endregion
	void Start()
	{
		// Without a start sprite the marker objects stay untouched, even on an End tile.
		if(m_startSprite == null)
		{
			return;
		}
		// The start marker follows nextTile's direction: at (2,3) with next at (3,3) it uses
		// start_2 unflipped; with next at (1,3) it flips x and uses start_1.
		if(m_type == TileType.Start)
		{
			m_startSprite.gameObject.SetActive(true);
			if(nextTile != null)
			{
				//Means I'm nextTile MAIN Tile
				if(nextTile.IndexJ == IndexJ)
				{
					//Right or left
					if(nextTile.IndexI > IndexI)
					{
						//Right
						m_startSprite.SetSprite("start_2");
					}
					else
					{
						//Left
						
						m_startSprite.transform.localScale = new Vector3(-m_startSprite.transform.localScale.x, m_startSprite.transform.localScale.y, m_startSprite.transform.localScale.z);
						m_startSprite.SetSprite("start_1");
					}
				}
				else
				{
					if(nextTile.IndexJ > IndexJ)
					{
						m_startSprite.SetSprite("start_1");
					}
					else if (nextTile.IndexJ < IndexJ)
					{
						// Negates the current x scale, so the marker is mirrored relative to its
						// prefab scale.
						m_startSprite.transform.localScale = new Vector3(-m_startSprite.transform.localScale.x, m_startSprite.transform.localScale.y, m_startSprite.transform.localScale.z);
						m_startSprite.SetSprite("start_2");
					}
					else
					{
						m_startSprite.SetSprite("start_2");
					}
				}
			}
			if (m_endSprite != null)
			{
				// Each tile type destroys the marker objects it does not use.
				Destroy(m_endSprite.gameObject);
			}
		}
		else if(m_type == TileType.End)
		{
			m_endSprite.gameObject.SetActive(true);
			if (m_startSprite != null)
			{
				Destroy(m_startSprite.gameObject);
			}
		}
		else
		{
			if (m_startSprite != null)
			{
				Destroy(m_startSprite.gameObject);
			}
			if (m_endSprite != null)
			{
				Destroy(m_endSprite.gameObject);
			}
		}

	}
	#region gameplay
	public void ExecuteAllPassingActions()
	{
		// Skips only when a stage manager exists and is not playing; with no manager the actions
		// still run.
		if(StageManager.Instance!=null && !StageManager.Instance.IsPlaying)
		{
			return;
		}
		if (m_inGameTilesMember != null)
		{
			foreach (TileMember tm in m_inGameTilesMember)
			{
				tm.PassingAction();
			}
		}
	}
	
	public void ExecuteAllLandActions()
	{
		if (StageManager.Instance != null && !StageManager.Instance.IsPlaying)
		{
			return;
		}
		if (m_inGameTilesMember != null && m_inGameTilesMember.Count > 0)
		{
			foreach (TileMember tm in m_inGameTilesMember)
			{
				tm.LandAction();
			}
		}
	}
	
	public bool ContainsTileMember(string type)
	{
		if (m_inGameTilesMember != null && m_inGameTilesMember.Count > 0)
		{
			foreach (TileMember tm in m_inGameTilesMember)
			{
				// Looks the component up by type name on each member; the first match returns
				// true.
				if(tm.GetComponent(type) != null)
				{
					return true;
				}
			}
		}
		return false;
	}

	public void TintTile(Color tintColor, bool multiply)
	{
		if(multiply)
		{
			//Tile
			if (sprite != null)
			{
				// Multiplying compounds over calls: tinting twice with grey 0.5 at full alpha
				// leaves a quarter of each color channel.
				sprite.color *= tintColor;
			}
			//TileMember
			if (m_inGameTilesMember != null && m_inGameTilesMember.Count > 0)
			{
				foreach (TileMember tm in m_inGameTilesMember)
				{
					if(tm.sprite != null)
						tm.sprite.color *= tintColor;
				}
			}
		}
		else
		{
			//Tile
			if(sprite != null)
			{
				// Replaces the color outright, so earlier tints are lost.
				sprite.color = tintColor;
			}
			//TileMember
			if (m_inGameTilesMember != null && m_inGameTilesMember.Count > 0)
			{
				foreach (TileMember tm in m_inGameTilesMember)
				{
					if (tm.sprite != null)
						tm.sprite.color = tintColor;
				}
			}
		}
	}

	public void PlaceNumber(int number)
	{
		if (TileMemberSprite != null)
		{
			// Numbers 1 to 6 pick tile_base_N on the first member's sprite; any other number
			// leaves it unchanged.
			if (number == 1)
			{
				TileMemberSprite.SetSprite("tile_base_1");
			}
			else if (number == 2)
			{
				TileMemberSprite.SetSprite("tile_base_2");
			}
			else if (number == 3)
			{
				TileMemberSprite.SetSprite("tile_base_3");
			}
			else if (number == 4)
			{
				TileMemberSprite.SetSprite("tile_base_4");
			}
			else if (number == 5)
			{
				TileMemberSprite.SetSprite("tile_base_5");
			}
			else if (number == 6)
			{
				TileMemberSprite.SetSprite("tile_base_6");
			}
		}
	}

	public void ClearNumber()
	{
		if (TileMemberSprite != null)
		{
			TileMemberSprite.SetSprite("tileNormal");
		}
	}

	public void AddTileMember(TileMember p_tileMemberPrefab, TileMemberData p_tileMemberData, tk2dSpriteCollectionData p_tilesCollection)
	{
		if(p_tileMemberPrefab == null)
		{
			return;
		}

		//Current Type
		TileMember currentType = (GameObject.Instantiate(p_tileMemberPrefab.gameObject, this.transform.position, Quaternion.identity) as GameObject).GetComponent<TileMember>();

		// Parented after being placed at the tile's world position, so it stays on the tile.
		currentType.transform.parent = this.transform;
		currentType.ChangeSpriteCollection(p_tilesCollection);
		
		m_inGameTilesMember.Add(currentType);
		
		p_tileMemberData.SetInOriginalTile(currentType);
		
		DoorTile tmpDoor = currentType.GetComponent<DoorTile>();
		if (tmpDoor != null)
		{
			// With several door members, the last one added becomes the tile's door.
			door = tmpDoor;
		}
	}

	public TileMember ReplaceTileMember(GameObject prefab)
	{
		// Created before the old members are destroyed; Destroy takes effect at the end of the
		// frame, so they linger until then.
		GameObject newTile = GameObject.Instantiate(prefab) as GameObject;
		TileMember tmpGO = newTile.GetComponent<TileMember>();

		foreach (TileMember tm in m_inGameTilesMember)
		{
			Destroy(tm.gameObject);
		}
		m_inGameTilesMember.Clear();
		m_inGameTilesMember.Add(tmpGO);

		tmpGO.transform.parent = this.transform;
		// Parenting keeps the world position, so the local position is zeroed to put the member on
		// the tile.
		tmpGO.transform.localPosition = Vector3.zero;
		return tmpGO;
	}

	public void Break()
	{
		// Unlike Fallen, leaves the fallen flag unchanged.
		this.gameObject.AddComponent(typeof(SwitchBrokenTile));
	}
	#endregion

}
