// Stand-in for NGUI 2.x UIButton (enabled state through its collider) and UIButtonMessage (sends a message when pressed).
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled
	{
		get { if (!enabled) return false; Collider col = collider; return col != null && col.enabled; }
		set { Collider col = collider; if (col != null) col.enabled = value; }
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	public void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
