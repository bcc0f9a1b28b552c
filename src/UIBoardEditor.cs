using UnityEngine;
using System;
using System.Collections.Generic;

public class UIBoardEditor : MonoBehaviour
{
	#region Attributes
	/// <summary>
	/// Shared across all panels and keyed by sprite collection; each draw call replaces the entry
	/// with the array it builds.
	/// </summary>
	public static Dictionary<tk2dSpriteCollectionData, GUIContent[]> spriteCollectionTextures = new Dictionary<tk2dSpriteCollectionData, GUIContent[]>();
	#endregion

	/// <summary>
	/// Draws the UI for the calling state.
	/// </summary>
	/// <param name="p_boardSize">size of the board in this game(in x and y).</param>
	/// <param name="p_selectedTileForPencil">which tile is selected to draw with pencil tiles if there are no sprites available in the scene.</param>
	/// <param name="p_selectedTile">TileMemberData of the tile selected with the selector method on pencil.</param>
	/// <param name="p_spriteElementReference">Reference to the current selected sprite element on pencil.</param>
	/// <param name="p_showScrollViewTileCollection">show the calling state spriteCollections list or no</param>
	/// <param name="p_scrollPositionTileCollection">scrool position of the calling state spriteCollection list</param>
	/// <param name="p_selectedTileCollection">Which spriteCollection is realmente selected in the calling state</param>
	/// <param name="p_spriteScrollPosition">Scroll position of the spritecollection values.</param>
	public static void DrawUI(
        ref Index p_boardSize, 
        ref BoardEditMode p_visibleLayers,
        ref BoardEditMode p_editableLayers,
        ref int p_selectedTileForPencil,
        ref string p_selectedTileName,
        TileMemberData p_selectedTileForSelector,
        ref SpriteElement p_spriteElementReference,
		ref bool p_showScrollViewTileCollection,
		ref Vector2 p_scrollPositionTileCollection,
		ref int p_selectedTileCollection,
		ref bool p_showScrollViewSceneCollection,
		ref Vector2 p_scrollPositionSceneCollection,
		ref int p_selectedSceneCollection,
        ref int p_selectedSprite,
        ref Vector2 p_spriteScrollPosition
        )
	{
		// Set the UI group.
		Rect l_UIGroup = new Rect(0, 0, 300, 960);
		GUI.BeginGroup(l_UIGroup);
        
        // draw all-state UI elements.
		#region Layer group
		Rect l_layerGroupRect = DrawLayerGroupUI(l_UIGroup, ref p_visibleLayers, ref p_editableLayers);
        #endregion

		#region Size group
		Rect l_boardSizePlusButtons = DrawSizeGroupUI(l_layerGroupRect, ref p_boardSize);
		#endregion

		#region TileArts
		// Each block is placed from the rect returned by the block above, so the order of these
		// calls sets the vertical layout.
		Rect l_nextTileCollectionsBlock = DrawSpriteCollectionUI(l_boardSizePlusButtons, ref p_showScrollViewTileCollection, ref p_scrollPositionTileCollection, ref p_selectedTileCollection, AssetManager.Instance.TileArts, "TileArts");
		#endregion

		#region SceneArts
		Rect l_lastRect = DrawSpriteCollectionUI(l_nextTileCollectionsBlock, ref p_showScrollViewSceneCollection, ref p_scrollPositionSceneCollection, ref p_selectedSceneCollection, AssetManager.Instance.SceneArts, "SceneArts");
		#endregion

		#region Set path
		Rect l_setPathRect = DrawSetPathUI(l_lastRect);
		#endregion

		#region Pencil / Selector button
		Rect l_pencilSelector = UIEditorManager.DrawPencilAndSelector(l_setPathRect);
		#endregion

        #region Tile edit group
        // Which block is drawn depends on both the edit state and the editable layer; the value
        // matches a case only when exactly one layer is editable.
        switch (UIEditorManager.Instance.EditState)
        {
            case UIEditState.Pencil:
                switch (p_editableLayers)
                {
                    case BoardEditMode.Board:
                        l_pencilSelector = DrawTilesUI(l_pencilSelector, ref p_selectedTileForPencil, ref p_selectedTileName);
                        break;
                    case BoardEditMode.Background:
                        // Background and foreground pencil share the same sprite UI and are
                        // skipped when no sprite element is held.
                        if (p_spriteElementReference != null)
                        {
                            l_pencilSelector = DrawSpriteElementPencilUI(l_pencilSelector, ref p_spriteElementReference, ref p_selectedSprite, ref p_spriteScrollPosition);
                        }
                        break;
                    case BoardEditMode.Foreground:
                        if (p_spriteElementReference != null)
                        {
                            l_pencilSelector = DrawSpriteElementPencilUI(l_pencilSelector, ref p_spriteElementReference, ref p_selectedSprite, ref p_spriteScrollPosition);
                        }
                        break;
                }
                break;
            case UIEditState.Selector:
                switch (p_editableLayers)
                {
                    case BoardEditMode.Board:
                        if (p_selectedTileForSelector != null)
                        {
                            l_pencilSelector = p_selectedTileForSelector.DrawTileMemberDataUI(l_pencilSelector);
                        }
                        break;
                    case BoardEditMode.Background:
                        // Both sprite layers edit whatever element was last touched on the stage;
                        // when there is none, the selector returns the rect unchanged.
                        SpriteElementEditor l_sprElementEdBg = StageEditorManager.Instance.TouchedSpriteElementEditor;
                        l_pencilSelector = DrawSpriteElementSelectorUI(l_pencilSelector, ref l_sprElementEdBg, ref p_spriteScrollPosition);
                        break;
                    case BoardEditMode.Foreground:
                        SpriteElementEditor l_sprElementEd = StageEditorManager.Instance.TouchedSpriteElementEditor;
                        l_pencilSelector = DrawSpriteElementSelectorUI(l_pencilSelector, ref l_sprElementEd, ref p_spriteScrollPosition);
                        break;
                }
                break;
            default:
                break;
        }
        #endregion
        
        #region UIElements draw
        // Changes only the local copy after layout, so it has no effect on the group already
        // begun.
        l_UIGroup.height = l_pencilSelector.y;
        GUI.EndGroup();
        #endregion
    }

