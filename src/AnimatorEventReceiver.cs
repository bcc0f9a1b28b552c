using UnityEngine;

/// <summary>
/// Receives animation events and acts on this game object or forwards
/// them as messages to this object's parents or to a target object.
/// </summary>
public class AnimatorEventReceiver : MonoBehaviour
{
	/// <summary>
	/// Object that receives the message
	/// </summary>
	[SerializeField]
	private GameObject target;

	/// <summary>
	/// Name of the method the message calls
	/// </summary>
	[SerializeField]
	private string method;

	/// <summary>
	/// When object enables.
	/// </summary>
	void OnEnable()
	{
		
	}

	/// <summary>
	/// Disable the current game object
	/// </summary>
	private void DisableGameObject()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Destroy the current game object
	/// </summary>
	private void DestroyGameObject()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Send message upwards to object
	/// </summary>
	private void SendMessageUpwardsToThisGameObject()
	{
		// Methods are reached by name; with DontRequireReceiver a missing method is silently
		// ignored.
		SendMessageUpwards(method, SendMessageOptions.DontRequireReceiver );
	}

	/// <summary>
	/// Send message to target
	/// </summary>
	private void SendMessageToTarget()
	{
		// Without a target the event is dropped.
		if (target == null) { return; }
		target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}
