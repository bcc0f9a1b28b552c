/*
 * Displays one mission entry. SetMissionValues writes the description and counter text and picks
 * the checked sprite name by completion state. Each step returns quietly when its label or sprite
 * reference is unset, so a prefab can leave any of them out. The background sprite is exposed only
 * through its property.
 */
using UnityEngine;

public class UIMission : MonoBehaviour
{
	[SerializeField] private UILabel m_missionDescription = null;
	[SerializeField] private UILabel m_missionCounter = null;
	
	[SerializeField] private UISprite m_checkedSprite = null;
	[SerializeField] private UISprite m_bgSprite = null;
	
	#region getters and setters
	public UILabel MissionDescription 
	{
		get 
		{
			return m_missionDescription;
		}
		set 
		{
			m_missionDescription = value;
		}
	}
	
	public UILabel MissionCounter 
	{
		get 
		{
			return m_missionCounter;
		}
		set 
		{
			m_missionCounter = value;
		}
	}

	public UISprite CheckedSprite 
	{
		get 
		{
			return m_checkedSprite;
		}
		set 
		{
			m_checkedSprite = value;
		}
	}
	
	public UISprite BgSprite
	{
		get 
		{
			return m_bgSprite;
		}
		set 
		{
			m_bgSprite = value;
		}
	}
	#endregion getters and setters

	public void SetMissionValues(string p_missionDescription, string p_missionCounter, bool p_missionComplete)
	{
		SetMissionDescription(p_missionDescription);
		SetMissionCounter(p_missionCounter);
		SetCheckSprite(p_missionComplete);
	}
	
	public void Hide()
	{
		// SetActiveRecursively also switches off every child object, so the labels and sprites are
		// hidden along with it.
		this.gameObject.SetActiveRecursively(false);
	}

	private void SetMissionDescription(string p_missionDescription)
	{
		if(m_missionDescription != null)
		{
			m_missionDescription.text = p_missionDescription;	
		}
	}
	
	private void SetMissionCounter(string p_missionCounter)
	{
		if(m_missionCounter != null)
		{
			m_missionCounter.text = p_missionCounter;
		}
	}
	
	/// <summary>
	/// The sprite is left unchanged when no checked sprite is assigned.
	/// </summary>
	private void SetCheckSprite(bool p_missionComplete)
	{
		if(m_checkedSprite == null)
		{
			return;	
		}
		
		if(p_missionComplete)
		{
			m_checkedSprite.spriteName = "pre_match_mission_feedback_complete";	
		}else{
			m_checkedSprite.spriteName = "pre_match_mission_feedback_uncomplete";		
		}
	}
}
