/*
 * Switch tile that hides its front button, shows the off sprite and starts a timer when landed on,
 * or when passed over if it is a door switch. Update turns it back on after timeTo seconds
 * whenever CanDeactivate allows. A static counter shared by all pressure tiles keeps the
 * continuous timer sound playing while any switch is active.
 */
using UnityEngine;

public class PressureTile : TileMember {
	public GameObject frontButton;
	public float timeTo;

	protected bool activated;
	protected float callTime;
	protected float accumulatedTime;

	private static int timerSounds;
	private static int TimerSounds {
		get {
			return timerSounds;
		}
		set {
			timerSounds = value;
			if( timerSounds > 0 )
				SoundFXManager.PlayContinuous( "PressureTimer" );
			else
				SoundFXManager.StopContinuous( "PressureTimer" );
		}
	}
	
	protected virtual bool CanDeactivate { get { return true; } }
	
	protected virtual void Update(){
		if(activated){
			accumulatedTime = Time.time - callTime;
			if(CanDeactivate && accumulatedTime >= timeTo){
				Desactive();
			}
		}
	}
	
	protected virtual void OnDestroy(){
		if(activated){
			TimerSounds--;
		}
	}

	protected virtual void Active(){
		
		Debug.Log("Activating Switch...");
		frontButton.SetActive(false);
		sprite.SetSprite("tileSwitchOff");
		// Triggering an already active switch only restarts its timer. The shared counter is
		// raised once per activation and lowered again by Desactive or OnDestroy.
		if(!activated)
			TimerSounds++;
		callTime = Time.time;
		activated = true;
	}
	
	protected virtual void Desactive(){
		frontButton.SetActive(true);
		sprite.SetSprite("tileSwitchOn");
		TimerSounds--;
		activated = false;
	}
	
	public override void PassingAction ()
	{
		if(this is PressureTileDoor)
		{
			SoundFXManager.Play("BoardSwitch");
			Active();
		}
	}
	
	public override void LandAction ()
	{
		SoundFXManager.Play("BoardSwitch");
		Active();
	}
}
