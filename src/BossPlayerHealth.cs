/*
 * Counts the hits the player can take in a boss stage and turns each one into a health loss on
 * PlayerDataController. Each hit plays the boss's hit-celebration animation, or its win animation
 * when health reaches zero.
 */
using UnityEngine;

public class BossPlayerHealth : MonoBehaviour 
{
	// How many hits resulting in destroing player
	public int playerHealthCount = 3;

	private int playerHealthCountDown = 999;

	public bool IsDead
	{
		get
		{
			// Based on the local countdown, not on the stored character health.
			return playerHealthCountDown <= 0;
		}
	}

	private void OnEnable()
	{
		playerHealthCountDown = playerHealthCount;
	}

	public bool DecreaseHealth()
	{
		bool endGame				= false;

		// Damage is 100 divided by playerHealthCount, rounded up, so that many hits add up to at
		// least 100; for example, 3 gives 34, and 3 × 34 = 102. A count of zero throws
		// DivideByZeroException.
		int damage = 100 / playerHealthCount;

		if ((100 % playerHealthCount) != 0)
		{
			damage++;
		}

		int beforeHealth			= PlayerDataController.Instance.CurrentCharacterHealth;

		PlayerDataController.Instance.SetHealth( -damage );

		// The countdown and animations react only if the stored health actually fell; otherwise
		// nothing plays and false is returned.
		int afterHealth				= PlayerDataController.Instance.CurrentCharacterHealth;

		// Check if get hitted
		if ( afterHealth < beforeHealth )
		{
			playerHealthCountDown--;

			// Death?
			if ( afterHealth == 0 )
			{
				GetComponent<BossAnimation>().Win();

				endGame					= true;
			}
			else
			{
				// Avatar receive damage but code must keep going
				GetComponent<BossAnimation>().HitPlayerCelebration();
				endGame					= false;
			}
		}

		return endGame;
	}
}
