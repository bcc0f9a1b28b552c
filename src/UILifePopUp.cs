/*
 * Shows the pop-up blocker and writes the no-lives message into the label.
 */
using UnityEngine;

public class UILifePopUp : MonoBehaviour 
{
	[SerializeField] private UIPopUpBlocker m_popUpBlocker = null;
	[SerializeField] private UILabel m_lifePopUpMessange = null;

	public void OpenLifePopUp()
	{
		m_popUpBlocker.ActivateBlocker();
		m_lifePopUpMessange.text = "NO LIFES!";
	}
}
