/*
 * Mutes and unmutes all game audio by toggling the global AudioListener volume between 0 and 1,
 * then redraws a localized on/off label and dims the icon while muted. The display is always
 * recomputed from the volume itself.
 */
using BraraRel.Localization;
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour
{
    [SerializeField]
    private Text _text;
    [SerializeField]
    private Image _icon;

    private void Start()
    {
        UpdateText();
    }

    private void Update()
    {
        
    }

    public void ClickSound()
    {
        // Any nonzero volume counts as on, so a click at 0.5 mutes, and unmuting restores full
        // volume 1.
        if (AudioListener.volume == 0)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }

        UpdateText();
    }

    private void UpdateText()
    {
        bool soundActive = AudioListener.volume > 0;

        if (_text != null)
        {  
            _text.text = TranslatedText(soundActive);
        }

        if (_icon != null)
        {
            float newAlpha = soundActive ? 1 : 0.4f;
            _icon.color = new Color(_icon.color.r, _icon.color.g, _icon.color.b, newAlpha);
        }
    }

    private string TranslatedText(bool soundActive)
    {
        string key = soundActive ? "on" : "off";
        if (Locale.CurrentLanguageStrings.ContainsKey(key))
        {
            // Literal backslash-n pairs in the stored text become real line breaks.
            return Locale.CurrentLanguageStrings[key].Replace("\\n", string.Empty + '\n');
        }
        else
        {
            return string.Empty;
        }
    }
}
