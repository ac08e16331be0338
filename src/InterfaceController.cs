/*
 * Drives the in-game HUD: gold, lives and wave labels, the buy-tower and selected-tower panels,
 * the pause and in-app panels, tutorial hints and the win and lose screens. User actions are
 * forwarded to an IInterfaceControllerDelegate set through SetDelegate, which must happen before
 * any button or drag callback fires. The game pushes state back through the public setters, and
 * SetTowerOpened must run before SetGold because SetGold walks the price dictionary that
 * SetTowerOpened builds. Selling takes two clicks tracked by _sellButtonClicked, and _gameOver,
 * set by the end screens, stops Escape handling in Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InterfaceController : MonoBehaviour, IDragButtonsDelegate
{
    #region fields

    [SerializeField] private Text
        _goldText;

    [SerializeField] private Text
        _livesText;

    [SerializeField] private Text
        _wavesText;

    [SerializeField] private NewWavePanelController
        _newWavePanelController;

    [SerializeField] private ScaleInElementsAnimator
            _starsPanelForEndlessMode;

    [SerializeField] private Text
        _sellTowerButtonPriceText;

    [SerializeField] private Text
        _attackDamageTowerText;

    [SerializeField] private Text
        _attackDelayTowerText;

    [SerializeField] private GameObject
        _buyTowerPanel;

    [SerializeField] private Animator
        _bottomPanelAnimator;

    [SerializeField] private Animator
        _cancelActionPanelAnimator;

    [SerializeField] private SelectedTowerPanel
        _currentTowerPanel;

    [SerializeField] private GameObject
        _pausePanel;

    [SerializeField] private GameObject
        _inAppsPanel;

    [SerializeField] private GameObject
        _startGameHint;

    [SerializeField] private GameObject
        _tutorialNode;

    [SerializeField] private GameObject
        _tutorialWorldSpaceHandPrefab;

    [SerializeField] private GameObject
        _winGameScreen;

    [SerializeField] private GameObject
        _looseGameScreen;

    [SerializeField] private Sprite
        _enemyIconSimple;

    [SerializeField] private Sprite
        _enemyIconFast;

    [SerializeField] private Sprite
        _enemyIconSlow;

    [SerializeField] private Sprite[]
        _speedButtonsSprites;

    [SerializeField] private GameObject[]
        _towerButtons;

    [SerializeField] private GameObject[]
        _objectsToHideWhilePause;

    /// <summary>
    /// Receives every game action and is null until SetDelegate runs. The button handlers call it
    /// without a null check.
    /// </summary>
    private IInterfaceControllerDelegate
        _delegate;

    /// <summary>
    /// Maps each unlocked tower button to its level-1 price. SetTowerOpened rebuilds it, and
    /// SetGold reads it to toggle affordability.
    /// </summary>
    private Dictionary<GameButton, int>
        _buttonPricesDictionary;

    /// <summary>
    /// _upgradePrice keeps the last upgrade price shown: negative means locked and 0 means
    /// disabled. SetGold re-evaluates the price only when it is positive.
    /// </summary>
    private int _currentGold,
        _upgradePrice;

    /// <summary>
    /// Visible world-space width and height of the orthographic camera, computed once in Start and
    /// used to keep the buy panel on screen.
    /// </summary>
    private Vector2 
        _screenSize;

    private bool
        _gameOver;

    private GameObject
        _tutorialWorldSpaceHand;

    private Color
        _buttonDefaultColor,
        _buttonSelectedColor,
        _buttonRedColor;

    /// <summary>
    /// The first Sell click sets this flag and tints the button red, and the second click sells. It
    /// is cleared when the panel hides, after an upgrade, or when a tower panel opens.
    /// </summary>
    private bool
        _sellButtonClicked = false;

    #endregion

    #region MonoBehaviour functions

    private void Start()
    {
        _buttonDefaultColor = new Color(1, 1, 1, 1);
        // The selected colour tints a highlighted tower button, and the red colour marks the armed
        // sell button.
        _buttonSelectedColor = new Color(168 / 255.0f, 234 / 255.0f, 237 / 255.0f, 1f);
        _buttonRedColor = new Color(1, 148 / 255.0f, 148 / 255.0f, 1);

        _gameOver = false;
        // Orthographic size is half the visible height, and the width follows from the screen
        // aspect. For example, size 5 on 1920x1080 gives height 10 and width 10 / 1080 * 1920 ≈
        // 17.78.
        float screenHeight = Camera.main.orthographicSize * 2f,
            screenWidth = screenHeight / Screen.height * Screen.width;

        _screenSize = new Vector2(screenWidth, screenHeight);
    }

    private void Update()
    {
        // After a win or loss screen appears, Escape is ignored.
        if (_gameOver == false) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // Escape closes an open in-app panel first, and otherwise toggles pause.
                if (_inAppsPanel.activeInHierarchy) {
                    CloseInAppsPanel();
                    // Returning here keeps one press from closing the in-app panel and also
                    // pausing.
                    return;
                }
                if (_pausePanel.activeInHierarchy) {
                    ResumeButton();
                } else {
                    PauseButton();
                }
            }
        }
    }

    #endregion

    #region private methods

    private void ShowHintAboutStartGame() 
    {
        _startGameHint.SetActive(true);
        // Only level 1 shows the tutorial hand beside the hint.
        if (GameController.SelectedLevel == 1) 
        {
            _tutorialNode.SetActive(true);
            _tutorialNode.transform.Find("TutorialHandRight").gameObject.SetActive(true);
        }
    }

    private void ShowCurrentTowerPanel(int sellPrice, float damage, float attackDelay,float slowRatio, Vector2 position)
    {
        _currentTowerPanel.gameObject.SetActive(true);
        _buyTowerPanel.SetActive(false);

        // Each newly shown panel starts with sell disarmed, even if the previous tower's sell was
        // armed.
        SetSellButtonActive(false);

        _currentTowerPanel.SetSellPrice(sellPrice);
        _currentTowerPanel.SetTowerParameters(damage, attackDelay, slowRatio);
        // Placement applies only to a world-space panel. Within 2 units of the top edge it
        // switches to the bottom view, and within 2 units of the bottom edge to the top view. For
        // example, with orthographic size 5, y 3.5 gives the bottom view.
        if (_currentTowerPanel.InWorldSpace)
        {
            _currentTowerPanel.gameObject.transform.position = position;
            if (position.y > Camera.main.orthographicSize - 2.0f)
            {
                _currentTowerPanel.SetBottomView();
            }
            else if (position.y < -Camera.main.orthographicSize + 2.0f)
            {
                _currentTowerPanel.SetTopView();
            }
            else
            {
                _currentTowerPanel.SetDefaultView();
            }
        }
    }

    #endregion

    #region public methods

    /// <summary>
    /// Shows one of the numbered hint texts (0 to 6) and adjusts the tutorial hands. It returns at
    /// once after RemoveHintAboutStartGame has destroyed the hint.
    /// </summary>
    public void ShowHintNumber(int number = 0)
    {
        if (_startGameHint == null)
        {
            return;
        }
        _startGameHint.SetActive(true);

        // On level 1 the right hand stays on for every hint.
        if (GameController.SelectedLevel == 1)
        {
            _tutorialNode.SetActive(true);
            _tutorialNode.transform.Find("TutorialHandRight").gameObject.SetActive(true);
        }
        else
        {
            // On other levels the world-space hand stays only for hint 3. The tutorial node is
            // hidden for hints other than 0 and 4, though hint 5 turns it back on below.
            if (number != 3 && _tutorialWorldSpaceHand != null)
            {
                _tutorialWorldSpaceHand.SetActive(false);
            }
            if (number != 0 && number != 4) 
            {
                _tutorialNode.SetActive(false);
            } 
        }

        // Each branch turns on its own child text and turns off the others by name, so the hint
        // object needs children with these exact names.
        Transform hintText = _startGameHint.transform;
        if (number == 0)
        {
            hintText.Find("HintText").gameObject.SetActive(true);
            hintText.Find("HintText1").gameObject.SetActive(false);
            hintText.Find("HintText2").gameObject.SetActive(false);
            hintText.Find("HintText3").gameObject.SetActive(false);
            hintText.Find("HintText4").gameObject.SetActive(false);
            hintText.Find("HintText5").gameObject.SetActive(false);
        }
        else if (number == 1)
        {
            hintText.Find("HintText").gameObject.SetActive(false);
            hintText.Find("HintText1").gameObject.SetActive(true);
            hintText.Find("HintText2").gameObject.SetActive(false);
            hintText.Find("HintText3").gameObject.SetActive(false);
            hintText.Find("HintText4").gameObject.SetActive(false);
            hintText.Find("HintText5").gameObject.SetActive(false);
            hintText.Find("HintText6").gameObject.SetActive(false);
        }
        else if (number == 2)
        {
            hintText.Find("HintText").gameObject.SetActive(false);
            hintText.Find("HintText1").gameObject.SetActive(false);
            hintText.Find("HintText2").gameObject.SetActive(true);
            hintText.Find("HintText3").gameObject.SetActive(false);
            hintText.Find("HintText4").gameObject.SetActive(false);
            hintText.Find("HintText5").gameObject.SetActive(false);
            hintText.Find("HintText6").gameObject.SetActive(false);
        }
        else if (number == 3)
        {
            // The world-space hand is created from the prefab on first use and then reused by
            // toggling it.
            if (_tutorialWorldSpaceHand == null)
            {
                _tutorialWorldSpaceHand = Instantiate(_tutorialWorldSpaceHandPrefab);
            }
            else 
            {
                _tutorialWorldSpaceHand.SetActive(true);
            }
            hintText.Find("HintText").gameObject.SetActive(false);
            hintText.Find("HintText1").gameObject.SetActive(false);
            hintText.Find("HintText2").gameObject.SetActive(false);
            hintText.Find("HintText3").gameObject.SetActive(true);
            hintText.Find("HintText4").gameObject.SetActive(false);
            hintText.Find("HintText5").gameObject.SetActive(false);
            hintText.Find("HintText6").gameObject.SetActive(false);
        }
        else if (number == 4)
        {
            _tutorialNode.SetActive(true);
            _tutorialNode.transform.Find("TutorialHandRight").gameObject.SetActive(true);
            // Plays the click animation on the first Animator found under the tutorial node.
            _tutorialNode.GetComponentInChildren<Animator>().Play("TutorialHandClick");

            hintText.Find("HintText").gameObject.SetActive(false);
            hintText.Find("HintText1").gameObject.SetActive(false);
            hintText.Find("HintText2").gameObject.SetActive(false);
            hintText.Find("HintText3").gameObject.SetActive(false);
            hintText.Find("HintText4").gameObject.SetActive(true);
            hintText.Find("HintText5").gameObject.SetActive(false);
            hintText.Find("HintText6").gameObject.SetActive(false);
        }
        else if (number == 5)
        {
            _tutorialNode.SetActive(true);
            _tutorialNode.transform.Find("TutorialHandLeft").gameObject.SetActive(true);
            // Hint 5 shows the left hand with the drag animation.
            _tutorialNode.GetComponentInChildren<Animator>().Play("TutorialHandDragSkill");
            
            hintText.Find("HintText").gameObject.SetActive(false);
            hintText.Find("HintText1").gameObject.SetActive(false);
            hintText.Find("HintText2").gameObject.SetActive(false);
            hintText.Find("HintText3").gameObject.SetActive(false);
            hintText.Find("HintText4").gameObject.SetActive(false);
            hintText.Find("HintText5").gameObject.SetActive(true);
            hintText.Find("HintText6").gameObject.SetActive(false);
        }
        else if (number == 6) 
        {
            hintText.Find("HintText").gameObject.SetActive(false);
            hintText.Find("HintText1").gameObject.SetActive(false);
            hintText.Find("HintText2").gameObject.SetActive(false);
            hintText.Find("HintText3").gameObject.SetActive(false);
            hintText.Find("HintText4").gameObject.SetActive(false);
            hintText.Find("HintText5").gameObject.SetActive(false);
            hintText.Find("HintText6").gameObject.SetActive(true);
        }
    }

    public void HideHintAboutStartGame() {
        _startGameHint.SetActive(false);
        // Levels 1 and 5 also hide the tutorial node.
        if (GameController.SelectedLevel == 1 || GameController.SelectedLevel == 5) {
            _tutorialNode.SetActive(false);
        }
    }

    public void RemoveHintAboutStartGame()
    {
        // Destroys the hints for good and nulls the references. The null checks in ShowHintNumber
        // and the drag callbacks then keep hints from reappearing.
        Destroy(_startGameHint);
        Destroy(_tutorialNode);
        _startGameHint = null;
        _tutorialNode = null;
        // With the prefab cleared, hint 3 can no longer create a new hand.
        _tutorialWorldSpaceHandPrefab = null;
        if (_tutorialWorldSpaceHand != null)
        {
            Destroy(_tutorialWorldSpaceHand);
            _tutorialWorldSpaceHand = null;
        }
    }

    public void ShowCurrentTowerPanelWithUpgradePrice(Vector2 position, int upgradePrice, int sellPrice, float damage, float attackDelay, float slowRatio)
    {
        ShowCurrentTowerPanel(sellPrice, damage, attackDelay, slowRatio, position);
        _upgradePrice = upgradePrice;
        // A negative price locks the upgrade. Otherwise the button is enabled only if the price is
        // positive and affordable: price 50 with 40 gold is shown but disabled, and price 0 is
        // shown and disabled.
        if (_upgradePrice >= 0)
        {
            _currentTowerPanel.SetUpgradePrice(upgradePrice);
            _currentTowerPanel.SetUpgradeEnabled(upgradePrice > 0 && upgradePrice <= _currentGold);
        }
        else
        {
            _currentTowerPanel.SetUpgradeLocked();
        }
    }

    public void ShowCurrentTowerPanelWithUpgradePrice(int upgradePrice, int sellPrice, float damage, float attackDelay, float slowRatio) 
    {
        // Reuses the panel's current position, so only the price and stats refresh.
        ShowCurrentTowerPanelWithUpgradePrice(_currentTowerPanel.gameObject.transform.position, upgradePrice, sellPrice, damage, attackDelay, slowRatio);
    }

    public void ShowTowersPanel(bool show)
    {
        _buyTowerPanel.SetActive(show);
    }

    public void ShowTowersPanel(Vector2 position)
    {
        // 0 is outside the 1-based range, so every tower button returns to the default colour.
        HighlightTowerButton(0);
        
        float heightOffset = 0;
        // Near the top (within 2.35 units of the upper edge) the panel drops 2.65 units, and x is
        // clamped 3.2 units inside either side. With width 17.78, x = 8 becomes 8.89 - 3.2 = 5.69.
        if (position.y > _screenSize.y / 2 - 2.35f)
        {
            heightOffset = -2.65f;
        }

        Vector2 newPosition = new Vector2(
            Mathf.Min(Mathf.Max(-_screenSize.x / 2 + 3.2f, position.x), _screenSize.x / 2 - 3.2f),
            position.y + heightOffset
        );
        _buyTowerPanel.transform.position = newPosition;
        _buyTowerPanel.SetActive(true);
    }

    public void HideCurrentTowerPanel()
    {
        _currentTowerPanel.gameObject.SetActive(false);
        _sellButtonClicked = false;
    }

    public void HighlightTowerButton(int buttonNumber)
    {
        // buttonNumber is 1-based. Any value outside 1..length resets every button to the default
        // colour.
        if (buttonNumber > 0 && buttonNumber <= _towerButtons.Length)
        {
            for (int i = 0; i < _towerButtons.Length; i++)
            {
                Image image = _towerButtons[i].GetComponent<Image>();
                if (buttonNumber == i + 1)
                {
                    image.color = _buttonSelectedColor;
                }
                else
                {
                    image.color = _buttonDefaultColor;
                }
            }
        }
        else
        {
            for (int i = 0; i < _towerButtons.Length; i++)
            {
                Image image = _towerButtons[i].GetComponent<Image>();
                image.color = _buttonDefaultColor;
            }
        }
    }

    private void SetSellButtonActive(bool active)
    {
        _sellButtonClicked = active;

        if (active) 
        {
            _currentTowerPanel.HighlightSellButton(_buttonRedColor);
        } 
        else 
        {
            _currentTowerPanel.HighlightSellButton(_buttonDefaultColor);
        }
    }

    #endregion

    #region buttons

    public void BuyTowerButton()
    {
        _delegate.BuyTower();
    }

    public void SelectBuyTowerButton(int type)
    {
        // If PreviewTower returns true, the selection is cancelled at once through DeselectTower.
        if (_delegate.PreviewTower(type))
        {
            CancelBuildButton();
        }
    }

    public void CancelBuildButton()
    {
        _delegate.DeselectTower();
    }

    public void DeselectCurrentTowerButton()
    {
        _delegate.DeselectTower();
    }

    public void UpgradeButton()
    {
        _delegate.UpgradeTower();
        // An upgrade disarms a pending sell confirmation.
        SetSellButtonActive(false);
    }

    public void SellButton()
    {
        // Two-step sell: the first click only arms the flag, and the second calls SellTower.
        if (_sellButtonClicked)
        {
            _delegate.SellTower();
        }
        else 
        {
            SetSellButtonActive(true);
        }
    }

    public void SpeedButton(Image buttonImage)
    {
        // ChangeSpeed returns a 1-based speed that indexes the sprite array, so it must lie within
        // 1..length.
        int speed = _delegate.ChangeSpeed();
        buttonImage.sprite = _speedButtonsSprites[speed - 1];
        
        float oldHeight = buttonImage.rectTransform.sizeDelta.y; 
        float newHeight = buttonImage.sprite.rect.size.y;
        // Keeps the button's current height and scales the new sprite's native size to match.
        // Height 80 with a 100x40 sprite gives ratio 2 and size 200x80.
        float newToOldRatio = oldHeight / newHeight;

        buttonImage.rectTransform.sizeDelta = buttonImage.sprite.rect.size * newToOldRatio;
    }

    public void RestartButton()
    {
        _delegate.RestartGame();
    }

    public void MainMenuButton()
    {
        _delegate.MainMenuClicked();
    }

    public void PauseButton()
    {
        _pausePanel.SetActive(true);
        _delegate.PauseGame(true);

        // Listed objects are hidden while paused and shown again by ResumeButton.
        foreach (var item in _objectsToHideWhilePause) {
            item.SetActive(false);
        }
    }

    public void ResumeButton()
    {
        _pausePanel.SetActive(false);
        _delegate.PauseGame(false);

        foreach (var item in _objectsToHideWhilePause) {
            item.SetActive(true);
        }
    }

    public void ShowInAppsPanel()
    {
        _inAppsPanel.SetActive(true);
        // The in-app panel pauses the game too, and closing it unpauses.
        _delegate.PauseGame(true);
    }

    public void CloseInAppsPanel()
    {
        _inAppsPanel.SetActive(false);
        _delegate.PauseGame(false);
    }

    public void NextLevelButton()
    {
        _delegate.NextLevelClicked();
    }

    #endregion

    #region public Setters

    public void ShowWinScreen(int stars, int level, int waveNumber = 0)
    {
        // Stops Escape handling from now on and cancels any tower placement in progress.
        _gameOver = true;

        CancelBuildButton();

        _winGameScreen.SetActive(true);
        // The end screen receives the stars, level and wave to display through its own controller.
        _winGameScreen.GetComponent<WinGameScreenController>().Setup(stars, level, waveNumber);
    }

    public void ShowLooseScreen(int level, int waveNumber = 0)
    {
        _gameOver = true;

        CancelBuildButton();

        _looseGameScreen.SetActive(true);
        _looseGameScreen.GetComponent<LooseGameScreenController>().Setup(level, waveNumber);
    }

    public void SetDelegate(IInterfaceControllerDelegate newDelegate)
    {
        _delegate = newDelegate;
    }

    public void SetGold(int gold)
    {
        _currentGold = gold;
        _goldText.text = gold.ToString();

        // A tower button is interactable when its price is at most the gold, so 100 gold enables a
        // 100-gold tower.
        foreach (var item in _buttonPricesDictionary) 
        {
            bool enabled = item.Value <= gold;
            item.Key.SetInteractable(enabled);
        }

        // Only a positive upgrade price is rechecked, and only while the tower panel is visible.
        if (_upgradePrice > 0 && _currentTowerPanel.gameObject.activeInHierarchy)
        {
            _currentTowerPanel.SetUpgradeEnabled(_upgradePrice <= gold);
        }
    }

    public void SetLives(int lives)
    {
        _livesText.text = lives.ToString();
    }

    public void SetTowerOpened(int number)
    {
        // Rebuilt on each call so only unlocked buttons are priced. Button i is tower type i + 1,
        // and buttons numbered above number are disabled. Number 2 with four buttons enables types
        // 1 and 2.
        _buttonPricesDictionary = new Dictionary<GameButton, int>();
        for (int i = 0; i < _towerButtons.Length; i++) 
        {
            int towerButtonNumber = i + 1;
            GameButton gameButton = _towerButtons[i].GetComponent<GameButton>();
            bool enabled = towerButtonNumber <= number;
            gameButton.SetEnabled(enabled);
            if (enabled)
            {
                int price = TowersHelper.GetPrice((TowerTypes)(i + 1), 1);
                gameButton.SetPrice(price);
                _buttonPricesDictionary.Add(gameButton, price);
            }

            DragButton dragButton = _towerButtons[i].GetComponent<DragButton>();
            if (dragButton != null)
            {
                // Buttons that can be dragged report their drags back to this controller's
                // IDragButtonsDelegate methods.
                dragButton.Delegate = this;
            }
        }
    }

    public void SetWave(int waveNumber, int maxWaveNumber, int health1, EnemyType type1, int health2, EnemyType type2, bool isEndlessMode = false)
    {
        // On wave 0, a normal level destroys the endless stars panel, while endless mode shows it.
        if (waveNumber == 0)
        {
            if (isEndlessMode == false) 
            {
                if (_starsPanelForEndlessMode != null)
                {
                    Destroy(_starsPanelForEndlessMode.gameObject);
                    _starsPanelForEndlessMode = null;
                }
            } 
            else 
            {
                _starsPanelForEndlessMode.gameObject.SetActive(true);
            }
        }

        if (isEndlessMode == false) 
        {
            // Normal levels show progress such as "3 / 10", and endless mode shows only the wave
            // number.
            _wavesText.text = waveNumber + " / " + maxWaveNumber;
        } 
        else 
        {
            _wavesText.text = waveNumber.ToString();
        }
        _newWavePanelController.SetEnemies(waveNumber, maxWaveNumber, type1, health1, type2, health2, isEndlessMode);
    }

    public void SetEndlessModeStarsCount(int stars)
    {
        _starsPanelForEndlessMode.Show(stars);
    }

    #endregion

    private Sprite GetEnemyIconByType(EnemyType type)
    {
        // Maps Normal, Fast and Slow to their icons, and returns null for any other type.
        switch (type)
        {
            case EnemyType.Normal:
                {
                    return _enemyIconSimple;
                }
            case EnemyType.Fast:
                {
                    return _enemyIconFast;
                }
            case EnemyType.Slow:
                {
                    return _enemyIconSlow;
                }
            default:
                {
                    return null;
                }
        }
    }

    #region IDragButtonsDelegate

    public void ButtonSelected(int number)
    {
        // Starting a drag swaps the bottom panel for the cancel panel, and hides the hint while it
        // still exists.
        _delegate.TowerDragStarted(number);
        _bottomPanelAnimator.SetBool("visible", false);
        _cancelActionPanelAnimator.SetBool("visible", true);

        if (_startGameHint != null) 
        {
            HideHintAboutStartGame();
        }
    }

    public void ButtonDeselected(int number)
    {
        // Ending a drag restores the bottom panel and shows the hint again if it has not been
        // removed.
        _bottomPanelAnimator.SetBool("visible", true);
        _cancelActionPanelAnimator.SetBool("visible", false);

        if (_startGameHint != null)
        {
            ShowHintAboutStartGame();
        }
    }

    /// <summary>
    /// Required by IDragButtonsDelegate, and drag positions are not used here.
    /// </summary>
    public void DragMovedTo(Vector2 position)
    {

    }

    #endregion

}
