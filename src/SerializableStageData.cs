/*
 * Defines the object tree that XmlSerializer reads and writes for one stage: a StageData root
 * holding the world name, game mode, grid data and board data. Typed values are not stored
 * directly. Grids, boards and tiles keep a type name plus name, type and text-value triples that
 * Deserializer parses back, and stones, tiles and sprites are stored as flat arrays.
 */
using System.Xml.Serialization;

[ XmlRoot ( "StageData" ) ]
public class SerializableStageData
{
	public string worldName;
	public GameTypeEnum gameMode;
	public SerializableGridData gridData;//grid
	public SerializableBoardData boardData;//board
	
	/// <summary>
	/// Both branches are created up front because Serializer fills them by passing these fields by
	/// ref and setting their members, which needs existing instances.
	/// </summary>
	public SerializableStageData()
	{
		gridData = new SerializableGridData();//GridData
		boardData = new SerializableBoardData();//BoardData
	}
}

public class SerializableProperty
{
	[ XmlAttribute ( "type" ) ]
	public string typeName;
	
	[ XmlAttribute ( "name" ) ]
	public string propertyName;
	
	[ XmlAttribute ( "value" ) ]
	public string typeValueStr;
}

public class StoneChance
{
	/// <summary>
	/// Serializer fills this from the matching PossibleStones entry, but Deserializer reads only
	/// the value.
	/// </summary>
	[ XmlAttribute ( "typeName" ) ]
	public string typeName;
	[ XmlAttribute ( "value" ) ]
	public float value;
}

public class SerializableGridData
{
	[ XmlAttribute ( "type" ) ]
	public string type;
	
	[ XmlArrayItem ( "property" ) ]
	[ XmlArray ( "properties" ) ]
	public SerializableProperty[] properties;
	
	[ XmlArray ( "StoneChances" ) ]
	public StoneChance[] stoneChances;
	
	[ XmlArray ( "Stones" ) ]
	public SerializableStoneData[] stones;
}

public class SerializableStoneData
{
	[ XmlAttribute ( "type" ) ]
	public string classType;
	
	[ XmlAttribute ( "specType" ) ]
	public string specializationType;

	[ XmlAttribute ( "r" ) ]
	public float colorR;
	[ XmlAttribute ( "g" ) ]
	public float colorG;
	[ XmlAttribute ( "b" ) ]
	public float colorB;
	[ XmlAttribute ( "a" ) ]
	public float colorA;
}

//board serialization
public class SerializableTile
{
	/// <summary>
	/// Tiles saved from null keep this default text, and the reader turns it back into a null tile.
	/// </summary>
	[ XmlAttribute ( "type" ) ]
	public string typeName = "null";
	
	[ XmlArray ( "properties" )]
	[ XmlArrayItem ( "property" )]
	public SerializableProperty[] properties;
}

public class SerializableSprite
{
	[ XmlAttribute ( "spriteIndex" ) ]
	public int spriteIndex;
	
	[ XmlAttribute ( "px" ) ]
	public float px;
	
	[ XmlAttribute ( "py" ) ]
	public float py;
	
	[ XmlAttribute ( "pz" ) ]
	public float pz;
}

public class SerializableBoardData
{
	[ XmlAttribute ( "type" ) ]
	public string type;
	
	[ XmlArray ( "properties" ) ]
	[ XmlArrayItem ( "property" ) ]
	public SerializableProperty[] properties;
	
	/// <summary>
	/// Deserializer lays out the tiles from these two counts, not from the board's Size.
	/// </summary>
	[ XmlAttribute ( "nRows" ) ]
	public int nRows;
	
	[ XmlAttribute ( "nCols" ) ]
	public int nCols;
	
	[ XmlArray ( "tiles" ) ]
	[ XmlArrayItem ( "tile" ) ]
	public SerializableTile[] tiles;
	
	[ XmlArray ( "background" ) ]
	[ XmlArrayItem ( "sprite" ) ]
	public SerializableSprite[] backgroundSprites;
	
	[ XmlArray ( "foreground" ) ]
	[ XmlArrayItem ( "sprite" ) ]
	public SerializableSprite[] foregroundSprites;
}
