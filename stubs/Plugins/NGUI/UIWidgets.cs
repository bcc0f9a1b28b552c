// Stand-in for NGUI 2.x widgets (UIWidget, UILabel, UISprite, UIFilledSprite, UITexture) and the UIAtlas/UIFont assets: state only, nothing is drawn.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth;
	Transform mTrans;

	/// <summary>
	/// Setting color or depth here only stores the value, whereas NGUI's widget also marks itself
	/// changed so that its panel rebuilds what it draws.
	/// </summary>
	public Color color { get { return mColor; } set { mColor = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	// No art here, so there is no pixel size to apply.
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UIFilledSprite : UISprite { }

public class UITexture : UIWidget
{
	[SerializeField] Material mMat;
	Material mDynamicMat;

	public Material material
	{
		get { if (mMat != null) return mMat; if (mDynamicMat == null) mDynamicMat = new Material(); return mDynamicMat; }
		set { mMat = value; }
	}
	public Texture mainTexture { get { return material.mainTexture; } set { material.mainTexture = value; } }
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour
{
	[SerializeField] UIFont mReplacement;
	public UIFont replacement { get { return mReplacement; } set { mReplacement = value; } }
}
