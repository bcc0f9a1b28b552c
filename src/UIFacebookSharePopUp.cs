/*
 * Pop-up that offers to share on Facebook that the player beat a friend. FacebookShareBested opens
 * it behind m_popUpBlocker. It fills the player side from FacebookHandler.Instance.FbFriendData[0]
 * and the friend side from the argument, and keeps the friend for ShareOnFacebook. Close clears
 * that friend and removes the blocker.
 */
using System;
using UnityEngine;

public class UIFacebookSharePopUp : UIPopUp
{
	[SerializeField]
	private UIPopUpBlocker m_popUpBlocker;

	[SerializeField]
	private UILabel m_playerName;

	[SerializeField]
	private UILabel m_friendName;

	[SerializeField]
	private UITexture m_playerPhoto;

	[SerializeField]
	private UITexture m_friendPhoto;

	private FacebookFriendData m_bestedFriend;

	private void NoThanks()
	{
		// The results screen opens before this pop-up closes.
		UIMenuManager.Instance.OpenResultsWin();
		this.Close();
	}

	private void ShareOnFacebook()
	{
		Debug.Log("[FB SHARE] UIFacebookSharePopUp ShareOnFacebook Button - " + this.m_bestedFriend);
		// With no friend stored, as after TestFacebookShareBested, the button does nothing and the
		// pop-up stays open.
		if (this.m_bestedFriend != null)
		{
			FacebookHandler.Instance.ShareBestedFriend(this.m_bestedFriend);
			this.Close();
		}
	}

	public override void Open()
	{
		this.m_popUpBlocker.ActivateBlocker();
		base.Open();
	}

	public void TestFacebookShareBested()
	{
		this.Open();
		this.m_playerName.text = "TEST PLAYER NAME";
		this.m_friendName.text = "TEST FRIEND NAME";
	}

	public void FacebookShareBested(FacebookFriendData p_bestedFriend)
	{
		this.Open();
		this.m_bestedFriend = p_bestedFriend;
		FacebookFriendData facebookFriendData = new FacebookFriendData();
		// Entry 0 supplies the player's own name, photo and score.
		facebookFriendData = FacebookHandler.Instance.FbFriendData[0];
		this.m_playerName.text = facebookFriendData.m_name.ToUpper();
		this.m_playerPhoto.mainTexture = facebookFriendData.m_photo;
		this.m_friendName.text = p_bestedFriend.m_name.ToUpper();
		this.m_friendPhoto.mainTexture = p_bestedFriend.m_photo;
		// Debug text, shown below only when a DebugBox instance exists.
		string message = string.Format("playerName: {0}\nplayerScore: {1}\nfriendName: {3}\nfriendPhoto: {5}\n", new object[]
		{
			facebookFriendData.m_name,
			facebookFriendData.GetTotalScore().ToString(),
			facebookFriendData.m_photo != null,
			p_bestedFriend.m_name,
			p_bestedFriend.GetTotalScore().ToString(),
			p_bestedFriend.m_photo != null
		});
		if (DebugBox.Instance != null)
		{
			DebugBox.Instance.Message = message;
		}
	}

	public override void Close()
	{
		Debug.Log("[FB SHARE] UIFacebookSharePopUp Close");
		this.m_bestedFriend = null;
		this.m_popUpBlocker.DesactivateBlocker();
		base.Close();
	}
}
