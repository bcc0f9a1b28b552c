/*
 * Moves a tk2d camera each frame toward the avatar, or toward a boss transform once one is set,
 * keeping an offset from that target and capping travel per frame by velocity. Following pauses
 * while Draggin is true. SetBossTransform clears dragging, and while a boss is set Draggin cannot
 * be changed. OnDisable drops the boss, so the avatar is followed again after re-enabling. Zoom is
 * applied separately by ApplyZoomFactor, which picks the boss or normal factor from the current
 * stage number.
 */
using UnityEngine;

public class BoardCamera : MonoBehaviour
{
	public Transform m_avatarTransform;
	public BoardCamera.CameraFollowBehaviour m_camBehaviour;
	public float velocity = 100f;
	public Vector2 m_normalOffset;
	public Vector2 m_bossOffset;
	public float m_normalZoomFactor = 1f;
	public float m_bossZoomFactor	= 0.7f;

	private bool m_draggin;
	private tk2dCamera m_myCamera;
	private Transform m_bossTransform;

	public bool Draggin
	{
		get
		{
			return this.m_draggin;
		}
		set
		{
			// While a boss is followed, every setter call is ignored, so dragging cannot interrupt
			// boss tracking.
			if (this.m_bossTransform == null)
			{
				this.m_draggin = value;
			}
		}
	}

	private void Awake()
	{
		this.m_myCamera = base.GetComponent<tk2dCamera>();

		// The normal offset is scaled into world units once, at wake, by the camera's lossy scale;
		// for example, offset (10, 5) with scale (2, 2) becomes (20, 10). Both ForceTargetPosition
		// and FollowTarget use this scaled value.
		this.m_normalOffset.x *= base.transform.lossyScale.x;
		this.m_normalOffset.y *= base.transform.lossyScale.y;
	}

	private void Update()
	{
		if (!this.m_draggin)
		{
			this.FollowTarget();
		}
	}

	private void OnDisable()
	{
		this.m_bossTransform = null;
	}

	public void SetBossTransform(Transform p_bossTransform)
	{
		this.m_draggin = false;
		this.m_bossTransform = p_bossTransform;
	}

	public void ForceTargetPosition()
	{
		if (this.m_avatarTransform != null)
		{
			Vector3 position = base.transform.position;
			// Snaps at once without MoveTowards, and always uses the normal offset whatever the
			// stage.
			position.x = this.m_avatarTransform.position.x - this.m_normalOffset.x;
			position.y = this.m_avatarTransform.position.y - this.m_normalOffset.y;
			base.transform.position = position;
		}
	}

	public void ApplyZoomFactor()
	{
		if (this.m_myCamera != null)
		{
			// Only stage number 12 gets the boss zoom; every other stage uses the normal factor.
			if (StageManager.Instance.CurrentStage == 12)
			{
				this.m_myCamera.ZoomFactor = this.m_bossZoomFactor;
			}
			else
			{
				this.m_myCamera.ZoomFactor = this.m_normalZoomFactor;
			}
		}
	}

	private void FollowTarget()
	{
		// The boss transform takes priority over the avatar whenever it is set.
		Transform target = (!(this.m_bossTransform != null)) ? this.m_avatarTransform : this.m_bossTransform;
		if (target != null)
		{
			Vector3 position = base.transform.position;
			switch (this.m_camBehaviour)
			{
			case BoardCamera.CameraFollowBehaviour.OnlyX:
				// The test is against the target without its offset, so with a nonzero offset the
				// move runs every frame; MoveTowards does nothing once the camera has arrived.
				if (position.x != target.position.x)
				{
					if (BossController.Instance.IsBossStage())
					{
						position.x = target.position.x - this.m_bossOffset.x;
					}
					else
					{
						position.x = target.position.x - this.m_normalOffset.x;
					}
					// MoveTowards limits the step to velocity * deltaTime; for example, velocity
					// 100 at 0.02 s per frame moves at most 2 units.
					base.transform.position = Vector3.MoveTowards(base.transform.position, position, this.velocity * Time.deltaTime);
				}
				break;
			case BoardCamera.CameraFollowBehaviour.OnlyY:
				if (position.y != target.position.y)
				{
					if (BossController.Instance.IsBossStage())
					{
						position.y = target.position.y - this.m_bossOffset.y;
					}
					else
					{
						position.y = target.position.y - this.m_normalOffset.y;
					}
					base.transform.position = Vector3.MoveTowards(base.transform.position, position, this.velocity * Time.deltaTime);
				}
				break;
			default:
				// XAndY lands here. Both axes take the boss offset or the normal offset, according
				// to the boss-stage check.
				if (position.x != target.position.x || position.y != target.position.y)
				{
					if (BossController.Instance != null && BossController.Instance.IsBossStage())
					{
						position.x = target.position.x - this.m_bossOffset.x;
						position.y = target.position.y - this.m_bossOffset.y;
					}
					else
					{
						position.x = target.position.x - this.m_normalOffset.x;
						position.y = target.position.y - this.m_normalOffset.y;
					}
					base.transform.position = Vector3.MoveTowards(base.transform.position, position, this.velocity * Time.deltaTime);
				}
				break;
			}
		}
	}

	public enum CameraFollowBehaviour
	{
		OnlyX,
		OnlyY,
		XAndY
	}
}
