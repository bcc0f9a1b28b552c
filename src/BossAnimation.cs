/*
 * Drives the boss's tk2d sprite clips and reports when each timed clip finishes. Attack, Damage
 * and Death each cancel pending Invokes, play a clip and schedule a matching end method after the
 * clip's length. The end methods return to idle and raise the public callbacks. The attacking,
 * dead and bossWin flags gate CanAttack, and Idle and the celebrations do nothing while attacking
 * is set.
 */
using UnityEngine;
using System;

public class BossAnimation : MonoBehaviour
{
	public Action OnAttackAnimationEnd = null;
	public Action OnDamageAnimationEnd = null;
	public Action OnDeathAnimationEnd = null;	
	public Action OnBossWin = null;
	
	public tk2dSpriteAnimator spriteAnimator = null;
	
	private bool attacking = false;
	private bool dead = false;
	private bool bossWin = false;

    /// <summary>
    /// True only when no attack clip is running and neither the dead nor the win flag is set.
    /// </summary>
    public bool CanAttack
    {
        get { return !attacking && !dead && !bossWin; }
    }
	
	public bool IsBossWin
	{
		get{ return bossWin; }
		set{ bossWin = value; }
	}
	
	public bool IsDead
	{
		get{ return dead; }
		set{ dead = value; }
	}
	
	/// <summary>
	/// All three flags are cleared before Idle, because Idle would return early while attacking is
	/// still set.
	/// </summary>
	void OnEnable()
	{
		dead = false;
		attacking = false;
		bossWin = false;
		
		Idle();
	}
	
	/// <summary>
	/// Seconds for one pass of the clip, found as frame count divided by fps; for example, 12
	/// frames at 24 fps gives 0.5 s.
	/// </summary>
	private float clipTime(tk2dSpriteAnimationClip clip)
	{
        return (1.0f / clip.fps) * clip.frames.Length;
	}
	
	public void Idle()
	{		
		if ( attacking || spriteAnimator == null )
			return;
		
		tk2dSpriteAnimationClip clip = spriteAnimator.GetClipByName("idle");
		
		spriteAnimator.Play( clip );
		Debug.Log("IDLE: ");
	}
	
	public void Attack ()
	{
		SoundFXManager.Play("BossAttack");
		
		attacking = true;
		
		if ( spriteAnimator != null )
		{
            tk2dSpriteAnimationClip clip = spriteAnimator.GetClipByName("attack");
            spriteAnimator.Play( clip );
            
			// CancelInvoke drops every pending Invoke on this component, so an end method queued
			// earlier cannot fire over the new clip.
			CancelInvoke();
            Invoke("AttackEnd", clipTime(clip) );
			
			Debug.Log("ATTACK: " + clipTime(clip));
		}
		else
		{
			Invoke("AttackEnd", 1 );
		}
	}
	
	public void Damage()
	{		
		SoundFXManager.Play("BossDamage");
		
		// Cleared here so the Idle in DamageEnd is not skipped when damage interrupts an attack.
		attacking = false;
		
		if ( spriteAnimator != null )
		{
            tk2dSpriteAnimationClip clip = spriteAnimator.GetClipByName("damage");
            spriteAnimator.Play( clip );
			
			CancelInvoke();
            Invoke("DamageEnd", clipTime(clip) );
			
			Debug.Log("DAMAGE: " + clipTime(clip));
		}
		else
		{
			Invoke("DamageEnd", 1 );
		}
	}
	
	public void Death()
	{
		SoundFXManager.Play("BossDeath");
		
		attacking = false;
		dead = true;
		
		if ( spriteAnimator != null )
		{
			tk2dSpriteAnimationClip clip = spriteAnimator.GetClipByName("death");
			spriteAnimator.Play( clip );
						
			CancelInvoke();
			Invoke("DeathEnd", clipTime(clip) );
			
			Debug.Log("DEATH: " + clipTime(clip));
		}
		else
		{
			// Without an animator the death callback still fires, after a fixed 5 s.
			Invoke("DeathEnd", 5 );
		}
	}
	
	public void Win()
	{
		bossWin = true;
		
		if( OnBossWin != null )
		{
			OnBossWin();
		}
	}

    public void HitPlayerCelebration()
    {
        SoundFXManager.Play("BossPlayerDamage");
        
        // The int overload excludes its upper bound, so it returns 0 or 1 and each celebration has
        // an even chance.
        int rand = UnityEngine.Random.Range(0,2);
        if ( rand == 0 )
        {
			HitPlayerCelebration1();
        }
        else
        {
            HitPlayerCelebration2();
        }
    }

    public void HitPlayerCelebration1()
    {
        if (attacking || spriteAnimator == null)
            return;

        tk2dSpriteAnimationClip clip = spriteAnimator.GetClipByName("hit_celebration_1");
        spriteAnimator.Play(clip);

        // There is no CancelInvoke here, so an end method already queued by another clip still
        // fires as well.
        Invoke("HitPlayerEnd", clipTime(clip));

        Debug.Log("CELEBRATION 1: " + clipTime(clip));
    }

	public void HitPlayerCelebration2()
	{
		if ( attacking || spriteAnimator == null )
		    return;

        tk2dSpriteAnimationClip clip = spriteAnimator.GetClipByName("hit_celebration_2");
        spriteAnimator.Play(clip);

        Invoke("HitPlayerEnd", clipTime(clip));

        Debug.Log("CELEBRATION 2: " + clipTime(clip));
    }


	private void AttackEnd ()
	{
		Debug.Log("ATTACK END");
		
		// Cleared before Idle, which would otherwise return early and leave the attack clip
		// showing.
		attacking = false;
		
		Idle();
		
		if ( OnAttackAnimationEnd != null )
		{
			OnAttackAnimationEnd();
		}
	}
	
	private void DamageEnd()
	{
		Debug.Log("DAMAGE END");
		
		Idle();

        if (OnDamageAnimationEnd != null)
		{
			OnDamageAnimationEnd();
		}
	}
	
	/// <summary>
	/// Unlike the other end methods, this one does not return the sprite to idle.
	/// </summary>
	private void DeathEnd()
	{
		Debug.Log("DEATH END");
		
		if ( OnDeathAnimationEnd != null )
		{
			OnDeathAnimationEnd();
		}
	}

    private void HitPlayerEnd()
    {
        Debug.Log("CELEBRATION END");
        Idle();
    }
}
