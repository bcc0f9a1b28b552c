/*
 * Reads a vertical swipe that starts on a HideGridButton collider and switches the HUD grid
 * through UIHud.HideGrid. Each frame Update checks for a press first and a release second, and
 * dragging separates the two phases.
 */
using UnityEngine;

public class HideGridButton : MonoBehaviour
{
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private UIHud uiHud;

	private bool dragging;

	private Vector3 initTouchPosition;

	private void Update()
	{
		this.GetInitialTouch();
		this.StopDragging();
	}

	private void GetInitialTouch()
	{
		if (this.dragging)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = this.cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit raycastHit = default(RaycastHit);
			// Any collider carrying a HideGridButton within 1000 units starts the swipe, not only
			// this one.
			if (Physics.Raycast(ray, out raycastHit, 1000f) && raycastHit.collider.GetComponent<HideGridButton>() != null)
			{
				Debug.Log("[HideGridButton] GetInitialTouch");
				this.dragging = true;
				this.initTouchPosition = Input.mousePosition;
			}
		}
	}

	private void StopDragging()
	{
		if (!this.dragging)
		{
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			Debug.Log("[HideGridButton] StopDragging");
			this.dragging = false;
			// Start minus end: screen y grows upward, so a negative y means the finger moved up. A
			// y beyond ±0.3 of the unit vector means the swipe leaves horizontal by more than
			// about 17 degrees. A release at the start point gives zero and does nothing.
			Vector3 normalized = (this.initTouchPosition - Input.mousePosition).normalized;
			if (normalized.y < -0.3f && this.uiHud.HideGameGridContent)
			{
				this.HideGrid();
			}
			else if (normalized.y > 0.3f && !this.uiHud.HideGameGridContent)
			{
				this.HideGrid();
			}
		}
	}

	private void HideGrid()
	{
		this.uiHud.HideGrid();
	}
}
