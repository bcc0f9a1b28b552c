using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This class just draw all the UI ( boxes, buttons, labels )
/// </summary>
public class UIGridEditor : MonoBehaviour
{
	/// <summary>
	/// This function draws all the UI reference for the grid lvl editor
	/// </summary>
	/// <param name="p_gridSize">Index of the grid size</param>
	/// <param name="p_stonesChances">List of chances ( that will count to 100 ) for the stones to spawn</param>
	/// <param name="p_gameStonesDataUIContentReference">Reference to the gui textures for the possible stones</param>
    /// <param name="p_selectedStoneForPencil">Index to the selected stone from the list of possible</param>
    /// <param name="p_selectedGameStoneDataForSelector"> GameStoneData that contais all the editable info from the stone</param>
    /// <param name="p_drawStoneChances">Flag to the UI to be drawnded</param>
    public static void DrawUI( ref Index p_gridSize
							, ref List<float> p_stonesChances
							, List<GUIContent> p_gameStonesDataUIContentReference
                            , ref int p_selectedStoneForPencil
                            , ref GameStoneData p_selectedGameStoneDataForSelector
                            , ref bool p_drawStoneChances )
	{
		// Calculate the custom editor rect
		Rect customGUIRect = new Rect ( 0.0f
									  , 0.0f
									  , 300.0f
									  , 960.0f );
		// Every rect drawn until the matching EndGroup is relative to this 300 x 960 area.
		GUI.BeginGroup ( customGUIRect );

		// Draw the first component, the Size with lines and columns
		Rect nextDrawingPosition = DrawSizeGroupUI ( customGUIRect, ref p_gridSize );
	
        // Check if all the required info is valid and show the UI
		if ( StageManager.Instance != null
		  && StageManager.Instance.GameGrid != null
		  && StageManager.Instance.GameGrid.PossibleStones != null
		  && StageEditorManager.Instance != null
		  && StageEditorManager.Instance.StageData != null
		  && StageEditorManager.Instance.StageData.GridElements != null )
        {
            // Stone chances are skipped unless every manager and list exists; the layout then
            // continues straight below the size row.
            nextDrawingPosition = DrawStonesChanceUI( nextDrawingPosition
													, StageManager.Instance.GameGrid.PossibleStones
                                                    , ref p_stonesChances
                                                    , ref p_drawStoneChances );
        }

        // Draw the buttons for the pencil and selector UI
        nextDrawingPosition = UIEditorManager.DrawPencilAndSelector ( nextDrawingPosition );

        // Draw the components for the current edit state:
        // Pencil -> List of stones to be selected
        // Selector -> All the GameStoneData component
        switch ( UIEditorManager.Instance.EditState )
        {
            case UIEditState.Pencil:
                // Nothing is drawn below the stone grid, so its returned rect is not kept.
                DrawStonesUI ( nextDrawingPosition, p_gameStonesDataUIContentReference, ref p_selectedStoneForPencil );
                break;
            case UIEditState.Selector:
                // The selector panel is shown only when a stone has been picked.
                if ( p_selectedGameStoneDataForSelector != null )
                {
                    nextDrawingPosition = p_selectedGameStoneDataForSelector.DrawGameStoneDataUI( nextDrawingPosition );
                }
                break;
        }

        GUI.EndGroup();
	}

