// Stand-in for 2D Toolkit 2.x sprite collections: definitions, textures, and building a collection from TexturePacker's 2D Toolkit export.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	public int materialId;
	// Corners in texture space (v up): bottom-left, bottom-right, top-left, top-right of the sprite.
	public Vector2[] uvs;
	// { center, size } in local units: trimmed and untrimmed.
	public Vector3[] boundsData = { Vector3.zero, Vector3.zero };
	public Vector3[] untrimmedBoundsData = { Vector3.zero, Vector3.zero };
}

public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 1f;

	// A tk2dCamera shows one pixel per world unit.
	public static tk2dSpriteCollectionSize ForTk2dCamera() { return new tk2dSpriteCollectionSize(); }
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Texture[] textures = new Texture[0];

	public int GetSpriteIdByName(string name, int defaultValue = 0)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		return defaultValue;
	}

	// Export text: "key:value" lines; header w/h (texture size), then sprites separated by "~" lines,
	// each with n (name), r (1 = rotated), s (x y w h of the frame, top-left origin, unrotated size)
	// and o (x y w h: trim offset and untrimmed size).
	public static tk2dSpriteCollectionData CreateFromTexturePacker(tk2dSpriteCollectionSize size, string texturePackerText, Texture texture)
	{
		var defs = new List<tk2dSpriteDefinition>();
		float texW = texture.width, texH = texture.height, unit = 1f / size.pixelsPerMeter;
		bool header = true, rotated = false;
		string name = null;
		float[] frame = null, trim = null;

		Action flush = () =>
		{
			if (name != null && frame != null)
			{
				float x = frame[0], y = frame[1], w = frame[2], h = frame[3];
				float rw = rotated ? h : w, rh = rotated ? w : h;
				float u0 = x / texW, u1 = (x + rw) / texW, v0 = 1f - (y + rh) / texH, v1 = 1f - y / texH;
				float ox = trim != null ? trim[0] : 0f, oy = trim != null ? trim[1] : 0f;
				float sw = trim != null ? trim[2] : w, sh = trim != null ? trim[3] : h;
				var def = new tk2dSpriteDefinition { name = name, materialId = 0 };
				def.uvs = rotated
					? new[] { new Vector2(u0, v1), new Vector2(u0, v0), new Vector2(u1, v1), new Vector2(u1, v0) }
					: new[] { new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u0, v1), new Vector2(u1, v1) };
				def.boundsData = new[] { new Vector3(ox + w / 2f - sw / 2f, sh / 2f - oy - h / 2f, 0f) * unit, new Vector3(w, h, 0f) * unit };
				def.untrimmedBoundsData = new[] { Vector3.zero, new Vector3(sw, sh, 0f) * unit };
				defs.Add(def);
			}
			name = null; frame = trim = null; rotated = false;
		};

		foreach (string raw in texturePackerText.Split('\n'))
		{
			string line = raw.Trim();
			if (line.StartsWith("~")) { if (!header) flush(); header = false; continue; }
			int colon = line.IndexOf(':');
			if (colon <= 0) continue;
			string key = line.Substring(0, colon).Trim(), val = line.Substring(colon + 1).Trim();
			if (header)
			{
				if (key == "w") texW = float.Parse(val, CultureInfo.InvariantCulture);
				else if (key == "h") texH = float.Parse(val, CultureInfo.InvariantCulture);
			}
			else if (key == "n") name = val;
			else if (key == "r") rotated = val == "1";
			else if (key == "s") frame = Numbers(val);
			else if (key == "o") trim = Numbers(val);
		}
		flush();

		var go = new GameObject("SpriteCollection");
		var data = go.AddComponent<tk2dSpriteCollectionData>();
		data.spriteDefinitions = defs.ToArray();
		data.textures = new[] { texture };
		return data;
	}

	static float[] Numbers(string s)
	{
		string[] parts = s.Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		var r = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++) r[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		return r.Length >= 4 ? r : null;
	}
}
