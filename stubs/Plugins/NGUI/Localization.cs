// Stand-in for NGUI's Localization: on first use reads the language file Resources "English" (NGUI's format: "KEY = Value"
// a line, \n a line break, // comments) into a table; a key the table lacks is its own text, as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> table;

	public static string Localize(string key)
	{
		if (table == null)
		{
			table = new Dictionary<string, string>();
			TextAsset file = Resources.Load("English") as TextAsset;
			foreach (string line in file != null ? file.text.Split('\n') : new string[0])
			{
				string[] split = line.Split(new[] { '=' }, 2);
				if (split.Length == 2 && !line.StartsWith("//")) table[split[0].Trim()] = split[1].Trim().Replace("\\n", "\n");
			}
		}
		string value;
		return table.TryGetValue(key, out value) ? value : key;
	}
}
