/*
 * Base for a screen that switches its whole object hierarchy on and off and reports opening and
 * closing through events. Hide switches off silently, while Close also raises OnScreenClosed and
 * then the one-shot OnClose callback. The position tween helpers hold the menu manager's animation
 * flag until the tween finishes.
 */
using System;
using UnityEngine;

public class UIScreen : MonoBehaviour {
	public event Action<UIScreen> OnScreenOpened;

	public event Action<UIScreen> OnScreenClosed;

	public Action OnClose;
	
	public virtual void Open() {
		if (gameObject.active) {
			return;
		}
		gameObject.SetActiveRecursively(true);
		
		if (OnScreenOpened != null) {
			OnScreenOpened(this);
		}
	}

	public virtual void Hide() {
		if (!gameObject.active) {
			return;
		}
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Returns false without raising anything if the screen is already hidden. OnClose is cleared
	/// after it runs, so it fires only once.
	/// </summary>
	public virtual bool Close() {
		if (!gameObject.active) {
			return false;
		}
		gameObject.SetActiveRecursively(false);

		if (OnScreenClosed != null) {
			OnScreenClosed(this);
		}
		if (OnClose != null) {
			OnClose();
		}
		OnClose = null;
		
		return true;
	}

	protected void StartTweenPosition(Vector3 p_position, float p_duration,
	                                  UITweener.Method p_method, bool p_closeAtEnd) {
		UIMenuManager.Instance.IsUiAnimation = true;
		TweenPosition tweenPosition = TweenPosition.Begin(gameObject, p_duration, p_position);
		tweenPosition.method = p_method;
		tweenPosition.eventReceiver = this.gameObject;
		if (p_closeAtEnd) {
			// The tween calls the named method on eventReceiver when it finishes, so these strings
			// must match the method names below.
			tweenPosition.callWhenFinished = "TweenPositionCloseAtEnd";
		}
		else {
			tweenPosition.callWhenFinished = "TweenPositionSimpleEnd";
		}
	}

	protected virtual void TweenPositionSimpleEnd() {
		UIMenuManager.Instance.IsUiAnimation = false;
	}

	protected virtual void TweenPositionCloseAtEnd() {
		UIMenuManager.Instance.IsUiAnimation = false;
		Close();
	}
}
