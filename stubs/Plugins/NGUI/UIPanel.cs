// Stand-in for NGUI 2.x UIPanel (clip range) and UIDraggablePanel.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
	// NGUI moves the content back by the drag offset it measured from the widgets' drawn bounds;
	// nothing is drawn or dragged here, so the content is always at its reset place.
	public void ResetPosition() { }
}
