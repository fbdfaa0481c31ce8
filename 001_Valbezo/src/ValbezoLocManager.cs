/*
 * Keeps one static key-to-text map for the active language, loaded lazily on the first lookup or
 * added entry. InitAvailableLanguage reads the language list resource into a language-to-suffix
 * map. GetSuffix picks the suffix for the system or forced language, with fallbacks. LoadXml loads
 * the matching text resource and raises both change events. ForceCurrentLanguage reruns both
 * steps.
 */
using Valbezo.Utils;
using UnityEngine;

using System.Collections.Generic;


public class ValbezoLocManager
{

	private ValbezoLocManager()
	{
	}

	public delegate void LanguageHasChanged();
	
	public static event		LanguageHasChanged EventLanguageHasChangedForGUI;
	public static event		LanguageHasChanged EventLanguageHasChangedForPreloading;

	private static bool bForceLanguage = false;
	private static SystemLanguage curForcedLanguage  ;

	
	/// <summary>
	/// Null until the first load; GetLocalisation and AddEntry use that to start loading.
	/// </summary>
	private static Dictionary<string, string> _locMap = null;
	
	private static Dictionary<SystemLanguage, string> _availableLanguage = new Dictionary<SystemLanguage, string> ();
	public static List<SystemLanguage> _listLanguagesDisplayed = new List<SystemLanguage>();

	public static string GetLocalisation(string sKey)
	{
		if (_locMap == null) 
		{
			InitAvailableLanguage ();
			LoadXml ();
		}
		
		if (sKey == string.Empty) 
		{
			ValbezoDebug.LogError ("[Loc] Key is empty !");
			return string.Empty;
		}
		
		string result;
		if (_locMap.TryGetValue (sKey, out result)) 
		{
			return result;
		} else 
		{
			ValbezoDebug.LogWarning("[Loc] " + sKey + " NOT FOUND ");
		}
		
		// A missing key comes back as itself, so the caller shows the raw key instead of failing.
		return sKey;
	}
	private static bool bMissingAvailableLanguagesLogged = false;
	public static void InitAvailableLanguage()
	{
		TextAsset asset = (TextAsset)Resources.Load ("Loc/AvailableLanguages");

		if (asset == null) 
		{
			if(!bMissingAvailableLanguagesLogged)
			{
				ValbezoDebug.LogError ("Could not parse localization!");
				bMissingAvailableLanguagesLogged = true;
			}
			
			// Without the resource the previous maps are kept and English is at least offered in
			// the displayed list. The error is logged once only.
			if( !_listLanguagesDisplayed.Contains( SystemLanguage.English) )
			{
				_listLanguagesDisplayed.Add(SystemLanguage.English);
			}

			return;
		}
		
		XMLParser parser = new XMLParser (asset.text);
		XMLElement root = parser.Parse ();
		
		// Initialize the dictionaries
		_availableLanguage = new Dictionary<SystemLanguage, string> ();
		// Both collections are replaced, not cleared, so a reference taken to the old public list
		// no longer follows later loads.
		_listLanguagesDisplayed = new List<SystemLanguage>();

		foreach (IXMLNode current in root.Children) 
		{
			string tmpLangName = null;

			if (!current.value.Equals ("lang")) {
				continue;
			}
			
			foreach (XMLAttribute att in current.Attributes) 
			{
				if (att.name.Equals ("name")) 
				{
					tmpLangName = att.value;
				}
			}
			SystemLanguage lang;

			// Entries named all are skipped.
			if( !tmpLangName.Equals("all")	)
			{
				// An unknown suffix maps to English. Alongside an ENG entry it is then reported as
				// a duplicate, and only the first suffix is kept.
				lang = GetLanguageFromSuffix( tmpLangName );


				if (!_availableLanguage.ContainsKey (lang)) 
				{
					_availableLanguage.Add(lang, tmpLangName);
				} 
				else 
				{
					ValbezoDebug.LogError ("[Loc] Duplicate text entry key in Loc Kit: " + lang);
				}
				
				
				if( !_listLanguagesDisplayed.Contains( lang )  )
				{
					_listLanguagesDisplayed.Add(lang);
				}
				else
				{
					ValbezoDebug.LogError ("[Loc] Duplicate text entry key in Loc Kit: " + lang);
					
				}
			}
		}
		
	}
	
	
	public static void ForceCurrentLanguage( SystemLanguage forceLanguage,  bool activate )
	{
		curForcedLanguage = forceLanguage;
		// Passing false goes back to the system language; forceLanguage is stored either way.
		bForceLanguage = activate;
		InitAvailableLanguage ();
	
		LoadXml ();
	}
	private static bool bNoAvailableLanguageLogged = false;
	
