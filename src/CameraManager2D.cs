using UnityEngine;
/// <summary>
/// Singleton access to the scene's 2D Toolkit camera and to its CameraEditor component.
/// </summary>
public class CameraManager2D : MonoBehaviour
{
	#region Serialized private variables

	[SerializeField] private tk2dCamera m_mainCamera2D;

	#endregion

	#region Singleton

	// m_instance will be used as a buffer for CameraManager Instance public getter of this singleton pattern
	private static CameraManager2D m_instance;
	
	//! Getters and setters /////////////////////////////////
	
	public tk2dCamera MainCamera2D
	{
		get 
		{
			// The camera is found lazily when it is not assigned in the inspector. It stays null
			// if the scene has no tk2dCamera.
			if( m_mainCamera2D == null ){
				m_mainCamera2D = FindObjectOfType( typeof( tk2dCamera ) ) as tk2dCamera;
			}
			return m_mainCamera2D; 
		}
		set{ m_mainCamera2D = value; }
	}
	
	//! Getters and setters /////////////////////////////////
	
	/// <summary>
	///     This is the public getter which should be used to retrieve this singletons unique instance.
	/// </summary>
	public static CameraManager2D Instance
	{
		get
		{
			// If the instance is not yet set.
			if (m_instance == null) {
				// Find any existing instance of this class.
				// NOTE: This method is both slow and dangerous so do not use often, typically only once on the first use.
				m_instance = FindObjectOfType(typeof(CameraManager2D)) as CameraManager2D;
			}
			return m_instance;
		}
	}
	
	#endregion

	public CameraEditor GetCameraEditor()
	{
		// Returns null if the camera has no CameraEditor component.
		return MainCamera2D.GetComponent<CameraEditor>();
	}
}
