/*
 * Shows a bonus splash for one BonusTile.BonusType and tells StageManager when the UI animation is
 * over. SetBonusType stores the type and activates the object. InstantiateBonusTypeObject builds a
 * splash under this transform with a type-specific badge object inside it. Finish only raises a
 * flag, and the next Update turns that flag into teardown; ForceFinish tears down at once. Both
 * teardown paths clear StageManager.Instance.IsWaitingForUIAnim, destroy the two spawned objects
 * and deactivate this object.
 */
using System;
using UnityEngine;

public class BonusAnimator : MonoBehaviour
{
	[SerializeField]
	private GameObject splashObject;

	[SerializeField]
	private GameObject x2ComboObject;

	[SerializeField]
	private GameObject lifePlusObject;

	[SerializeField]
	private GameObject shieldObject;

	/// <summary>
	/// Type shown by the current splash; Finish and ForceFinish both reset it to None.
	/// </summary>
	private BonusTile.BonusType type;

	[SerializeField]
	private Vector3 adjustSplashLocalPosition = new Vector3(0f, 345f, 0f);

	/// <summary>
	/// Set by Finish and consumed by Update. Update runs only while the object is active, so a flag
	/// set while inactive is acted on at the first Update after reactivation.
	/// </summary>
	private bool destroyInGameObjects;

	private GameObject inGameSplashObject;

	private GameObject inGametypeObject;

	private void Update()
	{
		if (this.destroyInGameObjects)
		{
			this.destroyInGameObjects = false;
			if (StageManager.Instance != null)
			{
				StageManager.Instance.IsWaitingForUIAnim = false;
			}
			this.DestroyInGameObjects();
			base.gameObject.SetActive(false);
		}
	}

	public void SetBonusType(BonusTile.BonusType type)
	{
		Debug.Log("[BonusAnimator] SetBonusType : type: " + type);
		// None activates nothing, so the wait flag is cleared straight away.
		if (type == BonusTile.BonusType.None)
		{
			if (StageManager.Instance != null)
			{
				StageManager.Instance.IsWaitingForUIAnim = false;
			}
			return;
		}
		this.type = type;
		base.gameObject.SetActive(true);
	}

	public void Finish()
	{
		this.type = BonusTile.BonusType.None;
		this.destroyInGameObjects = true;
	}

	public void ForceFinish()
	{
		this.type = BonusTile.BonusType.None;
		this.destroyInGameObjects = false;
		if (StageManager.Instance != null)
		{
			StageManager.Instance.IsWaitingForUIAnim = false;
		}
		this.DestroyInGameObjects();
		base.gameObject.SetActive(false);
	}

	private void DestroyInGameObjects()
	{
		if (this.inGameSplashObject != null)
		{
			UnityEngine.Object.Destroy(this.inGameSplashObject);
			this.inGameSplashObject = null;
		}
		if (this.inGametypeObject != null)
		{
			UnityEngine.Object.Destroy(this.inGametypeObject);
			this.inGametypeObject = null;
		}
	}

	private void InstantiateBonusTypeObject()
	{
		Debug.Log("[BonusAnimator] InstantiateBonusTypeObject : type: " + this.type);
		if (this.type == BonusTile.BonusType.None)
		{
			return;
		}
		// The splash is parented to this transform with unit scale and placed at
		// adjustSplashLocalPosition, which is (0, 345, 0) by default.
		this.inGameSplashObject = (UnityEngine.Object.Instantiate(this.splashObject, base.transform.position, Quaternion.identity) as GameObject);
		this.inGameSplashObject.transform.parent = base.transform;
		this.inGameSplashObject.transform.localScale = Vector3.one;
		this.inGameSplashObject.transform.localPosition = this.adjustSplashLocalPosition;
		// The badge object is spawned at the splash's "Badge" child with zero local offset; types
		// not listed in the switch get the splash alone.
		Transform badge = this.inGameSplashObject.transform.FindChild("Badge");
		switch (this.type)
		{
		case BonusTile.BonusType.LifePlus:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.lifePlusObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		case BonusTile.BonusType.Shield:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.shieldObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		case BonusTile.BonusType.x2Combo:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.x2ComboObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		}
	}
}
