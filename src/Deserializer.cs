/*
 * Rebuilds a StageData from the XML-shaped SerializableStageData tree, reversing what Serializer
 * writes. CreateStageData fills the grid part first and then the board part. Each part creates its
 * element object from a stored type name through reflection, sets its properties with
 * CopyProperties, and then rebuilds the nested stone or tile lists from flat arrays.
 * CopyProperties passes each stored value to ParseProperty, which turns the text back into a typed
 * value by matching the stored type name against a fixed set of types. Flat arrays are read in the
 * row-major order Serializer writes, so a change to either order must be matched in the other.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;


public class Deserializer
{
	/// <summary>
	/// KeyType receives the stored game mode. The grid step runs before the board step, but neither
	/// reads what the other writes.
	/// </summary>
	public static StageData CreateStageData ( SerializableStageData serializableStage )
	{
		StageData stageData = new StageData();
		stageData.KeyType = serializableStage.gameMode;
		stageData.worldName = serializableStage.worldName;
		
		CopyGridData( ref stageData, serializableStage.gridData );
		CopyBoardData( ref stageData, serializableStage.boardData );
		
		return stageData;
	}
	
	// Grid and Stone Deserialization
	protected static void CopyGridData( ref StageData outData, SerializableGridData inData )
	{
		// Type.GetType with a bare full name searches only the calling assembly and the core
		// library, so the grid class has to be found there.
		Type natType = Type.GetType( inData.type );
		GridElements grid = Activator.CreateInstance( natType ) as GridElements;
		
		CopyProperties< GridElements >( ref grid, inData.properties );
		
		outData.GridElements = grid;
		
		// Size is read only after CopyProperties has run, so any stored Size value is already
		// applied. Here nRows is Size.X, the number of inner lists, and nCols is Size.Y.
		int nRows = outData.GridElements.Size.X;
		int nCols = outData.GridElements.Size.Y;
		
		StoneChance[] chances = inData.stoneChances;
		
		int arraySize = chances.Length;
		
		List< float > chanceList = new List< float >();
		
		// Only the values are kept and each entry's typeName is not read, so a chance belongs to a
		// stone type purely by its position in the array.
		for( int i = 0; i < arraySize; i++ )
		{
			chanceList.Add( chances[ i ].value );
		}
		
		outData.GridElements.Chances = chanceList;
		
		// Stones are grouped into lists by i % nRows. The stored index is row * Size.X + column, so
		// i % nRows is the column, and each inner list holds one column.
		arraySize = nRows * nCols;

		List< List< GameStoneData > > gameStones = new List< List< GameStoneData > >();
		
		for( int i = 0; i < nRows; i++ )
		{
			gameStones.Add( new List< GameStoneData >() );
		}
		
		// With Size (3, 2), six stones are read; index 4 gives 4 % 3 = 1, so it becomes the second
		// entry of list 1, the same cell Serializer read as GameStones[1][1]. The stones array
		// must hold at least Size.X * Size.Y entries.
		for( int i = 0; i < arraySize; i++ )
		{
			SerializableStoneData serializedStone = inData.stones[ i ];

			GameStoneData gameStone = new GameStoneData();
			
			// Each branch replaces the plain GameStoneData made just above. A null or unrecognised
			// classType, or a NormalStone whose specialization matches none of the names, keeps
			// that plain instance.
			if( serializedStone.classType == string.Empty )
			{
				gameStone = new GameStoneData();
			} else if( serializedStone.classType == typeof( BombStone ).ToString() ) {
				gameStone = new BombStoneData();
			} else if( serializedStone.classType == typeof( BreakableWallStone ).ToString() ) {
				gameStone = new BreakableWallStoneData();
			} else if( serializedStone.classType == typeof( BubbleStone ).ToString() ) {
				gameStone = new BubbleStoneData();
			} else if( serializedStone.classType == typeof( CoinStone ).ToString() ) {
				gameStone = new CoinStoneData();
			} else if( serializedStone.classType == typeof( KeyStone ).ToString() ) {
				gameStone = new KeyStoneData();
			} else if( serializedStone.classType == typeof( LockStone ).ToString() ) {
				gameStone = new LockStoneData();
			} else if( serializedStone.classType == typeof( WallStone ).ToString() ) {
				gameStone = new WallStoneData();
			} else if( serializedStone.classType == typeof( NormalStone ).ToString() ) {
				// The specialization string picks the NumberStoneTypes value; these are separate
				// ifs on distinct names, so at most one of them matches.
				if( serializedStone.specializationType == "NormalOne" ){
					gameStone = new NumberStoneData(NumberStoneTypes.One);
				}
				if( serializedStone.specializationType == "NormalTwo" ){
					gameStone = new NumberStoneData(NumberStoneTypes.Two);
				}
				if( serializedStone.specializationType == "NormalThree" ){
					gameStone = new NumberStoneData(NumberStoneTypes.Three);
				}
				if( serializedStone.specializationType == "NormalFour" ){
					gameStone = new NumberStoneData(NumberStoneTypes.Four);
				}
				if( serializedStone.specializationType == "NormalFive" ){
					gameStone = new NumberStoneData(NumberStoneTypes.Five);
				}
				if( serializedStone.specializationType == "NormalSix" ){
					gameStone = new NumberStoneData(NumberStoneTypes.Six);
				}
				if(serializedStone.specializationType == "NormalNone")
				{
					gameStone = new NumberStoneData(NumberStoneTypes.None);
				}
			}
			
			// The specialization is copied onto every stone, including the plain one, and is null
			// when the attribute was absent.
			gameStone.SpecializationType = serializedStone.specializationType;
			
			// The colour comes straight from the four stored floats; a cell that Serializer wrote
			// from a null stone has all four at 0, which gives transparent black.
			gameStone.BlendColor = new Color( serializedStone.colorR, serializedStone.colorG, serializedStone.colorB, serializedStone.colorA);
			
			int i2 = i % nRows;
			
			gameStones[i2].Add( gameStone );
		}
		
		outData.GridElements.GameStones = gameStones;
	}

	// Tile, Properties and Sprite Deserialization
	protected static void CopyBoardData( ref StageData outData, SerializableBoardData inData )
	{
		// The reflection steps are the same as for the grid, but the tile layout below comes from
		// the stored nRows and nCols, not from the board's Size.
		Type natType = Type.GetType( inData.type );
		BoardElements grid = Activator.CreateInstance( natType ) as BoardElements;
		
		CopyProperties< BoardElements >( ref grid, inData.properties );
		
		outData.BoardElements = grid;
		
		//Tiles
		int nRows = inData.nRows;
		int nCols = inData.nCols;
		
		int arraySize = nRows * nCols;
		
		List< List< TileMemberData > > tileList;
		
		tileList = new List<List<TileMemberData>>();
		for( int i = 0; i < nRows; i++ )
		{
			tileList.Add( new List< TileMemberData >() );
		}
		
		// Each index i splits into row i1 = i / nCols and column i2 = i % nCols. A square board
		// appends to the column list, giving tileList[column][row], and any other board appends to
		// the row list, giving tileList[row][column]; both match how Serializer reads GameTiles.
		// With nRows 2 and nCols 3, i = 4 gives row 1, column 1 and goes to tileList[1]; on a 3 by
		// 3 board, i = 5 gives row 1, column 2 and goes to tileList[2].
		for( int i = 0; i < arraySize; i++ )
		{
			int i1 = i / nCols;
			int i2 = i % nCols;

			SerializableTile serializedTile = inData.tiles[ i ];
			
			// A tile saved from null keeps the default type name "null", which Type.GetType does
			// not resolve, so a null entry is added and its properties are never read.
			Type tileType = Type.GetType( serializedTile.typeName );
			TileMemberData tile = null;
			
			if( tileType != null )
			{
				tile = Activator.CreateInstance( tileType ) as TileMemberData;
				CopyProperties< TileMemberData >( ref tile, serializedTile.properties );
			}
			
			if( nCols == nRows )
			{
				tileList[ i2 ].Add( tile );
			}
			else
			{
				tileList[ i1 ].Add( tile );
			}
		}
		
		outData.BoardElements.GameTiles = tileList;
		
		//Backg
		List< SpriteElement > backgSprites = new List< SpriteElement >();
		
		SerializableSprite[] serBackgSprites = inData.backgroundSprites;
		
		// Sprites are appended in stored order, which is the order Serializer sorted them into
		// before writing.
		CopySprites( ref backgSprites, serBackgSprites );
		
		outData.BoardElements.BackgroundTiles = backgSprites;
		
		//Foreg
		List< SpriteElement > foregSprites = new List< SpriteElement >();
		
		SerializableSprite[] serForegSprites = inData.foregroundSprites;
		
		CopySprites( ref foregSprites, serForegSprites );
		
		outData.BoardElements.ForegroundTiles = foregSprites;
	}
	
	private static void CopySprites ( ref List< SpriteElement > destSpriteList, SerializableSprite[] srcSpriteArray )
	{
		int nSprites = srcSpriteArray.Length;
		
		for( int i = 0; i < nSprites; i++ )
		{
			SerializableSprite serSprite = srcSpriteArray[ i ];
			
			int spriteIdx = serSprite.spriteIndex;
			// Depth is not stored in the XML, so every loaded sprite gets depth 2.
			int depth = 2;//2 by now
			Vector3 pos = new Vector3( serSprite.px, serSprite.py, serSprite.pz );
			
			destSpriteList.Add( new SpriteElement( pos, spriteIdx, depth ) );
		}
	}
	
	/// <summary>
	/// Properties are looked up on the object's runtime type rather than on T, so members declared
	/// by the subclass created from the stored type name are set too. Stored names with no matching
	/// property, and properties marked XmlIgnore, are skipped rather than stopping the load.
	/// </summary>
	protected static void CopyProperties< T >( ref T destObj, SerializableProperty[] properties )
	{
		Type classType = destObj.GetType();
		
		foreach( SerializableProperty property in properties )
		{
			string namePropSer = property.propertyName;
			PropertyInfo prop = classType.GetProperty( namePropSer );
			
			if( prop == null )
			{
				continue;
			}
			bool ignore = prop.IsDefined( typeof( System.Xml.Serialization.XmlIgnoreAttribute ), false );
			if( ignore )
			{
				continue;
			}
			
			// ParseProperty returns null for a type name it does not know, and that null is still
			// assigned below.
			object parsedProp = ParseProperty( property );

			if(namePropSer == "TilesSpriteCollectionKey" && parsedProp == (object) (string.Empty))
			{
				parsedProp = "newTilesSprites";
			}
			if(namePropSer == "SceneSpriteCollectionKey" && parsedProp == (object) (string.Empty))
			{
				parsedProp = "teste_2dtk";
			}
			
			prop.SetValue( destObj, parsedProp, null );
		}
	}
	
	/// <summary>
	/// Each supported type is tried in turn by comparing the stored type name with
	/// typeof(...).ToString(). The first match parses the text and returns, and a name that matches
	/// nothing yields null.
	/// </summary>
	protected static object ParseProperty( SerializableProperty property )
	{
		string typeValueStr = property.typeValueStr;
		
		if( property.typeName == typeof( Index ).ToString() )
		{	//cast to Index
			string separator = ",";
			// The text is "x,y" as Serializer writes it, so "3,5" gives Index(3, 5). Without a
			// comma, IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
			int indexOfSep= typeValueStr.IndexOf( separator );
			
			string x1 = typeValueStr.Substring( 0, indexOfSep );
			string x2 = typeValueStr.Substring( indexOfSep + 1 );
			
			int iX1 = int.Parse( x1 );
			int iX2 = int.Parse( x2 );

			return new Index( iX1, iX2 );												
		}
		
		if( property.typeName == typeof (TrapTileMemberData).ToString() )
		{	//cast to TrapTileMemberData
			string separator = ",";
			// The text is "damage,slowed,snared". For "10,2,1", the first comma splits off "10"
			// and leaves "2,1", which then splits into "2" and "1".
			int indexOfSep = typeValueStr.IndexOf(separator);
			
			string damage = typeValueStr.Substring(0, indexOfSep);
			typeValueStr = typeValueStr.Substring(indexOfSep + 1);
			indexOfSep = typeValueStr.IndexOf(separator);
			string slowed = typeValueStr.Substring(0, indexOfSep);
			string snared = typeValueStr.Substring(indexOfSep + 1);
			
			TrapTileMemberData trapInfo = new TrapTileMemberData();
			trapInfo.Damage = int.Parse(damage);
			trapInfo.SlowedRounds = int.Parse(slowed);
			trapInfo.SnaredRounds = int.Parse(snared);
			
			return trapInfo;												
		}

		if( property.typeName == typeof( List< Index > ).ToString() )
		{	//cast to List< Index >
			List< Index > list = new List< Index >();

			//indexes_0,2_1,3_2,3_1,2
			string propInt = string.Empty;
			
			// For "_0,2_1,3" the loop finds '_' at 0, reads "0" up to the comma, then "2" up to
			// the next '_', and adds (0, 2); it then does the same for (1, 3). Characters before
			// the first '_' are skipped, and an empty string gives an empty list.
			for( int i = 0; i < typeValueStr.Length; i++ )
			{
				if( typeValueStr[ i ] == '_' )
				{
					i++;
					int auxX, auxY;
					auxX = auxY = -1;
					
					propInt = string.Empty;
					
					while( i < typeValueStr.Length )
					{
						if( typeValueStr[ i ] == ',' )
						{
							break;
						}
						propInt += typeValueStr[ i ];
						i++;
					}
					
					auxX = int.Parse( propInt );
					i++;
					
					propInt = string.Empty;
					
					while( i < typeValueStr.Length )
					{
						if( typeValueStr[ i ] == '_' )
						{
							break;
						}
						propInt += typeValueStr[ i ];
						i++;
					}
					
					auxY = int.Parse( propInt );
					
					// A pair in which either number parses to -1 is left out of the list.
					if( auxX != -1 && auxY != -1 )
					{
						list.Add( new Index( auxX, auxY ) );
					}
					// The second inner loop stops on the next '_', and stepping back one lets the
					// for loop's increment land on that '_' instead of skipping past it.
					i--;//go back with 'i' maintain the correct flow
				}
			}
			return list;
		}
		
		if( property.typeName == typeof( int ).ToString() )
		{	//cast to int
			return int.Parse( typeValueStr );
		}
		if( property.typeName == typeof (float).ToString() )
		{	//cast to float
			return float.Parse( typeValueStr );
		}
		if( property.typeName == typeof (double).ToString() )
		{	//cast to double
			return double.Parse( typeValueStr );
		}
		if( property.typeName == typeof (string).ToString() )
		{	//cast to string
			return typeValueStr;
		}
		if( property.typeName == typeof (bool).ToString() )
		{	//cast to bool
			return bool.Parse( typeValueStr );
		}
		// Enum.Parse expects the member name, which is what ToString writes for an enum value.
		if( property.typeName == typeof ( Tile.TileType ).ToString() )
		{	//parse to TileType
			return Enum.Parse( typeof( Tile.TileType ), typeValueStr );
		}
		if( property.typeName == typeof ( Color ).ToString() )
		{	//parse to Color, written by ToString as "RGBA(1.000, 1.000, 1.000, 1.000)"
			// Substring removes the leading "RGBA(" and the trailing ")". The parts left by Split
			// keep a leading space, which float.Parse accepts.
			string[] rgba = typeValueStr.Substring( 5, typeValueStr.Length - 6 ).Split( ',' );
			return new Color( float.Parse( rgba[ 0 ] ), float.Parse( rgba[ 1 ] ), float.Parse( rgba[ 2 ] ), float.Parse( rgba[ 3 ] ) );
		}
		
		return null;
	}
}
