using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises begin, move, press and end events for touches or mouse clicks that start on this object's
/// collider. It tracks one gesture at a time.
/// </summary>
public class TouchableObject : MonoBehaviour {
    public event Action<TouchEventArgs> OnTouchBegan;
    public event Action<TouchEventArgs> OnTouchMoved;
    public event Action<TouchEventArgs> OnTouchPressed;
    public event Action<TouchEventArgs> OnTouchEnded;

    public enum MouseButtons {
        LeftButton = 0,
        MiddleButton  = 1,
        RightButton   = 2,
        /// <summary>
        /// Numbering differs from Unity's mouse indices, where 1 is right and 2 is middle.
        /// GetMouseButtonByIndex does the mapping.
        /// </summary>
        NoOne         = 3
    }

    private const int MOUSE_BUTTONS_AMOUNT = 3;

    public tk2dCamera Camera2D {
        get {
            if (m_camera2D == null && CameraManager2D.Instance != null)
                m_camera2D = CameraManager2D.Instance.MainCamera2D;
            return m_camera2D;
        }
        set { m_camera2D = value; }
    }

    public bool CancelTouchWhenMovedOut {
        get { return m_cancelTouchWhenMovedOut; }
        set { m_cancelTouchWhenMovedOut = value; }
    }

    #region private fields
    private TouchEventArgs m_touchEventArgs = null;
    private bool m_cancelTouchWhenMovedOut  = false;
    private tk2dCamera m_camera2D           = null;
    #endregion

    #region monobehaviour methods
    protected virtual void Update() {
        // we test the frame touches
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            UpdatePC();
        else
            UpdateMobile();
    }

    // update for P.C fashion, uses mouse interface instead of UnityEngine.Input interface
    private void UpdatePC() {
        // updating events for previous pressed buttons
        for (int i = 0; i < MOUSE_BUTTONS_AMOUNT; ++i) {
            // do we have already a button pressed, and this button pressed is the same of the mouse button state?
            if (m_touchEventArgs != null && m_touchEventArgs.PressedButtons.Count > 0) {
                // we have to cancel the util mouse up, then we disconsider all the events, until the mouse is up
                if (m_touchEventArgs.CancelTouch) {
                    // A cancel set by a listener drops the whole state. The next press has to
                    // start again with a new down on the object.
                    m_touchEventArgs = null;
                    return;
                }
                if (m_touchEventArgs.PressedButtons.Contains(GetMouseButtonByIndex(i))) {
                    m_touchEventArgs.CurrentPosition = Input.mousePosition;
                    // mouse button released?
                    if (Input.GetMouseButtonUp(i)) {
                        // send events of touch ended and then the touch is returned to false
                        TouchEnded(m_touchEventArgs);
                        m_touchEventArgs.RemovePressedButton(GetMouseButtonByIndex(i));
                        // Assigning the limit ends the loop, so at most one button is handled per
                        // frame.
                        i = MOUSE_BUTTONS_AMOUNT;
                    } else { // mouse button being pressed
                        // position the touch has changed since last update? then send touchMoved event
                        if (m_touchEventArgs.OldPosition.x != m_touchEventArgs.CurrentPosition.x || m_touchEventArgs.OldPosition.y != m_touchEventArgs.CurrentPosition.y)
                            TouchMoved(m_touchEventArgs);

                        // send touchPressed event
                        TouchPressed(m_touchEventArgs);
                        i = MOUSE_BUTTONS_AMOUNT;
                    }
                    // set the old position as the current position for the next update
                    m_touchEventArgs.OldPosition = Input.mousePosition;
                }
            }
            // Only presses that begin inside the collider start tracking. Moves and releases are
            // followed afterwards even off the object.
            if (Input.GetMouseButtonDown(i) && PointInsideObject(Input.mousePosition)) {
                // new mouse button pressed, check what mouse button was pressed
                MouseButtons button = GetMouseButtonByIndex(i);
                if (button != MouseButtons.NoOne) {
                    if (m_touchEventArgs == null)
                        m_touchEventArgs = new TouchEventArgs(button, Input.mousePosition, Input.mousePosition);
                    else
                        m_touchEventArgs.SetInternalComponents(button, Input.mousePosition, Input.mousePosition);

                    //send the event touchBegan
                    TouchBegan(m_touchEventArgs);
                    i = MOUSE_BUTTONS_AMOUNT;
                }
            }
        }
    }

