/*
 * Pulses a tk2dSprite's color back and forth between colorA and colorB while playing, and resets
 * it to colorA when stopped. Awake disables the component if the object has no tk2dSprite. Update
 * eases toward the current target each frame and swaps the target once every channel is within
 * COLOR_COMPARE of it.
 */
using UnityEngine;

public class tk2dTweenColor : MonoBehaviour {
    private const float COLOR_COMPARE = 0.05f;
    [SerializeField]
    private Color colorA;
    [SerializeField]
    private Color colorB;
    [SerializeField]
    private float duration;
    
    #region public methods
    /// <summary>
    /// Is the color tweening now?
    /// </summary>
    public bool IsPlaying {
        get { return isPlaying; }
    }
    #endregion

    #region private methods
    private tk2dSprite sprite   = null;
    private bool usingColorA    = false;
    private Color desiredColor;
    private bool isPlaying      = false;
    private float currTime      = 0;
    #endregion

    #region monobehaviour methods
    private void Awake() {
        sprite = GetComponent<tk2dSprite>();
        if (sprite == null) {
            enabled = false;
            return;
        }
        sprite.color = colorA;
        usingColorA = true;
    }

    private void Update() {
        if (!isPlaying)
            return;

        // duration is the Lerp fraction per frame, not a time. With 0.1, a channel gap of 1.0
        // shrinks to 0.9 and then 0.81. Since Lerp clamps its fraction, 1 or more jumps straight
        // to the target, and 0 never moves.
        sprite.color = Color.Lerp(sprite.color, desiredColor, duration);
        if (ColorCompare(sprite.color, desiredColor))
            SetDesiredColor();
    }
    #endregion

    #region public methods (main functions)
    /// <summary>
    /// Starts the color tweening.
    /// </summary>
    public void Play() {
        isPlaying = true;
        // Play always targets colorB first and leaves usingColorA as is, so after Awake or Stop
        // the next swap heads back to colorA.
        desiredColor = colorB;
    }

    /// <summary>
    /// Stops the tweening and set the initial color
    /// </summary>
    public void Stop() {
        isPlaying = false;

        // With no sprite found, Stop only clears the flag.
        if (sprite == null)
            return;

        sprite.color = colorA;
        usingColorA = true;
    }
    #endregion

    #region private methods
    private void SetDesiredColor() {
        if (usingColorA) {
            desiredColor = colorB;
            usingColorA = false;
        } else {
            desiredColor = colorA;
            usingColorA = true;
        }
    }

    private bool ColorCompare(Color c1, Color c2) {
        // All four channels, alpha included, must be within 0.05 of the target.
        if (Mathf.Abs(c1.r - c2.r) < COLOR_COMPARE && Mathf.Abs(c1.g - c2.g) < COLOR_COMPARE && Mathf.Abs(c1.b - c2.b) < COLOR_COMPARE && Mathf.Abs(c1.a - c2.a) < COLOR_COMPARE)
            return true;
        return false;
    }
    #endregion
}
