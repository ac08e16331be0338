using UnityEngine;
using UnityEngine.UI;

public class NewWavePanelController : MonoBehaviour
{
    private const float SHOW_DURATION = 3f;

    [SerializeField] private GameObject _panel;
    [SerializeField] private Text _waveText;
    [SerializeField] private Image _enemyIcon1;
    [SerializeField] private Text _enemyHealth1;
    [SerializeField] private Image _enemyIcon2;
    [SerializeField] private Text _enemyHealth2;
    /// <summary>
    /// One icon per EnemyType, in the enum's order.
    /// </summary>
    [SerializeField] private Sprite[] _enemySprites;

    /// <summary>
    /// Wave 0 is the setup call and shows nothing. The second kind is hidden when it is the first.
    /// </summary>
    public void SetEnemies(int waveNumber, int maxWaveNumber, EnemyType type1, int health1, EnemyType type2, int health2, bool isEndlessMode)
    {
        if (waveNumber == 0)
        {
            return;
        }

        _waveText.text = isEndlessMode ? waveNumber.ToString() : waveNumber + " / " + maxWaveNumber;
        _enemyIcon1.sprite = _enemySprites[(int)type1];
        _enemyHealth1.text = health1.ToString();

        bool twoKinds = type1 != type2;
        _enemyIcon2.gameObject.SetActive(twoKinds);
        _enemyHealth2.gameObject.SetActive(twoKinds);
        _enemyIcon2.sprite = _enemySprites[(int)type2];
        _enemyHealth2.text = health2.ToString();

        _panel.SetActive(true);
        CancelInvoke();
        Invoke("Hide", SHOW_DURATION);
    }

    private void Hide()
    {
        _panel.SetActive(false);
    }
}
