/*
 * Destroys its GameObject after the given seconds, or at once when the time is zero or negative.
 */
using System;
using UnityEngine;

public class FXDestroyer : MonoBehaviour
{
	public void StartLifeTime(float p_lifeTime)
	{
		if (p_lifeTime > 0f)
		{
			base.Invoke("DestroyFX", p_lifeTime);
		}
		else
		{
			this.DestroyFX();
		}
	}

	private void DestroyFX()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
