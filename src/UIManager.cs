/*
 * Keeps a stack of visited screens and shows one registered screen at a time. A subclass fills
 * screens in RegisterScreens during Awake, and every screen is hidden at Start. Each screen's
 * close event pops the stack. Every switch hides all screens, opens the target and raises
 * OnScreenChanged with the previous and new names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIManager : MonoBehaviour {

	public GameObject background;

	protected UIScreen lastScreen;
	protected List<UIScreen> screens;
	protected Stack<UIScreen> breadcrumb;

	public static event Action<string, string> OnScreenChanged;
		
	protected abstract void RegisterScreens();
	
	protected virtual void Awake() {
		breadcrumb = new Stack<UIScreen>();
		screens = new List<UIScreen>();
		RegisterScreens();
		screens.ForEach(s => s.OnScreenClosed += OnScreenClosed);
	}
	
	protected virtual void Start() {
		screens.ForEach(s => s.Hide());
	}
	
	protected virtual void OnDestroy() {
		screens.ForEach(s => s.OnScreenClosed -= OnScreenClosed);
	}

	protected void ChangeTo(UIScreen screen, bool activeBackground = false) {
		if (breadcrumb.Count > 0) {
			// The top is remembered before the stack changes, so OnScreenChanged can report which
			// screen the user left.
			lastScreen = breadcrumb.Peek();
		}
		// Going to a screen already in history pops back to it, and the screen itself stays
		// on top of the stack.
		if (breadcrumb.Contains(screen)) {
			while (breadcrumb.Peek() != screen)
				breadcrumb.Pop();
		}
		else {
			breadcrumb.Push(screen);
		}
		
		Open(screen, activeBackground);
	}

	/// <summary>
	/// Back does not pop the stack. It relies on OnScreenClosed having already popped the closed
	/// screen, so the top is the screen underneath it.
	/// </summary>
	protected void Back() {
		if (breadcrumb.Count == 0) {
			return;
		}
		
		Open(breadcrumb.Peek());
	}

	protected void Exit() {
		Application.Quit();
	}

	/// <summary>
	/// activeBackground defaults to true here, so Back always shows the background. ChangeTo passes
	/// false unless asked.
	/// </summary>
	private void Open(UIScreen screen, bool activeBackground = true) {
		if (background) {
			background.SetActiveRecursively(activeBackground);
		}
		foreach (UIScreen screenTemp in screens) {
			screenTemp.Hide();
		}
		screen.Open();
		if (lastScreen != screen && OnScreenChanged != null) {
			OnScreenChanged(lastScreen ? lastScreen.name : string.Empty, screen.name);
		}
	}

	private void OnScreenClosed(UIScreen screen) {
		if (breadcrumb != null && breadcrumb.Count > 0) {
			lastScreen = breadcrumb.Pop();
		}
	}
}
