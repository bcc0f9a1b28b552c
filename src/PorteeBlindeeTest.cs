/*
 * Copies the open flag into the Animator's "Open" bool every frame.
 */
using UnityEngine;

public class PorteeBlindeeTest : MonoBehaviour {
	public bool open;
	public Animator anim;
	void Update () {
		anim.SetBool ("Open", open);
	}
}
