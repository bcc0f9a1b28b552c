// Stand-in for NGUI's Localization: the project ships no localization table, so a key is its own text.
public static class Localization
{
	public static string Localize(string key) { return key; }
}
