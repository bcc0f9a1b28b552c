/*
 * Shows a blocking wait overlay that can carry a message, play a named animator, or switch to a
 * purchase or restore result. isOpened makes any later Open a no-op until CloseScreen resets it.
 * The animator chosen by name is hooked to this popup's finish handlers and is released before
 * another one plays or the overlay hides. Close lets the animator play its closing state when it
 * can, and the close-finished handler then does the teardown in CloseScreen.
 */
using System;
using UnityEngine;

public class UIWaitingPopUp : MonoBehaviour {
	
	[SerializeField]
	private float loadingTime;
	[SerializeField]
	private GameObject loadingObject;
	[SerializeField]
	private UILabel loadingLabel;
	[SerializeField]
	private AnimatorInfo[] animatorsInfo;
	[SerializeField]
	private GameObject screenBlocker;
	[SerializeField]
	private UIPopUpBlocker popUpBlocker;
	[SerializeField]
	private UILabel boughtItemAmountLabel;
	
	//test
	[SerializeField]
	private GameObject[] purchaceErrorObjects;
	[SerializeField]
	private GameObject[] coinsItemBoughtObjects;
	[SerializeField]
	private UILabel currentCoins;
	[SerializeField]
	private GameObject[] restoreCompleteObjects;
	[SerializeField]
	private GameObject[] restoreTransactionsFailedObjects;

	private string purchaseAmount;
	public string PurchaseAmount {
		get { return purchaseAmount; }
		set { purchaseAmount = value; }
	}

	private float normalScreenBlockerAlpha;

	private bool isOpened;
	
	private AnimatorInfo currAnimatorInfo;

	private void Awake() {
		// Stores the blocker's inspector alpha so that SetBlockScreenAlpha can restore it after a
		// fully black blocker.
		normalScreenBlockerAlpha = screenBlocker.renderer.material.color.a;
	}

	[ContextMenu("Open")]
	private void OpenPlayerHappy () {
		Open("PlayerHappy");
	}

	public virtual void Open(string behaviour) {
		if (isOpened) {
			return;
		}

		loadingLabel.enabled = false;
		
		isOpened = true;
		
		SetBlockScreenAlpha(false);
		screenBlocker.SetActive(true);
		gameObject.SetActive(true);

		foreach (AnimatorInfo animatorInfo in animatorsInfo) {
			if (animatorInfo.name == behaviour) {
				currAnimatorInfo = animatorInfo; 
				break;
			}
		}
		if (currAnimatorInfo == null) {
			return;
		}

		currAnimatorInfo.animatorBehaviours.OnFinishOpenState += HandleOnFinishOpenState;
		currAnimatorInfo.animatorBehaviours.OnFinishCloseState += HandleOnFinishCloseState;
		currAnimatorInfo.animatorBehaviours.OnFinishOtherState += HandleOnFinishOtherState;

		// The animator starts only after loadingTime seconds, so the loading object shows in the
		// meantime. CloseScreen cancels this if the popup closes first.
		Invoke("OpenAnimatorBehaviours", loadingTime);
	}

	public virtual void Open(string message, bool isLocalized, bool blackScreenBlocker) {
		// Open(bool) returns early if the popup is already open, but the label below is still set,
		// so this also updates the message on a popup that is showing.
		Open(blackScreenBlocker);

		loadingLabel.enabled = true;
		
		loadingLabel.text = isLocalized ? Localization.Localize(message) : message;
	}

	public virtual void Open(bool blackScreenBlocker = false) {
		if (isOpened) {
			return;
		}
		
		loadingLabel.enabled = false;
		
		isOpened = true;

		SetBlockScreenAlpha(blackScreenBlocker);
		
		screenBlocker.SetActive(true);
		gameObject.SetActive(true);
	}

	public virtual void Play(string behaviour) {
		if (!isOpened) {
			isOpened = true;

			loadingLabel.enabled = false;
		
			SetBlockScreenAlpha(false);
		
			screenBlocker.SetActive(true);
			gameObject.SetActive(true);
		}
		
		// Unlike Open, Play also works on an open popup. It drops the current animator's hooks and
		// shows the new animator at once, with no loadingTime delay.
		ReleaseAnimator();
		
		foreach (AnimatorInfo animatorInfo in animatorsInfo) {
			if (animatorInfo.name == behaviour) {
				currAnimatorInfo = animatorInfo; 
				break;
			}
		}
		if (currAnimatorInfo == null) {
			return;
		}

		currAnimatorInfo.animatorBehaviours.OnFinishOpenState += HandleOnFinishOpenState;
		currAnimatorInfo.animatorBehaviours.OnFinishCloseState += HandleOnFinishCloseState;
		currAnimatorInfo.animatorBehaviours.OnFinishOtherState += HandleOnFinishOtherState;
		
		OpenAnimatorBehaviours();
	}

