/*
 * Converts a StageData into the SerializableStageData tree for XML output, the reverse of
 * Deserializer. CreateSerializable copies the header fields and then fills the pre-created grid
 * and board branches. Stones and tiles are flattened into row-major arrays, sprites are sorted and
 * copied, and each element's public properties become name, type and text triples through
 * CopyProperties. Stone chance names come from the global
 * StageManager.Instance.GameGrid.PossibleStones, so that grid must exist when saving.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

using Object = UnityEngine.Object;

public class Serializer
{
	public static SerializableStageData CreateSerializable ( StageData stageData )
	{
		SerializableStageData serializableStage = new SerializableStageData();
		serializableStage.gameMode = stageData.KeyType;
		serializableStage.worldName = stageData.worldName;
		
		CopyGridData( ref serializableStage.gridData, stageData );
		CopyBoardData( ref serializableStage.boardData, stageData );
		
		return serializableStage;
	}
	
	
	// ***************   GRID   ***************
	
	// Grid and Stone Serialization
	protected static void CopyGridData( ref SerializableGridData outData, StageData stageData )
	{
		List< float > chances = stageData.GridElements.Chances;
		// Names are paired with chances by index, so PossibleStones needs at least as many entries
		// as Chances.
		List< GameGrid.PossibleType > posStones = StageManager.Instance.GameGrid.PossibleStones;
		
		int chanceCount = chances.Count;
		outData.stoneChances = new StoneChance[ chanceCount ];
		
		for( int i = 0; i < chanceCount; i++ )
		{
			outData.stoneChances[ i ] = new StoneChance()
			{
				typeName = posStones[ i ].Stone.name,
				value = chances[ i ]
			};
		}
		
		// Rows run along Size.Y and columns along Size.X, and the stone for row i, column j is
		// GameStones[j][i]. With Size (3, 2), GameStones[1][1] is written at 1 * 3 + 1 = 4.
		int nRows = stageData.GridElements.Size.Y;
		int nCols = stageData.GridElements.Size.X;
		
		outData.stones = new SerializableStoneData[ nRows * nCols ];
		
		for( int i = 0; i < nRows; i++ )//rows
		{
			for( int j = 0; j < nCols; j++ )//cols
			{
				GameStoneData gameStone = stageData.GridElements.GameStones[ j ][ i ];
				
				SerializableStoneData serializedStone = new SerializableStoneData();
				
				// A null stone still takes its slot, written with null type names and all colour
				// channels at 0.
				if(gameStone != null)
				{
					serializedStone.classType = gameStone.ClassType == null ? string.Empty : gameStone.ClassType.ToString();
					
					serializedStone.colorR = gameStone.BlendColor.r;
					serializedStone.colorG = gameStone.BlendColor.g;
					serializedStone.colorB = gameStone.BlendColor.b;
					serializedStone.colorA = gameStone.BlendColor.a;
					
					serializedStone.specializationType = gameStone.SpecializationType;
				}
				
				outData.stones[ i * nCols + j ] = serializedStone;
			}
		}
		
		outData.type = stageData.GridElements.GetType().ToString();
		
		PropertyInfo[] properties = stageData.GridElements.GetType().GetProperties();//get grid's properties
		// The array is sized for every public property and is then cut down by CopyProperties.
		outData.properties = new SerializableProperty[ properties.Length ];
		
		CopyProperties( ref outData.properties, properties, stageData.GridElements );
	}
	
	
	// ***************   BOARD   ***************
	
	// Tile, Properties and Sprite Serialization
	protected static void CopyBoardData( ref SerializableBoardData outData, StageData stageData )
	{
		// Board rows come from Size.X and columns from Size.Y, the reverse of the grid, and both
		// counts are stored so that the reader does not need Size.
		int boardRows = stageData.BoardElements.Size.X;
		int boardCols = stageData.BoardElements.Size.Y;
		
		outData.nRows = boardRows;
		outData.nCols = boardCols;
		
		//Tiles
		List< List< TileMemberData > > tileList = stageData.BoardElements.GameTiles;
		
		outData.tiles = new SerializableTile[ boardRows * boardCols ];
		
		for( int i = 0; i < boardRows; i++ )//rows
		{
			for( int j = 0; j < boardCols; j++ )//cols
			{
				TileMemberData sourceTile = null;
				
				// Square boards are read as tileList[column][row] and other boards as
				// tileList[row][column], the same layouts Deserializer builds.
				if( boardCols == boardRows )
				{
					sourceTile = tileList[ j ][ i ];
				}
				else
				{
					sourceTile = tileList[ i ][ j ];
				}
				SerializableTile serializedTile = CreateSerializableTile( sourceTile );
				
				outData.tiles[ i * boardCols + j ] = serializedTile;
			}
		}
		
		//BackgTiles
		List< SpriteElement > backgSprites = stageData.BoardElements.BackgroundTiles;
		// Sort reorders the stage's own list in place, and the sorted order is the order that gets
		// written.
		backgSprites.Sort( new SpriteElementComparer() );
		
		int length = backgSprites.Count;
		outData.backgroundSprites = new SerializableSprite[ length ];
		
		CopySprites( ref outData.backgroundSprites, backgSprites );
		
		//ForegTiles
		List< SpriteElement > foregSprites = stageData.BoardElements.ForegroundTiles;		
		foregSprites.Sort( new SpriteElementComparer() );
		
		length = foregSprites.Count;
		outData.foregroundSprites = new SerializableSprite[ length ];
		
		CopySprites( ref outData.foregroundSprites, foregSprites );
		
		//Board
		outData.type = stageData.BoardElements.GetType().ToString();

		PropertyInfo[] properties = stageData.BoardElements.GetType().GetProperties();//get board's properties
		outData.properties = new SerializableProperty[ properties.Length ];
		
		CopyProperties( ref outData.properties, properties, stageData.BoardElements );
	}
	
	
	private static void CopySprites( ref SerializableSprite[] destSpriteArray, List< SpriteElement > srcSpriteList )
	{
		int nSprites = srcSpriteList.Count;
		for( int i = 0; i < nSprites; i++ )
		{
			SpriteElement sprite = srcSpriteList[ i ];
								
			SerializableSprite serSprite = new SerializableSprite();
			serSprite.spriteIndex = sprite.SpriteIndex;
			serSprite.px = sprite.Position.x;
			serSprite.py = sprite.Position.y;
			serSprite.pz = sprite.Position.z;
			
			destSpriteArray[ i ] = serSprite;
		}
	}
	
	/// <summary>
	/// A null tile gives a SerializableTile with the default type name and no properties.
	/// </summary>
	private static SerializableTile CreateSerializableTile( TileMemberData sourceTile )
	{
		SerializableTile serializedTile = new SerializableTile();
		
		if( sourceTile != null )
		{
			serializedTile.typeName = sourceTile.GetType().ToString();
			
			PropertyInfo[] properties = sourceTile.GetType().GetProperties();//get tile's properties
			serializedTile.properties = new SerializableProperty[ properties.Length ];
			
			CopyProperties( ref serializedTile.properties, properties, sourceTile );
		}
		
		return serializedTile;
	}	
	
	/// <summary>
	/// Ignored properties are skipped, and destProperties is cut to the properties written.
	/// </summary>
	public static void CopyProperties( ref SerializableProperty[] destProperties, PropertyInfo[] sourceProperties, object sourceObj )
	{
		int curPos = 0;
		foreach( PropertyInfo property in sourceProperties )
		{
			string propertyName = property.Name;
			bool ignore = property.IsDefined( typeof( System.Xml.Serialization.XmlIgnoreAttribute ), false );
			if( ignore )
				continue;
			
			SerializableProperty propriedade = new SerializableProperty();
			propriedade.propertyName = propertyName;
			propriedade.typeName = property.PropertyType.ToString();
			
			// Index and trap values get compact comma-separated text that ParseProperty splits
			// back. Only a List<Index> named AreaOfEffectIndex gets the underscore form, and every
			// other property uses ToString.
			if( property.PropertyType == typeof( Index ) )
			{
				Index index = property.GetValue( sourceObj, null) as Index;
				propriedade.typeValueStr = "" + index.X + "," + index.Y;
			}
			else if (property.PropertyType == typeof(TrapTileMemberData))
			{
				TrapTileMemberData trapInfo = property.GetValue(sourceObj, null) as TrapTileMemberData;
				int damage = trapInfo.Damage;
				int slowed = trapInfo.SlowedRounds;
				int snared = trapInfo.SnaredRounds;
				
				propriedade.typeValueStr = (damage + ",") + slowed + "," + snared; 
			}
			else if( property.Name == "AreaOfEffectIndex" && property.PropertyType == typeof( List< Index > ) )
			{
				List< Index > adjacencies = property.GetValue( sourceObj, null) as List< Index >;
				
				if( adjacencies != null )
				{
					propriedade.typeValueStr = string.Empty;
					
					foreach(Index i in adjacencies)
					{
						// Each index is written with a leading underscore, so two entries become
						// "_0,2_1,3". A null list leaves the value null.
						propriedade.typeValueStr += "_" + i.X + "," + i.Y;
					}
				}
			}
			else
			{
				propriedade.typeValueStr = property.GetValue( sourceObj, null ).ToString();
			}
			
			destProperties[ curPos++ ] = propriedade;
		}
		// With five properties of which two are XmlIgnore, curPos ends at 3 and the array shrinks
		// to three entries, so no empty slots are written.
		Array.Resize( ref destProperties, curPos );
	}
}
