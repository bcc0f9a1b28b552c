// Stand-in for NGUI 2.x UITweener and TweenPosition/TweenScale/TweenColor: eased tweens on unscaled time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool mStarted;
	float mStartTime, mLastReal, mDuration, mAmountPerDelta = 1f, mFactor;

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	protected virtual void OnEnable() { mLastReal = Time.realtimeSinceStartup; }
	void Start() { Update(); }

	/// <summary>
	/// NGUI's tweener follows unscaled time only while its ignoreTimeScale switch is on, which is
	/// its default; this stub has no such switch, so a change of Time.timeScale never slows or
	/// speeds a tween.
	/// </summary>
	void Update()
	{
		float now = Time.realtimeSinceStartup, delta = Mathf.Max(0f, now - mLastReal);
		mLastReal = now;
		if (!mStarted) { mStarted = true; mStartTime = now + delay; }
		if (now < mStartTime) return;

		mFactor += amountPerDelta * delta;
		// Each tween here plays once and turns itself off at the end, whereas NGUI's tweener can
		// also loop or ping-pong according to its style.
		if (mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
		else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
			case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
			case Method.EaseInOut: val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI); break;
		}
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}

	protected void FinishAtOnce(float duration)
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.transform.localPosition;
		comp.to = pos;
		comp.FinishAtOnce(duration);
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.transform.localScale;
		comp.to = scale;
		comp.FinishAtOnce(duration);
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	public Color color
	{
		get
		{
			UIWidget w = GetComponentInChildren<UIWidget>();
			if (w != null) return w.color;
			return renderer != null ? renderer.material.color : Color.black;
		}
		set
		{
			UIWidget w = GetComponentInChildren<UIWidget>();
			if (w != null) w.color = value;
			else if (renderer != null) renderer.material.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		comp.FinishAtOnce(duration);
		return comp;
	}
}
