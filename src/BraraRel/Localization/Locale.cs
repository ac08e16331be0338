using System.Collections.Generic;
using UnityEngine;

namespace BraraRel.Localization
{
    /// <summary>
    /// The current language and its strings, read from Resources/Localization/&lt;language&gt;, one
    /// key=value line each. Keys the language lacks keep their English string.
    /// </summary>
    public static class Locale
    {
        public static bool currentLanguageHasBeenSet;
        public static SystemLanguage PlayerLanguage = Application.systemLanguage;

        private static string _currentLanguage;
        private static Dictionary<string, string> _strings;

        /// <summary>
        /// Loads PlayerLanguage on first use when no language has been set yet.
        /// </summary>
        public static Dictionary<string, string> CurrentLanguageStrings
        {
            get
            {
                if (_strings == null)
                    CurrentLanguage = PlayerLanguage.ToString();
                return _strings;
            }
        }

        public static string CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                _currentLanguage = value;
                _strings = new Dictionary<string, string>();
                Load(SystemLanguage.English.ToString());
                if (value != SystemLanguage.English.ToString())
                    Load(value);
            }
        }

        private static void Load(string language)
        {
            TextAsset asset = Resources.Load("Localization/" + language) as TextAsset;
            if (asset == null)
                return;

            foreach (string line in asset.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    _strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
            }
        }
    }
}
