/*
 * Pauses the stage, shows a scrollable two-row grid of power-up buttons, and spends the type the
 * player taps. Open and OpenWithFreePowerUps both build the buttons through CreateButtons. The
 * free list is kept so that UsePowerUp can tell StageManager whether the tapped type is free.
 * Close destroys every button that was made, so each opening rebuilds the grid from the current
 * stock, coins and cooldowns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIPowerUpPopUp : UIPopUp {
	[SerializeField]
	private GameObject m_screenBlocker;
	[SerializeField]
	private UIElement m_powerUpPopUpButtonPrefab;
	[SerializeField]
	private Vector3 m_buttonsLocalScale = new Vector3(1.5f, 1.5f, 1f);
	[SerializeField]
	private Vector2 m_spaceBetweenButtons = new Vector2(20f, 20f);
	[SerializeField]
	private UIDraggablePanel m_powerUpPanel;

	private class UIPowerUpPopUpButton {
		public UIElement m_uiElement;
		public PowerUpType m_powerUpType;

		public GameObject gameObject {
			get { return m_uiElement.gameObject; }
		}

		public Transform transform {
			get { return m_uiElement.transform; }
		}
	}

	/// <summary>
	/// These are the buttons built by the last CreateButtons call. UsePowerUp matches the tapped
	/// object against them, and Close destroys and clears them.
	/// </summary>
	private List<UIPowerUpPopUpButton> m_inGameButtons = new List<UIPowerUpPopUpButton>();

	public override void Open() {
		StageManager.Instance.IsPause = true;
		base.Open();
		// Cleared so that a free list from an earlier OpenWithFreePowerUps is not reused by
		// UsePowerUp.
		freePowerUps = null;
		CreateButtons(null);
		m_screenBlocker.SetActive(true);
	}

	private List<PowerUpType> freePowerUps;

	public void OpenWithFreePowerUps(List<PowerUpType> freePowerUps) {
		StageManager.Instance.IsPause = true;
		base.Open();
		this.freePowerUps = freePowerUps;
		CreateButtons(freePowerUps);
		m_screenBlocker.SetActive(true);
	}

	public override void Close() {
		// Destroy button objects
		foreach (UIPowerUpPopUpButton it in m_inGameButtons) {
			Destroy(it.gameObject);
		}
		m_inGameButtons.Clear();
		m_screenBlocker.SetActive(false);
		base.Close();
	}

	private void CreateButtons(List<PowerUpType> freePowerUps) {
		// All PowerUpTypes
		PowerUpType[] enums = StageManager.Instance.GetAllPowerUpTypes().ToArray();

		// PowerUpsTypes available at this stage
		List<PowerUpType> stagePowerUps = WorldContainer.Instance.GetUnlockedPowerUps(
			PlayerDataController.Instance.CurrentWorld, PlayerDataController.Instance.CurrentStage);

		// Merge lists
		List<PowerUpType> powerUpTypes = new List<PowerUpType>();
		// The order decides the position: free types come first, then the stage's unlocked ones,
		// then every remaining type, with each type appearing once. For example, free [A],
		// unlocked [B, A] and all [A, B, C] give [A, B, C].
		if (freePowerUps != null) {
			foreach (PowerUpType type in freePowerUps) {
				powerUpTypes.Add(type);
			}
		}
		foreach (PowerUpType type in stagePowerUps) {
			if (!powerUpTypes.Contains(type)) {
				powerUpTypes.Add(type);
			}
		}
		foreach (PowerUpType type in enums) {
			if (!powerUpTypes.Contains(type)) {
				powerUpTypes.Add(type);
			}
		}

		Vector3 prevPos = Vector3.zero;
		float horIndex = 0f;
		for (int i = 0; i < powerUpTypes.Count; i++) {
			PowerUpType type = powerUpTypes[i];

			UIPowerUpPopUpButton buttonInfo = new UIPowerUpPopUpButton();
			Vector3 pos = Vector3.zero;

			// Create Button
			UIElement button = Instantiate(m_powerUpPopUpButtonPrefab) as UIElement;
			button.name = "UIPowerUpPopUpButton_" + i + "_" + type;
			buttonInfo.m_powerUpType = type;
			buttonInfo.m_uiElement = button;

			// Set Parent
			buttonInfo.transform.parent = m_powerUpPanel.transform;
			buttonInfo.transform.localScale = Vector3.Scale(m_buttonsLocalScale, m_powerUpPanel.transform.localScale);
			
			// Calc position
			if (i % 2 == 0) {
				horIndex = i == 0 ? 0f : (horIndex + 1f);
				pos.x = (buttonInfo.m_uiElement.Sprite.cachedTransform.localScale.x + m_spaceBetweenButtons.x) * horIndex * m_buttonsLocalScale.x;
				pos.y = buttonInfo.m_uiElement.Sprite.cachedTransform.localScale.y / 2f * m_buttonsLocalScale.y;

			}
			else {
				pos.x = prevPos.x;
				pos.y = prevPos.y - (buttonInfo.m_uiElement.Sprite.cachedTransform.localScale.y + m_spaceBetweenButtons.y) * m_buttonsLocalScale.y;
			}

			// Put Button in Position
			buttonInfo.transform.localPosition = pos;

			// Set Sprite and Button Message Target
			if (freePowerUps != null && freePowerUps.Contains(powerUpTypes[i])) {
				button.GetComponent<UIButtonMessage>().target = this.gameObject;
				buttonInfo.m_uiElement.ChangeToSprite(StageManager.Instance.GetPowerUpPrefab(type).SpriteName);
				buttonInfo.m_uiElement.ActiveHighlight(false);
				buttonInfo.m_uiElement.Label.enabled = true;
				// A free type always shows a count of 1 and skips the cooldown check further down.
				buttonInfo.m_uiElement.Label.text = "1";
				buttonInfo.m_uiElement.Label.color = Color.black;
				buttonInfo.m_uiElement.SpriteAlpha = 1f;
			}
			else if (stagePowerUps.Contains(powerUpTypes[i])) {
				button.GetComponent<UIButtonMessage>().target = this.gameObject;
				buttonInfo.m_uiElement.ChangeToSprite(StageManager.Instance.GetPowerUpPrefab(type).SpriteName);
				buttonInfo.m_uiElement.Label.enabled = true;
				int amount = PlayerDataController.Instance.GetPowerUpAmount(type);
				if (amount > 0) {
					buttonInfo.m_uiElement.ActiveHighlight(false);
					buttonInfo.m_uiElement.Label.text = amount.ToString();
					buttonInfo.m_uiElement.Label.color = Color.black;
					buttonInfo.m_uiElement.SpriteAlpha = 1f;
				}
				else {
					if (StageManager.Instance.GaugeFullFilled) {
						buttonInfo.m_uiElement.ActiveHighlight(true);
						buttonInfo.m_uiElement.Label.text = "0";
						buttonInfo.m_uiElement.Label.color = Color.red;
						buttonInfo.m_uiElement.SpriteAlpha = 1f;
					}
					else {
						buttonInfo.m_uiElement.ActiveHighlight(true);
						buttonInfo.m_uiElement.Label.text = StageManager.Instance.GetPowerUpPrefab(type).Cost.ToString();
						buttonInfo.m_uiElement.Label.color = Color.red;
						buttonInfo.m_uiElement.SpriteAlpha = 
							StageManager.Instance.GetPowerUpPrefab(type).Cost > PlayerDataController.Instance.Coins ? 0.50f : 1f;
					}
				}
				StageManager.PowerUpCooldownInfo info = StageManager.Instance.GetPowerUpCooldownInfo(type);
				// A type that cannot be used is disabled and its count is hidden. The auxiliary
				// label shows "-" once the uses are exhausted, or else the remaining cooldown; if
				// neither holds, it keeps the prefab's text.
				if (!info.CanUse()) {
					buttonInfo.m_uiElement.Label.enabled = false;
					buttonInfo.m_uiElement.LabelAux.enabled = false;
					buttonInfo.m_uiElement.ActiveHighlight(false);
					buttonInfo.m_uiElement.Disable();
					buttonInfo.m_uiElement.LabelAux.enabled = true;
					if (info.MaxUses()) {
						buttonInfo.m_uiElement.LabelAux.text = "-";
					}
					else if (info.currentCooldown > 0) {
						buttonInfo.m_uiElement.LabelAux.text = info.currentCooldown.ToString();
					}
				}
			}
			else {
				buttonInfo.m_uiElement.ChangeToSprite("powerup_slot_locked");
				buttonInfo.m_uiElement.ActiveHighlight(false);
				buttonInfo.m_uiElement.Label.enabled = false;
				buttonInfo.m_uiElement.LabelAux.enabled = false;
			}

			prevPos = pos;

			m_inGameButtons.Add(buttonInfo);
		}

		// Reset Panel Position and Clipping
		m_powerUpPanel.ResetPosition();
		// The panel is scrolled back to its start before the y value of its clip range is
		// overwritten.
		UIPanel panel = m_powerUpPanel.GetComponent<UIPanel>();
		Vector4 clipRange = panel.clipRange;
		clipRange.y = 8f;
		panel.clipRange = clipRange;
	}

	private void UsePowerUp(GameObject p_sender) {
		// The type stays None when the sender is not one of the built buttons, and then nothing is
		// spent.
		PowerUpType powerUpType = PowerUpType.None;
		foreach (UIPowerUpPopUpButton buttonInfo in m_inGameButtons) {
			if (buttonInfo.transform == p_sender.transform) {
				powerUpType = buttonInfo.m_powerUpType;
				break;
			}
		}
		
		if (powerUpType != PowerUpType.None) {
			bool used;
			if (freePowerUps != null) {
				// The flag tells StageManager whether this use comes from the free list.
				used = StageManager.Instance.UsePowerUp(powerUpType, freePowerUps.Contains(powerUpType));
			}
			else {
				used = StageManager.Instance.UsePowerUp(powerUpType, false);
			}
			// Only a successful use unpauses the stage and re-enables grid clicks. The popup
			// closes in both cases, so a failed use leaves the pause set by Open.
			if (used) {
				StageManager.Instance.IsPause = false;

				StageManager.Instance.GameGrid.AcceptClick = true;
			}
		}
		Close();
	}
}
