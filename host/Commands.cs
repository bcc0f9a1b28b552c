// The host's typed commands (one a line), the NGUI touch events it sends as NGUI's UICamera does, and the text view of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class Commands
{
	readonly TextWriter output;
	GameObject pressed;
	Vector2 pressPoint, lastPoint;

	public Commands(TextWriter output)
	{
		this.output = output;
	}

	public void Execute(string line)
	{
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a[0].StartsWith("#")) return;
		switch (a[0])
		{
			case "wait": Engine.Run(F(a, 1)); break;
			case "send": Send(a); break;
			case "touch": Touch(new Vector2(F(a, 1), F(a, 2)), TouchPhase.Began); Touch(new Vector2(F(a, 1), F(a, 2)), TouchPhase.Ended); break;
			case "drag": Drag(new Vector2(F(a, 1), F(a, 2)), new Vector2(F(a, 3), F(a, 4)), a.Length > 5 ? (int)F(a, 5) : 10); break;
			case "click": Engine.GuiClick(new Vector2(F(a, 1), F(a, 2))); Engine.Step(); break;
			case "key": Engine.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Engine.Step(); break;
			case "type": Engine.TypeText(line.Trim().Substring(4).Trim().Replace("\\b", "\b")); Engine.Step(); break;
			case "show": Show(); break;
			case "quit": Application.Quit(); break;
			default: output.WriteLine("unknown command: " + a[0]); break;
		}
	}

	static float F(string[] a, int i)
	{
		return float.Parse(a[i], CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "send Path" presses the object as NGUI does on a click.
	/// </summary>
	void Send(string[] a)
	{
		if (a.Length != 2)
		{
			output.WriteLine("usage: send PATH");
			return;
		}
		GameObject target = Find(a[1]);
		if (target == null)
		{
			output.WriteLine("no active object " + a[1]);
			return;
		}
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Engine.Step();
	}

	/// <summary>
	/// The first live object whose path ends with the given path ("Play", "PreMatch/Play").
	/// </summary>
	public static GameObject Find(string path)
	{
		return Live().FirstOrDefault(g => ("/" + Path(g)).EndsWith("/" + path));
	}

	public static IEnumerable<GameObject> Live()
	{
		foreach (GameObject root in Engine.Roots)
		{
			foreach (GameObject g in Walk(root.transform))
			{
				yield return g;
			}
		}
	}

	static IEnumerable<GameObject> Walk(Transform t)
	{
		if (!t.gameObject.activeSelf) yield break;
		yield return t.gameObject;
		foreach (Transform child in t)
		{
			foreach (GameObject g in Walk(child)) yield return g;
		}
	}

	public static string Path(GameObject g)
	{
		return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
	}

	void Drag(Vector2 from, Vector2 to, int frames)
	{
		Touch(from, TouchPhase.Began);
		for (int i = 1; i <= frames; i++)
		{
			Touch(Vector2.Lerp(from, to, (float)i / frames), TouchPhase.Moved);
		}
		Touch(to, TouchPhase.Ended);
	}

	/// <summary>
	/// One frame of touch: the engine's input, and NGUI's OnPress/OnDrag/OnClick/OnDrop on the widget
	/// collider under the point.
	/// </summary>
	void Touch(Vector2 p, TouchPhase phase)
	{
		if (phase == TouchPhase.Began) Engine.TouchDown(p);
		else if (phase == TouchPhase.Moved) Engine.TouchMove(p);
		else Engine.TouchUp(p);
		Engine.Step();
		GameObject hit = UIHit(p);
		if (phase == TouchPhase.Began)
		{
			pressed = hit;
			pressPoint = lastPoint = p;
			if (pressed != null) pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		else if (phase == TouchPhase.Moved)
		{
			if (pressed != null) pressed.SendMessage("OnDrag", p - lastPoint, SendMessageOptions.DontRequireReceiver);
			lastPoint = p;
		}
		else if (pressed != null)
		{
			GameObject was = pressed;
			pressed = null;
			was.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (hit == was && Vector2.Distance(p, pressPoint) < 10f) was.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			else if (hit != null && hit != was) hit.SendMessage("OnDrop", was, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The nearest enabled collider under the point among the widgets of the NGUI camera.
	/// </summary>
	static GameObject UIHit(Vector2 p)
	{
		Camera cam = Scenes.UICamera;
		if (cam == null || !cam.gameObject.activeInHierarchy) return null;
		Ray ray = cam.ScreenPointToRay(p);
		RaycastHit hit, best = new RaycastHit();
		float nearest = float.MaxValue;
		foreach (Collider c in cam.transform.root.GetComponentsInChildren<Collider>())
		{
			if (c.enabled && c.Raycast(ray, out hit, float.MaxValue) && hit.distance < nearest)
			{
				nearest = hit.distance;
				best = hit;
			}
		}
		return best.collider != null ? best.collider.gameObject : null;
	}

	/// <summary>
	/// What a player sees and hears: visible labels, sprites, buttons and stones with their screen points, the
	/// music and sound effects playing, and the IMGUI controls drawn last frame.
	/// </summary>
	void Show()
	{
		foreach (GameObject g in Live())
		{
			string what = null;
			UILabel label = g.GetComponent<UILabel>();
			UISprite sprite = g.GetComponent<UISprite>();
			tk2dBaseSprite tk2d = g.GetComponent<tk2dBaseSprite>();
			tk2dTextMesh text = g.GetComponent<tk2dTextMesh>();
			if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) what = "label \"" + label.text.Replace("\n", "\\n") + "\"";
			else if (text != null && !string.IsNullOrEmpty(text.text)) what = "text \"" + text.text + "\"";
			else if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) what = "sprite " + sprite.spriteName;
			else if (tk2d != null && tk2d.enabled && tk2d.CurrentSprite != null && (g.GetComponent<Renderer>() == null || g.GetComponent<Renderer>().enabled)) what = "sprite " + tk2d.CurrentSprite.name;
			if (g.GetComponent<UIButtonMessage>() != null || (g.GetComponent<Collider>() != null && g.GetComponent<UIButton>() != null)) what = (g.GetComponent<UIButton>() != null && !g.GetComponent<UIButton>().isEnabled ? "disabled button" : "button") + (what != null ? " " + what : "");
			if (what == null) continue;
			string at = At(g);
			if (at != null) output.WriteLine(what + " " + Path(g) + " " + at);
		}
		foreach (AudioSource source in Live().SelectMany(g => g.GetComponents<AudioSource>()))
		{
			if (source.isPlaying && source.clip != null && source.volume > 0) output.WriteLine((source.GetComponent<SoundMusicManager>() != null ? "music " : "sound ") + source.clip.name);
		}
		foreach (GuiControl c in Engine.GuiControls)
		{
			output.WriteLine("gui " + c);
		}
	}

	/// <summary>
	/// The screen point of the object, or null when it is off the screen.
	/// </summary>
	static string At(GameObject g)
	{
		Camera cam = Scenes.CameraFor(g);
		if (cam == null) return "";
		Vector3 s = cam.WorldToScreenPoint(g.transform.position);
		if (s.x < 0 || s.y < 0 || s.x > Screen.width || s.y > Screen.height) return null;
		return "(" + Mathf.Round(s.x) + "," + Mathf.Round(s.y) + ")";
	}
}
