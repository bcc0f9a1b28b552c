/*
 * On start, points the reference font at the standard font, then loads the Game scene.
 */
using UnityEngine;

public class FontSelector : MonoBehaviour {
	public UIFont referenceFont;

	public UIFont standardFont;

	private void Start() {
		referenceFont.replacement = standardFont;

		Application.LoadLevel("Game"); }
}
