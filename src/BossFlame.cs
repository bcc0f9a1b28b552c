/*
 * Moves a flame from tile to tile along each tile's nextTile link. It alternates a wait of
 * timeToGoToNextTile with a linear slide lasting timeToMove, and tells targetMessage each time it
 * lands. It destroys itself when the BossAnimation on targetMessage reports death, or, with
 * AutoDestroy, once its countdown runs out, after sending FlameAutoDestructSelf. Updates pause
 * while StageManager reports that interaction is off. SetTile sets the timings, the start tile and
 * the message target in one call.
 */
using UnityEngine;

public class BossFlame : MonoBehaviour 
{
	private enum State
	{
		Waiting,
		Moving
	}
	
	public tk2dSprite sprite;

	public Tile currentTile;

	public float timeToGoToNextTile = 1.0f;

	public float timeToMove = 1.0f;

	public GameObject targetMessage;

	private State state;
	
	public bool MoveTowardPlayer = true;

	public bool AutoDestroy = false;

	public float timeCountDownAutoDetructionSec = 9999999;

	private float timeCountDown = 0;

	private BossAnimation myBossAnimation;
	
	/// <summary>
	/// Looks up BossAnimation on first use and caches it; returns null while no target is set.
	/// </summary>
	private BossAnimation MyBossAnimation
	{
		get
		{
			if ( targetMessage == null )
			{
				return null;
			}

			if ( myBossAnimation == null )
			{
				myBossAnimation = targetMessage.GetComponent<BossAnimation>();
			}

			return myBossAnimation;
		}
	}
	
	void Start () 
	{
		sprite.SortingOrder	= 0;
		
		// Clearing the cache makes the next access look the component up again on targetMessage.
		myBossAnimation	= null;

		state = State.Waiting;

		timeCountDown = timeToGoToNextTile;
	}

	void Update () 
	{	
		if(StageManager.Instance != null && !StageManager.Instance.CanInteract)
		{
			return;
		}
		
		if ( MyBossAnimation != null )
		{
			if ( MyBossAnimation.IsDead )
			{
				// Destroy self
				Destroy( this.gameObject );

				return;
			}
		}

		if ( AutoDestroy )
		{
			timeCountDownAutoDetructionSec -= Time.deltaTime;
			if ( timeCountDownAutoDetructionSec < 0 )
			{
				Debug.Log("FLAME AUTO DESTRUCT SELF!!!");
				
				// Send message
				targetMessage.SendMessage("FlameAutoDestructSelf", gameObject);

				// Destroy self
				Destroy( this.gameObject );

				return;
			}
		}

		// Stationary flames stop here, after the death and timeout checks, so auto-destruct still
		// runs for them.
		if ( MoveTowardPlayer == false )
		{
			return;
		}

		// Clamped at zero so the interpolation value never goes past 1.
		timeCountDown 	= Mathf.Max( timeCountDown - Time.deltaTime, 0 );

		switch ( state )
		{
		case State.Moving:
			
			Vector3 initPosition	= currentTile.Position;
			Vector3 finalPosition	= currentTile.nextTile.Position;
			
			// Progress runs from 0 to 1 as the countdown falls; for example, timeToMove 1 with
			// 0.25 s left gives 0.75, three quarters of the way to the next tile.
			float interpolationValue	= 1.0f - (timeCountDown/timeToMove);
			Vector3 pos					= Vector3.Lerp(initPosition, finalPosition, interpolationValue);
			
			this.transform.position	= pos;
			
			if ( timeCountDown <= 0 )
			{
				state				= State.Waiting;
				timeCountDown		= timeToGoToNextTile;
				// The next tile becomes current only on arrival, so during a slide currentTile is
				// the tile being left.
				currentTile			= currentTile.nextTile;

				// Receivers compare the already-advanced currentTile with the player's tile; a
				// receiver without the method is tolerated.
				Debug.Log("FLAME REACH NEW TILE!!!");
				
				// Send message
				targetMessage.SendMessage("FlameReachNewTile", gameObject, SendMessageOptions.DontRequireReceiver);
			}
			
			break;

		case State.Waiting:

			if ( timeCountDown <= 0 )
			{
				state				= State.Moving;
				timeCountDown		= timeToMove;
			}

			break;
		}
	}

	public void SetTile( Tile t, GameObject goTargetReceiveMessage, float timeToGoToNextTile, float timeToMoveInterpolation )
	{
		this.timeToGoToNextTile	= timeToGoToNextTile;

		this.timeToMove			= timeToMoveInterpolation;

		state					= State.Waiting;

		// The first move starts only after a full waiting period.
		timeCountDown			= timeToGoToNextTile;

		currentTile				= t;

		transform.position		= currentTile.Position;

		targetMessage			= goTargetReceiveMessage;
	}
}
