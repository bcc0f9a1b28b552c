/*
 * Keeps a shared static list of text lines and draws each one as a label below a Clear button on
 * every GUI pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class IlsDebug : MonoBehaviour {
	public static List<string> debugs = new List<string>();

	public static void Insert(string text) {
		debugs.Add(text);
	}

	void OnGUI() {
		if(GUILayout.Button("Clear")) {
			debugs.Clear();
		}
		foreach(string s in debugs) {
			GUILayout.Label(s);
		}
	}

}