	/// <summary>
	/// This functions draws all the stones chances that the grid can spawn
	/// </summary>
	/// <param name="p_referenceRect">The rect from where tha UI should be "drawn", so it can fit nicely</param>
	/// <param name="p_possibleStones">Reference to all the stones that could spawn</param>
	/// <param name="p_stonesChances">Chances of each possible stone to spawn</param>
    /// <param name="p_drawStoneChances">Flag to the UI to be drawnded</param>
	/// <returns>The rect that it ended drawing, reference to the new UI start position from this rect</returns>
    private static Rect DrawStonesChanceUI( Rect p_referenceRect
                                          , List<GameGrid.PossibleType> p_possibleStones
                                          , ref List<float> p_stonesChances
                                          , ref bool p_drawStoneChances )
    {
        // The toggle button fills the top row; labels (200 px) and fields (100 px) share the rows
        // below it, so together they span the 300 px width.
        Rect areaButtonRect = new Rect ( 0.0f
                                       , 0.0f
                                       , 300.0f
                                       , 25.0f );
		Rect labelRect      = new Rect ( areaButtonRect.x
	        						   , areaButtonRect.height
	        						   , 200.0f
	        						   , areaButtonRect.height );
		Rect textFieldRect  = new Rect ( labelRect.width
	        						   , labelRect.y
	        						   , 100.0f
	        						   , labelRect.height );

        // One 25 px row for the toggle button plus one per stone. For example, 4 stones give 25 *
        // 5 = 125 px.
        Rect neededStonesChanceRect = new Rect ( 0.0f
											   , p_referenceRect.y
											   , p_referenceRect.width
											   , labelRect.height * ( p_stonesChances.Count + 1 ) );

        string buttonText = "HideGameStoneChances";

        if ( !p_drawStoneChances )
        {
            // When collapsed, only the button row is reserved.
            neededStonesChanceRect.height = areaButtonRect.height;

            buttonText = "ShowGameStoneChances";
        }
        
        GUI.BeginGroup ( neededStonesChanceRect );

        if ( GUI.Button( areaButtonRect, buttonText ) )
        {
            // The group height was sized before this toggle, so newly shown rows stay clipped
            // until the next GUI pass.
            p_drawStoneChances = !p_drawStoneChances;
        }

        if ( p_drawStoneChances )
        {
            // The index is shared, so p_possibleStones must hold at least as many entries as
            // p_stonesChances.
            for ( int stoneIndex = 0; stoneIndex < p_stonesChances.Count; ++stoneIndex )
			{
                Rect labelPos = new Rect ( labelRect.x
			         				   , labelRect.y + labelRect.height * stoneIndex
			         				   , labelRect.width
			         				   , labelRect.height );
                Rect textFieldPos = new Rect ( textFieldRect.x
					    				   , textFieldRect.y + textFieldRect.height * stoneIndex
					    				   , textFieldRect.width
					    				   , textFieldRect.height );

				string value = GenericDraw.DrawBoxPlusTextField ( labelPos
                                                                , textFieldPos
                                                                , p_possibleStones[stoneIndex].Stone.name
				                                                , p_stonesChances[stoneIndex].ToString () );

				int intParse = StageData.StringToInt ( value );

				// The stored chance is always a whole number, because it comes from an int.
				p_stonesChances[stoneIndex] = (float)intParse;
			}
        }
        
        GUI.EndGroup();

		return new Rect ( neededStonesChanceRect.x
						, neededStonesChanceRect.y + neededStonesChanceRect.height
						, neededStonesChanceRect.width
						, neededStonesChanceRect.height );
    }

