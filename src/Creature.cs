/*
 * Plays a named sprite animation from the animation library chosen by the creature's facing
 * direction. Animations maps a direction index to a library and returns null when no library
 * exists at that index.
 */
using System;
using UnityEngine;

[Serializable]
public class Animations
{
	public System.Collections.Generic.List<tk2dSpriteAnimation> animations = new System.Collections.Generic.List<tk2dSpriteAnimation>();
	
	public tk2dSpriteAnimation GetAnimation(int side)
	{
		try
		{	
			return animations[side];
		}
		catch
		{
			return null;
		}
	}
}

public class Creature : MonoBehaviour
{
	public enum CreatureDirection
	{
		Left = 0,
		Right,
		Up,
		Down
	};
	
	public tk2dSpriteAnimator m_spriteAnimator = null;
	public tk2dSprite m_sprite = null;
	public Animations m_animations = null;
	public CreatureDirection m_direction;
	public string orderOfAnimations = "Left - Right - Up - Down";
	
	public void Animate(string animID)
	{
		if(m_animations != null && m_spriteAnimator != null)
		{
			// Any exception from setting the library or playing is swallowed, so a failure leaves
			// the call doing nothing.
			try
			{
				m_spriteAnimator.Library = m_animations.GetAnimation(GetMovementNumber());
				m_spriteAnimator.Play(animID);	
			}
			catch
			{
			}
		}
	}
	
	protected int GetMovementNumber()
	{
		// An enum's GetHashCode gives its underlying value, so Left selects index 0, Right 1, Up 2
		// and Down 3.
		return m_direction.GetHashCode();
	}
}
