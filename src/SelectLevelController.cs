/*
 * Drives a paged level-select screen with five buttons per page and up to ten pages. Each time the
 * panel is enabled, it reads total stars and the finished-level count, then opens the page holding
 * the next level. RefreshPage then sets each button to unlocked or to one of three lock states.
 * Clicking a button stores the level in GameController.SelectedLevel and loads scene 1.
 */
using BraraRel.Localization;
using NorleTro.SceneTransition;
using UnityEngine;
using UnityEngine.UI;

public class SelectLevelController : MonoBehaviour
{
    private const int BUTTONS_PER_PAGE = 5;
    private const int MAX_PAGE_NUMBER = 10;

    [SerializeField]
    private GameObject _mainMenuPanel;
    [SerializeField]
    private GameObject _selectLevelPanel;
    [SerializeField]
    private Text _starsText;
    [SerializeField]
    private Text _levelsText;
    [SerializeField]
    private GameObject[] _levelButtons;

    private int _currentPage;
    private int _selectedLevel;

    private int _totalStars;


    void OnEnable()
    {
        _totalStars = GameData.GetData(DataKey.TotalStars);

        _starsText.text = _totalStars.ToString();

        // For example, 7 finished levels give 7 / 5 + 1 = page 2, which shows levels 6 to 10; the
        // page is capped at 10.
        _currentPage = (GameData.GetData(DataKey.LevelFinished) / BUTTONS_PER_PAGE) + 1;
        if (_currentPage > MAX_PAGE_NUMBER)
        {
            _currentPage = MAX_PAGE_NUMBER;
        }

        RefreshPage();
    }

    void Start()
    {
        Time.timeScale = 1f;
    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButton();
        }

    }

    public void StartLevel()
    {
        GameController.SelectedLevel = _selectedLevel;
        SceneLoader.LoadScene(1);
    }

    public void RefreshPage()
    {
        _selectedLevel = 0;
        int levelMaxOpened = GameData.GetData(DataKey.LevelFinished);
        // Button index i shows level fromLevel + i, so page 3 starts at level 11.
        int fromLevel = 1 + ((_currentPage - 1) * BUTTONS_PER_PAGE);

        for (int i = 0; i < _levelButtons.Length; i++)
        {
            int levelNumber = i + fromLevel;
            int starLevel = Constants.GetStarsNeededForLevel(levelNumber);
            // A level unlocks only when the level before it is finished, the player has enough
            // total stars and the level is within the developed count. The Lock code records the
            // first check that failed, in the order developed, reached, stars.
            bool isActivated = (levelMaxOpened + 1) >= levelNumber;
            bool isEnoughStar = (_totalStars >= starLevel);
            bool isCanBePlayed = levelNumber <= Constants.DEVELOPED_LEVELS_COUNT;
            LevelButtonController lbc = _levelButtons[i].GetComponent<LevelButtonController>();

            bool isUnlocked = isActivated && isEnoughStar && isCanBePlayed;

            if (isUnlocked)
            {
                lbc.Unlock(levelNumber, GameData.GetData(DataKey.LevelStars, levelNumber));
            }
            else if (!isCanBePlayed)
            {
                lbc.Lock(levelNumber, 0, 3);
            }
            else if(!isActivated)
            {
                lbc.Lock(levelNumber, 0, 2);
            }
            else
            {
                lbc.Lock(levelNumber, starLevel, 1);
            }

            // Levels 10, 20 and 30 show a flag with their stored endless-wave value.
            if (levelNumber == 10 || levelNumber == 20 || levelNumber == 30)
            {
                lbc.ShowFlag(GameData.GetData(DataKey.EndlessLevelWave, levelNumber));
            }
            else
            {
                lbc.HideFlag();
            }
        }

        _levelsText.text = LocalizeBase.GetLocalizedString("levels") +
            " " + fromLevel + " - " + (fromLevel + BUTTONS_PER_PAGE - 1);
    }

    public void BackButton()
    {
        _mainMenuPanel.SetActive(true);
        _selectLevelPanel.SetActive(false);
    }

    public void LevelButton(int buttonNumber)
    {
        int levelNumber = buttonNumber + ((_currentPage - 1) * BUTTONS_PER_PAGE);

        // buttonNumber is 1-based, matching index i + 1 in RefreshPage. The only condition checked
        // here is that the level is at most one past the last finished level.
        if (levelNumber <= GameData.GetData(DataKey.LevelFinished) + 1)
        {
            _selectedLevel = levelNumber;
            StartLevel();
        }
    }

    public void PreviousButton()
    {
        if (_currentPage > 1)
        {
            _currentPage--;
        }
        else
        {
            // Paging wraps between page 1 and page 10 in both directions.
            _currentPage = MAX_PAGE_NUMBER;
        }

        RefreshPage();
    }

    public void NextButton()
    {
        if (_currentPage < MAX_PAGE_NUMBER)
        {
            _currentPage++;
        }
        else
        {
            _currentPage = 1;
        }

        RefreshPage();
    }
}
