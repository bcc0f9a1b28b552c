/*
 * One draggable power-up button in the UIPowerUp tray. On press, its sprites are raised above the
 * others, it becomes the tray's selected button, and the grab offset is recorded; OnDrag then
 * moves it with the pointer at that offset. On release, the depths are restored and, if the button
 * lies over an unlocked slot, UIPowerUp is asked to clear that slot and place this type in it.
 * LockButton, UnlockButton and UpdateAmountLabel set the enabled state and the amount label, and
 * remember the last amount shown.
 */
using System;
using UnityEngine;

public class UIPowerUpButtonContent : MonoBehaviour
{
    [SerializeField]
    private bool m_canDrag;

    [SerializeField]
    private Camera m_nguiCam;

    [SerializeField]
    private UIPowerUp m_uiPowerUp;

    [SerializeField]
    private PowerUp m_myPowerUp;

    [SerializeField]
    private UISprite m_backgroundSprite;

    [SerializeField]
    private UISprite m_highlightSprite;

    [SerializeField]
    private UISprite m_lockSprite;

    [SerializeField]
    private UILabel m_amountLabel;

    private UIButton m_button;

    /// <summary>
    /// Half-width and half-height, in world units, of the square around a slot's center in which a
    /// release counts as a drop on that slot.
    /// </summary>
    private Vector2 m_threshold = new Vector2(0.2f, 0.2f);

    private Vector3 m_offset;

    private Vector3 m_screenPoint;

    /// <summary>
    /// Depths recorded in Awake, so OnPress can raise both sprites by 10 while dragging and restore
    /// them on release.
    /// </summary>
    private int m_initBackgroundSpriteDepth;

    private int m_initHighlightSpriteDepth;

    private int m_lastAmountValue;

    public int LastAmountValue
    {
        get { return m_lastAmountValue; }
    }

    public PowerUp MyPowerUp
    {
        get { return m_myPowerUp; }
    }

    public PowerUpType PowerUpType
    {
        get
        {
            if (m_myPowerUp != null)
            {
                return m_myPowerUp.Type;
            }

            // Without a PowerUp asset, the button reports None, and PowerUpDescription falls back
            // to a fixed text that UIPowerUp still passes through Localization.
            return global::PowerUpType.None;
        }
    }

    public string PowerUpDescription
    {
        get 
        {
            if (m_myPowerUp != null)
            {
                return m_myPowerUp.Description;
            }
            
            return "NO DESCRIPTION";
        }
    }

    #region data
    public UISprite BackgroundSprite
    {
        get { return m_backgroundSprite; }
        set { m_backgroundSprite = value; }
    }

    public UISprite HighlightSprite
    {
        get { return m_highlightSprite; }
        set { m_highlightSprite = value; }
    }

    public bool Selected
    {
        get { return gameObject.active; }
        set { gameObject.SetActiveRecursively(value); }
    }

    public bool ButtonEnable
    {
        get 
        {
            if (m_button != null)
            {
                return m_button.isEnabled;
            }
            return false;
        }
    }
    #endregion

    private void Awake()
    {
        m_button = GetComponent<UIButton>();
        ActiveHighlight(false);

        m_initBackgroundSpriteDepth = m_backgroundSprite.depth;
        m_initHighlightSpriteDepth = m_highlightSprite.depth;
    }

    public void ActiveHighlight(bool p_active)
    {
        if (m_highlightSprite != null)
        {
            m_highlightSprite.gameObject.SetActiveRecursively(p_active);
        }
    }

    public void LockButton()
    {
        LockButton(false, 0);
    }

    public void LockButton(bool p_showAmountLabel, int p_amount)
    {
        // LockButton and UnlockButton do nothing at all when Awake found no UIButton, and then
        // leave LastAmountValue unchanged too. UpdateAmountLabel has no such check.
        if (m_button != null)
        {
            m_button.isEnabled = false;
            if (m_lockSprite != null)
            {
                m_lockSprite.enabled = true;
            }
            if (m_amountLabel != null)
            {
                m_amountLabel.enabled = p_showAmountLabel;
                // The label reads X followed by the amount, for example X3. The parameterless
                // overload hides it and leaves X0 as its text.
                m_amountLabel.text = "X" + p_amount.ToString();
            }

            m_lastAmountValue = p_amount;
        }
    }

