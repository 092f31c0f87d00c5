// Stand-in for the SmartLocalization library (LanguageManager, SmartCultureInfo, ChangeLanguageEventHandler)
// and for the project's modified copy of its SmartLocalization.Editor.LocalizedText component: called members only,
// a small working replacement that loads the languages shipped in Resources/.
//
// Data files (loaded with Resources.Load, so from the Resources/ folder copied next to the binaries):
// - Resources/SmartLocalizationLanguageManifest.txt: the supported languages, one a line,
//   "languageCode;englishName;nativeName;isRightToLeft" (true/false); empty lines and lines starting with '#'
//   are skipped. The first language is the one loaded when the manager is created.
// - Resources/SmartLocalizationLanguage/<languageCode>.resx: the texts of one language, .resx XML:
//   <root><data name="KEY" xml:space="preserve"><value>TEXT</value></data>...</root>
//   (the same format AppendLanguageWithTextData takes).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class SmartCultureInfo
	{
		public string languageCode;
		public string englishName;
		public string nativeName;
		public bool isRightToLeft;

		public SmartCultureInfo(string languageCode, string englishName, string nativeName, bool isRightToLeft)
		{
			this.languageCode = languageCode;
			this.englishName = englishName;
			this.nativeName = nativeName;
			this.isRightToLeft = isRightToLeft;
		}
	}

	public class LanguageManager : MonoBehaviour
	{
		const string ManifestPath = "SmartLocalizationLanguageManifest";
		const string LanguageFolder = "SmartLocalizationLanguage/";

		static LanguageManager s_Instance;

		// Unity's SystemLanguage names and their language codes.
		static readonly Dictionary<string, string> s_SystemLanguageCodes = new Dictionary<string, string>
		{
			{ "Arabic", "ar" }, { "Chinese", "zh" }, { "ChineseSimplified", "zh-CHS" }, { "ChineseTraditional", "zh-CHT" },
			{ "Danish", "da" }, { "Dutch", "nl" }, { "English", "en" }, { "Finnish", "fi" }, { "French", "fr" },
			{ "German", "de" }, { "Greek", "el" }, { "Hebrew", "he" }, { "Italian", "it" }, { "Japanese", "ja" },
			{ "Korean", "ko" }, { "Norwegian", "no" }, { "Polish", "pl" }, { "Portuguese", "pt" }, { "Russian", "ru" },
			{ "Spanish", "es" }, { "Swedish", "sv" }, { "Turkish", "tr" }
		};

		/// <summary>Raised after each language change; a public field, invoked from outside by the project.</summary>
		public ChangeLanguageEventHandler OnChangeLanguage;

		List<SmartCultureInfo> m_SupportedLanguages = new List<SmartCultureInfo>();
		Dictionary<string, string> m_Texts = new Dictionary<string, string>();

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		public static LanguageManager Instance
		{
			get
			{
				if (!s_Instance)
				{
					new GameObject("LanguageManager").AddComponent<LanguageManager>();
				}
				return s_Instance;
			}
		}

		public static bool HasInstance { get { return s_Instance; } }

		public static void SetDontDestroyOnLoad()
		{
			if (s_Instance)
			{
				DontDestroyOnLoad(s_Instance.gameObject);
			}
		}

		void Awake()
		{
			s_Instance = this;
			TextAsset manifest = Resources.Load(ManifestPath) as TextAsset;
			if (manifest == null)
			{
				Debug.LogError("LanguageManager: no " + ManifestPath + " in Resources");
				return;
			}
			foreach (string rawLine in manifest.text.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				string[] parts = line.Split(';');
				m_SupportedLanguages.Add(new SmartCultureInfo(parts[0].Trim(), parts[1].Trim(), parts[2].Trim(), parts.Length > 3 && parts[3].Trim() == "true"));
			}
			if (m_SupportedLanguages.Count > 0)
			{
				_LoadLanguage(m_SupportedLanguages[0]);
			}
		}

		void OnDestroy()
		{
			if (s_Instance == this)
			{
				s_Instance = null;
			}
		}

		public List<SmartCultureInfo> GetSupportedLanguages()
		{
			return new List<SmartCultureInfo>(m_SupportedLanguages);
		}

		public SmartCultureInfo GetCultureInfo(string languageCode)
		{
			return m_SupportedLanguages.Find(x => x.languageCode == languageCode);
		}

		public SmartCultureInfo GetDeviceCultureIfSupported()
		{
			string code;
			if (s_SystemLanguageCodes.TryGetValue(Application.systemLanguage.ToString(), out code))
			{
				return GetCultureInfo(code);
			}
			return null;
		}

		public void ChangeLanguage(SmartCultureInfo cultureInfo)
		{
			if (cultureInfo != null)
			{
				ChangeLanguage(cultureInfo.languageCode);
			}
		}

		/// <summary>Loads the language's texts and raises OnChangeLanguage; an unsupported code changes nothing.</summary>
		public void ChangeLanguage(string languageCode)
		{
			SmartCultureInfo cultureInfo = GetCultureInfo(languageCode);
			if (cultureInfo == null)
			{
				Debug.LogWarning("LanguageManager: language not supported: " + languageCode);
				return;
			}
			if (_LoadLanguage(cultureInfo) && OnChangeLanguage != null)
			{
				OnChangeLanguage(this);
			}
		}

		/// <summary>The text of the key in the current language, or null.</summary>
		public string GetTextValue(string key)
		{
			string value;
			if (key != null && m_Texts.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		/// <summary>Adds the keys of a .resx text to the current language (until the next language change).</summary>
		public bool AppendLanguageWithTextData(string languageDataInResX)
		{
			if (CurrentlyLoadedCulture == null || string.IsNullOrEmpty(languageDataInResX))
			{
				return false;
			}
			Dictionary<string, string> texts = _ParseResx(languageDataInResX);
			if (texts == null)
			{
				return false;
			}
			foreach (KeyValuePair<string, string> pair in texts)
			{
				m_Texts[pair.Key] = pair.Value;
			}
			return true;
		}

		bool _LoadLanguage(SmartCultureInfo cultureInfo)
		{
			TextAsset languageFile = Resources.Load(LanguageFolder + cultureInfo.languageCode) as TextAsset;
			Dictionary<string, string> texts = languageFile != null ? _ParseResx(languageFile.text) : null;
			if (texts == null)
			{
				Debug.LogError("LanguageManager: no readable language file for " + cultureInfo.languageCode);
				return false;
			}
			m_Texts = texts;
			CurrentlyLoadedCulture = cultureInfo;
			return true;
		}

		static Dictionary<string, string> _ParseResx(string resxText)
		{
			XDocument document;
			try
			{
				document = XDocument.Parse(resxText);
			}
			catch (System.Xml.XmlException)
			{
				return null;
			}
			var texts = new Dictionary<string, string>();
			foreach (XElement data in document.Root.Elements("data"))
			{
				XAttribute name = data.Attribute("name");
				XElement value = data.Element("value");
				if (name != null)
				{
					texts[name.Value] = value != null ? value.Value : string.Empty;
				}
			}
			return texts;
		}
	}
}

namespace SmartLocalization.Editor
{
	/// <summary>
	/// Shows the text of localizedKey in the sibling Text, on Start and after each language change.
	/// The project's copy adds SetNewText, GetLocalizedKey and onAfterChangeLanguage.
	/// </summary>
	public class LocalizedText : MonoBehaviour
	{
		public string localizedKey = "INSERT_KEY_HERE";

		/// <summary>Raised after each refresh of the text.</summary>
		public event Action<LanguageManager, Text> onAfterChangeLanguage;

		Text m_TextObject;

		protected virtual string GetLocalizedKey()
		{
			return localizedKey;
		}

		void Start()
		{
			LanguageManager languageManager = LanguageManager.Instance;
			languageManager.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(languageManager);
		}

		void OnDestroy()
		{
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}

		public void SetNewText(string key)
		{
			localizedKey = key;
			OnChangeLanguage(LanguageManager.Instance);
		}

		public void OnChangeLanguage(LanguageManager thisLanguageManager)
		{
			if (!m_TextObject)
			{
				m_TextObject = GetComponent<Text>();
			}
			if (m_TextObject && thisLanguageManager)
			{
				m_TextObject.text = thisLanguageManager.GetTextValue(GetLocalizedKey());
			}
			if (onAfterChangeLanguage != null)
			{
				onAfterChangeLanguage(thisLanguageManager, m_TextObject);
			}
		}
	}
}
