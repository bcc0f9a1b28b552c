/*
 * Door tile whose Locked setter drives the animator's Open flag, the lock sounds and the door and
 * smoke animations; reading Locked reports unlocked while the player is invincible. OnEnable
 * resets it to locked without sound. Once it is unlocked with UseTimerFX set, Update swings the
 * door color back and forth every spriteLerpTime seconds.
 */
using UnityEngine;

public class BossDoorTile : TileMember
{
	public bool IsDoor;
	public bool IsKeyUsed;
	public tk2dSprite doorSprite;
	public string doorType;
	public float depth;
	public Animator animator;

	public GameObject[] smokes;

	public Color spriteFromColor;
	public Color spriteToColor;
	private bool spriteGoingToColor;
	public float spriteLerpTime = 0.5f;
	private float spriteLerpStartTime;

	private bool locked = true;
	public bool Locked
	{
		get
		{
			if (PlayerDataController.Instance != null && PlayerDataController.Instance.Invincible)
			{
				return false;
			}
			return locked;
		}
		set
		{
			locked = value;
			if (!locked)
			{
				this.animator.SetBool("Open", true);
				SoundFXManager.Play("UnlockDoor");
				// Restarts the color cycle timer so the first swing begins at unlock.
				this.spriteLerpStartTime = Time.time;

			}
			else
			{
				this.UpdateVisualToLocked(true);
			}
		}
	}

	public bool UseTimerFX { get; set; }

	// Evenement appele via l'inspector
	public void PlayPorteAnimation()
	{
		doorSprite.GetComponent<tk2dSpriteAnimator>().Play();
	}

	// Evenement appele via l'inspector
	public void PlaySmokeAnimation()
	{
		foreach (GameObject smoke in smokes)
		{
			smoke.SetActive(true);
			smoke.GetComponent<tk2dSpriteAnimator>().Play();
		}
	}

	void OnEnable()
	{
		this.IsKeyUsed = false;
		this.locked = true;
		this.UpdateVisualToLocked(false);
	}

	void UpdateVisualToLocked(bool withSound)
	{
		this.animator.SetBool("Open", false);
		doorSprite.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();

		foreach (GameObject smoke in this.smokes)
		{
			smoke.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
			smoke.SetActive(false);
		}

		if (withSound)
			SoundFXManager.Play("DoorClosing");

		this.doorSprite.color = this.spriteFromColor;
	}

	void Update()
	{
		// Reads the field, not Locked, so invincibility alone does not start the color cycle.
		if (this.UseTimerFX && !this.locked)
			this.LerpSpriteColor();
	}

	void LerpSpriteColor()
	{
		Color fromSprite, toSprite;
		if (this.spriteGoingToColor) {
			fromSprite = this.spriteFromColor;
			toSprite = this.spriteToColor;
		} else {
			fromSprite = this.spriteToColor;
			toSprite = this.spriteFromColor;
		}
		// Fraction of the current swing: with spriteLerpTime 0.5, 0.25 s elapsed gives 0.5,
		// halfway between the two colors.
		float percentage = (Time.time - this.spriteLerpStartTime) / spriteLerpTime;
		this.doorSprite.color = Color.Lerp(fromSprite, toSprite, percentage);

		if (percentage >= 1)
		{
			this.spriteLerpStartTime = Time.time;
			// Direction is never reset, so it carries over between lock and unlock.
			this.spriteGoingToColor = !this.spriteGoingToColor;
		}
	}
}
