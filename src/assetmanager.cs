/*
 * Loads and indexes the game's external art and prefabs, and reads and writes stage and player
 * files through XML helpers. On Awake it pulls tk2d sprite collections from Resources folders into
 * serialized key/value lists. It then cuts every sprite of each collection into its own Texture2D,
 * kept in lists parallel by index to the art lists, so a key's list index is also its index into
 * the cut textures. Lookups walk those lists by key or by collection object. A second loading path
 * reads asset bundles and TexturePacker files under Application.dataPath directly, and the
 * AfterReloadedAllExternalAssets event fires once a reload ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Random=System.Random;
using Object=UnityEngine.Object;
using System.Linq;
using UnityEngine;

public class AssetManager : MonoBehaviour
{

	#region Pubic defined variables

	/// <summary>
	/// Tile prefabs picked by GetTilePrefab, whose cases 0 to 10 follow the same order as
	/// m_tileNames; prefabTileEmpty covers 11 and any other number.
	/// </summary>
	public GameObject prefabTileNormal;
	public GameObject prefabTileBonus;
	public GameObject prefabTileCrossroads;
	public GameObject prefabTileDeath;
	public GameObject prefabTileDoor;
	public GameObject prefabTileMystery;
	public GameObject prefabTilePressureDoor;
	public GameObject prefabTilePressureTrap;
	public GameObject prefabTileShortcut;
	public GameObject prefabTileTrap;
	public GameObject prefabTileTreasure;
	public GameObject prefabTileEmpty;
	
	public GameObject prefabBrokenTileAnimation;

	#endregion
	#region Private variables

	/// <summary>
	/// Cut sprite textures: the outer index matches the element's index in m_tileArts and the inner
	/// index matches the sprite definition index in its collection, so entries go stale if
	/// m_tileArts is reordered without a rebuild.
	/// </summary>
	private List<List<Texture2D>> m_tileSpriteTextures = new List<List<Texture2D>>();
	/// <summary>
	/// Same pairing as m_tileSpriteTextures, but against m_sceneArts.
	/// </summary>
	private List<List<Texture2D>> m_sceneSpriteTextures = new List<List<Texture2D>>();
	
	/// <summary>
	/// Kept in the same order as the GetTilePrefab cases, with the empty tile held apart in
	/// m_emptyTileName.
	/// </summary>
	private List<string> m_tileNames = new List<string>{
		{"tileNormal"}, 
		{"tileBonus"}, 
		{"tileCrossroads"},
		{"tileDeath"},
		{"tileDoor1"},
		{"tileMystery"},
		{"tilePressureDoor"},
		{"tilePressureTrap"},
		{"tileShortcut1"},
		{"tileTrap2"},
		{"tileTreasure1"}
	};
	private string m_emptyTileName = "tileEmpty";

	#endregion
	#region Serializable

	/// <summary>
	/// Stored as lists of key/data pairs because Unity does not serialize Dictionary; keys are
	/// searched linearly and a repeated key resolves to its first entry.
	/// </summary>
	[SerializeField]
	private List<SpriteCollectionDictionaryElement> m_tileArts = new List<SpriteCollectionDictionaryElement>();
	[SerializeField]
	private List<SpriteCollectionDictionaryElement> m_sceneArts = new List<SpriteCollectionDictionaryElement>();
	[SerializeField]
	private List<GameObjectDictionaryElement> m_followerPrefabs = new List<GameObjectDictionaryElement>();
	[SerializeField]
	private List<GameObjectDictionaryElement> m_bossPrefabs = new List<GameObjectDictionaryElement>();
	[SerializeField]
	private List<GameObjectDictionaryElement> m_characterPrefabs = new List<GameObjectDictionaryElement>();
	#endregion
	#region Relative paths

	/// <summary>
	/// Prefix for Resources.LoadAll, so it is relative to a Resources folder, while
	/// m_assetManagerDataFolderPath is joined onto Application.dataPath for direct file access.
	/// </summary>
	private string m_ExternalAssetsPath = "ExternalAssets/";
	private string m_assetManagerDataFolderPath = "Resources/ExternalAssets";
	private string m_tileArtsFolderPath = "TileAssets";
	private string m_sceneArtsFolderPath = "SceneAssets";
	private string m_followerPrefabsFolderPath = "FollowerAssets";
	private string m_bossPrefabsFolderPath = "BossAssets";
	private string m_characterPrefabsFolderPath = "CharacterAssets";
	/// <summary>
	/// Passed to XMLSerializeHelper as the stage folder; the player load and save calls below pass
	/// only a file name, not m_playerDataPath.
	/// </summary>
	private string m_stageFolderPath = "Resources/Stages";
	private string m_playerDataPath = "Resources/Player";
	/// <summary>
	/// Serialized so the default player file name can be set in the Inspector; the parameterless
	/// load and save overloads use it.
	/// </summary>
	[SerializeField]
	private string m_playerDataFile = "playerData";

	#endregion
	#region Events
	/// <summary>
	/// Raised after every reload, including the one in Awake; a handler attached after that misses
	/// the startup load.
	/// </summary>
	public event Action AfterReloadedAllExternalAssets; // when ReloadAllExternalAssets is done
	#endregion

	#region PubicProp
	
	public List<SpriteCollectionDictionaryElement> TileArts
	{
		get { return m_tileArts; }
		set { m_tileArts = value; }
	}
	public List<SpriteCollectionDictionaryElement> SceneArts
	{
		get { return m_sceneArts; }
		set { m_sceneArts = value; }
	}
	public List<GameObjectDictionaryElement> FollowerPrefabs
	{
		get { return m_followerPrefabs; }
		set { m_followerPrefabs = value; }
	}
	public List<GameObjectDictionaryElement> BossPrefabs
	{
		get { return m_bossPrefabs; }
		set { m_bossPrefabs = value; }
	}
	public List<GameObjectDictionaryElement> CharacterPrefabs
	{
		get { return m_characterPrefabs; }
		set { m_characterPrefabs = value; }
	}

	public string AssetManagerDataFolderPath
	{
		get { return m_assetManagerDataFolderPath; }
	}
	public string TileArtsFolderPath
	{
		get { return m_tileArtsFolderPath; }
	}
	public string SceneArtsFolderPath
	{
		get { return m_sceneArtsFolderPath; }
	}
	public string FollowerPrefabsFolderPath
	{
		get { return m_followerPrefabsFolderPath; }
	}
	public string BossPrefabsFolderPath
	{
		get { return m_bossPrefabsFolderPath; }
	}
	public string CharacterPrefabsFolderPath
	{
		get { return m_characterPrefabsFolderPath; }
	}
	public string StageFolderPath
	{
		get { return m_stageFolderPath; }
	}
	public string PlayerDataPath
	{
		get { return m_playerDataPath; }
	}
	public string PlayerDataFile
	{
		get { return m_playerDataFile; }
		set { m_playerDataFile = value; }
	}

	public List<string> TileNames
	{
		get { return m_tileNames; }
		set { m_tileNames = value; }
	}
	public string EmptyTileName
	{
		get { return m_emptyTileName; }
		set { m_emptyTileName = value; }
	}

	#endregion	
	#region Dictionary elements
	/// <summary>
	/// Base of the serializable key/value pairs; the key is the asset name the lookup methods
	/// search for, such as a file name without its extension.
	/// </summary>
	[Serializable]
	public abstract class DictionaryElement
	{
		[SerializeField]
		private string m_key = string.Empty;

		// Constructor
		public DictionaryElement (string p_key)
		{
			m_key = p_key;
		}

		public string Key
		{
			get { return m_key; }
			set { m_key = value; }
		}
	}

	/// <summary>
	/// Pairs a key with a tk2d sprite collection; Data is null when the asset bundle behind it
	/// could not be loaded.
	/// </summary>
	[Serializable]
	public class SpriteCollectionDictionaryElement : DictionaryElement
	{
		[SerializeField]
		private tk2dSpriteCollectionData m_data = null;

		// Constructor
		public SpriteCollectionDictionaryElement (string p_key, tk2dSpriteCollectionData p_data):base(p_key)
		{
			m_data = p_data;
		}

		public tk2dSpriteCollectionData Data
		{
			get { return m_data; }
			set { m_data = value;}
		}
	}

	/// <summary>
	/// Pairs a key with a prefab taken from an asset bundle; Data is null when loading failed.
	/// </summary>
	[Serializable]
	public class GameObjectDictionaryElement : DictionaryElement
	{
		[SerializeField]
		private GameObject m_data = null;

		// Constructor
		public GameObjectDictionaryElement (string p_key, GameObject p_data):base(p_key)
		{
			m_data = p_data;
		}

		public GameObject Data
		{
			get { return m_data; }
			set { m_data = value; }
		}
	}
	#endregion

	
	#region Singleton

	// "m_instance" will be used as a buffer for "Instance" public getter
	private static AssetManager m_instance;

	/// <summary>
	///     This is the public getter which should be used to retrieve this singletons unique instance.
	/// </summary>
	public static AssetManager Instance
	{
		// Caches the result of a scene search; Unity's overloaded null test treats a destroyed
		// instance as null, so the search runs again, and the getter returns null when no
		// AssetManager exists.
		get
		{
			// If the instance is not yet set
			if (m_instance == null) {
				// Find any existing instance of this class.
				// NOTE: This method is both slow and dangerous so do not use often, typically only once on the first use.
				m_instance = FindObjectOfType(typeof(AssetManager)) as AssetManager;
			}
			return m_instance;
		}
	}

	#endregion	
	/// <summary>
	/// Loading in Awake makes the art lists and cut textures ready before any Start method in the
	/// scene reads them.
	/// </summary>
	void Awake()
	{
		ReloadAllExternalAssets();
	}

	/// <summary>
	/// Two steps: XMLSerializeHelper reads the serializable form from the stage folder, then
	/// Deserializer turns it into the runtime StageData.
	/// </summary>
	public StageData LoadStageFromFile (string p_fileName)
	{
		SerializableStageData serializableStageRawData = XMLSerializeHelper.Deserialize<SerializableStageData> (m_stageFolderPath, p_fileName);
		StageData stageData = Deserializer.CreateStageData (serializableStageRawData);
		return stageData;
	}

	public Test newTest (int id, float val)
	{
		return new Test (id,val);
	}

	public bool SaveStage (string p_fileName, StageData p_data)
	{
		TestContainer tc = new TestContainer ();
		tc.TList = new List<Test> ();
		tc.TList.Add (new Test (1, 1.0f));
		tc.TList.Add (new Test (2, 2.0f));
		tc.TList.Add (new Test (3, 3.0f));

		// Reverse of LoadStageFromFile: StageData becomes its serializable form and is written to
		// the stage folder under p_fileName, and the helper's result is the success flag.
		SerializableStageData sData = Serializer.CreateSerializable (p_data);

		return XMLSerializeHelper.Serialize<SerializableStageData> (m_stageFolderPath, p_fileName, sData);
	}

	public PlayerData LoadPlayerDataFromFile () 
	{
		return LoadPlayerDataFromFile (m_playerDataFile);
	}

	public PlayerData LoadPlayerDataFromFile (string p_fileName) 
	{
		// Player data goes through the persistent helper variants, which take only the file name.
		PlayerData playerData = XMLSerializeHelper.DeserializePersistent<PlayerData> (p_fileName);

		return playerData;
	}

	public bool SavePlayerData (PlayerData p_data)
	{
		return SavePlayerData (m_playerDataFile, p_data);
	}

	public bool SavePlayerData (string p_fileName, PlayerData p_data)
	{
		return XMLSerializeHelper.SerializePersistent<PlayerData> (p_fileName, p_data);
	}

	/// <summary>
	/// Constructs the assets dictionary. Each T c in the assets. IF c is T, then dictionary[c.name] = c
	/// </summary>
	/// <param name='srcAssets'>
	/// Source assets.
	/// </param>
	/// <typeparam name='T'>
	/// The 1st type parameter.
	/// </typeparam>
	protected Dictionary<string, T> constructAssetsDictionary<T> (ref Object[] srcAssets) where T : Object
	{
		// Matches the exact runtime type, so subclasses of T are left out of the map.
		Object[] tileObjects = Array.FindAll(srcAssets, delegate (Object x) {return x.GetType () == typeof(T);});
		
		Dictionary<string, T> artsMap = new Dictionary<string, T> ();
		foreach(T asset in tileObjects){
			// A repeated asset name overwrites the earlier entry instead of throwing, so the last
			// one found wins.
			artsMap[asset.name] = asset;
		}
		return artsMap;
	}

	/// <summary>
	/// Builds sprite collections from the texture packer data and textures, replacing entries with the same key.
	/// </summary>
	protected void loadTiles(
					Dictionary<string, TextAsset> bytesMap, 
					Dictionary<string, Texture2D> textureMap, 
					ref List<SpriteCollectionDictionaryElement> tileList)
	{
		// Each TexturePacker data asset needs a Texture2D of the same name; without one the
		// textureMap indexer throws KeyNotFoundException and the remaining keys are not loaded.
		foreach(string k in bytesMap.Keys){
			TextAsset bytes = bytesMap[k];
			Texture2D tex = textureMap[k];
			
			// The collection is sized for the tk2d camera and built from the TexturePacker text
			// plus its texture.
			tk2dSpriteCollectionData sData = tk2dSpriteCollectionData.CreateFromTexturePacker(
				tk2dSpriteCollectionSize.ForTk2dCamera(), bytes.text, tex);
			SpriteCollectionDictionaryElement dicElement = 
				new SpriteCollectionDictionaryElement (k, sData);
			
			// Defaults to appending when the key is new.
			int at = tileList.Count;
			// Removing inside foreach works only because the loop breaks right away; another
			// iteration would make the enumerator throw.
			foreach (SpriteCollectionDictionaryElement element in tileList) 
			{
				if (element.Key == dicElement.Key)
				{
					// Example: with keys a, b, c and a reloaded b, at becomes 1, the old b is
					// removed and the new one is inserted at 1, so the other keys keep their
					// indexes.
					at = tileList.IndexOf (element);
					tileList.Remove (element);
					break;
				}
			}
			
			// A replaced key keeps its place in the list; a new key goes at the end.
			tileList.Insert (at, dicElement);
		}
	}

	/// <summary>
	/// Loads all tiles from the given resources folder. Existing entries with the same key are replaced.
	/// </summary>
	/// <param name='path'>
	/// Path.
	/// </param>
	/// <param name='tilesList'>
	/// Tiles list. Cannot be null
	/// </param>
	protected void loadAllTiles(string path, ref List<SpriteCollectionDictionaryElement> tilesList)
	{
		// Example: path TileAssets gives ExternalAssets/TileAssets; the loaded text and texture
		// assets are then split into two maps keyed by asset name.
		string folderName = m_ExternalAssetsPath + path;
		Object[] tileObjects = Resources.LoadAll(folderName);
		
		Dictionary<string, TextAsset> bytesMap = constructAssetsDictionary<TextAsset> (ref tileObjects);
		Dictionary<string, Texture2D> texMap = constructAssetsDictionary<Texture2D> (ref tileObjects);
		
		loadTiles (bytesMap, texMap, ref tilesList);
	}

	/// <summary>
	/// Reloads the all external tiles' sprites. Mainly used when the game boots up
	/// </summary>
	public void ReloadAllExternalAssets()
	{
		// Only the Resources-based path is called here. It also rebuilds the per-tile texture lists.
		ReloadAllExternalAssets_IOS_ANDROID ();

		if (AfterReloadedAllExternalAssets != null) {
			// fire event
			AfterReloadedAllExternalAssets();
		}
	}

	private void ReloadAllExternalAssets_STANDALONE()
	{
		// Builds absolute folders such as Application.dataPath/Resources/ExternalAssets/TileAssets
		// for reading files straight from disk.
		DirectoryInfo dIFileAssetBundleTile = new DirectoryInfo (FullPathFromRelativePath(m_assetManagerDataFolderPath+"/"+m_tileArtsFolderPath));
		DirectoryInfo dIFileAssetBundleScene = new DirectoryInfo (FullPathFromRelativePath(m_assetManagerDataFolderPath+"/"+m_sceneArtsFolderPath));
		DirectoryInfo dIFileAssetBundleFollower = new DirectoryInfo (FullPathFromRelativePath(m_assetManagerDataFolderPath+"/"+m_followerPrefabsFolderPath));
		
		//.unity3d typicals
		FileInfo[] fIFileTileAssetBundle = dIFileAssetBundleTile.GetFiles ("*.unity3d");
		FileInfo[] fIFileSceneAssetBundle = dIFileAssetBundleScene.GetFiles ("*.unity3d");
		FileInfo[] fIFileFollowerAssetBundle = dIFileAssetBundleFollower.GetFiles ("*.unity3d");
		FileInfo[] fIFileBossAssetBundle = dIFileAssetBundleFollower.GetFiles ("*.unity3d");
		FileInfo[] fIFileCharacterAssetBundle = dIFileAssetBundleFollower.GetFiles ("*.unity3d");
		
		//.bytes for texture packer, used by tk2dSpriteCollection
		FileInfo[] fIFileTextPacker = dIFileAssetBundleTile.GetFiles ("*.bytes");
		FileInfo[] fIFileScenePacker = dIFileAssetBundleScene.GetFiles ("*.bytes");
		FileInfo[] fIFileFollowerPacker = dIFileAssetBundleFollower.GetFiles ("*.bytes");
		
		// For each data file, e.g. forest.bytes, the image forest.png in the same folder is read;
		// LoadImage resizes the 1x1 texture to the image's size, and the key becomes forest.
		if (fIFileTextPacker != null) {
			foreach (FileInfo f in fIFileTextPacker) {
				
				StreamReader str_txtPacker = f.OpenText ();
				
				string txtPacker = str_txtPacker.ReadToEnd ();
				
				string textureFilePath = f.DirectoryName +"/"+ f.Name.Replace (".bytes", ".png");
				byte[] imageBytes = File.ReadAllBytes (textureFilePath);
				
				Texture2D texture = new Texture2D (1, 1);
				texture.LoadImage (imageBytes);
				
				tk2dSpriteCollectionData sData = tk2dSpriteCollectionData.CreateFromTexturePacker (
					tk2dSpriteCollectionSize.ForTk2dCamera ()
					, txtPacker
					, texture
					);
				
				SpriteCollectionDictionaryElement dicElement = new SpriteCollectionDictionaryElement (
									f.Name.Replace (".bytes", string.Empty), sData);
				
				// A reloaded key is removed and re-added at the end, so later indexes shift; the
				// buildSpriteTextures calls at the end re-pair the texture lists.
				foreach (SpriteCollectionDictionaryElement element in m_tileArts) {
					if (element.Key == dicElement.Key) {
						m_tileArts.Remove (element);
						break;
					}
				}
				
				m_tileArts.Add (dicElement);
			}
		}
		if (fIFileScenePacker != null) {
			foreach (FileInfo f in fIFileScenePacker) {
				
				StreamReader str_txtPacker = f.OpenText ();

				string txtPacker = str_txtPacker.ReadToEnd ();

				string textureFilePath = f.DirectoryName +"/"+ f.Name.Replace (".bytes", ".png");
				byte[] imageBytes = File.ReadAllBytes (textureFilePath);
				
				Texture2D texture = new Texture2D (1, 1);
				texture.LoadImage (imageBytes);
				
				tk2dSpriteCollectionData sData = tk2dSpriteCollectionData.CreateFromTexturePacker (
					tk2dSpriteCollectionSize.ForTk2dCamera ()
					, txtPacker
					, texture
					);

				SpriteCollectionDictionaryElement dicElement = new SpriteCollectionDictionaryElement (
					f.Name.Replace (".bytes", string.Empty), sData);
				
				foreach (SpriteCollectionDictionaryElement element in m_sceneArts) {
					if (element.Key == dicElement.Key) {
						m_sceneArts.Remove (element);
						break;
					}
				}
				
				m_sceneArts.Add (dicElement);
			}
		}
		
		
		// Bundle imports append without checking keys, so a key already loaded from a .bytes file
		// appears twice and lookups return the earlier one; forest.unity3d gives key forest.
		if (fIFileTileAssetBundle != null) {
			foreach (FileInfo f in fIFileTileAssetBundle) {
				string filePathKey = f.Name.Replace (f.Extension, string.Empty);
				ImportTileArts (filePathKey);
			}
		}
		
		if (fIFileSceneAssetBundle != null) {
			foreach (FileInfo f in fIFileSceneAssetBundle) {
				string filePathKey = f.Name.Replace (f.Extension, string.Empty);
				ImportSceneArts (filePathKey);
			}
		}

		if (fIFileFollowerAssetBundle != null) {
			foreach (FileInfo f in fIFileFollowerAssetBundle) {
				string filePathKey = f.Name.Replace (f.Extension, string.Empty);
				ImportFollowerPrefabs (filePathKey);
			}
		}
		if (fIFileBossAssetBundle != null) {
			foreach (FileInfo f in fIFileBossAssetBundle) {
				string filePathKey = f.Name.Replace (f.Extension, string.Empty);
				ImportBossPrefabs (filePathKey);
			}
		}
		if (fIFileCharacterAssetBundle != null) {
			foreach (FileInfo f in fIFileCharacterAssetBundle) {
				string filePathKey = f.Name.Replace (f.Extension, string.Empty);
				ImportCharacterPrefabs (filePathKey);
			}
		}
		// Run last, after every list change, so the cut textures line up with the final art order.
		buildSpriteTextures (m_tileArts, m_tileSpriteTextures);
		buildSpriteTextures (m_sceneArts, m_sceneSpriteTextures);
	}

	private void ReloadAllExternalAssets_IOS_ANDROID()
	{
		Debug.Log ("Start... ReloadAllExternalAssets_IOS_ANDROID");

		// Both art lists are filled before the textures are cut, since buildSpriteTextures reads
		// them.
		loadAllTiles (m_tileArtsFolderPath, ref m_tileArts);
		loadAllTiles (m_sceneArtsFolderPath, ref m_sceneArts);
		buildSpriteTextures (m_tileArts, m_tileSpriteTextures);
		buildSpriteTextures (m_sceneArts, m_sceneSpriteTextures);
	}

	/// <summary>
	/// Rebuilds p_textures so that it is paired by index with p_arts, one texture per sprite definition.
	/// </summary>
	private void buildSpriteTextures (List<SpriteCollectionDictionaryElement> p_arts, List<List<Texture2D>> p_textures)
	{
		// Clearing first keeps each outer index equal to its art index even when collections were
		// removed or reordered.
		p_textures.Clear ();
		foreach (SpriteCollectionDictionaryElement e in p_arts) {
			List<Texture2D> texList = new List<Texture2D> ();
			p_textures.Add (texList);
			
			tk2dSpriteCollectionData data = e.Data;
			// Each definition names its atlas page through materialId, and its uvs give corners of
			// its rectangle on that page.
			for (int i = 0, l = data.spriteDefinitions.Length; i < l; ++i) {
				tk2dSpriteDefinition def = data.spriteDefinitions [i];
				int matIdx = def.materialId;
				
				Texture2D texOrig = (Texture2D)data.textures [matIdx];
				
				// UVs are scaled to pixels and truncated; on a 256-pixel-wide page, uvs[0].x 0.25
				// and uvs[1].x 0.5 give x0 64 and x1 128, a width of 64.
				bool rotated = false;
				// the width/height of textures take the boundaries of a sprite
				int x0 = (int)(def.uvs [0] [0] * texOrig.width);
				int x1 = (int)(def.uvs [1] [0] * texOrig.width);
				int y0 = (int)(def.uvs [0] [1] * texOrig.height);
				int y1 = (int)(def.uvs [2] [1] * texOrig.height);
				// When the first two corners share an x, the sprite is stored turned in the atlas,
				// so the third corner's x and the second corner's y give the far edges instead.
				if (x1 == x0) {
					// the color pixel is rotated, reset the boundaries to the right ones
					rotated = true;
					x1 = (int)(def.uvs [2] [0] * texOrig.width);
					y1 = (int)(def.uvs [1] [1] * texOrig.height);
				}
				int w = x1 - x0, h = y1 - y0;
				// A rectangle whose UVs run downward yields a negative height: y0 128 and y1 64
				// give h -64, so y0 moves to 64 and h becomes 64 before GetPixels.
				if (h < 0) {
					y0 += h;
					h = -h;
				}
				
				// get the per-tile texture
				Color[] colors = texOrig.GetPixels (x0, y0, w, h);
				int newW = w, newH = h;
				if (rotated) {
					// the texture has to be rotated 90 degrees
					newW = h;
					newH = w;
				}
				// RGBA32 with a mip chain; for a rotated sprite, width and height trade places,
				// and Apply below uploads the pixels.
				Texture2D tileTexture = new Texture2D (newW, newH, TextureFormat.RGBA32, true);
				if (!rotated) {
					tileTexture.SetPixels (colors);
				} else {
					// convert the colors to rotate 90 degrees
					for (int x = 0; x < w; ++x) {
						for (int y = 0; y < h; ++y) {
							// GetPixels fills the array row by row from the bottom, so block pixel
							// (x, y) is colors[x + y * w]; it is written at (y, x) in the h-by-w
							// texture, keeping both indexes in range.
							tileTexture.SetPixel (y, x, colors [x + y * w]);
						}
					}
				}
				tileTexture.Apply ();
				// Appended in definition order, so index i here matches spriteDefinitions[i].
				texList.Add (tileTexture);
			}
		}
	}

	/// <summary>
	/// Appends without removing an entry of the same key and without rebuilding the cut textures,
	/// so the new entry has none until the next buildSpriteTextures.
	/// </summary>
	public void ImportTileArts (string p_fileName)
	{
		SpriteCollectionDictionaryElement dicElement = GetSpriteCollectionElementFromFile (m_tileArtsFolderPath+"/"+p_fileName);
		m_tileArts.Add (dicElement);
	}
	public void ImportSceneArts (string p_fileName)
	{
		SpriteCollectionDictionaryElement dicElement = GetSpriteCollectionElementFromFile (m_sceneArtsFolderPath+"/"+p_fileName);
		m_sceneArts.Add (dicElement);
	}
	/// <summary>
	/// Prefab imports follow the same pattern: load the bundle under its folder, key it by file
	/// name, append.
	/// </summary>
	public void ImportFollowerPrefabs (string p_fileName)
	{
		GameObjectDictionaryElement dicElement = GetGameObjectElementFromFile (m_followerPrefabsFolderPath+"/"+p_fileName);
		m_followerPrefabs.Add (dicElement);
	}
	public void ImportBossPrefabs (string p_fileName)
	{
		GameObjectDictionaryElement dicElement = GetGameObjectElementFromFile (m_bossPrefabsFolderPath+"/"+p_fileName);
		m_bossPrefabs.Add (dicElement);
	}
	public void ImportCharacterPrefabs (string p_fileName)
	{
		GameObjectDictionaryElement dicElement = GetGameObjectElementFromFile (m_characterPrefabsFolderPath+"/"+p_fileName);
		m_characterPrefabs.Add (dicElement);
	}

	#region AssetLoader

	protected GameObject LoadAssetBundleFromRelativePath (string p_folderName, string p_fileName)
	{
		// Example: folder Resources/ExternalAssets and file TileAssets/forest give
		// Application.dataPath/Resources/ExternalAssets/TileAssets/forest.unity3d.
		string assetBundlePath = CombinePathAndFile (p_folderName, p_fileName, ".unity3d");
		GameObject gameObjectFromFile = LoadAssetBundle (assetBundlePath);
		return gameObjectFromFile;
	}
	protected GameObject LoadAssetBundle (string p_filePath)
	{
		// pass in directory from the relative path of Application.dataPath. Loads /Application.dataPath/folderName/
		try {
			// Any exception while reading the bundle is caught and yields null, which callers
			// store as the element's Data.
			WWW assetBundleWWW = new WWW ("file://" + p_filePath);

			// A main asset that is not a GameObject also yields null.
			GameObject gameObjectFromFile = (assetBundleWWW.assetBundle.mainAsset as GameObject) as GameObject;

			// Unload(false) frees the bundle but leaves objects already loaded from it alive, so
			// the returned GameObject stays usable.
			assetBundleWWW.assetBundle.Unload (false);
			return gameObjectFromFile;
		} catch {
			return null;
		}
	}
	
	protected SpriteCollectionDictionaryElement GetSpriteCollectionElementFromFile (string p_fileName)
	{
		GameObject loadAssetBundle = LoadAssetBundleFromRelativePath (m_assetManagerDataFolderPath, p_fileName);
		tk2dSpriteCollectionData spriteCollectionData = null;
		// A missing or failed bundle still produces an element, with null Data.
		if (loadAssetBundle != null) {
			spriteCollectionData = loadAssetBundle.GetComponent<tk2dSpriteCollectionData> ();			
		}
		// The key is the last path segment, split on either slash: TileAssets/forest gives forest.
		string[] tempFileNameArray = p_fileName.Split (new char[]{'/','\\'});
		if (tempFileNameArray.Length > 0)
		{
			p_fileName = tempFileNameArray [tempFileNameArray.Length - 1];
		}
		SpriteCollectionDictionaryElement dicElement = new SpriteCollectionDictionaryElement (p_fileName, spriteCollectionData);
		
		return dicElement;
	}

	protected GameObjectDictionaryElement GetGameObjectElementFromFile (string p_fileName)
	{
		// Keyed the same way as the sprite version; Data stays null when the bundle could not be
		// loaded.
		GameObject loadAssetBundle = LoadAssetBundleFromRelativePath (m_assetManagerDataFolderPath, p_fileName);
		string[] tempFileNameArray = p_fileName.Split (new char[]{'/','\\'});
		if (tempFileNameArray.Length > 0) {
			p_fileName = tempFileNameArray [tempFileNameArray.Length - 1];		
		}
		GameObjectDictionaryElement dicElement = new GameObjectDictionaryElement (p_fileName, loadAssetBundle);
		
		return dicElement;
	}

	#endregion

	public string FullPathFromRelativePath (string p_folderName)
	{
		// Joined with a forward slash onto Application.dataPath, the game's data folder at run
		// time.
		string fullPath = Application.dataPath + @"/" + p_folderName;
		return fullPath;
	}

	public string CombinePathAndFile (string p_folderName, string p_fileName, string p_extension = ".unity3d")
	{
		string fullPathFromRelativePath = FullPathFromRelativePath (p_folderName);
		string assetBundlePath = fullPathFromRelativePath + @"/" + p_fileName + p_extension;
		return assetBundlePath;
	}

	public tk2dSpriteCollectionData GetSpriteCollectionByKeyName (List<SpriteCollectionDictionaryElement> p_dictList, string p_keyName)
	{
		// Linear search that returns the first matching key's data, and null for a null list or no
		// match.
		if (p_dictList != null) {
			foreach (SpriteCollectionDictionaryElement tempDic in p_dictList) {				
				if (tempDic.Key.Equals (p_keyName)) {
					return tempDic.Data;
				}
			}		
		}
		return null;
	}

	public int GetSpriteCollectionIndexByKeyName (List<SpriteCollectionDictionaryElement> p_dictList, string p_keyName)
	{
		// Returns -1 both for a null list and for a missing key, as FindIndex does.
		if (p_dictList != null) {
			return p_dictList.FindIndex (delegate (SpriteCollectionDictionaryElement x) {
				return x.Key == p_keyName;
			});
		}
		return -1;
	}

	public GameObject GetGameObjectByKeyName (List<GameObjectDictionaryElement> p_dictList, string p_keyName)
	{
		if (p_dictList != null) {
			foreach (GameObjectDictionaryElement tempDic in p_dictList) {				
				if (tempDic.Key.Equals (p_keyName)) {
					return tempDic.Data;
				}
			}		
		}
		return null;
	}

	#region Relevant to SkillBomb

	/// <summary>
	/// For Skill Bomb 1x1
	/// </summary>
	/// <returns>
	/// The scene sprite texture.
	/// </returns>
	public Texture2D GetSceneSpriteTexture( string p_keyName, int index )
	{
		// The art index found here also indexes m_sceneSpriteTextures, relying on
		// buildSpriteTextures having kept both lists paired.
		int listIdx = m_sceneArts.FindIndex (delegate (SpriteCollectionDictionaryElement x) {
			return x.Key == p_keyName;
		});
		if( listIdx != -1 && listIdx < m_sceneSpriteTextures.Count )
		{
			// index is not range-checked; a value past the collection's sprite definitions makes
			// the list indexer throw.
			return m_sceneSpriteTextures[ listIdx ][ index ];
		}
		return null;
	}

	public string GetSceneSpriteCollectionKey( tk2dSpriteCollectionData data )
	{
		// Compares by reference to the collection object; when no element holds data, Find returns
		// null and reading Key throws NullReferenceException.
		return m_sceneArts.Find (delegate (SpriteCollectionDictionaryElement x) {
			return x.Data == data;
		}).Key;
	}

	/// <summary>
	/// Tile counterpart of GetSceneSpriteTexture; index is the sprite definition index inside the
	/// collection and is not range-checked.
	/// </summary>
	public Texture2D GetTileSpriteTexture( string p_keyName, int index )
	{
		int listIdx = m_tileArts.FindIndex (delegate (SpriteCollectionDictionaryElement x) {
			return x.Key == p_keyName;
		});
		
		// the per-tile textures may not have been built for this collection
		if( listIdx != -1 && listIdx < m_tileSpriteTextures.Count )
		{
			return m_tileSpriteTextures[ listIdx ][ index ];
		}
		return null;
	}
	
	/// <summary>
	/// Throws NullReferenceException when data belongs to no tile element, since Find then returns
	/// null.
	/// </summary>
	public string GetTileSpriteCollectionKey( tk2dSpriteCollectionData data )
	{
		return m_tileArts.Find (delegate (SpriteCollectionDictionaryElement x) {
			return x.Data == data;
		}).Key;
	}

	public GameObject GetTilePrefab (int which)
	{
		// Example: 4 returns the door prefab, while 12 or -1 fall to the default empty tile.
		switch (which) {
			case(0): return prefabTileNormal;
			case(1): return prefabTileBonus;
			case(2): return prefabTileCrossroads;
			case(3): return prefabTileDeath;
			case(4): return prefabTileDoor;
			case(5): return prefabTileMystery;
			case(6): return prefabTilePressureDoor;
			case(7): return prefabTilePressureTrap;
			case(8): return prefabTileShortcut;
			case(9): return prefabTileTrap;
			case(10): return prefabTileTreasure;
			case(11): return prefabTileEmpty;
			default:return prefabTileEmpty;
		}
	}
	#endregion
}
