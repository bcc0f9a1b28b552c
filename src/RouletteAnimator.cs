/*
 * Shows the splash for a MysteryTile.MysteryResult and hands trap results on to the HUD when it
 * ends. Callers activate it with SetActive and set the result with SetBonusType.
 * InstantiateBonusTypeObject builds the splash with the result's badge object, or finishes at once
 * for None. Finish raises the static OnFinished immediately but leaves teardown to the next
 * Update, which starts UIHud's trap animation for trap results, clears the result and destroys the
 * spawned objects. ForceFinish tears down at once with no trap animation.
 */
using System;
using UnityEngine;

public class RouletteAnimator : MonoBehaviour
{
	[SerializeField]
	private GameObject splashObject;

	[SerializeField]
	private GameObject x2ComboObject;

	[SerializeField]
	private GameObject lifePlusObject;

	[SerializeField]
	private GameObject shieldObject;

	[SerializeField]
	private GameObject trapDamageObject;

	[SerializeField]
	private GameObject trapSlowObject;

	[SerializeField]
	private GameObject trapSnareObject;

	[SerializeField]
	private GameObject reverseObject;

	[SerializeField]
	private GameObject doubleDiceRollObject;

	private MysteryTile.MysteryResult type;

	[SerializeField]
	private Vector3 adjustSplashLocalPosition = new Vector3(0f, 345f, 0f);

	private bool destroyInGameObjects;

	private GameObject inGameSplashObject;

	private GameObject inGametypeObject;

	/// <summary>
	/// Static, so every subscriber hears the finish of any RouletteAnimator instance.
	/// </summary>
	public static event Action OnFinished;

	private void Update()
	{
		if (this.destroyInGameObjects)
		{
			this.destroyInGameObjects = false;
			// Damage and slow traps leave IsWaitingForUIAnim set; only a snare or a non-trap
			// result clears it here.
			if (this.type == MysteryTile.MysteryResult.TrapDamage || this.type == MysteryTile.MysteryResult.TrapSlow)
			{
				UIHud.FindObjectOfType<UIHud>().StartTrapAnimation(this.type);
			}
			else
			{
				if (this.type == MysteryTile.MysteryResult.TrapSnare)
				{
					UIHud.FindObjectOfType<UIHud>().StartTrapAnimation(this.type);
				}
				if (StageManager.Instance != null)
				{
					StageManager.Instance.IsWaitingForUIAnim = false;
				}
			}
			// Cleared only after the trap check above, which needs the result.
			this.type = MysteryTile.MysteryResult.None;
			this.DestroyInGameObjects();
			base.gameObject.SetActive(false);
		}
	}

	public void SetActive()
	{
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only stores the result; it neither activates the object nor builds anything.
	/// </summary>
	public void SetBonusType(MysteryTile.MysteryResult type)
	{
		this.type = type;
	}

	public void Finish()
	{
		this.destroyInGameObjects = true;
		// Subscribers are told before the spawned objects are gone, since teardown waits for the
		// next Update.
		if (RouletteAnimator.OnFinished != null)
		{
			RouletteAnimator.OnFinished();
		}
	}

	public void ForceFinish()
	{
		this.destroyInGameObjects = false;
		if (StageManager.Instance != null)
		{
			StageManager.Instance.IsWaitingForUIAnim = false;
		}
		this.type = MysteryTile.MysteryResult.None;
		// No trap animation starts on this path, whatever the result was.
		this.DestroyInGameObjects();
		base.gameObject.SetActive(false);
		if (RouletteAnimator.OnFinished != null)
		{
			RouletteAnimator.OnFinished();
		}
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
		if (this.type == MysteryTile.MysteryResult.None)
		{
			// None goes through Finish, so OnFinished fires and the next Update releases the wait
			// flag and hides the object without building a splash.
			this.Finish();
			return;
		}
		this.inGameSplashObject = (UnityEngine.Object.Instantiate(this.splashObject, base.transform.position, Quaternion.identity) as GameObject);
		this.inGameSplashObject.transform.parent = base.transform;
		this.inGameSplashObject.transform.localScale = Vector3.one;
		// Same layout as the bonus splash: child of this transform, unit scale, offset (0, 345, 0)
		// by default.
		this.inGameSplashObject.transform.localPosition = this.adjustSplashLocalPosition;
		// Each listed result places its own prefab at the splash's "Badge" child with zero local
		// offset.
		Transform badge = this.inGameSplashObject.transform.FindChild("Badge");
		switch (this.type)
		{
		case MysteryTile.MysteryResult.LifePlus:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.lifePlusObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		case MysteryTile.MysteryResult.Shield:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.shieldObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		case MysteryTile.MysteryResult.x2Combo:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.x2ComboObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		case MysteryTile.MysteryResult.DoubleDiceRoll:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.doubleDiceRollObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		case MysteryTile.MysteryResult.TrapDamage:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.trapDamageObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		case MysteryTile.MysteryResult.TrapSlow:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.trapSlowObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		case MysteryTile.MysteryResult.TrapSnare:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.trapSnareObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		case MysteryTile.MysteryResult.Reverse:
			this.inGametypeObject = (UnityEngine.Object.Instantiate(this.reverseObject, badge.position, Quaternion.identity) as GameObject);
			this.inGametypeObject.transform.parent = badge;
			this.inGametypeObject.transform.localScale = Vector3.one;
			this.inGametypeObject.transform.localPosition = Vector3.zero;
			break;
		}
	}
}