    //update for mobile fashion and derived platforms
    private void UpdateMobile() {
        // test if we have pressed touch
        if (m_touchEventArgs != null && m_touchEventArgs.PressedButtons.Count > 0) {
            // handle with the cancelation of the touch until the touch has finished
            if (m_touchEventArgs.CancelTouch) {
                m_touchEventArgs = null;
                return;
            }
            // make sure we have pressed and not other mouse button
            if (m_touchEventArgs.PressedButtons.Contains(MouseButtons.LeftButton)) {
                // Only the first touch is followed. If it is released while other fingers stay
                // down, index 0 may refer to a different finger.
                if (UnityEngine.Input.touchCount == 0) {
                    TouchEnded(m_touchEventArgs);
                    m_touchEventArgs.RemovePressedButton(MouseButtons.LeftButton);
                    return;
                }
                m_touchEventArgs.CurrentPosition = UnityEngine.Input.touches[0].position;
                // mouse button released?
                if (UnityEngine.Input.touches[0].phase == TouchPhase.Ended || UnityEngine.Input.touches[0].phase == TouchPhase.Canceled) {
                    // send events of touch ended and then the touch is returned to false
                    TouchEnded(m_touchEventArgs);
                    m_touchEventArgs.RemovePressedButton(MouseButtons.LeftButton);
                } else { // mouse button being pressed
                    // position the touch has changed since last update? then send touchMoved event
                    if (m_touchEventArgs.OldPosition.x != m_touchEventArgs.CurrentPosition.x || m_touchEventArgs.OldPosition.y != m_touchEventArgs.CurrentPosition.y)
                        TouchMoved(m_touchEventArgs);

                    // send touchPressed event
                    TouchPressed(m_touchEventArgs);
                }
                // set the old position as the current position for the next update
                m_touchEventArgs.OldPosition = UnityEngine.Input.touches[0].position;
            }
        }
        // touch began at the last frame and it's continuing pressed
        if (UnityEngine.Input.touchCount > 0 && UnityEngine.Input.touches[0].phase == TouchPhase.Began && PointInsideObject(UnityEngine.Input.touches[0].position)) {
            // fill the args as a new touch was made
            if (m_touchEventArgs == null)
                m_touchEventArgs = new TouchEventArgs(MouseButtons.LeftButton, UnityEngine.Input.touches[0].position, UnityEngine.Input.touches[0].position);
            else
                m_touchEventArgs.SetInternalComponents(MouseButtons.LeftButton, UnityEngine.Input.touches[0].position, UnityEngine.Input.touches[0].position);

            //send the event touchBegan
            TouchBegan(m_touchEventArgs);
        }
    }
    #endregion

    #region public methods
    /// <summary>
    /// Returns the MouseButton according to mouse index (0 leftButton, 1 rightButton and 2 middleButton).
    /// </summary>
    /// <param name="p_index"></param>
    /// <returns></returns>
    public MouseButtons GetMouseButtonByIndex(int p_index) {
        if (p_index == 0)
            return MouseButtons.LeftButton;
        if (p_index == 1)
            return MouseButtons.RightButton;
        if (p_index == 2)
            return MouseButtons.MiddleButton;

        return MouseButtons.NoOne;
    }

