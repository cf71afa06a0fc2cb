/*
 * Loads a JSON resource of per-language text into nested dictionaries at Awake, then looks up
 * strings for the device language and falls back to English.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

    public class localizationManager : MonoBehaviour
    {
	private Dictionary<string,Dictionary<string,string>> m_locTxt;

        private void Awake()
        {
		// Initialize dictionary
		m_locTxt = new Dictionary<string,Dictionary<string,string>>();
		// Populate dictionary
		populateDict();
        }

	void populateDict()
	{
    		// Each top-level entry holds a language name under "l" and a "translation" array of
    		// k/v pairs. Dictionary.Add throws on a repeated language or key.
    		TextAsset data = Resources.Load("gametxtloc") as TextAsset;
		JSONNode json = JSON.Parse(data.text);
		   for (int i = 0; i < json.Count; i++)
		   {
			// Initialize temp dictionary
			Dictionary<string,string> tempDict = new Dictionary<string,string>();

			JSONArray tempArray = json[i]["translation"].AsArray;

			// Populate temp dictionary
			for(int j = 0; j < tempArray.Count; j++)
			{
				tempDict.Add(tempArray[j]["k"],tempArray[j]["v"]);
			}

			m_locTxt.Add(json[i]["l"],tempDict);
		   }
	}

	public string getText(string aKey)
	{
	string selectedLan = Application.systemLanguage.ToString();

		// Table names are compared with SystemLanguage enum names such as "German". A language
		// with no table uses the English one.
		if(!m_locTxt.ContainsKey(selectedLan))
			selectedLan = SystemLanguage.English.ToString ();

	return m_locTxt[selectedLan][aKey];
	}
    }
