/*
 * Scales the object once at Start: by largerScaleMultiplier when width divided by height is at
 * least 2/3 (768×1024 gives 0.75), otherwise by smallerScaleMultiplier.
 */
using UnityEngine;

public class UIScreenScale : MonoBehaviour {
	public float largerScaleMultiplier = 0.85f;
	public float smallerScaleMultiplier = 0.75f;

	private void Start() {
		float ratio = (float)Screen.width / (float)Screen.height;
		if (ratio >= ((2f/3f))) {
			transform.localScale *= largerScaleMultiplier;
		}
		else {
			transform.localScale *= smallerScaleMultiplier;
		}
	}
}