	public virtual void Close() {
		if (currAnimatorInfo == null || currAnimatorInfo.animatorBehaviours == null) {
			CloseScreen();
			return;
		}
		
		// When the animator's Close returns true, the teardown waits for HandleOnFinishCloseState.
		// When it returns false, the teardown happens now.
		if (!currAnimatorInfo.animatorBehaviours.Close()) {
			CloseScreen();
		}
	}

	//test
	public void PurchaseError() {
		loadingObject.SetActive(false);
		ActiveObjects(purchaceErrorObjects, true);
	}
	public void CoinsItemBought() {
		// Open(false) is ignored when the popup is already open, so these methods replace the
		// loading object with their result objects in either case.
		Open(false);
		loadingObject.SetActive(false);
		ActiveObjects(coinsItemBoughtObjects, true);
		currentCoins.text = PlayerDataController.Instance.Coins.ToString();
	}
	public void RestoreComplete() {
		Open(false);
		loadingObject.SetActive(false);
		ActiveObjects(restoreCompleteObjects, true);
	}
	public void RestoreTransactionsFailed() {
		Open(false);
		loadingObject.SetActive(false);
		ActiveObjects(restoreTransactionsFailedObjects, true);
	}

	/// <summary>
	/// Hides every result group and restores the loading object so the next opening starts in the
	/// plain waiting state. isOpened is cleared last.
	/// </summary>
	private void CloseScreen() {
		CancelInvoke("OpenAnimatorBehaviours");
		ReleaseAnimator();
	
		loadingObject.SetActive(true);
		ActiveObjects(purchaceErrorObjects, false);
		ActiveObjects(coinsItemBoughtObjects, false);
		ActiveObjects(restoreCompleteObjects, false);
		ActiveObjects(restoreTransactionsFailedObjects, false);
		screenBlocker.SetActive(false);
		gameObject.SetActive(false);
		isOpened = false;
	}

	/// <summary>
	/// Unhooks and hides the current behaviour's animator, so another one can be played.
	/// </summary>
	private void ReleaseAnimator() {
		if (currAnimatorInfo != null) {
			currAnimatorInfo.animatorBehaviours.OnFinishOpenState -= HandleOnFinishOpenState;
			currAnimatorInfo.animatorBehaviours.OnFinishCloseState -= HandleOnFinishCloseState;
			currAnimatorInfo.animatorBehaviours.OnFinishOtherState -= HandleOnFinishOtherState;
			currAnimatorInfo.animatorBehaviours.SetActive(false);
			ActiveObjectsToActivateWhenFinishOpenAnimation(false);
			currAnimatorInfo = null;
		}
	}

	private void OpenAnimatorBehaviours() {
		loadingObject.SetActive(false);
		currAnimatorInfo.animatorBehaviours.SetActive(true);
		currAnimatorInfo.animatorBehaviours.Open();

		// The label becomes "X" followed by PurchaseAmount, for example "X5", so PurchaseAmount
		// must be set before the animation starts.
		if (currAnimatorInfo.name == "PlayerHappy") {
			boughtItemAmountLabel.text = "X" + purchaseAmount;
		}
	}

	private void ActiveObjectsToActivateWhenFinishOpenAnimation(bool active) {
		if (currAnimatorInfo == null) {
			return;
		}
		foreach (GameObject obj in currAnimatorInfo.objectsToActivateWhenFinishOpenAnimation) {
			obj.SetActive(active);
		}
	}

	private void ActiveObjects(GameObject[] objects, bool active) {
		foreach (GameObject obj in objects) {
			obj.SetActive(active);
		}
	}

	/// <summary>
	/// black gives full opacity. Otherwise the alpha stored in Awake is used, so Awake must have
	/// run first.
	/// </summary>
	private void SetBlockScreenAlpha(bool black) {
		Color color = screenBlocker.renderer.material.color;
		color.a = black ? 1f : normalScreenBlockerAlpha;
		screenBlocker.renderer.material.color = color;
	}
	
	private void Ok() {
		// Releases the pop-up blocker before closing this overlay.
		popUpBlocker.DesactivateBlocker();
		Close();
	}

	protected virtual void HandleOnFinishOtherState(string obj) {}

	protected virtual void HandleOnFinishCloseState() {
		CloseScreen();
	}

	/// <summary>
	/// The objects listed for the current animator appear only once its open state finishes, and
	/// ReleaseAnimator hides them again.
	/// </summary>
	protected virtual void HandleOnFinishOpenState() {
		ActiveObjectsToActivateWhenFinishOpenAnimation(true);
	}
	
	[Serializable]
	public class AnimatorInfo {
		public string name;
		public UIAnimatorBehaviour animatorBehaviours;
		public GameObject[] objectsToActivateWhenFinishOpenAnimation;
	}
}
