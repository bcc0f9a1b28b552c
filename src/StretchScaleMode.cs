using UnityEngine;

/// <summary>
/// This class creates a stretch layer that wil increase or decrease in size accordingly to any gui layout now commonly used to create games
/// that have gui menus that display across a variety of screen resolutions. You can define the original width and height of your placed level geometery
/// (The geometry that is not meant to stretch) as well as wether you want to stretch to just the screen width or height or by the aspect ratios.
/// </summary>
public class StretchScaleMode : MonoBehaviour
{
    public enum ScaleStyle
    {
        Stretch,
        HorizontalStretch, 
        VerticalStretch,
        KeepAspectRatio,
        KeepAspectRatioOutBounds,
        None,
    }
	
    [SerializeField]
	public float m_originalScreenWidth = 1024;
	
    public float OriginalScreenWidth 
    { 
	    get {return m_originalScreenWidth;}
		set { m_originalScreenWidth = value;}
	}
	
    [SerializeField]
	public float m_originalScreenHeight = 768;
	
	public float OriginalScreenHeight 
    {
   	    get { return m_originalScreenHeight;}
		set {m_originalScreenHeight = value;}
    }
	
	[SerializeField]
    public ScaleStyle m_stretchToScreen = ScaleStyle.None;

    public ScaleStyle StretchToScreen { 
	    get {return m_stretchToScreen;}
	    set {m_stretchToScreen = value;}
    }
	
    void Awake()
    {
    }
	
    /// <summary>
    /// Only runs when a style other than None is chosen; styles not covered below keep the current
    /// scale on that axis.
    /// </summary>
    private void StretchToScreenScale() 
    {
        if (StretchToScreen != ScaleStyle.None)
        {
            float scaleX = transform.localScale.x;
            float scaleY = transform.localScale.y;

            // Work out whether we are just stretching purely horizontally or vertically
            if (StretchToScreen == ScaleStyle.Stretch || StretchToScreen == ScaleStyle.HorizontalStretch)
            {
                // Scale is screen size over the design size: a 2048 pixel wide screen with a 1024
                // design width gives 2.
                scaleX = ((float)Screen.width) / OriginalScreenWidth;
            }
            if (StretchToScreen == ScaleStyle.Stretch || StretchToScreen == ScaleStyle.VerticalStretch)
            {
                scaleY = ((float)Screen.height) / OriginalScreenHeight;
            }
            // Or whether we are retaining the aspect ratio of the level and stretching to one side of the screen
            if (StretchToScreen == ScaleStyle.KeepAspectRatioOutBounds || StretchToScreen == ScaleStyle.KeepAspectRatio)
            {
                float width = ((float)Screen.width);
                float height = ((float)Screen.height);
                // The larger ratio makes the layout cover the whole screen and spill past one
                // side; on 1280x720 with 1024x768 that is 1.25.
                float scale = Mathf.Max(width / OriginalScreenWidth, height / OriginalScreenHeight);
                if (StretchToScreen == ScaleStyle.KeepAspectRatio)
                {
                        // The smaller ratio keeps the whole layout visible; on 1280x720 with
                        // 1024x768 that is 0.9375.
                        scale = Mathf.Min(width / OriginalScreenWidth, height / OriginalScreenHeight);
                }
                scaleX = scale;
                scaleY = scale;
            }
            // The position is scaled by the change from the old scale, so calling this again with
            // the same screen leaves the position unchanged.
            float scalePosX = scaleX / transform.localScale.x;
            float scalePosY = scaleY / transform.localScale.y;

            // Update the positions, regardless - even if we haven't done any scaling
            transform.localPosition = new Vector3(transform.localPosition.x * scalePosX, transform.localPosition.y * scalePosY, 1);

            // And assign the scale
            transform.localScale = new Vector3(scaleX, scaleY, transform.localScale.z);
        }
    }
}