    public void UnlockButton(int p_amount)
    {
        if (m_button != null)
        {
            m_button.isEnabled = true;
            if (m_lockSprite != null)
            {
                m_lockSprite.enabled = false;
            }
            if (m_amountLabel != null)
            {
                m_amountLabel.enabled = true;
                m_amountLabel.text = "X" + p_amount.ToString();
            }

            m_lastAmountValue = p_amount;
        }
    }

    public void UpdateAmountLabel(int p_amount)
    {
        if (m_amountLabel != null)
        {
            m_amountLabel.enabled = true;
            m_amountLabel.text = "X" + p_amount.ToString();
        }

        m_lastAmountValue = p_amount;
    }

    private void OnPress(bool isPressed)
    {
        if (m_canDrag)
        {
            if (isPressed)
            {
                m_backgroundSprite.depth = m_initBackgroundSpriteDepth + 10;
                m_highlightSprite.depth = m_initHighlightSpriteDepth + 10;

                m_uiPowerUp.SelectPowerUpButtonContent(this);

				Vector3 worldPosition = this.transform.position;
                m_screenPoint = m_nguiCam.WorldToScreenPoint(worldPosition);

                // This is the offset between the button's world position and the pointer's world
                // position at the button's screen depth. OnDrag adds it back, so the button keeps
                // the same grab point instead of snapping its center to the pointer.
                m_offset = worldPosition - m_nguiCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPoint.z));
            }
            else
            {
                m_backgroundSprite.depth = m_initBackgroundSpriteDepth;
                m_highlightSprite.depth = m_initHighlightSpriteDepth;

                int powerSlotPosition = -1;
                // A release away from every unlocked slot just returns, leaving the button where
                // it was dropped.
                if (!DraggedToEmptySlot(ref powerSlotPosition))
                    return;

                if (powerSlotPosition != -1)
                {
                    // The target slot is cleared first, which returns any type it held to the
                    // tray. Only then is it filled with this button's type, which also hides this
                    // button.
                    m_uiPowerUp.DeselectPowerUp(powerSlotPosition);

                    m_uiPowerUp.SelectPowerUp(this.PowerUpType, powerSlotPosition, this);
                }
            }
        }
    }

    private void OnDrag()
    {
        if (m_canDrag)
        {
            Vector3 newScreenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPoint.z);
            Vector3 newPos = m_nguiCam.ScreenToWorldPoint(newScreenPos) + m_offset;
            transform.position = newPos;
        }
    }

    private bool DraggedToEmptySlot(ref int p_slotIndex)
    {
        bool found = false;

        Vector2 powerUpPosition = (Vector2)transform.position;

        for (int i = 0; i < m_uiPowerUp.PowerUpSlots.Length; i++)
        {
            UIPowerUpSlot powerSlot = m_uiPowerUp.PowerUpSlots[i];
            Vector2 slotPosition = (Vector2)powerSlot.transform.position;

            // Slots are checked in array order, and the first unlocked one within the threshold on
            // both axes wins. For example, a button at (1.1, 0.95) and a slot at (1.0, 1.0) differ
            // by 0.1 and 0.05, both within 0.2, so that slot's index is returned.
            if (!powerSlot.Locked &&
                (powerUpPosition.x <= slotPosition.x + m_threshold.x
                && powerUpPosition.y >= slotPosition.y - m_threshold.y
                && powerUpPosition.x >= slotPosition.x - m_threshold.x
                && powerUpPosition.y <= slotPosition.y + m_threshold.y))
            {
                found = true;
                p_slotIndex = i;
                break;
            }
        }

        return found;
    }
}
