/*
 * Moves objectToDrag with touch drags, lets it glide to a stop, and pulls it back inside a
 * rectangle of local-position limits. On press, OnPress records the grab offset. On release it
 * either starts a timed lerp back to the nearest limit or starts slowing from the last drag step.
 * OnDrag moves the object by a step stored in scrollVelocity on each drag call, and LateUpdate
 * runs the glide and return states whenever no press is active. Touch positions come from a
 * sibling OneEuroFilterBehaviour fetched in Awake.
 */
using UnityEngine;

public class DragObject : MonoBehaviour
{
	private enum State
	{
		Idle,
		Pressed,
		Slowing,
		ReturningForBounds,
		ReturningForBoundsAfterSlowing
	}

	[SerializeField]
	private Transform objectToDrag;

	[SerializeField]
	private Camera nguiCamera;

	[SerializeField]
	private float minHorizontal;

	[SerializeField]
	private float maxHorizontal;

	[SerializeField]
	private float minVertical;

	[SerializeField]
	private float maxVertical;

	[SerializeField]
	private float slowingTime;

	[SerializeField]
	private bool invert;

	[SerializeField]
	private float returningForBoundsTime = 0.15f;

	[SerializeField]
	private float moveFactor = 1f;

	[SerializeField]
	private bool useDelta;

	/// <summary>
	/// Pressed freezes LateUpdate; Slowing has no branch of its own and is handled by the
	/// nonzero-velocity branch.
	/// </summary>
	private DragObject.State currentState;

	private OneEuroFilterBehaviour oneEuroFilter;

	private Vector3 offset;

	private Vector3 screenPoint;

	/// <summary>
	/// Displacement applied per frame or per drag call, not per second, and in world space, while
	/// the limits are checked against local position.
	/// </summary>
	private Vector3 scrollVelocity;

	private float acceleration;

	private float timePassed;

	private float startTime;

	private Vector3 startPosition;

	private Vector3 finalPosition;

	private Vector3 returningForBoundsAfterSlowingDirection;

	private Vector3 TouchPosition
	{
		get
		{
			return this.oneEuroFilter.TouchPosition;
		}
	}

	private void Awake()
	{
		this.oneEuroFilter = base.GetComponent<OneEuroFilterBehaviour>();
		this.currentState = DragObject.State.Idle;
	}

	private void LateUpdate()
	{
		if (this.currentState == DragObject.State.Pressed)
		{
			return;
		}
		if (this.currentState == DragObject.State.ReturningForBounds)
		{
			// t = elapsed / returningForBoundsTime, clamped by Lerp; with the default 0.15 s the
			// object is halfway after 0.075 s and on the limit at 0.15 s, which counts as inside
			// because the limits are inclusive.
			this.objectToDrag.localPosition = Vector3.Lerp(this.startPosition, this.finalPosition, (Time.time - this.startTime) * (1f / this.returningForBoundsTime));
			if (!this.IsOutOfBounds())
			{
				this.currentState = DragObject.State.Idle;
			}
		}
		else if (this.currentState == DragObject.State.ReturningForBoundsAfterSlowing)
		{
			// The push points against the glide and is four times the slowing acceleration, so it
			// reverses the remaining velocity and carries the object back until it is inside.
			this.scrollVelocity += this.returningForBoundsAfterSlowingDirection * this.acceleration * 4f * Time.deltaTime;
			this.objectToDrag.position += this.scrollVelocity * this.moveFactor;
			this.timePassed += Time.deltaTime;
			if (!this.IsOutOfBounds())
			{
				this.currentState = DragObject.State.Idle;
				this.scrollVelocity = Vector3.zero;
			}
		}
		else if (this.scrollVelocity.sqrMagnitude > 0f)
		{
			Vector3 decelerationDirection = -this.scrollVelocity.normalized;
			// acceleration is speed / slowingTime, so the step shrinks to about zero at
			// slowingTime: a last step of 10 with slowingTime 0.5 gives 20 per second, taking 0.4
			// off at deltaTime 0.02.
			this.scrollVelocity += decelerationDirection * this.acceleration * Time.deltaTime;
			this.objectToDrag.position += this.scrollVelocity * this.moveFactor;
			this.timePassed += Time.deltaTime;
			if (this.timePassed >= this.slowingTime)
			{
				this.scrollVelocity = Vector3.zero;
			}
			if (this.IsOutOfBounds())
			{
				// Stores the current braking direction for the return push and restarts the clock.
				this.returningForBoundsAfterSlowingDirection = decelerationDirection;
				this.timePassed = 0f;
				this.currentState = DragObject.State.ReturningForBoundsAfterSlowing;
			}
		}
	}

