/*
 * Wraps either a real Unity Touch or a synthetic touch in a mutable object that also carries a
 * GameObject. It gives a read-only view of touch data that can be advanced each frame through
 * UpdateTouchInfo.
 */
using UnityEngine;

public class InputTouch
{
    public InputTouch(Touch touch, GameObject newGameObject)
    {
        this.deltaPosition = touch.deltaPosition;
        this.deltaTime = touch.deltaTime;
        this.fingerId = touch.fingerId;
        // Pressure and maximum pressure are set to 1 instead of being copied from the device
        // touch.
        this.maximumPossiblePressure = 1f;
        this.phase = touch.phase;
        this.position = touch.position;
        this.pressure = 1f;
        this.rawPosition = touch.rawPosition;
        this.tapCount = touch.tapCount;
        this.gameObject = newGameObject;
    }

    /// <summary>
    /// Builds a synthetic touch that starts in the Began phase with one tap and no movement.
    /// rawPosition is left at its default of zero.
    /// </summary>
    public InputTouch(int newFingerId, Vector2 newPosition, GameObject newGameObject)
    {
        this.deltaPosition = Vector2.zero;
        this.deltaTime = 0f;
        this.fingerId = newFingerId;
        this.maximumPossiblePressure = 1f;
        this.phase = TouchPhase.Began;
        this.position = newPosition;
        this.pressure = 1f;
        this.tapCount = 1;
        this.gameObject = newGameObject;
    }

    public void UpdateTouchInfo(Vector2 newPosition)
    {
        this.deltaPosition = newPosition - this.position;
        // The threshold is on the squared length, so any move shorter than 0.1 units counts as
        // stationary. A move of (0.05, 0.05) has a squared length of 0.005 and gives Stationary.
        // This method never sets Ended or Canceled.
        if (this.deltaPosition.sqrMagnitude <= 0.01f)
        {
            this.phase = TouchPhase.Stationary;
        }
        else
        {
            this.phase = TouchPhase.Moved;
        }
        this.position = newPosition;
        // deltaTime holds the last frame's time, as the device's touch does.
        this.deltaTime = Time.deltaTime;
    }

    public Vector2 deltaPosition { get; private set; }

    public float deltaTime { get; private set; }

    public GameObject gameObject { get; private set; }

    public int fingerId { get; private set; }

    public float maximumPossiblePressure { get; private set; }

    public TouchPhase phase { get; private set; }

    public Vector2 position { get; private set; }

    public float pressure { get; private set; }

    public Vector2 rawPosition { get; private set; }

    public int tapCount { get; private set; }
}
