using System.Collections.Generic;
using UnityEngine;
using ZenvaVio;

/// <summary>
/// Texts of the chosen language, read from the "KEY = value" lines of one text asset a language
/// ("\n" in a value is a line break). Kept across scenes.
/// </summary>
public class Localization : SingletonBehaviour<Localization>
{
	const string LANGUAGE_KEY = "Language";

	/// <summary>
	/// Files read from Resources when no language asset is set, in Option.Language order.
	/// </summary>
	static readonly string[] LANGUAGE_FILES = { "English", "ChineseTraditional", "ChineseSimplified", "Japanese", "Thai", "Indonesian" };

	/// <summary>
	/// One text asset a language, in Option.Language order; its name is the language's name.
	/// </summary>
	public TextAsset[] languages;

	/// <summary>
	/// One font a language, in Option.Language order; a missing one lets labels keep their font.
	/// </summary>
	[SerializeField] Font[] m_fonts;

	Dictionary<string, string> m_texts = new Dictionary<string, string>();
	string m_language = string.Empty;
	int m_languageIndex = -1;

	/// <summary>
	/// Name of the chosen language, empty until one is chosen; an unknown name is ignored.
	/// </summary>
	public string currentLanguage
	{
		get { return m_language; }
		set {
			int index = System.Array.FindIndex(languages, _asset => null != _asset && _asset.name == value);
			if (index < 0) {
				Debug.LogWarning("Language not found: " + value);
				return;
			}
			m_languageIndex = index;
			m_language = value;
			m_texts.Clear();
			foreach (string line in languages[index].text.Split('\n')) {
				int separator = line.IndexOf('=');
				if (separator > 0) {
					m_texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
				}
			}
		}
	}

	public Font currentLanguageFont
	{
		get { return null != m_fonts && 0 <= m_languageIndex && m_languageIndex < m_fonts.Length ? m_fonts[m_languageIndex] : null; }
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if (null == languages || 0 == languages.Length) {
			languages = System.Array.ConvertAll(LANGUAGE_FILES, _name => Resources.Load(_name) as TextAsset);
		}
		LoadPlayerPrefs();
	}

	/// <summary>
	/// The key's text in the chosen language, or the key itself when it has none.
	/// </summary>
	public string Get(string _key)
	{
		string text;
		return null != _key && m_texts.TryGetValue(_key, out text) ? text : _key;
	}

	/// <summary>
	/// Like Get, but also gives the key back when there is no Localization.
	/// </summary>
	public static string TryGet(string _key)
	{
		return null != instance ? instance.Get(_key) : _key;
	}

	/// <summary>
	/// Chooses the saved language, if one was saved.
	/// </summary>
	public void LoadPlayerPrefs()
	{
		string language = PlayerPrefs.GetString(LANGUAGE_KEY, string.Empty);
		if (!string.IsNullOrEmpty(language)) {
			currentLanguage = language;
		}
	}

	public void SetPlayerPrefs()
	{
		PlayerPrefs.SetString(LANGUAGE_KEY, currentLanguage);
	}
}
