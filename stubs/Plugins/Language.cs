// Stand-in for the localisation package's Language/LanguageCode (string tables per language).
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode
{
	EN,
	DE,
	ES,
	FR,
	JP
}

// Strings come from the TextAsset Languages/<CODE> (e.g. Assets/Game/Resources/Languages/EN.txt),
// one "KEY=value" a line; "\n" in a value is a line break, blank lines and lines starting with '#'
// are skipped. A language with no file reads the EN file; a key with no string comes back as the key.
public static class Language
{
	private static LanguageCode _current;
	private static Dictionary<string, string> _strings;

	public static LanguageCode CurrentLanguage()
	{
		if (_strings == null) Load();
		return _current;
	}

	public static string Get(string key)
	{
		if (_strings == null) Load();
		string value;
		if (key != null && _strings.TryGetValue(key, out value)) return value;
		return key;
	}

	private static void Load()
	{
		_current = FromSystemLanguage(Application.systemLanguage);
		_strings = new Dictionary<string, string>();
		TextAsset file = (TextAsset)Resources.Load("Languages/" + _current, typeof(TextAsset));
		if (file == null) file = (TextAsset)Resources.Load("Languages/" + LanguageCode.EN, typeof(TextAsset));
		if (file == null)
		{
			Debug.LogWarning("Language: no string file under Languages/ for " + _current);
			return;
		}
		foreach (string raw in file.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int eq = line.IndexOf('=');
			if (line.TrimStart().StartsWith("#") || eq < 0) continue;
			_strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	private static LanguageCode FromSystemLanguage(SystemLanguage language)
	{
		switch (language)
		{
		case SystemLanguage.German: return LanguageCode.DE;
		case SystemLanguage.Spanish: return LanguageCode.ES;
		case SystemLanguage.French: return LanguageCode.FR;
		case SystemLanguage.Japanese: return LanguageCode.JP;
		default: return LanguageCode.EN;
		}
	}
}
