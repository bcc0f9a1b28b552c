/*
 * Keeps one power-up slot's state (locked flag, stored type and owner screen) along with its two
 * sprites. A press is routed by the owner's runtime type. With a UIPowerUp owner, an occupied slot
 * is emptied back into the tray; with a UIPreMatch owner, the press is forwarded to the menu
 * manager.
 */
using System;
using UnityEngine;

public class UIPowerUpSlot : MonoBehaviour 
{
    [SerializeField]
    private UISprite m_spriteBackground;

    [SerializeField]
    private UISprite m_spriteHighlight;

    private bool m_locked;

    private PowerUpType m_myPowerUpType;

    private UIScreen m_owner;

    public UISprite SpriteBackground
    {
        get { return m_spriteBackground; }
        set { m_spriteBackground = value; }
    }

    public UISprite SpriteHighlight
    {
        get { return m_spriteHighlight; }
        set { m_spriteHighlight = value; }
    }

    public bool Locked
    {
        get { return m_locked; }
    }

    public PowerUpType MyPowerUpType
    {
        get { return m_myPowerUpType; }
        set { m_myPowerUpType = value; }
    }

    public UIScreen Owner
    {
        get { return m_owner; }
        set { m_owner = value; }
    }

    public Type OwnerType
    {
        get { return m_owner.GetType(); }
    }

    public void LockSlot(bool p_lock, string p_spriteName)
    {
        m_locked = p_lock;
        // Locking or unlocking always empties the slot and hides its highlight. A locked slot also
        // gets its UIButton disabled.
        m_myPowerUpType = PowerUpType.None;
        UIButton button = GetComponent<UIButton>();
        if (button != null)
        {
            button.isEnabled = !p_lock;
        }
        if (m_spriteHighlight != null)
        {
            m_spriteHighlight.gameObject.SetActiveRecursively(false);
        }
        if (m_spriteBackground != null)
        {
            m_spriteBackground.spriteName = p_spriteName;
        }
    }

    public void SetPowerUpType(PowerUpType p_myPowerUpType, string p_spriteName)
    {
        // A locked slot ignores the call and keeps its type and sprites.
        if (!m_locked)
        {
            m_myPowerUpType = p_myPowerUpType;
            if (m_spriteHighlight != null)
            {
                m_spriteHighlight.gameObject.SetActiveRecursively(true);
            }
            if (m_spriteBackground != null)
            {
                m_spriteBackground.spriteName = p_spriteName;
            }
        }
    }

    public void ActiveHighlight(bool p_active)
    {
        m_spriteHighlight.gameObject.SetActiveRecursively(p_active);
    }

    private void OnPress(bool p_isPressed)
    {
        if (p_isPressed)
        {
            // The types are compared exactly, so a subclass of either screen matches neither
            // branch. OwnerType needs Owner to have been set first.
            if (OwnerType == typeof(UIPowerUp))
            {
                UIPowerUpOnPressed();
            }
            else if (OwnerType == typeof(UIPreMatch))
            { 
                UIPreMatchOnPressed();
            }
        }
    }
    
    private void UIPowerUpOnPressed()
    {
        if (!Locked && m_myPowerUpType != PowerUpType.None)
        {
            UIPowerUp uiPowerUp = m_owner.GetComponent<UIPowerUp>();
            // DeselectPowerUp returns the button to the tray and resets the background to the free
            // sprite. The slot then clears its own type and highlight.
            uiPowerUp.DeselectPowerUp(m_myPowerUpType, this);

            m_myPowerUpType = PowerUpType.None;
            if (m_spriteHighlight != null)
            {
                m_spriteHighlight.gameObject.SetActiveRecursively(false);
            }
        }
    }

    private void UIPreMatchOnPressed()
    {
        if (!Locked)
        {
            UIMenuManager.Instance.OnPowerUpSlotPressed();
        }
    }
}
