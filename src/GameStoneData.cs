/*
 * Holds the serializable description of one stone: the GameStone class it maps to, a
 * specialization string and a tint color. SetInOriginalStone carries this data into a live stone
 * by copying the specialization to its ObjectType and tinting its sprite. DrawGameStoneDataUI
 * draws four labeled text fields in an IMGUI group and writes the edited values straight back into
 * this object. Clone copies the three values into a new instance.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GameStoneData {

	//Attributes
	private Type m_classType;
	/// <summary>
	/// Stays empty unless a constructor or setter supplies a specialization.
	/// </summary>
	private string m_specializationType = string.Empty;
	/// <summary>
	/// Defaults to opaque white (1,1,1,1), which every constructor without a color parameter keeps.
	/// </summary>
	private Color m_blendColor = new Color( 1, 1, 1, 1 );

	//Methods
	public GameStoneData( Type p_classType, string p_specializationType, Color p_blendColor )
	{
		this.m_classType = p_classType;
		this.m_specializationType = p_specializationType;
		m_blendColor = p_blendColor;
	}

	/// <summary>
	/// Constructors that omit the specialization or the color leave that field at its default
	/// above.
	/// </summary>
	public GameStoneData( Type p_classType, string p_specializationType )
	{
		this.m_classType = p_classType;
		this.m_specializationType = p_specializationType;
	}

	public GameStoneData( Type p_classType, Color p_blendColor )
	{
		this.m_classType = p_classType;
		m_blendColor = p_blendColor;
	}

	public GameStoneData( Type p_classType )
	{
		this.m_classType = p_classType;
	}

	public GameStoneData()
    {
    }

    #region Public Properties
	public Type ClassType 
	{
		get { return this.m_classType; }
		set { this.m_classType = value; }
	}

	public string SpecializationType 
	{
		get { return this.m_specializationType; }
		set { this.m_specializationType = value; }
	}

	public Color BlendColor 
	{
		get {return m_blendColor; }
		set {m_blendColor = value; }
	}
    #endregion

    /// <summary>
    /// Each channel string is parsed with StageData.StringToFloat; the three-argument Color
    /// constructor sets alpha to 1, so every edit resets alpha.
    /// </summary>
    private void SetAllVariables( string v_objectType, string v_blendColorR, string v_blendColorG, string v_blendColorB )
    {
        this.SpecializationType = v_objectType;
		this.BlendColor = new Color( StageData.StringToFloat ( v_blendColorR ), StageData.StringToFloat ( v_blendColorG ), StageData.StringToFloat ( v_blendColorB ) );
    }

	/// <summary>
	/// Looks up the GameStone component and forwards to the virtual overload, which itself does
	/// nothing for a null stone.
	/// </summary>
	public void SetInOriginalStone( GameObject p_gameObject )
	{
		if ( p_gameObject != null )
		{
            GameStone stoneScript = p_gameObject.GetComponent<GameStone>();
			this.SetInOriginalStone( stoneScript );
		}
	}

	/// <summary>
	/// The tint is applied only when the stone object or a child of it carries a tk2dSprite.
	/// </summary>
	public virtual void SetInOriginalStone( GameStone p_stone )
	{
		if ( p_stone != null )
		{
			p_stone.ObjectType = this.SpecializationType;

			tk2dSprite stoneSprite = p_stone.gameObject.GetComponentInChildren<tk2dSprite>();
			if ( stoneSprite != null )
			{
				stoneSprite.color = BlendColor;
			}
		}
	}

	/// <summary>
	/// Subclasses that override this return their own type; this version always builds a plain
	/// GameStoneData.
	/// </summary>
	public virtual GameStoneData Clone()
	{
		return new GameStoneData()
		{
			ClassType = this.ClassType,
			SpecializationType = this.SpecializationType,
			BlendColor = this.BlendColor 
		};	
	}

	public Rect DrawGameStoneDataUI( Rect p_referenceRect )
    {
        // Each row is 25 high; the label box spans x 0 to 200 and the text field x 200 to 300
        // inside the group.
        Rect elementRect = new Rect( 0, 0, 200, 25 );
		Rect textFieldRect = new Rect( elementRect.width, elementRect.y, 100, elementRect.height );

        // The group starts at x 0 rather than the reference x, at the reference y, and is four
        // rows tall (25 × 4 = 100).
        Rect gelementRect = new Rect( 0, p_referenceRect.y, p_referenceRect.width, elementRect.height * 4 );

        string objectTypeValue = string.Empty;
        string blendColorRvalue = string.Empty;
		string blendColorGvalue = string.Empty;
		string blendColorBvalue = string.Empty;

        GUI.BeginGroup( gelementRect );

			objectTypeValue = GenericDraw.DrawBoxPlusTextField( elementRect, textFieldRect, "objectType", this.SpecializationType );
			// Row n sits at y = 25 × n inside the group, so the R, G and B fields land at 25, 50
			// and 75.
			blendColorRvalue = GenericDraw.DrawBoxPlusTextField( new Rect( elementRect.x, elementRect.y + elementRect.height, elementRect.width, elementRect.height ), new Rect( textFieldRect.x, textFieldRect.y + textFieldRect.height, textFieldRect.width, textFieldRect.height ), "blendColorR", this.BlendColor.r.ToString() );
			blendColorGvalue = GenericDraw.DrawBoxPlusTextField( new Rect( elementRect.x, elementRect.y + (elementRect.height*2), elementRect.width, elementRect.height ), new Rect( textFieldRect.x, textFieldRect.y + (textFieldRect.height*2), textFieldRect.width, textFieldRect.height ), "blendColorG", this.BlendColor.g.ToString() );
			blendColorBvalue = GenericDraw.DrawBoxPlusTextField( new Rect( elementRect.x, elementRect.y + (elementRect.height*3), elementRect.width, elementRect.height ), new Rect( textFieldRect.x, textFieldRect.y + (textFieldRect.height*3), textFieldRect.width, textFieldRect.height ), "blendColorB", this.BlendColor.b.ToString() );

        GUI.EndGroup();

		// Only key and lock stones take the typed objectType; other classes write back their
		// current specialization, so edits to that field are discarded.
		if ( this.ClassType == typeof(KeyStone) || this.ClassType == typeof(LockStone) )
		{
			SetAllVariables( objectTypeValue, blendColorRvalue, blendColorGvalue, blendColorBvalue );
		}
		else
		{
			SetAllVariables( this.SpecializationType, blendColorRvalue, blendColorGvalue, blendColorBvalue );
		}
        // The next section starts right below this group: for reference y 40 the result has y 140
        // and height 100.
        return new Rect( gelementRect.x, gelementRect.y + gelementRect.height, gelementRect.width, gelementRect.height );
    }
}