    /// <summary>
    /// Draws a spriteCollections dictionary list in the calling state.
    /// </summary>
    /// <param name="p_referenceRect"> Reference rect to place this UIElement.</param>
    /// <param name="p_showScrollView"> was the scrollView previously drawed.</param>
    /// <param name="p_scrollPosition"> ScrollPosition of the scrollView.</param>
    /// <param name="p_selected"> Which index of the spriteCollections list is selected in the calling state.</param>
    /// <param name="p_spriteCollections"> Dcitionary list of spriteCollections of a particular state.</param>
    /// <param name="p_text"> Text to put over this UIElement.</param>
    /// <returns>Returns the new reference rect for the next UIElement.</returns>
    private static Rect DrawSpriteCollectionUI(Rect p_referenceRect, ref bool p_showScrollView, ref Vector2 p_scrollPosition, ref int p_selected, List<AssetManager.SpriteCollectionDictionaryElement> p_spriteCollections, string p_text)
	{
		// Make all rectangles necesaries for this process.
		Rect l_scrollViewButton = new Rect(75, 0, 200, 25);
		Rect l_scrollBar = new Rect(l_scrollViewButton.x + l_scrollViewButton.width, l_scrollViewButton.y, 25, l_scrollViewButton.height);
		Rect l_viewRect = new Rect(l_scrollViewButton.x, l_scrollViewButton.height, 218, l_scrollViewButton.height);
		// The content is 25 pixels per collection, so the list scrolls once it is taller than the
		// visible view.
		Rect l_scrollViewArea = new Rect(0, 0, l_scrollViewButton.width, l_scrollViewButton.height * p_spriteCollections.Count);
		Rect l_groupRect = new Rect(0, p_referenceRect.y, p_referenceRect.width, l_scrollViewButton.height);

        // we need the keys of the dictionary objects
		List<string> l_spriteCollectionsKeys = new List<string>();
		// The combo box takes plain strings, so only the keys are passed on and list order gives
		// the selected index.
		foreach (AssetManager.SpriteCollectionDictionaryElement l_spriteCollectionName in p_spriteCollections)
		{
			l_spriteCollectionsKeys.Add(l_spriteCollectionName.Key);
		}
            // Select the size of the view
		if (p_showScrollView)
		{
			// The opened list shows at most three entries, 75 pixels high; with fewer entries it
			// shrinks to fit them.
			if (p_spriteCollections.Count < 3)
			{
				l_viewRect.height = l_scrollViewButton.height * p_spriteCollections.Count;
			}
			else
			{
				l_viewRect.height = l_scrollViewButton.height * 3;
			}
			
			// Make height for scrollview visible.
			l_groupRect.height += l_viewRect.height;
		}
        
        // Draw UI method.
		GUI.BeginGroup(l_groupRect);
		GUI.Box(new Rect(0, l_scrollViewButton.y, l_scrollViewButton.x, l_scrollViewButton.height), p_text);
		GenericDraw.DrawComboBox(l_scrollViewButton, l_scrollBar, l_viewRect, l_scrollViewArea, ref p_showScrollView, ref p_scrollPosition, ref p_selected, l_spriteCollectionsKeys.ToArray());
		GUI.EndGroup();

        // Return the next empty space of the UI.
		return new Rect(l_groupRect.x, l_groupRect.y + l_groupRect.height, l_groupRect.width, l_groupRect.height);
	}

