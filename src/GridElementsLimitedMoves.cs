/*
 * Grid settings for a limited-moves mode that add a move count to GridElements. The count is
 * copied when built from another instance of this type, pushed into a GameGrid as MaxAmountOfMoves
 * after the base settings, and edited through one text row.
 */
using UnityEngine;

[System.Serializable]
public class GridElementsLimitedMoves : GridElements
{
	//Attributes
	private int m_amountOfMoves = 0;

	//Methods
	public GridElementsLimitedMoves()
        : base()
	{
	}

	public GridElementsLimitedMoves( GridElements p_gridElements )
        : base( p_gridElements )
	{
		// When the source is any other GridElements kind, the move count stays 0.
		if ( p_gridElements != null && ( p_gridElements is GridElementsLimitedMoves) )
		{
			GridElementsLimitedMoves variables = (GridElementsLimitedMoves)p_gridElements;
			this.m_amountOfMoves = variables.AmountOfMoves;
		}
	}
    
    #region Public Properties
	public int AmountOfMoves
	{
		get { return m_amountOfMoves; }
		set { this.m_amountOfMoves = value; }
	}
    #endregion

	private void SetAllVariables( string p_amountOfMoves )
	{
		// Parsed through StageData.StringToInt each time the UI is drawn, so the field always
		// holds the parsed text.
		m_amountOfMoves = StageData.StringToInt( p_amountOfMoves );
	}

	public override void SetInOriginalGrid ( GameGrid p_grid )
	{
		base.SetInOriginalGrid( p_grid );
		if ( p_grid != null )
		{
			p_grid.MaxAmountOfMoves = this.AmountOfMoves;
		}
	}

	public override Rect DrawGameModeUI( Rect p_referenceRect ) 
	{
		Rect elementRect = new Rect( 0, 0, 200, 25 );
		Rect textFieldRect = new Rect( elementRect.width, 0, 100, 25 );

		// Unlike the stone data panel, this group keeps the reference x; it is a single 25-high
		// row.
		Rect gelementRect = new Rect( p_referenceRect.x, p_referenceRect.y, p_referenceRect.width, elementRect.height );
		GUI.BeginGroup( gelementRect );

		string amountOfMovesValue = GenericDraw.DrawBoxPlusTextField( elementRect, textFieldRect, "AmountOfMoves", this.m_amountOfMoves.ToString() );

		GUI.EndGroup();

		SetAllVariables( amountOfMovesValue );
		// Returns the rect just below, e.g. reference y 40 yields y 65.
		return new Rect( gelementRect.x, gelementRect.y + gelementRect.height, gelementRect.width, gelementRect.height );
	}
    
}
