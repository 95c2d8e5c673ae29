// Stand-in for SmartLocalization: texts come from flat JSON files (key -> text), one a language,
// e.g. Languages/en.json and Languages/ru.json beside the game's assembly (src/Languages ships them).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;
        public static LanguageManager Instance => instance ??= new LanguageManager();

        Dictionary<string, string> texts = new Dictionary<string, string>();

        LanguageManager() { if (!Load("en")) Debug.LogError("LanguageManager: no language file for en"); }

        /// <summary>Stand-in only: where the language files are read from.</summary>
        public static string LanguagesPath => Path.Combine(AppContext.BaseDirectory, "Languages");

        /// <summary>The manager is not a scene object here, so it already outlives scene loads.</summary>
        public static void SetDontDestroyOnLoad() { }

        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode)) Debug.LogError($"LanguageManager: no language file for {languageCode}");
        }

        /// <summary>The text for the key in the loaded language; null (with a warning) for an unknown key.</summary>
        public string GetTextValue(string key)
        {
            if (key != null && texts.TryGetValue(key, out var text)) return text;
            Debug.LogWarning($"LanguageManager: no text for key {key}");
            return null;
        }

        bool Load(string code)
        {
            var file = Path.Combine(LanguagesPath, code + ".json");
            if (!File.Exists(file)) return false;
            texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file));
            return true;
        }
    }
}
