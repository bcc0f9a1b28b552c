/*
 * Level-up pop-up that shows a screen blocker while open and writes the player's current level
 * into its counter after the base Open runs.
 */
using UnityEngine;

public class UILevelUpPopUp : UIPopUp
{
	[SerializeField]
	private GameObject m_screenBlocker;
	[SerializeField]
	private UILabel m_levelCounter;
	
	

	public override void Open()
	{
		m_screenBlocker.SetActive(true);

		base.Open();

		m_levelCounter.text = PlayerDataController.Instance.PlayerLevel.ToString();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Close()
	{
		m_screenBlocker.SetActive(false);

		base.Close();
	}
}