    /// <summary>
    /// Verifies if a point is inside the collider of this gameobject.
    /// </summary>
    /// <param name="p_point"></param>
    /// <returns></returns>
    public bool PointInsideObject(Vector2 p_point) {
        // With no camera available nothing counts as inside, so the object gets no touches.
        if (Camera2D == null)
            return false;

        // check if the point is inside the camera
        Camera camera = Camera2D.camera;
        if (camera != null) {
            // Converts the normalized camera viewport to pixels, so points outside this camera's
            // area are rejected before the raycast.
            if (new Rect(Screen.width * camera.rect.x, Screen.height * camera.rect.y, Screen.width * camera.rect.width, Screen.height * camera.rect.height).Contains(p_point)) {
                // check if the point hits this object collider
                Ray ray = camera.ScreenPointToRay(p_point);
                RaycastHit hit;
                // The ray reaches 1000 units, and only this object's own collider counts.
                if (collider != null && collider.Raycast(ray, out hit, 1000) && hit.collider == collider) {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region private methods
    /// <summary>
    /// Sends the event to any listener is waiting.
    /// </summary>
    /// <param name="p_touchEventArgs"></param>
    private void TouchBegan(TouchEventArgs p_touchEventArgs) {
        if (OnTouchBegan != null)
            OnTouchBegan(p_touchEventArgs);
    }

    private void TouchMoved(TouchEventArgs p_touchEventArgs) {
        if (OnTouchMoved != null)
            OnTouchMoved(p_touchEventArgs);
    }

    private void TouchPressed(TouchEventArgs p_touchEventArgs) {
        if (OnTouchPressed != null)
            OnTouchPressed(p_touchEventArgs);
    }

    private void TouchEnded(TouchEventArgs p_touchEventArgs) {
        if (OnTouchEnded != null)
            OnTouchEnded(p_touchEventArgs);
    }
    #endregion
    /// <summary>
    /// Class that stores arguments for touch events.
    /// </summary>
    public class TouchEventArgs {
        private bool m_cancelTouch                                      = false;
        private List<MouseButtons> m_pressedButtons                     = new List<MouseButtons>();
        private Vector2 m_oldPosition                                   = Vector2.zero;
        private Vector2 m_currentPosition                               = Vector2.zero;

        /// <summary>
        /// Constructor of the event args using the bind properties.
        /// </summary>
        /// <param name="p_buttons"></param>
        /// <param name="p_oldPosition"></param>
        /// <param name="p_currentPosition"></param>
        public TouchEventArgs(MouseButtons p_buttons, Vector2 p_oldPosition, Vector2 p_currentPosition)
        {
            SetInternalComponents(p_buttons, p_oldPosition, p_currentPosition);
        }

        /// <summary>
        /// Returns a list of all buttons pressed.
        /// </summary>
        public List<MouseButtons> PressedButtons {
            get { return m_pressedButtons; }
        }

        /// <summary>
        /// The old position of this touch.
        /// </summary>
        public Vector2 OldPosition {
            get { return m_oldPosition; }
            set { m_oldPosition = value; }
        }

        /// <summary>
        /// The new position of the touch.
        /// </summary>
        public Vector2 CurrentPosition {
            get { return m_currentPosition; }
            set { m_currentPosition = value; }
        }

        /// <summary>
        /// Cancel the touch-moved or pressed.
        /// </summary>
        public bool CancelTouch {
            get { return m_cancelTouch; }
            set { m_cancelTouch = value; }
        }

        /// <summary>
        /// Set internal components with given parameters.
        /// </summary>
        /// <param name="p_buttons"></param>
        /// <param name="p_oldPosition"></param>
        /// <param name="p_currentPosition"></param>
        public void SetInternalComponents(MouseButtons p_buttons, Vector2 p_oldPosition, Vector2 p_currentPosition)
        {
            // Duplicates are ignored, so the list holds each button at most once.
            if (!m_pressedButtons.Contains(p_buttons))
                m_pressedButtons.Add(p_buttons);

            m_oldPosition = p_oldPosition;
            m_currentPosition = p_currentPosition;
        }

        /// <summary>
        /// Sets the old and current positions.
        /// </summary>
        /// <param name="p_oldPosition"></param>
        /// <param name="p_currentPosition"></param>
        public void SetInternalComponents(Vector2 p_oldPosition, Vector2 p_currentPosition)
        {
            m_oldPosition = p_oldPosition;
            m_currentPosition = p_currentPosition;
        }

        /// <summary>
        /// Removes a pressed button, remember: it's a mouse and can press several buttons at the same time.
        /// </summary>
        /// <param name="p_buttons"></param>
        public void RemovePressedButton(MouseButtons p_buttons)
        {
            if (m_pressedButtons.Contains(p_buttons))
                m_pressedButtons.Remove(p_buttons);
        }
    }
}
