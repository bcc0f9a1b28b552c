/*
 * Plays a two-stage effect under a given parent. An instantiated win effect starts at once, a
 * sparks effect follows after m_fxLifeWinDuration, and the whole object destroys itself once the
 * sparks time has also passed. Before that, it can send a named message to a receiver. Play
 * schedules every step with Invoke, so the timing depends only on the two serialized durations.
 */
using System;
using UnityEngine;

public class FXLife : MonoBehaviour
{
	public void Play(Transform p_fxParent, GameObject p_receiver, string p_methodName)
	{
		this.m_receiver = p_receiver;
		this.m_methodName = p_methodName;
		this.Play(p_fxParent);
	}

	public void Play(Transform p_fxParent)
	{
		this.m_fxParent = p_fxParent;
		base.transform.parent = this.m_fxParent;
		// Takes the parent's local scale and sits at its origin; the spawned effects then copy
		// this scale.
		base.transform.localScale = this.m_fxParent.localScale;
		base.transform.localPosition = Vector3.zero;
		this.CreateFxLifeWin();
		// With a 1 s win and 2 s of sparks: sparks start at 1 s, the win effect is destroyed at
		// 1.1 s, and the sparks and this object go at 3 s. The extra 10 percent lets the two
		// effects overlap briefly.
		base.Invoke("DestroyInGameFxLifeWin", this.m_fxLifeWinDuration + this.m_fxLifeWinDuration * 0.1f);
		base.Invoke("CreateFxLifeSparks", this.m_fxLifeWinDuration);
		base.Invoke("DestroyInGameFxLifeSparks", this.m_fxLifeSparksDuration + this.m_fxLifeWinDuration);
		base.Invoke("DestroyFx", this.m_fxLifeSparksDuration + this.m_fxLifeWinDuration);
	}

	private void CreateFxLifeWin()
	{
		this.m_inGameFxLifeWin = this.CreateFx(base.transform, this.m_fxLifeWin);
		this.m_inGameFxLifeWin.transform.localScale = base.transform.localScale;
		this.m_inGameFxLifeWin.transform.localPosition = this.m_fxLifeWinAjustPosition;
		this.PlayAllParticleSystem(this.m_inGameFxLifeWin);
	}

	private void CreateFxLifeSparks()
	{
		this.m_inGameFxLifeSparks = this.CreateFx(base.transform, this.m_fxLifeSparks);
		this.m_inGameFxLifeSparks.transform.localScale = base.transform.localScale;
		this.m_inGameFxLifeSparks.transform.localPosition = this.m_fxLifeSparksAjustPosition;
		this.PlayAllParticleSystem(this.m_inGameFxLifeSparks);
	}

	private GameObject CreateFx(Transform p_transform, GameObject p_fx)
	{
		// Spawned effects are children, so destroying this object also removes any still alive.
		GameObject fx = UnityEngine.Object.Instantiate(p_fx) as GameObject;
		fx.transform.parent = p_transform;
		return fx;
	}

	private void PlayAllParticleSystem(GameObject p_fx)
	{
		// Starts every active particle system in the spawned effect, the root's and those nested
		// below it.
		ParticleSystem[] componentsInChildren = p_fx.GetComponentsInChildren<ParticleSystem>();
		if (componentsInChildren != null && componentsInChildren.Length > 0)
		{
			foreach (ParticleSystem particleSystem in componentsInChildren)
			{
				particleSystem.Play();
			}
		}
	}

	private void DestroyInGameFxLifeWin()
	{
		UnityEngine.Object.Destroy(this.m_inGameFxLifeWin);
	}

	private void DestroyInGameFxLifeSparks()
	{
		UnityEngine.Object.Destroy(this.m_inGameFxLifeSparks);
	}

	private void DestroyFx()
	{
		// After the single-argument Play, m_receiver is null, so the name is never read;
		// DontRequireReceiver ignores a receiver without the method.
		if (this.m_receiver != null && this.m_methodName.Length > 0)
		{
			this.m_receiver.SendMessage(this.m_methodName, SendMessageOptions.DontRequireReceiver);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetLayer(GameObject p_obj, int p_layer)
	{
		if (p_obj != null)
		{
			p_obj.layer = p_layer;
			foreach (Transform child in p_obj.transform)
			{
				child.gameObject.layer = p_layer;
			}
		}
	}

	[SerializeField]
	private int m_fxLayer = 11;

	[SerializeField]
	private GameObject m_fxLifeWin;

	[SerializeField]
	private GameObject m_fxLifeSparks;

	[SerializeField]
	private float m_fxLifeWinDuration;

	[SerializeField]
	private float m_fxLifeSparksDuration;

	/// <summary>
	/// Local offset of the win effect under this object.
	/// </summary>
	[SerializeField]
	private Vector3 m_fxLifeWinAjustPosition = new Vector3(62f, -2.6f, 0f);

	[SerializeField]
	private Vector3 m_fxLifeSparksAjustPosition;

	private Transform m_fxParent;

	private GameObject m_inGameFxLifeWin;

	private GameObject m_inGameFxLifeSparks;

	private GameObject m_receiver;

	private string m_methodName;
}
