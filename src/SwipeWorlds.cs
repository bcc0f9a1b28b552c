using UnityEngine;

/// <summary>
/// Turns one horizontal drag per touch into one map swipe.
/// </summary>
public class SwipeWorlds : MonoBehaviour
{
	/// <summary>
	/// Tamanho da Magnitude minima para consideral um swipe.
	/// </summary>
	private const float DRAG_SIZE = 5f;

	#region SerializeFields

	[SerializeField]
	private UIMapSelect m_target;
	
	#endregion

	/// <summary>
	/// Flag que não permite mais de 1 drag para cada toque na tela.
	/// </summary>
	private bool m_makeOneDrag;

	/// <summary>
	/// Raises the press event.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		if (!enabled)
		{
			return;
		}
		
		if (!isPressed)
		{
			// Only release re-arms; a long drag over several frames therefore swipes once.
			m_makeOneDrag = false;
		}
	}
	
	/// <summary>
	/// Raises the drag event.
	/// </summary>
	/// <param name="delta">Delta.</param>
	void OnDrag(Vector2 delta)
	{
		if (!enabled)
		{
			return;
		}
		
		if (!m_makeOneDrag)
		{
			// Compares the per-event delta, not the total drag, so a slow drag under 5 units per
			// event never swipes. Dragging right calls SwipeMaps(false), and dragging left calls
			// SwipeMaps(true).
			if (delta.x > DRAG_SIZE)
			{
				m_target.SwipeMaps(false);
				m_makeOneDrag = true;
			}
			else if (delta.x < -DRAG_SIZE)
			{
				m_target.SwipeMaps(true);
				m_makeOneDrag = true;
			}
		}
	}
}
