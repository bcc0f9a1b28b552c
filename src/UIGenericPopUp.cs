/*
 * Pop-up with a message label, a button and a screen blocker that is shown on Open and hidden on
 * Hide or Close. A caller can register a GameObject and method name with SendMessageWhenClose. The
 * next Close sends that message once and forgets it, while OnlyClosePopUp closes without sending
 * it and unpauses the stage.
 */
using UnityEngine;

public class UIGenericPopUp : UIPopUp
{

	#region Properties
	[SerializeField]
	private UILabel m_messageLabel;
	[SerializeField]
	private UIButton m_button;
	[SerializeField]
	private GameObject m_blocker;
	#endregion


	GameObject m_target;
	string m_method;

	#region Main Methods
	public void OpenWithMessage( string p_message )
	{
		Open();
			SetMessage( p_message );
	}

	public void OpenWithLocalizationKey( string p_key )
	{
		Open();
		SetLocalizationKey( p_key );
	}

	public void SendMessageWhenClose( GameObject p_target, string p_method )
	{
		m_target = p_target;
		m_method = p_method;
	}

	public void SetEnableButton( bool p_enable )
	{
		if ( m_button != null )
		{
			m_button.isEnabled = p_enable;
		}
	}

	public void SetMessage( string p_message )
	{
		if( m_messageLabel != null )
		{
			m_messageLabel.text = p_message;
		}
	}

	public void SetLocalizationKey( string p_key )
	{
		if( m_messageLabel != null )
		{
			m_messageLabel.text = Localization.Localize( p_key );
		}
	}
	#endregion

	public override void Open()
	{
		m_blocker.SetActive(true);
		
		base.Open();
	}



	public override void Hide()
	{
		m_blocker.SetActive( false );

		base.Hide();
	}

	public override void Close()
	{
		m_blocker.SetActive(false);

		// The target and method are cleared after sending, so one registration triggers at most
		// one message.
		if ( m_target != null && m_method != null && m_method.Length > 0 )
		{
			m_target.SendMessage( m_method );

			m_target = null;
			m_method = null;
		}

		base.Close();
	}
	private void ClosePopUp()
	{
		Close();
	}


	private void OnlyClosePopUp()
	{
		m_blocker.SetActive(false);

		StageManager.Instance.IsPause = false;
		base.Close();
	}
}
