/*
 * Door tile like the boss door, but with the lock visuals inline in the Locked setter and no reset
 * on enable; EditRefresh copies only depth from editor data. Reading Locked reports unlocked while
 * the player is invincible. After unlocking with UseTimerFX set, Update swings the door color back
 * and forth.
 */
using UnityEngine;

public class DoorTile : TileMember
{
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

	/// <summary>
	/// Starts locked; Tile.Locked reads this through the door's Locked property.
	/// </summary>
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
			if(!locked)
			{
				this.animator.SetBool("Open", true);
				SoundFXManager.Play("UnlockDoor");
				this.spriteLerpStartTime = Time.time;
			}
			else
			{
				this.animator.SetBool("Open", false);
				doorSprite.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
				
				foreach(GameObject smoke in this.smokes)
				{
					smoke.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
					smoke.SetActive(false);
				}
				
				// Plays on every set to true, including on an already locked door.
				SoundFXManager.Play("DoorClosing");

				this.doorSprite.color = this.spriteFromColor;
			}
		}
	}

	public bool UseTimerFX { get; set; }

	public override void EditRefresh(TileMemberData tmd)
	{
		DoorTileMemberData dTmd = tmd as DoorTileMemberData;

		this.depth = dTmd.Depth;
	}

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

	void Update()
	{
		// Uses the field, so invincibility alone does not start the cycle.
		if (this.UseTimerFX && !locked)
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
		// With spriteLerpTime 0.5, 0.25 s after the swing began gives 0.5; at 1 or more the timer
		// restarts and the direction flips.
		float percentage = (Time.time - this.spriteLerpStartTime) / spriteLerpTime;
		this.doorSprite.color = Color.Lerp(fromSprite, toSprite, percentage);

		if (percentage >= 1)
		{
			this.spriteLerpStartTime = Time.time;
			this.spriteGoingToColor = !this.spriteGoingToColor;
		}
	}
}
