/*
 * Starts a one-shot timer at Awake, Start or OnEnable, depending on startWhen, and checks it each
 * frame in Update. Once duration seconds of Time.time have passed, it can send a message to the
 * target, deactivate its own object and destroy it, in that order.
 */
using UnityEngine;

public class TimerUtils : MonoBehaviour
{
	public enum StartTimerType {Awake, Start, OnEnable}

	[SerializeField]
	private StartTimerType startWhen;
	[SerializeField]
	private float duration;

	[SerializeField]
	private GameObject target;
	[SerializeField]
	private string method;

	[SerializeField]
	private bool ignoreGamePause;
	[SerializeField]
	private bool sendMessage;
	[SerializeField]
	private bool disableWhenFinish;
	[SerializeField]
	private bool destroyWhenFinish;

	/// <summary>
	/// Set by the chosen lifecycle method and cleared when the timer fires. In OnEnable mode the
	/// timer restarts on every enable; in the other modes it fires once.
	/// </summary>
	private bool init = false;
	private float initTime;
	private float currTime;


	void Awake()
	{
		if(startWhen == StartTimerType.Awake)
		{
			init = true;
			initTime = Time.time;
		}
	}

	void Start()
	{
		if(startWhen == StartTimerType.Start)
		{
			init = true;
			initTime = Time.time;
		}
	}

	void OnEnable()
	{
		if(startWhen == StartTimerType.OnEnable)
		{
			init = true;
			initTime = Time.time;
		}
	}


	void Update()
	{
		// Requires StageManager.Instance to exist unless ignoreGamePause is set. While paused, the
		// check is skipped, but the elapsed time is still measured from initTime.
		if(!ignoreGamePause && StageManager.Instance.IsPause){return;}
		if(!init){return;}

		currTime = Time.time - initTime;
		if(currTime >= duration)
		{
			init = false;

			SendMenssageOption();
			DisableWhenFinishOption();
			DestroyWhenFinishOption();
		}
	}

	private void SendMenssageOption()
	{
		if(!sendMessage || target == null || string.IsNullOrEmpty(method)){return;}
		// DontRequireReceiver means no error is logged if no component on target has a method with
		// that name.
		target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	private void DisableWhenFinishOption()
	{
		if(!disableWhenFinish){return;}
		gameObject.SetActive(false);
	}

	private void DestroyWhenFinishOption()
	{
		if(!destroyWhenFinish){return;}
		Destroy(gameObject);
	}
}
