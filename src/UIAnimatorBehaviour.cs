/*
 * Plays named Animator states for a UI element and raises events when the open, close or other
 * states finish. Open and Close play the state names set in the inspector and return false when no
 * name is set. The private Fire methods raise the events, and the close one also deactivates the
 * object.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class UIAnimatorBehaviour : MonoBehaviour
{
	#region Events

	public event System.Action OnFinishOpenState;
	public event System.Action OnFinishCloseState;
	public event System.Action<string> OnFinishOtherState;

	#endregion

	[SerializeField]
	private string openStateName;
	[SerializeField]
	private string closeStateName;

	private Animator myAnimator;

	private void Awake ()
	{
		myAnimator = GetComponent<Animator>();
		if (myAnimator == null)
		{
			enabled = false;
		}
	}



	#region Public Methods
	public bool Open ()
	{
		if (string.IsNullOrEmpty(openStateName)) return false;

		Play(openStateName);

		return true;
	}
	public bool Close ()
	{
		if (string.IsNullOrEmpty(closeStateName)) return false;
		
		Play(closeStateName);

		return true;
	}



	public void Play (string stateName)
	{
		// An empty name is ignored rather than passed to the Animator.
		if (string.IsNullOrEmpty(stateName)) return;

		myAnimator.Play(stateName);
	}



	public void SetActive (bool active)
	{
		gameObject.SetActive(active);
	}
	#endregion


	#region Event Methods
	void FireOnFinishOpenStateEvent ()
	{
		if (OnFinishOpenState != null) // if someone is listening...
		{
		  OnFinishOpenState();              // ...raise event.
		}
	}
	void FireOnFinishCloseStateEvent ()
	{
		// The object is deactivated before listeners run, so handlers already see it inactive.
		gameObject.SetActive(false);

		if (OnFinishCloseState != null) // if someone is listening...
		{
			OnFinishCloseState();              // ...raise event.
		}
	}
	void FireOnFinishOtherStateEvent (string otherState)
	{
		if (OnFinishOtherState != null) // if someone is listening...
		{
			OnFinishOtherState(otherState);              // ...raise event.
		}
	}
	#endregion
}
