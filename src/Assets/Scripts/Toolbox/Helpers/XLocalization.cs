/*
 * Holds one text table; the first Get loads the language named in Settings, so Settings.Load must
 * come first, and setting language reloads at once.
 */
using UnityEngine;
using System.Collections.Generic;

// Texts from the language file Resources/Languages/<language> ("key=value" lines)
public static class XLocalization
{
	public static bool localizationLoaded;
	private static string currentLanguage;
	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	public static string language
	{
		get { return currentLanguage; }
		set { currentLanguage = value; Load(); }
	}

	// an unknown key returns the key itself
	public static string Get(string aKey)
	{
		if (!localizationLoaded)
			language = Settings.gameSpecifics.language;
		string text;
		return texts.TryGetValue(aKey, out text) ? text : aKey;
	}

	private static void Load()
	{
		texts.Clear();
		TextAsset file = Resources.Load<TextAsset>("Languages/" + currentLanguage);
		if (file != null)
		{
			foreach (string line in file.text.Split('\n'))
			{
				int index = line.IndexOf('=');
				// Index above 0 skips lines with no '=' or no key; e.g. "Play = Start\r" splits at
				// its first '=' and stores Play as Start.
				if (index > 0)
					texts[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
			}
		}
		else
			Debug.LogWarning("[XLocalization] No language file Resources/Languages/" + currentLanguage);
		// Set even without a file, so Get then returns keys without retrying.
		localizationLoaded = true;
		Debug.Log("[XLocalization] Language " + currentLanguage + " loaded: " + texts.Count + " texts.");
	}
}
