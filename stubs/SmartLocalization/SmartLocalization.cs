// Stand-in for the SmartLocalization plug-in: instead of Unity resource assets it reads plain
// text files Resources/Localization/Language.<code>.txt next to the program (lines of key=value,
// "\n" in a value is a line break, '#' lines are comments); texture values just name a blank
// placeholder texture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
		public string englishName;
		public string nativeName;

		public SmartCultureInfo(string languageCode, string englishName, string nativeName)
		{
			this.languageCode = languageCode;
			this.englishName = englishName;
			this.nativeName = nativeName;
		}
	}

	public class LanguageManager : MonoBehaviour
	{
		public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

		static LanguageManager instance;

		public ChangeLanguageEventHandler OnChangeLanguage;
		public string defaultLanguage = "en";

		List<SmartCultureInfo> supported;
		bool triedDefault;
		Dictionary<string, string> texts = new Dictionary<string, string>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
					// One manager serves every scene, so listeners and the language survive a level load.
					DontDestroyOnLoad(instance.gameObject);
				}
				if (!instance.triedDefault)
				{
					instance.triedDefault = true;
					if (instance.CurrentlyLoadedCulture == null) instance.ChangeLanguage(instance.defaultLanguage);
				}
				return instance;
			}
		}

		public static bool HasInstance
		{
			get { return instance != null; }
		}

		static string Folder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization"); }
		}

		void Awake()
		{
			if (instance == null) instance = this;
		}

		void OnDestroy()
		{
			if (instance == this) instance = null;
		}

		public int NumberOfSupportedLanguages
		{
			get { return Supported.Count; }
		}

		List<SmartCultureInfo> Supported
		{
			get
			{
				if (supported != null) return supported;
				supported = new List<SmartCultureInfo>();
				if (Directory.Exists(Folder))
				{
					foreach (string file in Directory.GetFiles(Folder, "Language.*.txt"))
					{
						string name = Path.GetFileName(file);
						string code = name.Substring("Language.".Length, name.Length - "Language.".Length - ".txt".Length);
						if (code.Length == 0 || code.Contains(".")) continue;
						try
						{
							CultureInfo culture = CultureInfo.GetCultureInfo(code);
							supported.Add(new SmartCultureInfo(code, culture.EnglishName, culture.NativeName));
						}
						catch (CultureNotFoundException)
						{
							supported.Add(new SmartCultureInfo(code, code, code));
						}
					}
				}
				supported.Sort((a, b) => string.CompareOrdinal(a.englishName, b.englishName));
				return supported;
			}
		}

		public List<SmartCultureInfo> GetSupportedLanguages()
		{
			return new List<SmartCultureInfo>(Supported);
		}

		public SmartCultureInfo GetSupportedSystemLanguage()
		{
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return Supported.Find(c => c.languageCode == code);
		}

		public void ChangeLanguage(SmartCultureInfo culture)
		{
			if (culture == null)
			{
				Debug.LogError("LanguageManager: cannot change to a null culture");
				return;
			}
			ChangeLanguage(culture.languageCode);
		}

		public void ChangeLanguage(string languageCode)
		{
			SmartCultureInfo culture = Supported.Find(c => c.languageCode == languageCode);
			if (culture == null)
			{
				Debug.LogError("LanguageManager: language '" + languageCode + "' is not supported");
				return;
			}
			Dictionary<string, string> loaded = new Dictionary<string, string>();
			foreach (string raw in File.ReadAllLines(Path.Combine(Folder, "Language." + culture.languageCode + ".txt")))
			{
				string line = raw.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				int eq = line.IndexOf('=');
				if (eq < 0) continue;
				loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
			texts = loaded;
			CurrentlyLoadedCulture = culture;
			if (OnChangeLanguage != null) OnChangeLanguage(this);
		}

		public string GetTextValue(string key)
		{
			string value;
			if (key != null && texts.TryGetValue(key, out value)) return value;
			Debug.LogWarning("LanguageManager: no text for key '" + key + "'");
			return null;
		}

		public Texture GetTexture(string key)
		{
			string name;
			if (key == null || !texts.TryGetValue(key, out name))
			{
				Debug.LogWarning("LanguageManager: no texture for key '" + key + "'");
				return null;
			}
			Texture texture;
			if (!textures.TryGetValue(name, out texture) || texture == null)
			{
				texture = new Texture2D(1, 1);
				texture.name = name;
				textures[name] = texture;
			}
			return texture;
		}
	}
}
