using BraraRel.Localization;
using UnityEngine;
using UnityEngine.UI;

public class WinGameScreenController : MonoBehaviour
{
    [SerializeField] private Text _levelText;
    [SerializeField] private Text _waveText;
    [SerializeField] private ScaleInElementsAnimator _starsAnimator;

    /// <summary>
    /// A wave number above zero is an endless result and shows the waves text too.
    /// </summary>
    public void Setup(int stars, int levelNumber, int waveNumber = 0)
    {
        _levelText.text = levelNumber.ToString();
        _starsAnimator.Show(stars);
        if (waveNumber > 0)
        {
            _waveText.gameObject.SetActive(true);
            _waveText.text = waveNumber + " " + LocalizeBase.GetLocalizedString(waveNumber == 1 ? "wave" : "waves");
        }
    }
}
