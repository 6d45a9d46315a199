using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Gives texts and fonts in the language PausePanel.LanguageIndex names. The texts come from the
/// string table Resources/Localization.tsv: a key column, then one column per language in the
/// order of PausePanel's languages.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    /// <summary>
    /// One font per language, in the same order; a language without one uses the first.
    /// </summary>
    [SerializeField] private List<Font> fonts = new List<Font>();

    public UnityEvent onLocalizationChanged = new UnityEvent();

    private static readonly SystemLanguage[] languages =
    {
        SystemLanguage.English, SystemLanguage.Ukrainian, SystemLanguage.Russian, SystemLanguage.German,
        SystemLanguage.Italian, SystemLanguage.French, SystemLanguage.Spanish, SystemLanguage.ChineseSimplified,
        SystemLanguage.ChineseTraditional, SystemLanguage.Japanese, SystemLanguage.Korean, SystemLanguage.Portuguese,
        SystemLanguage.Finnish
    };

    private readonly Dictionary<string, string[]> strings = new Dictionary<string, string[]>();

    private void Awake()
    {
        instance = this;

        foreach (string line in Resources.Load<TextAsset>("Localization").text.Split('\n'))
        {
            string[] columns = line.TrimEnd('\r').Split('\t');
            strings[columns[0]] = columns;
        }
    }

    /// <summary>
    /// The index of the system language in PausePanel's language order; English for any other.
    /// </summary>
    public static int GetLanguageIndex()
    {
        return Math.Max(0, Array.IndexOf(languages, Application.systemLanguage));
    }

    /// <summary>
    /// The key's text in the current language, or in English where that language has none.
    /// </summary>
    public string GetLocalizedString(string key)
    {
        string[] columns = strings[key];
        int column = PausePanel.LanguageIndex + 1;

        return column > 0 && column < columns.Length && columns[column] != string.Empty ? columns[column] : columns[1];
    }

    /// <summary>
    /// The language's font; with useDefault, a language without its own font gets the first one.
    /// </summary>
    public Font GetFont(int languageIndex, bool useDefault)
    {
        if (languageIndex >= 0 && languageIndex < fonts.Count && fonts[languageIndex] != null)
        {
            return fonts[languageIndex];
        }

        return useDefault && fonts.Count > 0 ? fonts[0] : null;
    }
}
