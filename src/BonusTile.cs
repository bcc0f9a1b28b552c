/*
 * Applies a one-time bonus when the player lands here: refills health, sets a shield with its own
 * time, may double the normal game board's gauge, then plays an effect. Start shows the gift or
 * the double sprite according to doubleGauge and pushes both sprites' first child back in z by
 * depth. EditRefresh copies editor data and reruns Start, and OnEnable reruns it only in edit
 * mode.
 */
using UnityEngine;

public class BonusTile : TileMember {

	public int healthToRefill;
	public int shieldHealth;
	public float shieldTime;
	public float depth;
	public bool doubleGauge;

	public GameObject doubleSpriteNode;
	public GameObject giftSpriteNode;

	/// <summary>
	/// Guards LandAction so the bonus fires once; only Start clears it.
	/// </summary>
	public bool alreadyActive;

	public enum BonusType
	{
		None,
		x2Combo,
		LifePlus,
		Shield,
	};

	public void Start()
	{
		this.alreadyActive = false;
		if (this.doubleGauge)
			this.giftSpriteNode.SetActiveRecursively(false);
		else
			this.doubleSpriteNode.SetActiveRecursively(false);

		Vector3 tmpPos = this.doubleSpriteNode.transform.GetChild(0).localPosition;
		// z becomes -10 minus depth, so depth 3 gives -13 for both sprite children.
		tmpPos.z = -10 - this.depth;
		this.doubleSpriteNode.transform.GetChild(0).localPosition = tmpPos;

		tmpPos = this.giftSpriteNode.transform.GetChild(0).localPosition;
		tmpPos.z = -10 - this.depth;
		this.giftSpriteNode.transform.GetChild(0).localPosition = tmpPos;
		return;
	}

	public void OnEnable()
	{
		if (this.inEditMode)
		{
			this.Start();
		}
	}

	public void AddBonus(int healthToRefill, int shieldHealth, float shieldTime, bool doubleGauge)
	{
		// Uses the arguments rather than this tile's fields, and removes the tile only when a
		// player controller exists.
		if (PlayerDataController.Instance != null)
		{
			PlayerDataController.Instance.SetHealth(healthToRefill);
			PlayerDataController.Instance.SetShield(shieldHealth, shieldTime);

			if (doubleGauge)
				(StageManager.Instance.GameBoard as GameBoardNormal).DoubleGauge();

			Destroy(this.gameObject);
		}
	}

	public BonusType GetBonusType()
	{
		BonusType res = BonusType.None;
		// Health wins over shield, and shield over double gauge; a shield needs both health and
		// time above zero, so shieldHealth 5 with shieldTime 0 falls through to x2Combo or None.
		if (this.healthToRefill > 0)
		{
			res = BonusType.LifePlus;
		}
		else if (this.shieldHealth > 0 && this.shieldTime > 0.0f)
		{
			res = BonusType.Shield;
		}
		else if (this.doubleGauge)
		{
			res = BonusType.x2Combo;
		}
		return res;
	}

	public override void LandAction ()
	{
		if (this.alreadyActive)
			return;

		// Set before the invincibility check, so landing while invincible uses up the bonus with
		// no effect.
		this.alreadyActive = true;

		if (PlayerDataController.Instance != null && !PlayerDataController.Instance.Invincible)
		{
			SoundFXManager.Play("BoardBonus");
			PlayerDataController.Instance.SetHealth(healthToRefill);
			PlayerDataController.Instance.SetShield(shieldHealth, shieldTime);

			if(doubleGauge)
				(StageManager.Instance.GameBoard as GameBoardNormal).DoubleGauge();

			//Mission Bonus
			MissionController.Instance.BonusActivated = true;
			this.PlayFX();
		}
	}

	public override void EditRefresh (TileMemberData tmd)
	{
		BonusTileMemberData bTmd = tmd as BonusTileMemberData;
		
		this.doubleGauge = bTmd.DoubleGauge;
		this.depth = bTmd.Depth;
		
		this.Start();
	}
	
	private void TempFeedBack(int healthToRefill, int shieldHealth, float shieldTime, bool doubleGauge)
	{
		string FeedBack = string.Empty;
		if (healthToRefill != 0)
		{
			FeedBack = FeedBack + "ADDHEALTH: " + healthToRefill;
		}
		if (shieldHealth > 0 && shieldTime > 0.0f)
		{
			FeedBack = FeedBack + "\nSHIELDHEALTH: " + shieldHealth + "\nSHIELDTIME: " + shieldTime;
		}
		if (doubleGauge)
		{
			FeedBack = FeedBack + "\nDOUBLEGAUGE";
		}
		if (UIMenuManager.Instance != null)
		{
			UIMenuManager.Instance.ShowFeedBackLabel(FeedBack.ToUpper());
		}
	}

}
