/*
 * Builds a trail of fading copies of a given sprite under this object and destroys them on
 * EndTrail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FXMotionTrail : MonoBehaviour
{
	public void StartTrail(tk2dSprite v_trailSprite)
	{
		this.m_trailSprite = v_trailSprite;
		this.CreateTrailObjects();
	}

	public void EndTrail()
	{
		this.DestroyAllTrailObjects();
		this.m_trailSprite = null;
	}

	private void CreateTrailObjects()
	{
		Vector3 offset = this.m_addPosition;
		// Each copy sits one more step of m_addPosition from the source and keeps a fraction of
		// the previous alpha; source alpha 1, decrease 0.5 and count 3 give alphas 0.5, 0.25 and
		// 0.125 at 1, 2 and 3 steps.
		float trailAlpha = this.m_trailSprite.color.a - this.m_trailSprite.color.a * this.m_alphaDecrease;
		for (int i = 0; i < this.m_count; i++)
		{
			Color color = new Color(this.m_trailSprite.color.r, this.m_trailSprite.color.g, this.m_trailSprite.color.b, trailAlpha);
			Vector3 position = this.m_trailSprite.transform.localPosition + offset;
			// Instantiate clones the whole sprite object, so each copy carries the source's other
			// components too.
			tk2dSprite trailCopy = UnityEngine.Object.Instantiate(this.m_trailSprite) as tk2dSprite;
			trailCopy.transform.parent = base.transform;
			trailCopy.transform.localPosition = position;
			trailCopy.color = color;
			this.m_inGameTrailSprites.Add(trailCopy);
			offset += this.m_addPosition;
			trailAlpha -= trailAlpha * this.m_alphaDecrease;
		}
	}

	private void DestroyAllTrailObjects()
	{
		if (this.m_inGameTrailSprites != null && this.m_inGameTrailSprites.Count > 0)
		{
			foreach (tk2dSprite tk2dSprite in this.m_inGameTrailSprites)
			{
				UnityEngine.Object.Destroy(tk2dSprite.gameObject);
			}
			this.m_inGameTrailSprites.Clear();
		}
	}

	private tk2dSprite m_trailSprite;

	[SerializeField]
	private int m_count = 3;

	[SerializeField]
	private float m_alphaDecrease = 0.5f;

	[SerializeField]
	private Vector3 m_addPosition = new Vector3(0f, 10f, 1f);

	/// <summary>
	/// Holds the copies made since the last EndTrail; calling StartTrail again without EndTrail
	/// adds more.
	/// </summary>
	private List<tk2dSprite> m_inGameTrailSprites = new List<tk2dSprite>();
}
