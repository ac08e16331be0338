/*
 * Fills the lost-game screen with the level number and, when a wave count is given, that count
 * followed by a localized word.
 */
using BraraRel.Localization;
using UnityEngine;
using UnityEngine.UI;

public class LooseGameScreenController : MonoBehaviour
{
    [SerializeField] private Text _levelText;
    [SerializeField] private Text _waveText;

    public void Setup(int levelNumber, int waveNumber = 0)
    {
        _levelText.text = levelNumber.ToString();
        // A count of zero or less leaves the wave text untouched; exactly 1 uses the singular key.
        if (waveNumber > 0)
        {
            _waveText.gameObject.SetActive(true);
            if (waveNumber == 1)
            {
                _waveText.text = waveNumber + " " + LocalizeBase.GetLocalizedString("wave");
            }
            else
            {
                _waveText.text = waveNumber + " " +  LocalizeBase.GetLocalizedString("waves");
            }
        }
    }
}
