/*
 * Grid settings for a stamina mode that add an earthquake gauge threshold and the time between
 * earthquakes to GridElements. Both values are copied when built from another instance of this
 * type, and written into a GameGrid after the base settings are applied. DrawGameModeUI shows them
 * as two text rows, parses the typed text back into the fields on every draw, and returns the rect
 * where the next section begins.
 */
using UnityEngine;

[System.Serializable]
public class GridElementsStamina : GridElements
{
	//Attributes
	private int m_minGaugeToPreventEarthquake;
	private float m_timeBetweenEarthquake;

	//Methods
	public GridElementsStamina()
        : base()
	{
	}

	public GridElementsStamina( GridElements p_gridElements )
        : base( p_gridElements )
	{
		// A source of any other GridElements kind leaves both values at their defaults, 0 and 0f.
		if ( p_gridElements != null && ( p_gridElements is GridElementsStamina) )
		{
			GridElementsStamina variables = (GridElementsStamina)p_gridElements;
			this.m_minGaugeToPreventEarthquake = variables.MinGaugeToPreventEarthquake;
			this.m_timeBetweenEarthquake = variables.TimeBetweenEarthquake;
		}
	}
    
    #region Public Properties
	public int MinGaugeToPreventEarthquake
	{
		get { return this.m_minGaugeToPreventEarthquake; }
		set { this.m_minGaugeToPreventEarthquake = value; }
	}

	public float TimeBetweenEarthquake
	{
		get { return this.m_timeBetweenEarthquake; }
		set { this.m_timeBetweenEarthquake = value; }
	}
    #endregion
    
    /// <summary>
    /// The gauge goes through StageData.StringToInt and the interval through
    /// StageData.StringToFloat, matching the int and float field types.
    /// </summary>
    private void SetAllVariables( string p_minGaugeToPreventEarthquake, string p_timeBetweenEarthquake )
    {
        this.m_minGaugeToPreventEarthquake = StageData.StringToInt( p_minGaugeToPreventEarthquake );
		this.m_timeBetweenEarthquake = StageData.StringToFloat( p_timeBetweenEarthquake );
    }

	public override void SetInOriginalGrid ( GameGrid p_grid )
	{
		// Base settings go in first, then the two stamina values, and only when the grid is not
		// null.
		base.SetInOriginalGrid( p_grid );
		if ( p_grid != null )
		{
			p_grid.MinGaugeToPreventEarthquake = this.MinGaugeToPreventEarthquake;
			p_grid.TimeBetweenEarthquake = this.TimeBetweenEarthquake;
		}
	}

	public override Rect DrawGameModeUI( Rect p_referenceRect ) 
	{
		Rect elementRect = new Rect( 0, 0, 200, 25 );
		Rect textFieldRect = new Rect( elementRect.width, 0, 100, 25 );

		// Keeps the reference x and is two rows tall (25 × 2 = 50).
		Rect gelementRect = new Rect( p_referenceRect.x, p_referenceRect.y, p_referenceRect.width, elementRect.height*2 );
		GUI.BeginGroup( gelementRect );

		string minGaugeToPreventEarthquakeValue = GenericDraw.DrawBoxPlusTextField( elementRect, textFieldRect, "MinGaugeToPreventEarthquake", this.m_minGaugeToPreventEarthquake.ToString() );
		// The second row is offset one row height, so the label and field sit at y 25 inside the
		// group.
		string timeBetweenEarthquakeValue = GenericDraw.DrawBoxPlusTextField( new Rect( elementRect.x, elementRect.y + elementRect.height, elementRect.width, elementRect.height ), new Rect( textFieldRect.x, textFieldRect.y + textFieldRect.height, textFieldRect.width, textFieldRect.height ), "TimeBetweenEarthquake", this.m_timeBetweenEarthquake.ToString() );

		GUI.EndGroup();

		SetAllVariables( minGaugeToPreventEarthquakeValue, timeBetweenEarthquakeValue );
		// The next section begins directly below, e.g. reference y 40 yields y 90.
		return new Rect( gelementRect.x, gelementRect.y + gelementRect.height, gelementRect.width, gelementRect.height );
	}

	
}
