/*
 * Runs one world's map. It keeps that world's stage tiles sorted by id, sets each tile to enabled,
 * locked or blinking from the player's progress, and places friend markers over the stages friends
 * have reached. Tiles add themselves through RegisterTile during their own Awake. updateMapData
 * then treats list position i as stage i+1. Markers are created under m_friendsTransform and
 * tracked in m_inGameFriendTiles so HideFacebookFriends can destroy them later.
 * ShowFacebookFriends clears any earlier markers before it builds new ones.
 */
using UnityEngine;
using System.Collections;
using System;
using Parse;
using System.Collections.Generic;
using P31;


public class UIMapScreen : MonoBehaviour
{
	/// <summary>
	/// Orders tiles by ascending id so that BinarySearch in RegisterTile can find insertion points
	/// and m_Tiles stays sorted.
	/// </summary>
	public class TileComparer : IComparer<UIMapTile>
	{
		public TileComparer()
		{
		}
		
		public int Compare(UIMapTile x, UIMapTile y)
		{
			return x.id.CompareTo(y.id);
		}
	}



	public Texture m_tempTestPhoto;

	public List<UIMapTile> m_Tiles = new List<UIMapTile>();

	public UISprite m_mapBg;



	#region FRIENDS DATA
	[SerializeField]
	private Transform m_friendsTransform;
	[SerializeField]
	private UIFriendTile m_friendTilePrefab;
	/// <summary>
	/// A marker is placed at its stage tile's local position plus this offset, so it sits 35 units
	/// above the tile.
	/// </summary>
	private Vector3 m_adjustFriendTilePosition = new Vector3(0f, 35f, 0f);
	public Vector3 CenteredTilesPosition {
		get {
			return m_centeredTilesPosition;
		}
	}
	[SerializeField]
	private Vector3 m_centeredTilesPosition;

	#endregion



	#region TILE LOGIC
	public UIMapTile ActualTile
	{
		get
		{
			// actualLevel is only set when updateMapData runs for the player's current world, so
			// on any other map this returns tile 0.
			return m_Tiles[actualLevel];
		}
	}
	private int actualLevel;
	#endregion

	#region FBF LOGIC
	private List<UIFriendTile> m_inGameFriendTiles = new List<UIFriendTile>();
	#endregion

	
	private void Start()
	{
		HideFacebookFriends();
	}
	
	public void RegisterTile(UIMapTile tile)
	{
		// BinarySearch returns the index of a tile with an equal id, or the bitwise complement of
		// the insertion point. For ids [1,3], registering id 2 returns ~1 = -2, and ~(-2) = 1
		// inserts it between them. A duplicate id returns a non-negative index, and the new tile
		// is inserted there as well.
		int index = m_Tiles.BinarySearch( tile, new TileComparer() );
		
		if(index < 0)
		{
			index = ~index;
		}
		
		m_Tiles.Insert(index, tile);
	}
	
	public void onTileClicked(int id)
	{
		// Clicks only go through while UIMenuManager allows map selection. UIMapSelect turns this
		// off while a map slide is running.
		if(UIMenuManager.Instance.MapSelectEnable)
		{
			UIMenuManager.Instance.SelectedStageId = id;
			UIMenuManager.Instance.OnSelectedStage();
		}
	}

	public bool e;
	public void updateMapData(int mapID,PlayerDataController playerData)
	{
		// Callers pass a zero-based map index, while CurrentWorld is one-based. Index 0 therefore
		// compares as world 1.
		mapID++;
		int currentStage = playerData.CurrentStage;
		int numTiles = m_Tiles.Count;

		if(mapID == playerData.CurrentWorld)
		{			
			for(int i = 0; i < numTiles; i++)
			{
				// CurrentStage is one-based. With CurrentStage 3, tiles 0 and 1 are enabled and
				// still, tile 2 is enabled, blinks and becomes actualLevel, and tiles 3 and up are
				// locked.
				if(i == currentStage-1)
				{
					actualLevel = i;
					m_Tiles[i].enable();
					m_Tiles[i].StartBlink();
				}
				else if(i < currentStage-1)
				{
					m_Tiles[i].enable();
					m_Tiles[i].StopBlink();
				}
				else 
				{
					m_Tiles[i].StopBlink();
					m_Tiles[i].disable();
				}
				
				
			}
			
			if(m_mapBg != null)
			{
				m_mapBg.color = Color.white;
			}
			
		}
		else if(mapID < playerData.CurrentWorld)
		{
			// A world the player has already passed has every stage playable and none blinking.
			for(int i = 0; i < numTiles; i++)
			{
				m_Tiles[i].enable();
				m_Tiles[i].StopBlink();
			}
			if(m_mapBg != null)
			{
				m_mapBg.color = Color.white;
			}
			
		}
		else
		{
			// A world not yet reached has every tile locked and a gray background.
			for(int i = 0; i < numTiles; i++)
			{
				m_Tiles[i].disable();
				m_Tiles[i].StopBlink();
			}
			if(m_mapBg != null)
			{
				m_mapBg.color = Color.gray;
			}
		}



	}

