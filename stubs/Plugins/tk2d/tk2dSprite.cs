// Stand-in for 2D Toolkit 2.x sprites: tk2dBaseSprite/tk2dSprite (collection, sprite id, color, scale, bounds), tk2dTextMesh and tk2dUIProgressBar.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] protected int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] int renderLayer;

	public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }
	/// <summary>
	/// Only stores the color; 2D Toolkit also pushes the new color into the sprite's mesh.
	/// </summary>
	public Color color { get { return _color; } set { _color = value; } }
	/// <summary>
	/// Only stores the scale; 2D Toolkit also rebuilds the sprite's vertices.
	/// </summary>
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
	/// <summary>
	/// Kept in a field only; 2D Toolkit also applies it to the renderer's sorting order.
	/// </summary>
	public int SortingOrder { get { return renderLayer; } set { renderLayer = value; } }

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			int n = collection != null ? collection.spriteDefinitions.Length : 0;
			_spriteId = n > 0 ? Mathf.Clamp(value, 0, n - 1) : value;
		}
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			if (collection == null || _spriteId < 0 || _spriteId >= collection.spriteDefinitions.Length) return null;
			return collection.spriteDefinitions[_spriteId];
		}
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return CurrentSprite; }

	public bool SetSprite(string spriteName)
	{
		int id = collection != null ? collection.GetSpriteIdByName(spriteName, -1) : -1;
		if (id != -1) spriteId = id;
		else Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
		return id != -1;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}

	public Bounds GetBounds() { return Scaled(CurrentSprite != null ? CurrentSprite.boundsData : null); }
	public Bounds GetUntrimmedBounds() { return Scaled(CurrentSprite != null ? CurrentSprite.untrimmedBoundsData : null); }

	Bounds Scaled(Vector3[] b)
	{
		if (b == null || b.Length < 2) return new Bounds(Vector3.zero, Vector3.zero);
		Vector3 s = _scale;
		return new Bounds(Vector3.Scale(b[0], s), Vector3.Scale(b[1], new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	public string text { get { return _text; } set { _text = value ?? ""; } }

	// Builds the text mesh in 2D Toolkit; there is no mesh here.
	public void Commit() { }
}

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float percent;
	public float Value { get { return percent; } set { percent = Mathf.Clamp01(value); } }
}
