/*
 * Touch snapshot with read-only properties, built either from explicit values, as for mouse
 * pointer simulation, or copied from a Unity Touch; ToString joins phase, finger id, position,
 * delta position and delta time into one comma-separated string.
 */
using UnityEngine;

public struct tk2dUITouch {
  // Only for use with mouse pointer simulation
  public const int MOUSE_POINTER_FINGER_ID = 9999;

  public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime) {
    phase = _phase;
    fingerId = _fingerId;
    position = _position;
    deltaPosition = _deltaPosition;
    deltaTime = _deltaTime;
  }

  /// <summary>
  /// Copies the five values from the Touch, so the snapshot stays fixed afterwards.
  /// </summary>
  public tk2dUITouch(Touch touch) {
    phase = touch.phase;
    fingerId = touch.fingerId;
    position = touch.position;
    deltaPosition = touch.deltaPosition;
    deltaTime = touch.deltaTime;
  }

  public TouchPhase phase { get; private set; }
  public int fingerId { get; private set; }
  public Vector2 position { get; private set; }
  public Vector2 deltaPosition { get; private set; }
  public float deltaTime { get; private set; }

  public override string ToString() {
    return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
  }
}
