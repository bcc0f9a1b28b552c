using UnityEngine;

public static class tk2dUITime
{
	private static double lastRealTime = 0.0f;
	private static float _deltaTime = 1.0f / 60.0f; // default something

	public static float deltaTime { get { return _deltaTime; } }

	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		// Seeds the first frame with Unity's largest allowed step, not the 1/60 default.
		_deltaTime = Time.maximumDeltaTime;
	}

	public static void Update()
	{
		double t = Time.realtimeSinceStartup;
		if (Time.timeScale < 0.001f)
		{
			// special in editor case while paused
			// Unity doesn't update deltaTime while paused, and clamps it while running
			_deltaTime = Mathf.Min(1.0f / 15.0f, (float)(t - lastRealTime)); // use real time clamped to 1/15 second
		}
		else
		{
			// Undoes time scaling: 0.008 s at timeScale 0.5 becomes 0.016 s.
			_deltaTime = Time.deltaTime / Time.timeScale; // calculate unscaled time in case of slomo
		}
		// Set on both branches, so the paused-case gap always covers just one frame.
		lastRealTime = t;
	}
}
