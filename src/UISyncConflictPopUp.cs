/*
 * Shows local and server progress side by side when they disagree and reports which copy the
 * player keeps. OnSyncConflict opens the popup first and then fills both columns. Choosing a copy
 * raises the static OnSolveSyncConflict with true for the server copy or false for the local one,
 * then closes the popup. The screen blocker follows every Open, Hide and Close.
 */
using System;
using Parse;
using UnityEngine;

public class UISyncConflictPopUp : UIPopUp {

	[SerializeField]
	private GameObject m_screenBlocker;
	[SerializeField]
	private UILabel m_serverLevelLabel;
	[SerializeField]
	private UILabel m_serverExperienceLabel;
	[SerializeField]
	private UILabel m_serverWorldLabel;
	[SerializeField]
	private UILabel m_serverStageLabel;
	[SerializeField]
	private UILabel m_serverLivesLabel;
	[SerializeField]
	private UILabel m_serverCoinsLabel;
	[SerializeField]
	private UILabel m_localLevelLabel;
	[SerializeField]
	private UILabel m_localExperienceLabel;
	[SerializeField]
	private UILabel m_localWorldLabel;
	[SerializeField]
	private UILabel m_localStageLabel;
	[SerializeField]
	private UILabel m_localLivesLabel;
	[SerializeField]
	private UILabel m_localCoinsLabel;

	// Events
	public static event Action<bool> OnSolveSyncConflict;
		
	public void SetServerValues(FacebookHandler.ValuesToCompare p_server) {
		// A null set of values leaves that column's labels as they were. Experience is shown with
		// one decimal, so 7.26 becomes "7.3".
		if (p_server != null) {
			m_serverLevelLabel.text = p_server.m_level.ToString();
			m_serverExperienceLabel.text = string.Format("{0:0.0}", p_server.m_xp);
			m_serverWorldLabel.text = p_server.m_world.ToString();
			m_serverStageLabel.text = p_server.m_stage.ToString();
			m_serverLivesLabel.text = p_server.m_lives.ToString();
			m_serverCoinsLabel.text = p_server.m_coins.ToString();
		}
	}
	
	public void SetLocalValues(FacebookHandler.ValuesToCompare p_local) {
		if (p_local != null) {
			m_localLevelLabel.text = p_local.m_level.ToString();
			m_localExperienceLabel.text = string.Format("{0:0.0}", p_local.m_xp);
			m_localWorldLabel.text = p_local.m_world.ToString();
			m_localStageLabel.text = p_local.m_stage.ToString();
			m_localLivesLabel.text = p_local.m_lives.ToString();
			m_localCoinsLabel.text = p_local.m_coins.ToString();
		}
	}

	public void OnSyncConflict(FacebookHandler.ValuesToCompare p_local, FacebookHandler.ValuesToCompare p_server) {
		Open();
		SetServerValues(p_server);
		SetLocalValues(p_local);
	}

	public override void Open() {
		m_screenBlocker.SetActive(true);
		base.Open();
	}

	public override void Hide() {
		m_screenBlocker.SetActive(false);
		base.Hide();
	}
	
	public override void Close() {
		m_screenBlocker.SetActive(false);
		base.Close();
	}

	private void GetLocalFiles() {
		if (OnSolveSyncConflict != null) {
			OnSolveSyncConflict(false);
		}
		Close();
	}

	/// <summary>
	/// The event fires before Close, so listeners run while the popup is still showing.
	/// </summary>
	private void GetServerFiles() {
		if (OnSolveSyncConflict != null) {
			OnSolveSyncConflict(true);
		}
		Close();
	}

	/// <summary>
	/// Declining resolves the conflict the same way as keeping the local data, raising false.
	/// </summary>
	private void NoThanks() {
		GetLocalFiles();
	}
}