	/// <summary>
	/// This functions draws all the posibble stones that the user can select to paint
	/// </summary>
	/// <param name="p_referenceRect">The rect from where tha UI should be "drawn" so it can fit nicely</param>
	/// <param name="p_gameStonesDataUIContentReference">Reference to the gui textures and information</param>
	/// <param name="p_selectedStoneForPencil">The selected game stone for the pencil</param>
	/// <returns>The rect that it ended drawing, reference to the new UI start position from this rect</returns>
	private static Rect DrawStonesUI ( Rect p_referenceRect
									 , List<GUIContent> p_gameStonesDataUIContentReference
                                     , ref int p_selectedStoneForPencil )
	{
		// Three stones per row with ceiling division, 100 px per row. For example, 7 stones give
		// (7 + 2) / 3 = 3 rows = 300 px, and 0 stones give height 0.
		Rect stonesRect = new Rect ( 0.0f
								,0.0f
								, p_referenceRect.width
                                , (float)( 100 * ( ( p_gameStonesDataUIContentReference.Count + 2 ) / 3 ) ) );

		Rect gameStonesAreaRect = new Rect ( 0.0f
										   , p_referenceRect.y
										   , p_referenceRect.width
										   , stonesRect.height );

		GUI.BeginGroup ( gameStonesAreaRect );

		// SelectionGrid returns the clicked index, or the current one if nothing was clicked.
		p_selectedStoneForPencil = GUI.SelectionGrid ( stonesRect
                                                     , p_selectedStoneForPencil
                                                     , p_gameStonesDataUIContentReference.ToArray ()
                                                     , 3 );

		GUI.EndGroup ();

		return new Rect ( gameStonesAreaRect.x
						, gameStonesAreaRect.y + gameStonesAreaRect.height
						, gameStonesAreaRect.width
						, gameStonesAreaRect.height );
	}

	/// <summary>
	/// Functions that will draw the grid lines and columns component
	/// </summary>
	/// <param name="p_referenceRect">The rect from where tha UI should be "drawn", so it can fit nicely</param>
	/// <param name="p_gridSize">Init/final grid size reference as a index, it will update st each change</param>
	/// <returns>The rect that it ended drawing, reference to the new UI start position from this rect</returns>
	private static Rect DrawSizeGroupUI ( Rect p_referenceRect
									    , ref Index p_gridSize )
	{
		// Six 50 px cells at x 0 to 250 exactly fill the 300 px width.
		Vector2 buttonsSize = new Vector2 ( 50.0f, 30.0f );

		Rect sizeTextAreaRect = new Rect ( p_referenceRect.x
										 , p_referenceRect.y
										 , p_referenceRect.width
										 , buttonsSize.y );

		// X holds lines and Y holds columns.
		int linesGrid   = p_gridSize.X;
		int columnsGrid = p_gridSize.Y;

		string lineValue   = linesGrid.ToString ();
		string columnValue = columnsGrid.ToString ();	

		GUI.BeginGroup ( sizeTextAreaRect );

		GUI.Box ( new Rect ( 0.0f, 0.0f, buttonsSize.x, buttonsSize.y )
				, "Size" );

		lineValue = GenericDraw.DrawBoxPlusTextField ( new Rect ( 50.0f, 0.0f, buttonsSize.x, buttonsSize.y )
				  								     , new Rect ( 100.0f, 0.0f, buttonsSize.x, buttonsSize.y )
				  								     , "Line"
				  								     ,linesGrid.ToString () );
		// On failure TryParse sets the out value to 0, so an empty or non-numeric field turns the
		// size into 0.
		Int32.TryParse ( lineValue, out linesGrid );

		columnValue = GenericDraw.DrawBoxPlusTextField ( new Rect ( 150.0f, 0.0f, buttonsSize.x, buttonsSize.y )
				  									   , new Rect ( 200.0f, 0.0f, buttonsSize.x, buttonsSize.y )
				  									   , "Column"
				  									   , columnsGrid.ToString () );

		Int32.TryParse ( columnValue, out columnsGrid );

		// The typed size is written back every pass, but the grid itself changes only when OK is
		// pressed.
		p_gridSize.X = linesGrid;
		p_gridSize.Y = columnsGrid;

		if ( GUI.Button ( new Rect ( 250.0f, 0.0f, buttonsSize.x, buttonsSize.y ), "OK" ) )
		{
			if ( StageEditorManager.Instance != null )
			{
				StageEditorManager.Instance.ResizeGrid ( new Index ( p_gridSize ) );
			}
		}

		GUI.EndGroup ();

		return new Rect ( sizeTextAreaRect.x
						, sizeTextAreaRect.y + sizeTextAreaRect.height
						, sizeTextAreaRect.width
						, sizeTextAreaRect.height );
	}
}
