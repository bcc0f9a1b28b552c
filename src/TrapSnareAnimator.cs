/*
 * Plays snare vine animations on a tk2dSpriteAnimator and an Animator together, with separate
 * Animator states for wider screens. StartAnim records the starting round count and plays the
 * start clips. Each UpdateSnaredRounds compares the rounds left with that count and moves to the
 * matching removal stage or disables the object. animState stops a stage from restarting while the
 * ratio stays in the same band.
 */
using UnityEngine;

public class TrapSnareAnimator : MonoBehaviour
{
	private enum AnimState
	{
		None,
		Start,
		Remove1,
		Remove2,
		Remove3
	}

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private tk2dSpriteAnimator spriteAnimator;

	[SerializeField]
	private bool largeScreen;

	private TrapSnareAnimator.AnimState animState;

	private int initSnaredRounds;

	public bool LargeScreen
	{
		get
		{
			return this.largeScreen;
		}
		set
		{
			this.largeScreen = value;
		}
	}

	private void OnEnable()
	{
		float aspectRatio = (float)Screen.width / (float)Screen.height;
		// Width over height above 0.65 picks the _3x4 states: 768×1024 gives 0.75 and counts as
		// large, while 640×1136 gives about 0.56 and does not. This runs on every enable, so a
		// value set through LargeScreen lasts only until the next activation.
		if (aspectRatio > 0.65f)
		{
			this.largeScreen = true;
		}
		else
		{
			this.largeScreen = false;
		}
	}

	public void UpdateSnaredRounds(int snaredRounds)
	{
		// Example with 3 starting rounds: 2 left gives 0.667 and Remove1, 1 left gives 0.333 and
		// Remove2, and 0 left disables. Remove3 needs a ratio below 0.333, e.g. 1 left of 4.
		float roundsLeftRatio = (float)snaredRounds / (float)this.initSnaredRounds;
		if (roundsLeftRatio >= 0.666f && roundsLeftRatio != 1f)
		{
			if (this.animState != TrapSnareAnimator.AnimState.Remove1)
			{
				this.Remove1Anim();
			}
		}
		else if (roundsLeftRatio < 0.666f && roundsLeftRatio >= 0.333f)
		{
			if (this.animState != TrapSnareAnimator.AnimState.Remove2)
			{
				this.Remove2Anim();
			}
		}
		else if (roundsLeftRatio < 0.333f && roundsLeftRatio > 0f)
		{
			if (this.animState != TrapSnareAnimator.AnimState.Remove3)
			{
				this.Remove3Anim();
			}
		}
		else
		{
			this.Disable();
		}
	}

	public void StartAnim(int snaredRounds)
	{
		this.initSnaredRounds = snaredRounds;
		// Activation comes first so OnEnable updates largeScreen before the clips are chosen
		// below.
		base.gameObject.SetActive(true);
		this.animState = TrapSnareAnimator.AnimState.Start;
		if (this.largeScreen)
		{
			this.spriteAnimator.Play("Start");
			this.animator.CrossFade("Vines_Start_3x4", 0.1f);
		}
		else
		{
			this.spriteAnimator.Play("Start");
			this.animator.CrossFade("Vines_Start", 0.1f);
		}
	}

	public void ForceFinish()
	{
		this.Disable();
	}

	[ContextMenu("Remove1Anim")]
	private void Remove1Anim()
	{
		this.animState = TrapSnareAnimator.AnimState.Remove1;
		if (this.largeScreen)
		{
			this.spriteAnimator.Play("Remove1");
			this.animator.CrossFade("Vines_Remove1_3x4", 0.1f);
		}
		else
		{
			this.spriteAnimator.Play("Remove1");
			this.animator.CrossFade("Vines_Remove1", 0.1f);
		}
	}

	[ContextMenu("Remove2Anim")]
	private void Remove2Anim()
	{
		this.animState = TrapSnareAnimator.AnimState.Remove2;
		if (this.largeScreen)
		{
			this.spriteAnimator.Play("Remove2");
			this.animator.CrossFade("Vines_Remove2_3x4", 0.1f);
		}
		else
		{
			this.spriteAnimator.Play("Remove2");
			this.animator.CrossFade("Vines_Remove2", 0.1f);
		}
	}

	[ContextMenu("Remove3Anim")]
	private void Remove3Anim()
	{
		this.animState = TrapSnareAnimator.AnimState.Remove3;
		if (this.largeScreen)
		{
			this.spriteAnimator.Play("Remove3");
			this.animator.CrossFade("Vines_Remove3_3x4", 0.1f);
		}
		else
		{
			this.spriteAnimator.Play("Remove3");
			this.animator.CrossFade("Vines_Remove3", 0.1f);
		}
	}

	private void Disable()
	{
		this.animState = TrapSnareAnimator.AnimState.None;
		base.gameObject.SetActive(false);
	}
}
