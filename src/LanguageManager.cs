/*
 * Loads localized strings from a JSON resource into a key-to-text dictionary for one language and
 * exposes lookups through the static LM shortcut. The singleton is built eagerly and takes the
 * language stored in PlayerPrefs, or one derived from the system language. Reload rebuilds the
 * dictionary without rereading that preference.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public static class LM
{
	public static void Reload()
	{
		LanguageManager.Instance.Reload();
	}
	
	public static string _(string key)
	{
		return LanguageManager.Instance._(key);
	}
}


public class LanguageManager
{
	
    private string _language;
    public List<string> Languages { get; private set; }
    public List<string> LanguageNames { get; private set; }
    private static readonly LanguageManager _instance = new LanguageManager();
    private Dictionary<string, string> _dictionary;

    public static LanguageManager Instance { get { return _instance; } }

    /// <summary>
    /// Setting the language stores it under the Language key, then Load reads it back and rebuilds
    /// the dictionary.
    /// </summary>
    public string Language
    {
        get { return _language; }
        set
        {
            _language = value;
            PlayerPrefs.SetString("Language", _language);
            Load();
        }
    }

    /// <summary>
    /// Any system language not listed, English included, maps to EN.
    /// </summary>
    private string GetSystemLanguage()
    {
        switch(Application.systemLanguage)
        {
            case SystemLanguage.French:
                return "FR";
            case SystemLanguage.Italian:
                return "IT";
            case SystemLanguage.Russian:
                return "RU";
            case SystemLanguage.German:
                return "DE";
            case SystemLanguage.Portuguese:
                return "PT";
            case SystemLanguage.Spanish:
                return "ES";
            case SystemLanguage.Japanese:
                return "JA";
            case SystemLanguage.Korean:
                return "KO";
            default: // English
                return "EN";
        }
    }

    LanguageManager()
    {
        Load();
    }
    
    public void Reload()
    {
	    LoadDictionary();
    }

    void Load()
    {
        _language = PlayerPrefs.GetString("Language", GetSystemLanguage());

        LoadDictionary();
    }

    /// <summary>
    /// The JSON is an array of rows: row 1's field names give the language codes and its values the
    /// display names, and each row's KEY field names a string whose text sits in that language's
    /// field. Rows with an empty KEY are skipped, and a repeated KEY makes Dictionary.Add throw.
    /// </summary>
    void LoadDictionary()
    {
        string data = Resources.Load<TextAsset>("Strings/Strings").text;
        
        // Load dictionary
        JsonData keys = JsonMapper.ToObject(data);

        Languages = new List<string>(keys[1].Keys);
        LanguageNames = new List<string>();
        foreach (string l in Languages)
        {
	        LanguageNames.Add(keys[1][l].ToString());
        }
        if (!Languages.Contains(Language))
        {
            Debug.LogError("Language not found.");
            Language = Languages[1];
        }

        _dictionary = new Dictionary<string, string>();

        for (int i = 0; i < keys.Count; i++)
        {
            string key = keys[i]["KEY"].ToString();
            
            // skip the header
            if (key == string.Empty)
            {
	            continue;
            }
            
            string value = keys[i][Language].ToString();

            _dictionary.Add(key, value);
        }
    }

    /// <summary>
    /// A missing key is returned unchanged, so untranslated strings appear on screen as their keys.
    /// </summary>
    public string GetString(string key)
    {
        string value;
        if (_dictionary.TryGetValue(key, out value))
        {
            return value;
        }
        return key;
    }

    public bool HasString(string key)
    {
        return _dictionary.ContainsKey(key);
    }

    public string _(string key)
    {
        return GetString(key);
    }
}
