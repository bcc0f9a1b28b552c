/*
 * Pop-up telling the player they need more lives or coins, with a button that leads to the
 * matching shop tab. The parameterised Open localizes the title into every title label and
 * localizes the message. It stores the shop target and the screen it was opened from, then shows
 * the blocker through the plain Open.
 */
using UnityEngine;

public class UINeedToBuyPopUp : UIPopUp
{
	public enum ShopTarget
	{
		Life,
		Coins
	}

	public enum ScreenName
	{
		None,
		PowerUpPopUp
	}

	[SerializeField]
	private UILabel[] titleLabel;
	[SerializeField]
	private UILabel messageLabel;

	[SerializeField]
	private GameObject blocker;

	private ShopTarget buttonTarget;
	private ScreenName openedFrom;



	#region Public Methods
	public void Open (string titleKey, string messageKey, ShopTarget buttonTarget, ScreenName openedFrom = ScreenName.None)
	{
		this.openedFrom = openedFrom;

		string title = Localization.Localize(titleKey);
		foreach (UILabel label in titleLabel)
		{
			label.text = title;
		}
		
		messageLabel.text = Localization.Localize(messageKey);
		this.buttonTarget = buttonTarget;

		Open();
	}
	#endregion



	public override void Open()
	{
		blocker.SetActive(true);

		base.Open();
	}



	public override void Close()
	{
		blocker.SetActive(false);

		base.Close();
	}



	private void ShopButton ()
	{
		Close();
		UIMenuManager.Instance.CloseResultPopUps();

		switch (buttonTarget)
		{
			case ShopTarget.Life:
				UIMenuManager.Instance.OnShopLivesTab();
				break;

			case ShopTarget.Coins:
				UIMenuManager.Instance.OnShopCoinsTab();
				break;
		}
	}

	private void CloseButton()
	{
		// Only a pop-up opened from the power-up pop-up resumes the paused stage and re-enables
		// grid clicks; the origin is reset so a later close does not repeat it.
		if (openedFrom == ScreenName.PowerUpPopUp)
		{
			openedFrom = ScreenName.None;
			StageManager.Instance.IsPause = false;
			StageManager.Instance.GameGrid.AcceptClick = true;
		}

		Close();
	}
}