	public void OnPress(bool isPressed)
	{
		if (!base.enabled)
		{
			return;
		}
		if (isPressed)
		{
			this.currentState = DragObject.State.Pressed;
		}
		if (isPressed)
		{
			Vector3 dragStart = this.objectToDrag.position;
			// The object's screen depth is kept so later screen-to-world conversions of the touch
			// land in the object's plane.
			this.screenPoint = this.nguiCamera.WorldToScreenPoint(dragStart);
			// Offset from the grabbed point to the object's position, so the object keeps its
			// place under the finger instead of jumping to it.
			this.offset = dragStart - this.nguiCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.screenPoint.z));
			this.oneEuroFilter.SetStartPosition(Input.mousePosition);
		}
		else
		{
			Vector2 boundsTarget;
			if (this.IsOutOfBounds(out boundsTarget))
			{
				this.startPosition = this.objectToDrag.localPosition;
				// The Vector2 converts to a Vector3 with z = 0, so the return lerp also moves
				// local z toward 0.
				this.finalPosition = boundsTarget;
				this.startTime = Time.time;
				this.scrollVelocity = Vector3.zero;
				this.currentState = DragObject.State.ReturningForBounds;
			}
			else
			{
				// Uses the last drag step as the starting speed; a release with no drag leaves
				// zero velocity and nothing moves.
				this.acceleration = this.scrollVelocity.magnitude * (1f / this.slowingTime);
				this.timePassed = 0f;
				this.currentState = DragObject.State.Slowing;
			}
		}
	}

	public void OnDrag(Vector2 delta)
	{
		if (!base.enabled)
		{
			return;
		}
		if (this.useDelta)
		{
			// The drag delta is used as the step directly, with z = 0.
			this.scrollVelocity = delta;
		}
		else
		{
			Vector3 position = this.objectToDrag.position;
			Vector3 touchPoint = new Vector3(this.TouchPosition.x, this.TouchPosition.y, this.screenPoint.z);
			// The filtered touch projected at the object's depth, plus the grab offset, gives
			// where the object should be; the step is the difference from where it is.
			Vector3 targetPosition = this.nguiCamera.ScreenToWorldPoint(touchPoint) + this.offset;
			this.scrollVelocity = targetPosition - position;
		}
		if (this.invert)
		{
			this.scrollVelocity = -this.scrollVelocity;
		}
		this.objectToDrag.position += this.scrollVelocity * this.moveFactor;
	}

	public void SetLimits(float minHorizontal, float maxHorizontal, float minVertical, float maxVertical)
	{
		this.minHorizontal = minHorizontal;
		this.maxHorizontal = maxHorizontal;
		this.minVertical = minVertical;
		this.maxVertical = maxVertical;
	}

	private bool IsOutOfBounds(out Vector2 desiredPosition)
	{
		bool result = false;
		desiredPosition = this.objectToDrag.localPosition;
		if (desiredPosition.x < this.minHorizontal || desiredPosition.x > this.maxHorizontal)
		{
			// Snaps each axis to the nearer limit, and ties go to the max. Example: limits 0 and
			// 100 with x = -20 give distances 20 and 120, so x becomes 0.
			desiredPosition.x = ((Mathf.Abs(desiredPosition.x - this.minHorizontal) >= Mathf.Abs(desiredPosition.x - this.maxHorizontal)) ? this.maxHorizontal : this.minHorizontal);
			result = true;
		}
		if (desiredPosition.y < this.minVertical || desiredPosition.y > this.maxVertical)
		{
			desiredPosition.y = ((Mathf.Abs(desiredPosition.y - this.minVertical) >= Mathf.Abs(desiredPosition.y - this.maxVertical)) ? this.maxVertical : this.minVertical);
			result = true;
		}
		return result;
	}

	private bool IsOutOfBounds()
	{
		Vector3 localPosition = this.objectToDrag.localPosition;
		return localPosition.x < this.minHorizontal || localPosition.x > this.maxHorizontal || localPosition.y < this.minVertical || localPosition.y > this.maxVertical;
	}
}
