using UnityEngine;

/// Helper class to better handle the UI elements
/// This class only has to be used in gameobjects that should handle every possible feature,
/// but the method calls within this class are valid always (when the component is bound to the desired object), 
/// even if that element has only a single feature
public class UIElement : MonoBehaviour
{	
	//attributes
	[SerializeField] private UILabel		m_label;
	[SerializeField] private UILabel		m_labelAux;
	[SerializeField] private UISprite 		m_sprite;
	[SerializeField] private UISprite		m_spriteHighlight;
	[SerializeField] private string[]		m_spriteNames;
	[SerializeField] private Color			m_disabledColor;
	
	//getters and setters
	#region getters and setters
	public UILabel Label
	{
		get{ return m_label;  }
		set{ m_label = value; }
	}
	
	public UILabel LabelAux
	{
		get { return m_labelAux; }
		set { m_labelAux = value; }
	}
	
	public UISprite Sprite
	{
		get { return m_sprite; }
		set { m_sprite = value; }
	}
	
	public UISprite SpriteHighlight
	{
		get { return m_spriteHighlight; }
		set { m_spriteHighlight = value; }
	}
	
	public string[] SpriteNames
	{
		get { return m_spriteNames;  }
		set { m_spriteNames = value; }
	}
	
	public float SpriteAlpha
	{
		set
		{
			// Color is a struct, so it is copied, changed and written back; assigning to
			// Sprite.color.a directly would not compile.
			Color colo = Sprite.color;
			colo.a = value;
			Sprite.color = colo;	
		}
	}
	#endregion
	
	//methods
	#region public methods
	public void Disable()
	{
		Collider collider = this.GetComponent<Collider>();
		
		if(collider != null)
		{
			collider.enabled = false;
		}
		// The collider is turned off so the element stops receiving input; the tint comes from
		// m_disabledColor set in the inspector.
		if( m_sprite!= null) m_sprite.color = m_disabledColor;
	}

	public void Enable()
	{
		Collider collider = this.GetComponent<Collider>();
		if(collider != null)
		{
			collider.enabled = true;
		}
		// Enable always restores plain white, so any tint set before Disable is not kept.
		if( m_sprite!= null) m_sprite.color = Color.white;
	}
	
	/// <summary>
	/// Order matters only in that every step is null-guarded, so this works on elements that have
	/// just a sprite, a label or a highlight.
	/// </summary>
	public void SetAllValues(int p_sprite, bool p_activeLabel, bool p_activeHighlight)
	{
		ChangeToSprite(p_sprite);
		ActiveLabel(p_activeLabel);
		ActiveHighlight(p_activeHighlight);
	}
	
	public void ChangeToSprite(int p_sprite)
	{
		// Index 0 picks m_spriteNames[0]; an index past the end is ignored and the sprite keeps
		// its current name. A negative index is not guarded.
		if(m_sprite != null && m_spriteNames.Length > p_sprite)
		{
			m_sprite.spriteName = m_spriteNames[p_sprite];
			m_sprite.MakePixelPerfect();
		}
	}
	
	public void ChangeToSprite(string p_sprite)
	{
		if(m_sprite != null)
		{
			m_sprite.spriteName = p_sprite;
			m_sprite.MakePixelPerfect();
		}
	}
	
	public void ActiveBackground(bool p_active)
	{
		if(m_sprite != null)
		{
			// This switches the whole sprite object and its children, not just the renderer.
			m_sprite.gameObject.SetActiveRecursively(p_active);
		}
	}
	
	//status highlight
	public void ActiveHighlight(bool p_active)
	{
		if( m_spriteHighlight != null )
		{
			m_spriteHighlight.gameObject.SetActiveRecursively( p_active );
		}
	}
	
	//status label
	public void ActiveLabel(bool p_active)
	{
		if( m_label != null )
		{
			m_label.gameObject.SetActiveRecursively( p_active );
		}
	}
	
	//status label Aux
	public void ActiveLabelAux(bool p_active)
	{
		if( m_labelAux != null )
		{
			m_labelAux.gameObject.SetActiveRecursively( p_active );
		}
	}
	#endregion
}
