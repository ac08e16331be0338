/*
 * Shows the current language's string for localizationKey in the required Text, which Start
 * fetches before the base Start runs the first update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BraraRel.Localization
{
    [RequireComponent(typeof(Text))]
    public class Localize : LocalizeBase
    {
        Text text;
        public override void UpdateLocale()
        {
            if (!text)
                return;
            if (!string.IsNullOrEmpty(localizationKey))
            {
                if (Locale.CurrentLanguageStrings.ContainsKey(localizationKey))
                {
                    // Stored strings mark line breaks as a literal backslash-n pair, and this
                    // turns each one into a real newline; a key missing from the table leaves the
                    // Text unchanged.
                    text.text = Locale.CurrentLanguageStrings[localizationKey].Replace(@"\n", "" + '\n');
                }
            }
        }

        protected override void Start()
        {
            text = GetComponent<Text>();

            base.Start();
        }
    }
}
