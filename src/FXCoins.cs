/*
 * Shows the player's coin total on a label. When played, it counts up one coin per
 * m_coinsToAddTime seconds toward the stored total, starting once the base sequence reaches the
 * effect chosen by m_startAddCoinsInThisFX. Play stretches the last effect so it covers the
 * count-up. Enable, disable and level restart all stop playback; enable and restart also snap the
 * label to the current total.
 */
using UnityEngine;

public class FXCoins : FXSequence
{
	public UILabel CoinsLabel
	{
		get
		{
			return this.m_coinsLabel;
		}
		set
		{
			this.m_coinsLabel = value;
		}
	}

	private void OnEnable()
	{
		this.ForceStop();
		this.SetCurrentValues();
		if (NewFlowController.Instance != null)
		{
			NewFlowController.Instance.OnRestartLevel += this.OnRestartLevel;
		}
	}

	private void OnDisable()
	{
		this.ForceStop();
		if (NewFlowController.Instance != null)
		{
			NewFlowController.Instance.OnRestartLevel -= this.OnRestartLevel;
		}
	}

	private void OnDestroy()
	{
		if (NewFlowController.Instance != null)
		{
			NewFlowController.Instance.OnRestartLevel -= this.OnRestartLevel;
		}
	}

	protected override void Update()
	{
		base.Update();
		// Counting starts once per play, on the first frame the sequence is on the chosen effect;
		// the flag keeps the start time from resetting on later frames.
		if (this.m_isPlaying && this.m_currentFX == this.m_startAddCoinsInThisFX && !this.m_isAddCoins)
		{
			this.m_isAddCoins = true;
			this.m_initAddCoinsTime = Time.time;
		}
		if (this.m_isAddCoins)
		{
			// Counting only goes upward, one coin per step; a target below the shown count is
			// shown at once.
			if (this.m_currentCoinsCount >= this.m_desiredCoinsCount)
			{
				this.UpdateCoinsLabel(this.m_desiredCoinsCount);
				this.m_isAddCoins = false;
			}
			else
			{
				// With m_coinsToAddTime 0.1 and 5 coins to add, one coin is added every 0.1 s,
				// about 0.5 s in all; at most one coin is added per frame.
				this.m_currentAddCoinsTime = Time.time - this.m_initAddCoinsTime;
				if (this.m_currentAddCoinsTime >= this.m_coinsToAddTime)
				{
					this.m_initAddCoinsTime = Time.time;
					this.UpdateCoinsLabel(this.m_currentCoinsCount + 1);
				}
			}
		}
	}

	public override void Play()
	{
		this.m_desiredCoinsCount = PlayerDataController.Instance.Coins;
		if (this.m_fx != null && this.m_fx.Count > 0)
		{
			float coinsToAdd = (float)(this.m_desiredCoinsCount - this.m_currentCoinsCount);
			float fxDuration = this.m_fx[this.m_fx.Count - 1].m_fxDuration;
			// The last effect lasts at least as long as the count-up; 20 coins at 0.1 s need 2 s,
			// which replaces a 1.5 s duration, while a negative difference keeps the original.
			float lastFxDuration = Mathf.Max(this.m_coinsToAddTime * coinsToAdd, fxDuration);
			this.m_fx[this.m_fx.Count - 1].m_fxUseDuration = lastFxDuration;
		}
		base.Play();
	}

	public void UpdateCoinsRaw(int p_currentCoins)
	{
		this.UpdateCoinsLabel(p_currentCoins);
		// Stopping after writing the label means a running count-up cannot overwrite the raw
		// value.
		this.ForceStop();
	}

	/// <summary>
	/// Ends both playback and count-up; the label keeps the value it last showed.
	/// </summary>
	public void ForceStop()
	{
		ClearTransformRoot(base.transform);
		this.m_isPlaying = false;
		this.m_isAddCoins = false;
	}

	private void UpdateCoinsLabel(int p_currentCoins)
	{
		this.m_coinsLabel.text = p_currentCoins.ToString();
		// m_currentCoinsCount mirrors the label and is where the next count-up starts.
		this.m_currentCoinsCount = p_currentCoins;
	}

	private void SetCurrentValues()
	{
		this.m_desiredCoinsCount = PlayerDataController.Instance.Coins;
		this.UpdateCoinsLabel(PlayerDataController.Instance.Coins);
	}

	private void OnRestartLevel()
	{
		this.ForceStop();
		this.SetCurrentValues();
	}

	[SerializeField]
	private float m_coinsToAddTime;

	[SerializeField]
	private UILabel m_coinsLabel;

	private bool m_isAddCoins;

	private float m_initAddCoinsTime;

	private float m_currentAddCoinsTime;

	private int m_currentCoinsCount;

	private int m_desiredCoinsCount;

	/// <summary>
	/// The value of m_currentFX at which counting begins.
	/// </summary>
	[SerializeField]
	private int m_startAddCoinsInThisFX = 1;
}
