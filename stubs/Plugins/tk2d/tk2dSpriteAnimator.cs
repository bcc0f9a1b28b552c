// Stand-in for 2D Toolkit 2.x sprite animation: clips of sprite frames, libraries, and the animator that steps them by fps.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	/// <summary>
	/// Only Loop and Once exist here; 2D Toolkit's clips also offer wrap modes such as PingPong,
	/// LoopSection and Single.
	/// </summary>
	public enum WrapMode { Loop, Once }

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (var c in clips) if (c != null && c.name == name) return c;
		return null;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimation library;
	[SerializeField] int defaultClipId;

	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	int currentFrame = -1;
	bool playing;

	public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
	public tk2dSpriteAnimationClip DefaultClip
	{
		get { return library != null && defaultClipId >= 0 && defaultClipId < library.clips.Length ? library.clips[defaultClipId] : null; }
	}

	public tk2dSpriteAnimationClip GetClipByName(string name) { return library != null ? library.GetClipByName(name) : null; }

	public void Play() { Play(currentClip ?? DefaultClip); }

	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = GetClipByName(name);
		if (clip == null) Debug.LogError("Unable to find clip named '" + name + "' in library");
		else Play(clip);
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null) return;
		currentClip = clip;
		clipTime = 0f;
		currentFrame = -1;
		playing = true;
		SetFrame(0);
	}

	public void Stop() { playing = false; }

	public void StopAndResetFrame()
	{
		if (currentClip != null) { currentFrame = -1; SetFrame(0); }
		Stop();
	}

	public void UpdateAnimation(float deltaTime)
	{
		if (!playing || currentClip == null || currentClip.frames.Length == 0) return;
		clipTime += deltaTime * currentClip.fps;
		int n = currentClip.frames.Length, frame = (int)clipTime;
		// Only Loop wraps; any other clip stops on its last frame and raises no completion event,
		// unlike 2D Toolkit's AnimationCompleted callback.
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) frame %= n;
		else if (frame >= n) { frame = n - 1; playing = false; }
		SetFrame(frame);
	}

	public virtual void LateUpdate() { UpdateAnimation(Time.deltaTime); }

	void SetFrame(int frame)
	{
		if (frame == currentFrame || frame >= currentClip.frames.Length) return;
		currentFrame = frame;
		tk2dSpriteAnimationFrame f = currentClip.frames[frame];
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && f != null) sprite.SetSprite(f.spriteCollection, f.spriteId);
	}
}
