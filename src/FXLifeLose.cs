/*
 * Instantiates its particle effect under this object at m_fxPosition, plays it, and destroys the
 * whole object after one effect duration. It can also be triggered from the inspector context
 * menu.
 */
using System;
using UnityEngine;

public class FXLifeLose : MonoBehaviour
{
	[ContextMenu("Play")]
	public void Play()
	{
		if (this.m_fx == null)
		{
			return;
		}
		// The instance is created once and reused; each Play call schedules another destruction.
		if (this.m_fxInGame == null)
		{
			this.m_fxInGame = (UnityEngine.Object.Instantiate(this.m_fx) as ParticleSystem);
			this.m_fxInGame.transform.parent = base.transform;
			this.m_fxInGame.transform.localPosition = this.m_fxPosition;
		}
		this.m_fxInGame.gameObject.SetActive(true);
		this.m_fxInGame.Play();
		base.Invoke("DestroyFX", this.m_fxInGame.duration);
	}

	public void DestroyFX()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	[SerializeField]
	private ParticleSystem m_fx;

	[SerializeField]
	private Vector3 m_fxPosition;

	private ParticleSystem m_fxInGame;
}