	[ContextMenu("ShowFacebookFriends")]
	public void ShowFacebookFriends(int p_myWorld) {

		List<FacebookFriendData>	listFriends = FacebookHandler.Instance.FbFriendData;
		// Holds the stages that already have a marker, so only the first qualifying friend on each
		// stage gets one.
		List<int>					stagesRepeted = new List<int>();


		// Earlier markers are destroyed first so that repeated calls do not stack duplicates.
		if (m_inGameFriendTiles.Count > 0) {
			HideFacebookFriends();
		}


		if(listFriends != null && listFriends.Count > 0){

			for (int i = 1; i < listFriends.Count; i++) {	// Ignora o usuário de índice 0 da lista, correspondente ao usuário logado no dispositivo.

				if(DebugBox.Instance != null){
					if(e){
						if(listFriends[i] != null){
							DebugBox.Instance.Message += "\n" + string.Format("v_f.m_id: {0}\nFbFriendData[0]: {1}", listFriends[i].m_id, FacebookHandler.Instance.FbFriendData[0].m_id);
						} else {
							DebugBox.Instance.Message += "\nv_f == null";
						}
					} else {
						e = true;
						if(listFriends[i] != null){
							DebugBox.Instance.Message =  "\n" + string.Format("v_f.m_id: {0}\nFbFriendData[0]: {1}", listFriends[i].m_id, FacebookHandler.Instance.FbFriendData[0].m_id);
						} else {
							DebugBox.Instance.Message += "\nv_f == null";
						}
					}
				}


				// Only friends in p_myWorld whose id differs from entry 0 get a marker.
				if(listFriends[i] != null && listFriends[i].m_id != FacebookHandler.Instance.FbFriendData[0].m_id && listFriends[i].m_world == p_myWorld){

					int currentStage = listFriends[i].m_stage;

					// m_stage is one-based. Stage 0 or a stage past the tile count has no tile, so
					// it is skipped.
					if(currentStage - 1 >= 0 && currentStage - 1 < m_Tiles.Count && !stagesRepeted.Contains(currentStage)){

						stagesRepeted.Add(currentStage);

						UIMapTile tile = m_Tiles[currentStage - 1];
						UIFriendTile newTile = Instantiate(m_friendTilePrefab) as UIFriendTile;
						Vector3 newPosition = tile.transform.localPosition + m_adjustFriendTilePosition;
						// Depth is forced to -10 whatever the tile's own z is.
						newPosition.z = -10f;
						newTile.name = "UIFriendTile_" + currentStage.ToString();
						newTile.transform.parent = m_friendsTransform;
						newTile.transform.localScale = tile.transform.localScale;
						newTile.transform.localPosition = newPosition;
						newTile.Id = currentStage;

						// A friend with a photo gets it passed to the marker. Otherwise the marker
						// only gets ActiveFriendPhoto(true).
						if(listFriends[i].m_photo != null){
							newTile.SetFriendPhoto(listFriends[i].m_photo, true);
						} else {
							newTile.ActiveFriendPhoto(true);
						}
						m_inGameFriendTiles.Add(newTile);
					}
				}
			}
		}
	}

	[ContextMenu("HideFacebookFriends")]
	public void HideFacebookFriends() {
		if (m_inGameFriendTiles != null && m_inGameFriendTiles.Count > 0) {
			foreach (UIFriendTile tile in m_inGameFriendTiles)
			{
				// Destroys the marker objects, then empties the list so ShowFacebookFriends starts
				// fresh.
				Destroy(tile.gameObject);
			}

			m_inGameFriendTiles.Clear();
		}
	}

}
