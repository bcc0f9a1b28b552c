/*
 * Reads the health percent from PlayerDataController into the bar fill and a label, so 0.5 shows
 * "50%".
 */
using UnityEngine;

public class UILifeBarSizer : MonoBehaviour 
{
	private float m_barAmount;

	public UISprite m_healthBar;

	public UILabel  m_healthLabel;

	public void SetAvatarHealthBar()
	{	
		m_barAmount = PlayerDataController.Instance.GetHealthPercent();
		m_healthBar.fillAmount = m_barAmount;
		m_healthLabel.text = (m_barAmount * 100).ToString () + "%";
	}
}