    /// <summary>
    /// Draws the spriteElement position in the space, and also the sprite list by his collection.
    /// </summary>
    /// <param name="p_referenceRect"> Reference rect to place this UIElement.</param>
    /// <param name="p_spriteElementReference"> Reference of the parent spriteElementEditor.</param>
    /// <param name="p_selectedSprite"> Which Sprite is selected inside the sprite collection selected.</param>
    /// <param name="p_spriteScrollPosition"> ScrollPosition of the sprite list.</param>
    /// <returns></returns>
	private static Rect DrawSpriteElementPencilUI(Rect p_referenceRect, ref SpriteElement p_spriteElementReference, ref int p_selectedSprite, ref Vector2 p_spriteScrollPosition)
	{
		if (p_spriteElementReference == null)
		{
			return p_referenceRect;
		}
		
        // Create the rects necesaries for this space.
		Rect l_groupRect = new Rect(0, 0, 300, 25);
		Rect l_viewPlusSelectionGrid = new Rect(0, l_groupRect.height, 282, 75);
		Rect l_viewRect = new Rect(0, p_referenceRect.y, 300, UIEditorManager.Instance.m_rectScrollView.height - p_referenceRect.y);
        Rect l_scrollViewArea = new Rect(0, 0, 282, l_groupRect.height);
        
        // create new GUIContent list of available sprites by Sprite collection type.
		GUIContent[] l_guiContent = null;
		if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null && StageEditorManager.Instance.StageData.BoardElements != null)
		{
			tk2dSpriteCollectionData l_sceneSpriteCollectionData = StageEditorManager.Instance.StageData.BoardElements.SceneSpriteCollection; 

			int l_spriteCount = l_sceneSpriteCollectionData.spriteDefinitions.Length;
			
			l_guiContent = new GUIContent[l_spriteCount];
			// The cache entry is replaced with a fresh array on every draw call, so it always
			// holds the contents built this frame.
			spriteCollectionTextures[l_sceneSpriteCollectionData] = l_guiContent;
			
			for (int i=0; i<l_spriteCount; i++)
			{
				l_guiContent[i] = new GUIContent(AssetManager.Instance.GetSceneSpriteTexture(AssetManager.Instance.GetSceneSpriteCollectionKey(l_sceneSpriteCollectionData), i));
			}
		}
        // Calculate rects for sizes according the number of sprites.
        if (l_guiContent != null)
        {
            l_scrollViewArea.height += 75 * (l_guiContent.Length / 4);
            // Each row of four sprites is 75 pixels high; 8 sprites give 75 * 2 = 150.
            l_viewPlusSelectionGrid.height *= l_guiContent.Length/4;
        }

