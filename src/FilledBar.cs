/*
 * Animates a tk2dUIProgressBar toward a target by closing a fixed fraction of the remaining gap
 * every rate seconds. UpdateFillAmount restarts the BarUpdate coroutine with a new target and
 * speed factor. SetInitialFillAmount stops it and jumps the bar to a value.
 */
using System.Collections;
using UnityEngine;

public class FilledBar : MonoBehaviour
{
	[SerializeField]
	private tk2dUIProgressBar progressBar;

	private float desiredFillAmount;

	private float adjust;

	private float currentFillAmount;

	private bool filling;

	[SerializeField]
	private float rate = 0.01f;

	[SerializeField]
	private float timeToRecharge = 0.3f;

	public void SetInitialFillAmount(float initialFillAmount)
	{
		// Stopping by name works because BarUpdate is always started by name.
		base.StopCoroutine("BarUpdate");
		this.filling = false;
		this.currentFillAmount = initialFillAmount;
		this.progressBar.Value = this.currentFillAmount;
	}

	public void UpdateFillAmount(float desiredFillAmount, float adjust)
	{
		this.desiredFillAmount = desiredFillAmount;
		this.filling = true;
		this.adjust = adjust;
		base.StopCoroutine("BarUpdate");
		base.StartCoroutine("BarUpdate");
	}

	private IEnumerator BarUpdate()
	{
		while (this.filling)
		{
			// The step is gap × rate / timeToRecharge × adjust: with the defaults and adjust 1 the
			// bar covers 1/30 of the gap per tick, e.g. 0.0333 of a gap of 1.
			float regeneration = Mathf.Abs(this.currentFillAmount - this.desiredFillAmount) * this.rate / this.timeToRecharge * this.adjust;
			if (this.currentFillAmount > this.desiredFillAmount)
			{
				this.currentFillAmount -= regeneration;
			}
			else
			{
				this.currentFillAmount += regeneration;
			}
			// Only the displayed value is clamped to 0..1; currentFillAmount keeps the raw value.
			this.progressBar.Value = Mathf.Clamp(this.currentFillAmount, 0f, 1f);
			// Stops once within 0.01 of the target, since a proportional step never lands exactly
			// on it.
			if (Mathf.Abs(this.currentFillAmount - this.desiredFillAmount) < 0.01f)
			{
				this.filling = false;
			}
			yield return new WaitForSeconds(this.rate);
		}
		yield break;
	}

	[ContextMenu("Test1")]
	private void Test1()
	{
		this.UpdateFillAmount(1f, 2f);
	}

	[ContextMenu("Test2")]
	private void Test2()
	{
		this.UpdateFillAmount(0f, 2f);
	}
}
