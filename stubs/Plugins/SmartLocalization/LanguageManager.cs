/*
 * Stand-in for the SmartLocalization asset: LanguageManager reads one language file a language
 * from Resources ("Localization/<code>", lines of "key=value"; "\n" in a value is a line break)
 * and the list of languages from "Localization/Languages" (lines of "code|English name|native
 * name"). It starts in the first listed language.
 * Localized assets and the editor tools are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

    public class LanguageManager
    {
        private const string Folder = "Localization/";
        private static LanguageManager instance;
        private readonly List<SmartCultureInfo> supported = new List<SmartCultureInfo>();
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null) instance = new LanguageManager();
                return instance;
            }
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        private LanguageManager()
        {
            var list = Resources.Load<TextAsset>(Folder + "Languages");
            if (list != null)
            {
                foreach (string line in Lines(list.text))
                {
                    string[] parts = line.Split('|');
                    supported.Add(new SmartCultureInfo(parts[0], parts.Length > 1 ? parts[1] : parts[0], parts.Length > 2 ? parts[2] : parts[0]));
                }
            }
            if (supported.Count > 0) Load(supported[0]);
        }

        private static IEnumerable<string> Lines(string text)
        {
            return text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0 && !l.StartsWith("#"));
        }

        private void Load(SmartCultureInfo culture)
        {
            var loaded = new Dictionary<string, string>();
            var file = Resources.Load<TextAsset>(Folder + culture.languageCode);
            if (file != null)
            {
                foreach (string line in Lines(file.text))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
                }
            }
            texts = loaded;
            CurrentlyLoadedCulture = culture;
        }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return new List<SmartCultureInfo>(supported);
        }

        public SmartCultureInfo GetCultureInfo(string languageCode)
        {
            return supported.FirstOrDefault(c => c.languageCode == languageCode);
        }

        public void ChangeLanguage(SmartCultureInfo cultureInfo)
        {
            if (cultureInfo == null) return;
            Load(cultureInfo);
        }

        public void ChangeLanguage(string languageCode)
        {
            ChangeLanguage(GetCultureInfo(languageCode));
        }

        /// <summary>The text for a key in the loaded language, or null when the key is missing.</summary>
        public string GetTextValue(string key)
        {
            string value;
            if (texts.TryGetValue(key, out value)) return value;
            Debug.LogWarning("Localized text not found: " + key);
            return null;
        }
    }
}
