using UnityEngine;

/// <summary>
/// Lets you position a game object bound to the screen or world instead of
/// using set coordinates that might look odd depending on your resolution.
/// </summary>
[ExecuteInEditMode]
public class Anchor : MonoBehaviour
{
	/// <summary>
	/// Side we want to use when positioning the object
	/// </summary>
	public enum Side
	{
		Bottom
	}

	[SerializeField]
	private Camera cam;

	/// <summary>
	/// Side the GameObject needs to be attached to
	/// </summary>
	[SerializeField]
	private Side side;

	/// <summary>
	/// Called when the object is loaded.
	/// </summary>
	private void Awake()
	{
		AdjustPosition();
	}

	private void Update()
	{
	}

	/// <summary>
	/// Adjusts the position of the object based on the anchoring rules
	/// </summary>
	private void AdjustPosition()
	{ 
		// Without a camera the object keeps its position.
		if (cam == null) { return; }
		
		switch (side)
		{
			case Side.Bottom:
				// Centre of the bottom screen edge at depth 0 from the camera, e.g. a 1080-wide
				// screen uses x 540.
				transform.position = cam.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0f, 0f));
				break;
		}
	}
}