        // Draw UI method.
        p_spriteScrollPosition = GUI.BeginScrollView(l_viewRect, p_spriteScrollPosition, l_scrollViewArea);
        GUI.Box(l_groupRect, "SpriteIndex: " + p_selectedSprite);
		if (l_guiContent != null)
		{
            p_selectedSprite = GUI.SelectionGrid(l_viewPlusSelectionGrid, p_selectedSprite, l_guiContent, 4);
		}
        GUI.EndScrollView();
        
        // Set this sprite element with the selected values on the UI element for user.
        p_spriteElementReference.SpriteIndex = p_selectedSprite;

        // Return new reference rect for the next UI element.
		return new Rect(l_viewRect.x, l_viewRect.y + l_viewRect.height, l_viewRect.width, l_viewRect.height);
	}

    /// <summary>
    /// Draws the spriteElement position in the space, and also the sprite list by his collection. But inside a selector.
    /// </summary>
    /// <param name="p_referenceRect"> Reference rect to place this UIElement.</param>
    /// <param name="p_spriteElementReference"> Reference of the parent spriteElementEditor.</param>
    /// <param name="p_spriteScrollPosition"> ScrollPosition of the sprite list.</param>
    /// <returns>Next block reference rect.</returns>
	private static Rect DrawSpriteElementSelectorUI(Rect p_referenceRect, ref SpriteElementEditor p_spriteElementEditor, ref Vector2 p_spriteScrollPosition)
	{
		if (p_spriteElementEditor == null)
		{
			return p_referenceRect;
		}
		
        // Create the rects for this space.
		Rect l_groupRect = new Rect(0, 0, 300, 25);
		Rect l_spriteIndexLabel = new Rect(l_groupRect.width, l_groupRect.y, 100, l_groupRect.height);
		Rect l_vector3DrawPosition = new Rect(0, l_groupRect.height * 2, 282, 75);
		// The view runs from the current y down to the bottom of the editor's scroll view rect, so
		// this block fills the rest of the panel; the returned rect starts past that bottom.
		Rect l_viewRect = new Rect(0, p_referenceRect.y, 300, UIEditorManager.Instance.m_rectScrollView.height - p_referenceRect.y);
		Rect l_scrollViewArea = new Rect(0, 0, 282, l_groupRect.height * 2);
        
        // Keep the current position values as text.
		string l_stringTemporalValueX = p_spriteElementEditor.Position.x.ToString();
		string l_stringTemporalValueY = p_spriteElementEditor.Position.y.ToString();
		string l_stringTemporalValueZ = p_spriteElementEditor.Position.z.ToString();

		// create new GUIContent list of available sprites by Sprite collection type.
		GUIContent[] l_guiContent = null;
		if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null && StageEditorManager.Instance.StageData.BoardElements != null)
		{
			tk2dSpriteCollectionData l_sceneSpriteCollectionData = StageEditorManager.Instance.StageData.BoardElements.SceneSpriteCollection; 
			
			int l_spriteCount = l_sceneSpriteCollectionData.spriteDefinitions.Length;
			
			l_guiContent = new GUIContent[l_spriteCount];
			spriteCollectionTextures[l_sceneSpriteCollectionData] = l_guiContent;
			
			for (int i=0; i<l_spriteCount; i++)
			{
				l_guiContent[i] = new GUIContent(AssetManager.Instance.GetSceneSpriteTexture(AssetManager.Instance.GetSceneSpriteCollectionKey(l_sceneSpriteCollectionData), i));
			}
		}
        // Calculate rects for sizes according the number of sprites.
        if (l_guiContent != null)
        {
            l_scrollViewArea.height += 75 * (l_guiContent.Length / 4);
            l_vector3DrawPosition.height *= l_guiContent.Length/4;
        }
        
		p_spriteScrollPosition = GUI.BeginScrollView(l_viewRect, p_spriteScrollPosition, l_scrollViewArea);

        // draw UIElements.
        GUI.Box(l_groupRect, "SpriteIndex: " + p_spriteElementEditor.SpriteIndex);
			
		Rect l_xLabel = new Rect(0, l_groupRect.height, 50, l_groupRect.height);
		Rect l_xTextField = new Rect(50, l_groupRect.height, 50, l_groupRect.height);
		l_stringTemporalValueX = GenericDraw.DrawBoxPlusTextField(l_xLabel, l_xTextField, "X", p_spriteElementEditor.Position.x.ToString());
		
		Rect l_yLabel = new Rect(100, l_groupRect.height, 50, l_groupRect.height);
		Rect l_yTextField = new Rect(150, l_groupRect.height, 50, l_groupRect.height);
		l_stringTemporalValueY = GenericDraw.DrawBoxPlusTextField(l_yLabel, l_yTextField, "Y", p_spriteElementEditor.Position.y.ToString());
		
		Rect l_zLabel = new Rect(200, l_groupRect.height, 50, l_groupRect.height);
		Rect l_zTextField = new Rect(250, l_groupRect.height, 50, l_groupRect.height);
		l_stringTemporalValueZ = GenericDraw.DrawBoxPlusTextField(l_zLabel, l_zTextField, "Z", p_spriteElementEditor.Position.z.ToString());

		if (l_guiContent != null)
		{
            // The selection grid writes straight into the editor's SpriteIndex, unlike the pencil
            // view, which goes through a ref int.
            p_spriteElementEditor.SpriteIndex = GUI.SelectionGrid(l_vector3DrawPosition, p_spriteElementEditor.SpriteIndex, l_guiContent, 4);
		}
		// End drawing method.
		GUI.EndScrollView();

        // Assign new values to the parent spriteElementEditor.
		p_spriteElementEditor.Position = new Vector3(StageData.StringToFloat(l_stringTemporalValueX), StageData.StringToFloat(l_stringTemporalValueY), StageData.StringToFloat(l_stringTemporalValueZ));

        // return the next block rect.
		return new Rect(l_viewRect.x, l_viewRect.y + l_viewRect.height, l_viewRect.width, l_viewRect.height);
	}

    /// <summary>
    /// Draws the grid of available tiles to paint with the pencil.
    /// </summary>
    /// <param name="p_referenceRect"> Reference rect to place this UIElement.</param>
    /// <param name="p_selectedTileForPencil"> Which tile is selected in the tile grid.</param>
    /// <param name="p_selectedTileName"> Name of the selected tile.</param>
    /// <returns> Return the next reference rect for the next UIElement.</returns>
	private static Rect DrawTilesUI(Rect p_referenceRect, ref int p_selectedTileForPencil, ref string p_selectedTileName)
	{
		// Create the rects.
		Rect l_scrollViewArea = new Rect(0, 0, p_referenceRect.width, 100);
		Rect l_viewRect = new Rect(0, p_referenceRect.y, p_referenceRect.width, l_scrollViewArea.height);
		// Create new GUIContents list for the available tiles inside the selected spritecollection.
		GUIContent[] l_guiContent = null;
		if (StageEditorManager.Instance != null && StageEditorManager.Instance.StageData != null && StageEditorManager.Instance.StageData.BoardElements != null)
		{

			tk2dSpriteCollectionData l_tileSpriteCollectionData = StageEditorManager.Instance.StageData.BoardElements.TilesSpriteCollection; 
			
			int l_spriteCount = l_tileSpriteCollectionData.spriteDefinitions.Length;
			
			// The grid always has 11 slots, and each tile is stored at its position in
			// AssetManager.Instance.TileNames rather than at its sprite index, so the grid order
			// follows TileNames and not the sprite collection.
			l_guiContent = new GUIContent[11];
			spriteCollectionTextures[l_tileSpriteCollectionData] = l_guiContent;

			int l_index = 0;
			// Stops once 11 matching tiles are found, even if the collection has more sprites;
			// with duplicate names in the collection a later sprite overwrites the earlier one in
			// the same slot but still counts toward the 11.
			for (int i=0; i<l_spriteCount && l_index < l_guiContent.Length; i++)
			{
				if (AssetManager.Instance.TileNames.Contains(l_tileSpriteCollectionData.spriteDefinitions[i].name))
				{
					// The delegate reads the loop variable i, which is safe here because FindIndex
					// runs at once inside the same iteration.
					int l_indexTile = AssetManager.Instance.TileNames.FindIndex(delegate(string x) 
                        {
						    return x == l_tileSpriteCollectionData.spriteDefinitions[i].name;
					    }); 

					// The sprite name goes in as the tooltip, which is how the selected tile name
					// is read back below.
					GUIContent l_guiC = new GUIContent(AssetManager.Instance.GetTileSpriteTexture(AssetManager.Instance.GetTileSpriteCollectionKey(l_tileSpriteCollectionData), i), l_tileSpriteCollectionData.spriteDefinitions[i].name);
					l_guiContent[l_indexTile] = l_guiC;
					l_index++;
				}
			}

			// Reads the tooltip of the slot picked by p_selectedTileForPencil, so the index must
			// be below 11; a slot left empty by the loop above keeps the previous name.
			if (l_guiContent[p_selectedTileForPencil] != null)
			{
				p_selectedTileName = l_guiContent[p_selectedTileForPencil].tooltip;
			}
            // calculate rects according the number of sprites available.
			l_scrollViewArea.height = 100 * (l_guiContent.Length / 3);
			l_viewRect.height = l_scrollViewArea.height;
		}

        // Draw UI method.
        GUI.BeginGroup(l_viewRect);
        // The grid uses three columns, matching the division by 3 above; when StageData or
        // BoardElements is missing the content stays null and the area keeps its 100 pixel height.
        p_selectedTileForPencil = GUI.SelectionGrid(l_scrollViewArea, p_selectedTileForPencil, l_guiContent, 3);
        GUI.EndGroup();

        // Return the next block rect.
		return new Rect(l_viewRect.x, l_viewRect.y + l_viewRect.height, l_viewRect.width, l_viewRect.height);
	}

    /// <summary>
    /// Draw the layer options. If you want to edit a layer you have to check his visibility.
    /// </summary>
    /// <param name="p_referenceRect"> Reference rect to place this UIElement.</param>
    /// <param name="p_visibleLayers"> Reference to the state visible layers.</param>
    /// <param name="p_editableLayers">  Reference to the state editable layers.</param>
    /// <returns> the next free space UIElement.</returns>
	private static Rect DrawLayerGroupUI(Rect p_referenceRect, ref BoardEditMode p_visibleLayers, ref BoardEditMode p_editableLayers)
	{
        // Size of the block and the rect creation.
		Vector2 l_newUISize = new Vector2(100, 30);
		// Three rows of 30 pixels, one per layer.
		Rect l_lastRect = new Rect(p_referenceRect.x, p_referenceRect.y, p_referenceRect.width, l_newUISize.y * 3);
		GUI.BeginGroup(l_lastRect);

        // draw within this block all the layers and his visibilities and editabilities.
		DrawToggleLine(new Rect(0, 0, l_newUISize.x, l_newUISize.y), "Board", BoardEditMode.Board, ref p_visibleLayers, ref p_editableLayers);
		DrawToggleLine(new Rect(0, l_newUISize.y, l_newUISize.x, l_newUISize.y), "Foreground", BoardEditMode.Foreground, ref p_visibleLayers, ref p_editableLayers);
		DrawToggleLine(new Rect(0, l_newUISize.y * 2, l_newUISize.x, l_newUISize.y), "Background", BoardEditMode.Background, ref p_visibleLayers, ref p_editableLayers);
		
		GUI.EndGroup();

		return new Rect(l_lastRect.x, l_lastRect.y + l_lastRect.height, l_lastRect.width, l_lastRect.height);
	}
    

	/// <summary>
	/// Draws the toggle visible/editable line.
	/// </summary>
	/// <param name="p_referenceRect"> Reference rect to place this UIElement.</param>
	/// <param name="p_boxText"> Text to assign in the UIElement in this block.</param>
	/// <param name="p_boardEditMode"> Which layer this block correspond to.</param>
	/// <param name="p_visibleLayers">Reference to the state visible layer.</param>
	/// <param name="p_editableLayers">Reference to the state editable layer.</param>
	private static void DrawToggleLine(Rect p_referenceRect, string p_boxText, BoardEditMode p_boardEditMode, ref BoardEditMode p_visibleLayers, ref BoardEditMode p_editableLayers)
	{
		bool l_visibleLayer, l_editableLayer;

        // draw box
		GUI.Box(p_referenceRect, p_boxText);
        
        // draw visible button
        if (StageEditorManager.ContainsEnumType(p_visibleLayers, p_boardEditMode)) { l_visibleLayer = GUI.Toggle(new Rect(p_referenceRect.x + p_referenceRect.width, p_referenceRect.y, p_referenceRect.width, p_referenceRect.height), true, "  Visible"); }
		else { l_visibleLayer = GUI.Toggle(new Rect(p_referenceRect.x + p_referenceRect.width, p_referenceRect.y, p_referenceRect.width, p_referenceRect.height), false, "  Visible"); }
		
        // add or sub the value of the part of state layer and call stage editor manager if necesary.
        BoardEditMode l_tempBoardEditMode = l_visibleLayer == true ? StageEditorManager.AddEnumType(p_visibleLayers, p_boardEditMode) : StageEditorManager.SubEnumType(p_visibleLayers, p_boardEditMode);
		// The layer manager is called only when the visible set really changes, not on every
		// repaint.
		if (l_tempBoardEditMode != p_visibleLayers)
		{
			StageEditorManager.Instance.SetVisibleBoardLayer(p_boardEditMode, l_visibleLayer);
			p_visibleLayers = l_tempBoardEditMode;
		}

        // draw editable button
		if (StageEditorManager.ContainsEnumType(p_editableLayers, p_boardEditMode)) { l_editableLayer = GUI.Toggle(new Rect(p_referenceRect.x + p_referenceRect.width * 2, p_referenceRect.y, p_referenceRect.width, p_referenceRect.height), true, "  Editable"); }
		else { l_editableLayer = GUI.Toggle(new Rect(p_referenceRect.x + p_referenceRect.width * 2, p_referenceRect.y, p_referenceRect.width, p_referenceRect.height), false, "  Editable"); }
		
        // add or sub the value of the part of state layer and call stage editor manager if necesary.
		BoardEditMode l_tempBoardEditMode2 = l_editableLayer == true ? p_boardEditMode : StageEditorManager.SubEnumType(p_editableLayers, p_boardEditMode);
		if (l_tempBoardEditMode2 != p_editableLayers)
		{
			// Called with the layer alone, even when the toggle was switched off.
			StageEditorManager.Instance.SetEditableBoardLayer(p_boardEditMode);
			p_editableLayers = l_tempBoardEditMode2;
		}
	}

    /// <summary>
    /// Draws the size block for the calling state.
    /// </summary>
    /// <param name="p_referenceRect"> Reference rect to place this UIElement.</param>
    /// <param name="p_boardSize"> Reference to the board size value in the calling state.</param>
    /// <returns> Return the next reference rect for the next UIElement.</returns>
    private static Rect DrawSizeGroupUI(Rect p_referenceRect, ref Index p_boardSize)
	{
		Vector2 l_newUISize = new Vector2(50, 30);
		Rect l_lastRect = new Rect(p_referenceRect.x, p_referenceRect.y, p_referenceRect.width, l_newUISize.y);

		int l_lineSize = p_boardSize.X;
		int l_columnSize = p_boardSize.Y;

		string l_stringTemporalValueX = l_lineSize.ToString();
		string l_stringTemporalValueY = l_columnSize.ToString();

		GUI.BeginGroup(l_lastRect);
		
		// Reloads the current board size from the stage data and drops any unsaved text in the
		// fields.
		if (GUI.Button(new Rect(0, 0, l_newUISize.x, l_newUISize.y), "Size"))
		{
			p_boardSize = new Index(StageEditorManager.Instance.StageData.BoardElements.Size);
			l_lineSize = p_boardSize.X;
			l_columnSize = p_boardSize.Y;
		}

		l_stringTemporalValueX = GenericDraw.DrawBoxPlusTextField(new Rect(l_newUISize.x, 0, l_newUISize.x, l_newUISize.y), new Rect(l_newUISize.x * 2, 0, l_newUISize.x, l_newUISize.y), "Line", l_lineSize.ToString());
		// If parsing fails, TryParse sets the value to 0, so text that is not a number turns the
		// size into 0 until it is typed again.
		int.TryParse(l_stringTemporalValueX, out l_lineSize);

		l_stringTemporalValueY = GenericDraw.DrawBoxPlusTextField(new Rect(l_newUISize.x * 3, 0, l_newUISize.x, l_newUISize.y), new Rect(l_newUISize.x * 4, 0, l_newUISize.x, l_newUISize.y), "Column", l_columnSize.ToString());
		int.TryParse(l_stringTemporalValueY, out l_columnSize);

		// The edited size is written back every frame, but the board is resized only when OK is
		// pressed.
		p_boardSize.X = l_lineSize;
		p_boardSize.Y = l_columnSize;
		
		// StageEditorManager.Instance is checked here but not in the Size button above.
		if (GUI.Button(new Rect(l_newUISize.x * 5, 0, l_newUISize.x, l_newUISize.y), "OK") && StageEditorManager.Instance != null)
		{
			StageEditorManager.Instance.ResizeBoard(new Index(p_boardSize));
		}
		// End drawing method.
		GUI.EndGroup();
		
		return new Rect(l_lastRect.x, l_lastRect.y + l_lastRect.height, l_lastRect.width, l_lastRect.height);
	}

    /// <summary>
    /// Draws set path UIElement.
    /// </summary>
    /// <param name="p_referenceRect"> Reference rect to place this UIElement.</param>
    /// <returns> Return the next UIElement position.</returns>
    private static Rect DrawSetPathUI(Rect p_referenceRect)
	{
		Vector2 l_newUISize = new Vector2(p_referenceRect.width, 30);
		Rect l_lastRect = new Rect(p_referenceRect.x, p_referenceRect.y, p_referenceRect.width, l_newUISize.y);
		GUI.BeginGroup(l_lastRect);
		
		if (GUI.Button(new Rect(0, 0, l_newUISize.x, l_newUISize.y), "SetPath"))
		{
			GameBoardEditor.Instance.SetPath();
		}
		
		GUI.EndGroup();
		
		return new Rect(l_lastRect.x, l_lastRect.y + l_lastRect.height, l_lastRect.width, l_lastRect.height);
	}   
}