	static void LoadXml() 
	{
		string langSuffix = GetSuffix ();
		
		// The suffix is lowercased, so FRE loads Loc/TextData_fre.
		TextAsset asset = (TextAsset)Resources.Load ("Loc/TextData_" + langSuffix .ToLower());
		
		// On failure the map keeps its previous content, or is empty on the first load, so each
		// lookup gives its key.
		if (asset == null) 
		{
			ValbezoDebug.LogError ("Could not parse localization!");
			_locMap = _locMap ?? new Dictionary<string, string> ();
			return;
		}
		
		XMLParser parser = new XMLParser (asset.text);
		XMLElement root = parser.Parse ();
		
		_locMap = new Dictionary<string, string> ();
		
		foreach (IXMLNode current in root.Children)
		{
			string key = null;
			string text = null;
			
			if (!current.value.Equals ("TextEntry")) 
			{
				continue;
			}
			
			foreach (XMLAttribute att in current.Attributes) 
			{
				if (att.name.Equals ("key")) 
				{
					key = att.value;
				} 
				else if (att.name.Equals ("text")) 
				{
					text = att.value;
				}
			}
			
			if (key == null || text == null) 
			{
				ValbezoDebug.LogError ("[Loc] Could not find required attributes 'key' and 'text' in TextEntry.");
			} 
			else 
			{
				// On a duplicate key the first text is kept.
				if (!_locMap.ContainsKey (key)) 
				{
					_locMap.Add (key, text);
				} 
				else 
				{
					ValbezoDebug.LogError ("[Loc] Duplicate text entry key in Loc Kit: " + key);
				}
			}
		}
		
		// Events fire only after a successful load, preloading listeners first and GUI listeners
		// second.
		if (EventLanguageHasChangedForPreloading != null) 
		{
			EventLanguageHasChangedForPreloading ();
		}
		
		if (EventLanguageHasChangedForGUI != null) 
		{
			EventLanguageHasChangedForGUI ();
		}
	}

	public static string GetSuffix()
	{
		if(_availableLanguage.Count > 0)
		{
			SystemLanguage lang = GetActualLanguage();
			if( _availableLanguage.ContainsKey( lang ) )
			{
				return _availableLanguage[ lang ];
			}
			else
			{
				ValbezoDebug.LogWarning("[Loc] The Current language " + lang.ToString() + " is not present in the Available Language dictionary.");
				
				if( _availableLanguage.ContainsKey( SystemLanguage.English ) )
				{
					ValbezoDebug.LogWarning ("[Loc] The default language is set to " + SystemLanguage.English.ToString());
					// Returns the literal ENG rather than the map's value for English.
					return "ENG";
				}
				else
				{
					string defaultSuffix = string.Empty;
					// Takes the first suffix the dictionary enumerates.
					foreach (string suffix in _availableLanguage.Values)
					{
						defaultSuffix = suffix;
						break;
					}
					ValbezoDebug.LogWarning ("[Loc] The default language is set to " + defaultSuffix );
					return defaultSuffix;
				}
			}	
		}
		else
		{
			if(!bNoAvailableLanguageLogged)
			{
				ValbezoDebug.LogError ("[Loc] AvailableLanguages.xml may be empty or missing. The default language is set to English");
				bNoAvailableLanguageLogged = true;
			}
			
			// An empty language map, as after a missing language list, falls back to ENG.
			return "ENG";
		}
	}
	
	public static SystemLanguage GetActualLanguage()
	{
		SystemLanguage lang = Application.systemLanguage; 
		
		if(bForceLanguage)
			lang = curForcedLanguage;
		
		return lang;
	}
	
	public static SystemLanguage GetLanguageFromSuffix( string suffix )
	{
		SystemLanguage lang;
		
		// Maps the three-letter suffixes used in the language list. BRE gives Portuguese, and any
		// other text gives English with a warning.
		switch(suffix)
		{
		case "FRE" :
			lang = SystemLanguage.French;
			break;
		case "ENG" :
			lang = SystemLanguage.English;
			break;
		case "GER" :
			lang = SystemLanguage.German;
			break;
		case "ITA" :
			lang = SystemLanguage.Italian;
			break;
		case "SPA" :
			lang = SystemLanguage.Spanish;
			break;
		case "BRE" :
			lang = SystemLanguage.Portuguese;
			break;
		case "RUS" :
			lang = SystemLanguage.Russian;
			break;
			
		default :
			ValbezoDebug.LogWarning ("[Loc] we shouldn't be here !!");
			lang = SystemLanguage.English;
			break;
		}
		
		return lang;
	}


	public static void AddEntry(string key, string val)
	{
		if (_locMap == null) 
		{
			InitAvailableLanguage ();
			LoadXml ();
		}

		if( _locMap.ContainsKey( key) )
		{
			ValbezoDebug.LogWarning("[Loc] " + key + " already exist, is that normal ?");
		}

		// The indexer adds or overwrites. LoadXml replaces the map, so entries added here are gone
		// after the next load.
		_locMap [key] = val;
	}
}
