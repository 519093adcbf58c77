/*
 * Holds the game's localized strings as a static key-to-text table built from the languageData
 * array of Data/data, in the language named by GameManager.Instance.defaultLanguage. One
 * Initialize overload loads and parses that resource itself; the other takes an already parsed
 * document, as GameDataBase.LoadData passes in. Each overload replaces the table completely.
 * GetString returns the [STRING] placeholder for unknown keys or before initialization, while
 * GetStringOrOrgString returns the key itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class StringDatabase : MonoBehaviour
{
	public static string NOT_FOUND_STRING { get { return "[STRING]"; } }
	private static Dictionary<string, string> languages;

	/// <summary>
	/// Initialize local string from data file.
	/// </summary>
	public static bool Initialize()
	{
		languages = new Dictionary<string, string>();

		TextAsset textAsset = Common.ResourceLoad("Data/data", FileType.json, true) as TextAsset;
		JsonData jsonData = JsonMapper.ToObject(textAsset.text);

		jsonData = jsonData["languageData"];
		Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)", jsonData.Count));
		for (int i = 0; i < jsonData.Count; ++i)
		{
			try
			{
				// If the default-language column cannot be read as a string, the English column is
				// used; a repeated StrKey keeps the last value.
				languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][GameManager.Instance.defaultLanguage.ToString()];
			}
			catch (Exception)
			{
				languages[(string)jsonData[i]["StrKey"]] = (string)jsonData[i][LanguageType.English.ToString()];
			}
		}
		Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).", jsonData.Count));

		return true;
	}

	/// <summary>
	/// Initialize local string from loaded json data.
	/// </summary>
	public static bool Initialize(JsonData data)
	{
		languages = new Dictionary<string, string>();

		// A document without a languageData array throws here, so this overload never gets to
		// return false for it.
		data = data["languageData"];
		Debug.Log(string.Format("Start LanguageData. Total Count [{0}] (Data/LanguageData)", data.Count));
		for (int i = 0; i < data.Count; ++i)
		{
			try
			{
				languages[(string)data[i]["StrKey"]] = (string)data[i][GameManager.Instance.defaultLanguage.ToString()];
			}
			catch (Exception)
			{
				languages[(string)data[i]["StrKey"]] = (string)data[i][LanguageType.English.ToString()];
			}
		}
		Debug.Log(string.Format("Complete LanguageData. Total Count [{0}] (Data/LanguageData).", data.Count));

		return true;
	}

	public static string GetString(string strKey, object arg = null)
	{
		string valString = NOT_FOUND_STRING;
		if (languages != null && languages.ContainsKey(strKey))
		{
			valString = languages[strKey];
		}

		// Each literal backslash-n sequence in the stored text becomes a real newline, and the
		// placeholder passes through unchanged.
		return valString.Replace("\\n", "\n");
	}

	public static string GetStringOrOrgString(string strKey)
	{
		string valString = NOT_FOUND_STRING;
		if (languages != null && languages.ContainsKey(strKey))
		{
			valString = languages[strKey];
		}

		if (valString == NOT_FOUND_STRING)
			return strKey;

		return valString.Replace("\\n", "\n");
	}
}
