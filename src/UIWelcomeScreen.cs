/*
 * Drives the welcome screen's Facebook login flow. Handlers hooked in Awake, when a
 * FacebookHandler instance exists, block input and show the shared waiting popup while a login
 * runs. When the data arrives or the login fails, they unblock input and close that popup. Success
 * also hides the Facebook button, and failure shows a generic error popup. Opening the screen
 * starts the theme music.
 */
using UnityEngine;

public class UIWelcomeScreen : UIScreen {

	[SerializeField]
	private GameObject m_screenBlocker;
    
	[SerializeField]
    private GameObject[] m_childrenToDisable;
	
	[SerializeField]
	private GameObject m_facebookButton;

	private bool m_isFacebookInitialize;

	[ContextMenu("testOnFacebookInitialize")]
	public void testOnFacebookInitialize () {
		OnFacebookInitialize();
	}

	[ContextMenu("testOnLoginFailed")]
	public void testOnLoginFailed() {
		OnLoginFailed();
	}

	private void Awake() {
		if (FacebookHandler.Instance != null){
			FacebookHandler.Instance.OnFinishGetMyData += OnFinishGetMyData;
			FacebookHandler.Instance.OnFacebookInitialize += OnFacebookInitialize;
			FacebookHandler.Instance.OnLoginFailed += OnLoginFailed;
		}
	}

	/// <summary>
	/// Unhooks the same three handlers, as long as the handler instance still exists.
	/// </summary>
	private void OnDestroy() {
		if (FacebookHandler.Instance != null){
			FacebookHandler.Instance.OnFinishGetMyData -= OnFinishGetMyData;
			FacebookHandler.Instance.OnFacebookInitialize -= OnFacebookInitialize;
			FacebookHandler.Instance.OnLoginFailed -= OnLoginFailed;
		}
	}

	private void DisableScreenBlocker() {
		m_screenBlocker.SetActive(false);
	}	
	
	public override void Open() {
		base.Open();

		SoundMusicManager.Play("Theme");
	}

	private void OnFinishGetMyData () {
		DisableScreenBlocker();
		UIMenuManager.Instance.UIWaitingPopUp.Close();

		m_facebookButton.SetActive(false);
	}

	private float overTime;
	private bool m_alreadyGetFacebookInfo;
	private void OnFacebookInitialize() {			
		m_isFacebookInitialize = true;
		if (FacebookHandler.Instance.TryingToLogin) {
			// already logging in, just do nothing.
			return;
		}
		// With a valid session, the login starts automatically behind the blocker and the waiting
		// popup. Without one, the waiting popup is closed and the screen is left as it is.
		bool sessionValid = FacebookHandler.Instance.IsSessionValid();
		if (sessionValid) {
			m_screenBlocker.SetActive(true);
			FacebookHandler.Instance.Login();
			UIMenuManager.Instance.UIWaitingPopUp.Open("LOADING DATA", false, false);
		}
		else {
			UIMenuManager.Instance.UIWaitingPopUp.Close();
		}
	}

	private void OnLoginFailed () {
		UIMenuManager.Instance.UIWaitingPopUp.Close();
		DisableScreenBlocker();
		UIMenuManager.Instance.OpenGenericPopUp("LOGIN FAILED.", false);
	}

	/// <summary>
	/// Blocks input and shows the waiting popup before starting the login, so the overlay is in
	/// place before any login result handler closes it.
	/// </summary>
	private void FacebookConnect() {
		m_screenBlocker.SetActive(true);
		UIMenuManager.Instance.UIWaitingPopUp.Open("LOADING DATA", false, false);
		FacebookHandler.Instance.Login();
	}

	private void OpenMaps() {
		UIMenuManager.Instance.OnWelcomeScreenPlay();
	}

	private void I_Button () {
		UIMenuManager.Instance.OpenCredits();
	}
}
