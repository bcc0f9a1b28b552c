/*
 * Runs the pre-match power-up picker, where the player drags tray buttons (UIPowerUpButtonContent)
 * onto slots (UIPowerUpSlot). Open makes every slot report back to this screen and locks or
 * unlocks each button from the player's stock and the current world and stage. It then hides the
 * buttons whose type already sits in a slot and tweens the panel in. SelectPowerUp and
 * DeselectPowerUp move a type between tray and slot and keep m_selectedPowerUps in step with the
 * slots. RefreshUIPowerUpSlot decides how many slots are open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPowerUp : UIScreen
{
	[SerializeField]
	private float m_tweenDuration;
	
	[SerializeField]
	private Transform m_targetTransform;

    [SerializeField]
    private UILabel m_powerUpDescriptionLabel;

    [SerializeField]
    private UIPowerUpButtonContent[] m_uiPowerUpButtonContent;

    [SerializeField]
    private UIPowerUpSlot[] m_powerUpSlots;

    [SerializeField]
    private string m_spriteLockedSlot;

    [SerializeField]
    private string m_spriteFreeSlot;

    private Vector3 m_initPosition;

    private UIPowerUpButtonContent m_uiSelectedPowerUp;

    /// <summary>
    /// Holds the types the player has placed into slots. SelectPowerUp adds to it, the
    /// DeselectPowerUp overloads remove from it, and ClearPowerUpSlots and RefreshUIPowerUpSlot
    /// empty it.
    /// </summary>
    private List<PowerUpType> m_selectedPowerUps = new List<PowerUpType>();

    public UILabel PowerUpDescriptionLabel
    {
        get { return m_powerUpDescriptionLabel; }
        set { m_powerUpDescriptionLabel = value; }
    }

    public UIPowerUpButtonContent[] UiPowerUpButtonContent
    {
        get { return m_uiPowerUpButtonContent; }
        set { m_uiPowerUpButtonContent = value; }
    }

    public UIPowerUpSlot[] PowerUpSlots
    {
        get { return m_powerUpSlots; }
        set { m_powerUpSlots = value; }
    }

    public UIPowerUpButtonContent UiSelectedPowerUp
    {
        get { return m_uiSelectedPowerUp; }
        // Moves the highlight from the old button to the new one and shows the new button's
        // localized description. Setting null only removes the old highlight and leaves the label
        // text as it was.
        set
        {
            if (m_uiSelectedPowerUp != null)
            {
                m_uiSelectedPowerUp.ActiveHighlight(false);
            }
            m_uiSelectedPowerUp = value;
            if (m_uiSelectedPowerUp != null)
            {
                m_uiSelectedPowerUp.ActiveHighlight(true);
                m_powerUpDescriptionLabel.text = Localization.Localize(m_uiSelectedPowerUp.PowerUpDescription);
            }
        }
    }

    public List<PowerUpType> SelectedPowerUps
    {
        get { return m_selectedPowerUps; }
        set { m_selectedPowerUps = value; }
    }

    void Awake()
    {
		m_initPosition = transform.localPosition;
    }

    public void SelectPowerUp(PowerUpType p_powerUpType, int p_powerUpPosition, UIPowerUpButtonContent p_button)
    {
        if (m_powerUpSlots == null || m_powerUpSlots.Length <= 0)
            return;

        // Positions at or beyond the slot count are ignored and nothing changes.
        if (p_powerUpPosition < m_powerUpSlots.Length)
        {
            // If the target slot is already occupied, the button for the displaced type is shown
            // again in the tray, un-highlighted, before the new type takes its place.
            if (m_powerUpSlots[p_powerUpPosition].MyPowerUpType != PowerUpType.None)
            {
                foreach (UIPowerUpButtonContent powerup in m_uiPowerUpButtonContent)
                {
                    if (powerup.PowerUpType == m_powerUpSlots[p_powerUpPosition].MyPowerUpType)
                    {
                        powerup.gameObject.SetActiveRecursively(true);
                        powerup.ActiveHighlight(false);
                        break;
                    }
                }
            }
            // The slot takes the dragged button's background sprite name, so it shows the same
            // image as the button. The button is then hidden from the tray.
            m_powerUpSlots[p_powerUpPosition].SetPowerUpType(p_powerUpType, p_button.BackgroundSprite.spriteName);
            m_selectedPowerUps.Add(p_powerUpType);
            p_button.gameObject.SetActiveRecursively(false);
        }
    }

    public void SelectPowerUpButtonContent(UIPowerUpButtonContent p_selectedPowerUp)
    {
        if (p_selectedPowerUp != null)
        {
            UiSelectedPowerUp = p_selectedPowerUp;
        }
    }

    public void DeselectPowerUp(int p_powerUpSlotPosition)
    {
        if (m_powerUpSlots == null || m_powerUpSlots.Length <= 0)
            return;

        // Reads whatever type the slot currently holds and hands it to the overload below, which
        // returns that type's button to the tray.
        UIPowerUpSlot slot = m_powerUpSlots[p_powerUpSlotPosition];
        DeselectPowerUp(slot.MyPowerUpType, slot);
    }

    public void DeselectPowerUp(PowerUpType p_powerUpType, UIPowerUpSlot p_slot)
    {
        foreach (UIPowerUpButtonContent powerup in m_uiPowerUpButtonContent)
        {
            if (powerup.PowerUpType == p_powerUpType)
            {
                powerup.gameObject.SetActiveRecursively(true);
                // The amount is read again from the player data, so the label shows the current
                // stock.
                powerup.UpdateAmountLabel(PlayerDataController.Instance.GetPowerUpAmount(p_powerUpType));
                powerup.ActiveHighlight(false);
                break;
            }
        }

        // Only the background goes back to the free sprite here. Callers such as the slot's own
        // press handler reset the slot's stored type themselves.
        p_slot.SpriteBackground.spriteName = m_spriteFreeSlot;
        m_selectedPowerUps.Remove(p_powerUpType);
    }

    /// <summary>
    /// Clears the stored types and the selected list; sprites stay as they are.
    /// </summary>
    public void ClearPowerUpSlots()
    {
        if (m_powerUpSlots == null || m_powerUpSlots.Length <= 0)
            return;

        foreach (UIPowerUpSlot slot in m_powerUpSlots)
        {
            slot.MyPowerUpType = PowerUpType.None;
        }
        m_selectedPowerUps.Clear();
    }

    public void RefreshUIPowerUpSlot()
    {
        if (m_powerUpSlots == null || m_powerUpSlots.Length <= 0)
            return;
        m_selectedPowerUps.Clear();

        // Opens two more slots than the current world number, capped at the slot count. With five
        // slots, world 1 opens slots 0 to 2 and locks 3 and 4. World 4 gives 6, which is capped to
        // 5.
        int unlockNumber = Mathf.Min(3 + PlayerDataController.Instance.CurrentWorld - 1, m_powerUpSlots.Length);

        for (int i = 0; i < unlockNumber; i++)
        {
            // LockSlot also clears each slot's stored type, so after this call every slot is
            // empty.
            m_powerUpSlots[i].LockSlot(false, m_spriteFreeSlot);
        }

        for (int i = unlockNumber; i < m_powerUpSlots.Length; i++)
        {
            m_powerUpSlots[i].LockSlot(true, m_spriteLockedSlot);
        }
    }

    private void CheckUnlockPowerUps()
    {
        List<PowerUpType> availablePowerUps = new List<PowerUpType>();
        // A type counts as owned when it appears as a non-null, non-None entry in the player's
        // power-up list, whatever its amount.
        if (PlayerDataController.Instance.PowerUps != null && PlayerDataController.Instance.PowerUps.Count > 0)
        {
            foreach (PowerUpAmount playerPowerUps in PlayerDataController.Instance.PowerUps)
            {
                if (playerPowerUps != null && playerPowerUps.Type != PowerUpType.None)
                {
                    availablePowerUps.Add(playerPowerUps.Type);
                }
            }
        }

        List<PowerUpType> unlockedPowerUps = WorldContainer.Instance.GetUnlockedPowerUps(PlayerDataController.Instance.CurrentWorld, PlayerDataController.Instance.CurrentStage);

        // With no unlocked types for this world and stage, every button is locked and its amount
        // is hidden.
        if (unlockedPowerUps != null && unlockedPowerUps.Count > 0)
        {
            foreach (UIPowerUpButtonContent i in m_uiPowerUpButtonContent)
            {
                if (i != null)
                {
                    // There are four cases per button. Owned and unlocked: the button is enabled
                    // with its amount. Owned but not unlocked: it is locked with the amount still
                    // shown. Unlocked but not owned: it is enabled showing X0. Neither: it is
                    // locked with the amount hidden.
                    if (availablePowerUps != null && availablePowerUps.Count > 0 && availablePowerUps.Contains(i.PowerUpType))
                    {
                        int amount = PlayerDataController.Instance.GetPowerUpAmount(i.PowerUpType);

                        if (unlockedPowerUps.Contains(i.PowerUpType))
                        {
                            i.UnlockButton(amount);
                        }
                        else
                        {
                            i.LockButton(true, amount);
                        }
                    }
                    else if (unlockedPowerUps.Contains(i.PowerUpType))
                    {
                        i.UnlockButton(0);
                    }
                    else
                    {
                        i.LockButton();
                    }
                }
            }
        }
        else
        {
            foreach (UIPowerUpButtonContent i in m_uiPowerUpButtonContent)
            {
                if (i != null)
                {
                    i.LockButton();
                }
            }
        }
    }

    private void RefreshPowerUpButtonContent()
    {
        List<PowerUpType> slotPowerUp = new List<PowerUpType>();
        foreach (UIPowerUpSlot powerSlot in m_powerUpSlots)
        {
            if (powerSlot.MyPowerUpType != PowerUpType.None)
            {
                slotPowerUp.Add(powerSlot.MyPowerUpType);
            }
        }

        foreach (UIPowerUpButtonContent button in m_uiPowerUpButtonContent)
        {
            // Buttons whose type already sits in a slot are hidden from the tray. The rest only
            // lose any leftover highlight.
            if (slotPowerUp.Contains(button.MyPowerUp.Type))
            {
                button.gameObject.SetActiveRecursively(false);
            }
            else
            {
                button.ActiveHighlight(false);
            }
        }
    }

    private void SetPowerUpSlotOwner()
    {
        foreach (UIPowerUpSlot slot in m_powerUpSlots)
        {
            slot.Owner = this;
        }
    }

    public override void Open()
    {
		base.Open();
        // This must happen before any slot is pressed, because slots route presses by their
        // Owner's runtime type and OwnerType reads Owner directly.
        SetPowerUpSlotOwner();
		
		m_powerUpDescriptionLabel.text = string.Empty;

        // Button states are set first, so RefreshPowerUpButtonContent can then hide the buttons
        // already placed in slots.
        CheckUnlockPowerUps();
        RefreshPowerUpButtonContent();

        StartTweenPosition(m_targetTransform.localPosition, m_tweenDuration, UITweener.Method.EaseIn, false);
    }

	public override bool Close()
    {
        // Close returns true without calling base.Close. That call happens in
        // TweenPositionCloseAtEnd, after the menu manager's animation flag is cleared.
        StartTweenPosition(m_initPosition, m_tweenDuration, UITweener.Method.EaseOut, true);
        return true;
    }
	
	public override void Hide()
    {
        // An inactive screen is left alone. Otherwise the screen is deactivated and put back at
        // the position recorded in Awake, so the next Open tween starts from there.
        if (!gameObject.active)
            return;

        gameObject.SetActiveRecursively(false);
		transform.localPosition = m_initPosition;
    }

    protected override void TweenPositionCloseAtEnd()
    {
        UIMenuManager.Instance.IsUiAnimation = false;
        base.Close();
    }

    private void CloseUI()
    {
        UIMenuManager.Instance.OnPowerUpClose();
    }
}
