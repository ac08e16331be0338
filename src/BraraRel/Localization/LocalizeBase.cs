/*
 * Base for key-driven localized components: the first one to start applies Locale.PlayerLanguage
 * once, and SetCurrentLanguage stores a language and re-runs UpdateLocale on every active Localize
 * in the scene.
 */
using UnityEngine;

namespace BraraRel.Localization
{
	public abstract class LocalizeBase : MonoBehaviour {
		public string localizationKey;
		public abstract void UpdateLocale();

		protected virtual void Start()
		{
		    if (!Locale.currentLanguageHasBeenSet)
		    {
		        Locale.currentLanguageHasBeenSet = true;
		        SetCurrentLanguage(Locale.PlayerLanguage);
		    }

		    UpdateLocale();
		}

		public static string GetLocalizedString(string key)
		{
			if (Locale.CurrentLanguageStrings.ContainsKey(key))
			{
				return Locale.CurrentLanguageStrings[key];
			}

			// Missing keys yield an empty string instead of throwing.
			return string.Empty;
		}

		public static void SetCurrentLanguage(SystemLanguage language)
		{
			Locale.CurrentLanguage = language.ToString();
			Locale.PlayerLanguage = language;

			Localize[] localizes = (Localize[]) FindObjectsOfType(typeof(Localize));

			for (int i = 0; i < localizes.Length; i++)
			{
				localizes[i].UpdateLocale();
			}
		}


	}
}
