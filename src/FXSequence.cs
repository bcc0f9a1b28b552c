/*
 * Plays a list of effect prefabs one after another under this object. Each entry is instantiated
 * at its offset and given an FXDestroyer. Update moves to the next entry once that entry's
 * duration has passed since it started. The shared state is m_currentFX and m_initFXTime, and a
 * Play overload must run first. After the last entry the object is either destroyed or stopped and
 * rewound to the first entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class FXSequence : MonoBehaviour 
{
	[SerializeField] protected int m_fxLayer = 11;
	[SerializeField] protected List<FX> m_fx = new List<FX>();


	protected bool m_destroyAtEnd;
	protected bool m_isPlaying;
	protected int m_currentFX;
	protected float m_initFXTime;
	protected float m_currentFXTime;

	#region MONOBEHAVIOUR
	/// <summary>
	/// Copies each entry's authored duration into m_fxUseDuration, which is the value Update and
	/// InitCurrentFX actually read.
	/// </summary>
	protected virtual void Awake()
	{
		if(m_fx != null && m_fx.Count > 0)
		{
			foreach (FX f in m_fx) 
			{
				f.m_fxUseDuration = f.m_fxDuration;
			}
		}
	}

	protected virtual void Update()
	{
		if(m_isPlaying)
		{
			m_currentFXTime = Time.time - m_initFXTime;

			// Example: with durations 1.5 and 2 and a start at time 10, the second entry spawns on
			// the first frame at or after 11.5. This assumes m_fx is non-empty while playing.
			if(m_currentFXTime >= m_fx[m_currentFX].m_fxUseDuration)
			{
				m_currentFX ++;

				//Play next Current fx
				if(m_currentFX < m_fx.Count)
				{
					InitCurrentFX();
				}
				else
				{
					if(m_destroyAtEnd)
					{
						Destroy(gameObject);
					}
					else
					{
						m_isPlaying = false;
						// Rewinding the index lets a later Play start again from the first entry.
						m_currentFX = 0;
					}
				}
			}
		}
	}
	#endregion

	#region PLAY
	public virtual void Play()
	{
		m_isPlaying = true;
		InitCurrentFX();
	}

	/// <summary>
	/// m_destroyAtEnd is kept afterwards, so later Play calls without it reuse the last value.
	/// </summary>
	public void Play(Transform p_fxParent, bool p_destroyAtEnd)
	{
		m_destroyAtEnd = p_destroyAtEnd;
		Play(p_fxParent);
	}

	public void Play(Transform p_fxParent)
	{
		// The container takes its parent's local scale and is centred on it before the first entry
		// spawns.
		transform.parent = p_fxParent;
		transform.localScale = p_fxParent.localScale;
		transform.localPosition = Vector3.zero;

		m_isPlaying = true;
		InitCurrentFX();
	}
	#endregion

	protected void InitCurrentFX()
	{
		m_initFXTime = Time.time;
		FX fx = m_fx[m_currentFX];
		CreateFx(transform, fx.m_fx, fx.m_fxAjustPosition, fx.m_fxUseDuration);
	}

	#region FX UTILS
	protected GameObject CreateFx(Transform p_transform, GameObject p_fx, Vector3 p_ajustPosition, float p_fxDuration)
	{
		// The instance copies p_transform's local scale and sits at the entry's offset relative to
		// it.
		GameObject currentFxObj = Instantiate(p_fx) as GameObject;
		currentFxObj.transform.parent = p_transform;

		currentFxObj.transform.localScale = p_transform.localScale;
		currentFxObj.transform.localPosition = p_ajustPosition;
		
		FXDestroyer destroyer = currentFxObj.AddComponent<FXDestroyer>();
		destroyer.StartLifeTime(p_fxDuration);

		return currentFxObj;
	}

	/// <summary>
	/// Only the object and its direct children are changed; deeper descendants keep their layer.
	/// </summary>
	protected void SetLayer(GameObject p_obj, int p_layer)
	{
		if(p_obj != null)
		{
			p_obj.layer = p_layer;
			foreach (Transform t in p_obj.transform) 
			{
				t.gameObject.layer = p_layer;
			}
		}
	}
	#endregion

	#region CLEAR
	protected void ClearTransformRoot(Transform p_transformRoot)
	{
		// Children are first gathered into a list and destroyed in a second pass.
		List<GameObject> childs = new List<GameObject>();

		foreach (Transform t in p_transformRoot) 
		{
			childs.Add(t.gameObject);	
		}

		childs.ForEach (delegate(GameObject child) {
			Destroy (child);
		});
	}
	#endregion

	/// <summary>
	/// Editor context-menu entry that starts the sequence without reparenting or changing
	/// m_destroyAtEnd.
	/// </summary>
	[ContextMenu("TestPlay")]
	protected void TestPlay()
	{
		m_isPlaying = true;
		InitCurrentFX();
	}

	#region INTERN CLASS
	[Serializable]
	public class FX
	{
		public GameObject m_fx;
		public float m_fxDuration;
		public Vector3 m_fxAjustPosition;
		/// <summary>
		/// Runtime copy of m_fxDuration, filled in by Awake.
		/// </summary>
		[HideInInspector] public float m_fxUseDuration;
	}
	#endregion
}
