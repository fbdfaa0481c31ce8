// Stand-in for Unity's Application. This machine is not Android and not an editor: platform is
// LinuxPlayer unless a test sets it (the setters are stand-in only).
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent");

		/// <summary>The setter is stand-in only.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		/// <summary>The setter is stand-in only: a new folder, or the same one again, is read anew, as
		/// at a new start of the game.</summary>
		public static string persistentDataPath
		{
			get { return _persistentDataPath; }
			set
			{
				_persistentDataPath = value;
				Directory.CreateDirectory(value);
				PlayerPrefs.Unload();
			}
		}

		/// <summary>Stand-in only: whether Quit was called, which ends a host's run.</summary>
		public static bool quitCalled { get; set; }

		public static void Quit()
		{
			Debug.Log("[Application] Quit");
			quitCalled = true;
		}

		/// <summary>Stand-in only: the host builds each scene that LoadLevelAsync may load, under its name.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		/// <summary>Stand-in only: the name of the last scene loaded.</summary>
		public static string loadedLevelName { get; internal set; }

		/// <summary>Over two frames: the objects DontDestroyOnLoad did not keep are destroyed, then
		/// the scene the host registered under that name is built. A level not registered is
		/// logged and the current scene stays.</summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation operation = new AsyncOperation();
			EngineLoop.SceneLoads.Add(new KeyValuePair<string, AsyncOperation>(levelName, operation));
			return operation;
		}

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "es": return SystemLanguage.Spanish;
					case "pt": return SystemLanguage.Portuguese;
					case "ru": return SystemLanguage.Russian;
					case "en": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		WindowsEditor,
		LinuxPlayer,
		Android
	}

	public enum SystemLanguage
	{
		English,
		French,
		German,
		Italian,
		Portuguese,
		Russian,
		Spanish,
		Unknown
	}
}
