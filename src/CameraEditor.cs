/*
 * Pans the object this is attached to and zooms its tk2dCamera. Arrow keys or WASD move it along
 * its own up and right axes at m_velocity units per second. The scroll wheel changes the zoom by
 * m_zoomScale, but only while the mouse is inside the 2D camera area. Awake records the starting
 * position for BackToInitialPosition and needs a tk2dCamera on the same object.
 */
using UnityEngine;

/// <summary>
/// This class implements a Camera Editor
/// </summary>
public class CameraEditor : MonoBehaviour
{
	[SerializeField]
	protected float m_velocity = 500.0f;
	
	[SerializeField]
	protected float m_zoomScale = 0.1f;
	
	protected float m_zoomFactor;
	
	protected tk2dCamera m_my2DCamera;

	protected Vector3 m_initialPosition;
	
	public float Velocity
	{
		get
		{
			return m_velocity;
		}
		set
		{
			m_velocity = value;
		}
	}
	
	public float ZoomScale
	{
		get
		{
			return m_zoomScale;
		}
		set
		{
			m_zoomScale = value;
		}
	}
	
	public float ZoomFactor
	{
		get
		{
			return m_zoomFactor;
		}
		set
		{
			// Clamps to the range 0 to 1. For example, 0.95 + 0.1 becomes 1.0 and -0.05 becomes
			// 0.0.
			if (value <= 0.0f)
			{
				m_zoomFactor = 0.0f;
			}
			else if (value >= 1.0f)
			{
				m_zoomFactor = 1.0f;
			}
			else
			{
				m_zoomFactor = value;
			}
		}
	}
	
	public Vector3 InitialPosition
	{
		get
		{
			return m_initialPosition;
		}
		set
		{
			m_initialPosition = value;
		}
	}
	
	// Use this for initialization
	void Awake ()
	{
		InitialPosition = transform.position;

		m_my2DCamera = GetComponent<tk2dCamera>();
		// Starts from the camera's current zoom so the first scroll step continues from it.
		ZoomFactor = m_my2DCamera.ZoomFactor;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Converts units per second into units for this frame. For example, 500 × 0.02 s gives 10
		// units. Opposite keys held together cancel out.
		float velocity = m_velocity * Time.deltaTime;
		
		if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
		{
			transform.position += transform.up * velocity;
		}
		
		if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
		{
			transform.position += -transform.up * velocity;
		}
		
		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
		{
			transform.position += transform.right * velocity;
		}
		
		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
		{
			transform.position += -transform.right * velocity;
		}
		
		// Scrolling down lowers the zoom factor and scrolling up raises it. The clamped value is
		// written back to the camera.
		if (Input.GetAxis("Mouse ScrollWheel") < 0)
		{
			if (GameBoardEditor.MouseInside2DCamera())
			{
				ZoomFactor -= m_zoomScale;
				m_my2DCamera.ZoomFactor = ZoomFactor;
			}
		}
		else if (Input.GetAxis("Mouse ScrollWheel") > 0)
		{
			if (GameBoardEditor.MouseInside2DCamera())
			{
				ZoomFactor += m_zoomScale;
				m_my2DCamera.ZoomFactor = ZoomFactor;
			}
		}
	}
	
	/// <summary>
	/// Backs to initial position.
	/// </summary>
	public void BackToInitialPosition()
	{
		transform.position = m_initialPosition;
	}
}
