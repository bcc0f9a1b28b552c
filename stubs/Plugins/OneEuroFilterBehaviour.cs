// Stand-in for the OneEuroFilterBehaviour component: the pointer position smoothed by a 1-euro filter (Casiez et al.).
using UnityEngine;

public class OneEuroFilterBehaviour : MonoBehaviour
{
	public float minCutoff = 1f;
	public float beta = 0f;
	public float dCutoff = 1f;

	Vector3 value, derivative;
	bool started;

	public Vector3 TouchPosition { get { return value; } }

	public void SetStartPosition(Vector3 position)
	{
		value = position;
		derivative = Vector3.zero;
		started = true;
	}

	void Update()
	{
		Vector3 x = Input.mousePosition;
		float dt = Time.deltaTime;
		if (!started) { SetStartPosition(x); return; }
		if (dt <= 0f) return;
		Vector3 dx = (x - value) / dt;
		derivative = Vector3.Lerp(derivative, dx, Alpha(dCutoff, dt));
		float cutoff = minCutoff + beta * derivative.magnitude;
		value = Vector3.Lerp(value, x, Alpha(cutoff, dt));
	}

	static float Alpha(float cutoff, float dt)
	{
		float tau = 1f / (2f * Mathf.PI * cutoff);
		return 1f / (1f + tau / dt);
	}
}
