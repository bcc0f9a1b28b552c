// Stand-in for 2D Toolkit 2.x tk2dCamera: one world unit is one pixel at zoom 1.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	[SerializeField] float zoomFactor = 1f;

	public float ZoomFactor { get { return zoomFactor; } set { zoomFactor = Mathf.Max(0.01f, value); Apply(); } }

	void Awake() { Apply(); }
	void LateUpdate() { Apply(); }

	void Apply()
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null) return;
		cam.orthographic = true;
		cam.orthographicSize = Screen.height / 2f / zoomFactor;
	}
}
