/*
 * Offers the player a choice among numbered buttons and sends the chosen number to the game grid.
 * For each slot, Open shows either the live button or its disabled counterpart, depending on
 * whether that number is allowed. SelectNumber reads the number back from the tapped button's name
 * and then closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UISelectNumberPopUp : UIPopUp {

	[Serializable]
	private class NumberButton {
		public GameObject m_object;
		public UISprite m_background;
		public UILabel m_label;
		
		public NumberButton (GameObject m_object, UISprite m_background, UILabel m_label) {
			this.m_object = m_object;
			this.m_background = m_background;
			this.m_label = m_label;
		}
		
		public UIButton Button {
			get { return m_object.GetComponent<UIButton>(); }
		}
		
		public void EnableButton (bool p_enable) {
			if (Button != null) {
				Button.isEnabled = p_enable;
			}
		}
	}
	
	[SerializeField]
	private NumberButton[] m_buttons;
	[SerializeField]
	private GameObject[] m_disableButtons;

	[ContextMenu("TestOpen")]
	private void TestOpen() {
		List<int> numbers = new List<int>();
		numbers.Add(UnityEngine.Random.Range(1, 3));
		numbers.Add(UnityEngine.Random.Range(3, 5));
		numbers.Add(UnityEngine.Random.Range(5, 7));
		List<int> availableNumbers = numbers;
		
		Open(availableNumbers);

		if (availableNumbers != null && availableNumbers.Count > 0) {
			gameObject.SetActive(true);
			for (int i = 0; i < m_buttons.Length; i++) {
				if (availableNumbers.Contains(i+1)) {
					m_buttons[i].m_object.SetActive(true);
					m_disableButtons[i].SetActive(false);
				}
				else {
					m_disableButtons[i].SetActive(true);
					m_buttons[i].m_object.SetActive(false);
				}
			}
		}
	}
	
	[ContextMenu("TestClose")]
	private void TestClose() {
		Close();
	}
	public void Open(List<int> p_numbers) {
		if (!StageManager.Instance.IsPlaying) {
			return;
		}
		
		if (p_numbers != null && p_numbers.Count > 0) {
			gameObject.SetActive(true);
			// Slot i stands for number i + 1, so with [2, 5] only slots 1 and 4 show live buttons.
			// m_disableButtons needs at least as many entries as m_buttons. A null or empty list
			// returns without showing the popup.
			for (int i = 0; i < m_buttons.Length; i++) {
				if (p_numbers.Contains(i+1)) {
					m_buttons[i].m_object.SetActive(true);
					m_disableButtons[i].SetActive(false);
				}
				else {
					m_disableButtons[i].SetActive(true);
					m_buttons[i].m_object.SetActive(false);
				}
			}
		}
	}
	
	public override void Hide() {
		if (!gameObject.active) {
			return;
		}
		gameObject.SetActive(false);
	}
	
	public override void Close() {
		if (!gameObject.active) {
			return;
		}
		for (int i = 0; i < m_buttons.Length; i++) {
			m_disableButtons[i].SetActive(false);
			m_buttons[i].m_object.SetActive(false);
		}
		gameObject.SetActive(false);
	}
	
	private void SelectNumber(GameObject p_sender) {
		// The number is everything after the first 14 characters of the sender's name, so every
		// button name must keep a prefix of that length. int.Parse throws if the rest is not a
		// number.
		int num = int.Parse(p_sender.name.Substring(14));

		StageManager.Instance.GameGrid.SelectNumber(num);
		if (StageManager.Instance != null) {
			StageManager.Instance.IsBlowingStones = false;
		}

		Close();
	}
}
