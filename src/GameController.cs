using NorleTro.SceneTransition;
using UnityEngine;

/// <summary>
/// Plays a level: builds it, runs its waves, keeps gold and lives, places, upgrades and sells
/// towers, and ends the level with a win or a loss.
/// </summary>
public class GameController : MonoBehaviour, IInterfaceControllerDelegate, ILevelBuilderDelegate,
    ILevelGridDelegate, IEnemyDelegate
{
    private const float NEXT_WAVE_DELAY = 3f;
    /// <summary>
    /// Enemy health grows by this factor each time an endless level starts its waves again.
    /// </summary>
    private const float ENDLESS_HEALTH_GROWTH = 1.5f;
    private const int MAX_SPEED = 2;

    public static int SelectedLevel = 1;

    [SerializeField] private LevelBuilder2d _levelBuilder;
    [SerializeField] private EditorGrid _editorGrid;
    [SerializeField] private TowersHelper _towersHelper;
    [SerializeField] private InterfaceController _interfaceController;
    [SerializeField] private SpecialAbilitiesController _specialAbilitiesController;
    [SerializeField] private SoundController _soundController;
    [SerializeField] private MoveByDrag _moveByDrag;
    [SerializeField] private CloudsGenerator _cloudsGenerator;
    [SerializeField] private AdMobHelper _adMobHelper;
    [SerializeField] private Transform _cursor;
    [SerializeField] private Transform _towerCursor;
    [SerializeField] private Transform _cursorRange;
    [SerializeField] private GameObject _rateUsScreen;
    [SerializeField] private GameObject _joinCommunityScreen;

    private LevelData _levelData;
    private EnemySpawner[] _spawners;
    /// <summary>
    /// The tower standing on each cell, [row, column].
    /// </summary>
    private TowerController[,] _cellTowers;
    private TowerController _selectedTower;
    private TowerController _previewTower;
    private Vector2Int _selectedCell;
    private bool _isCellSelected;
    private int _previewType;
    private int _dragType;
    private int _level;
    private int _gold;
    private int _lives;
    private int _maxLives;
    private int _waveNumber;
    private int _enemiesLeft;
    private int _speed = 1;
    private bool _isEndless;
    private bool _wavesStarted;
    private bool _gameOver;

    void Start()
    {
        Time.timeScale = 1f;
        _level = SelectedLevel;
        _levelData = LevelReader.GetLevelData(_level);
        // The endless levels are the ones that give stars for waves survived.
        _isEndless = Constants.GetStarsCountForEndlessLevel(_level, int.MaxValue) > 0;
        Vector2Int fieldSize = new Vector2Int(_levelData.field[0].cells.Length, _levelData.field.Length);
        _cellTowers = new TowerController[fieldSize.y, fieldSize.x];

        _editorGrid.SetDelegate(this);
        _editorGrid.SetCursorTransform(_cursor);
        _editorGrid.SetTowerCursorTransform(_towerCursor);
        _editorGrid.SetCursorRangeTransform(_cursorRange);
        _editorGrid.SetCursorActive(false);

        _levelBuilder.LevelGrid = _editorGrid;
        _levelBuilder.Delegate = this;
        _levelBuilder.BuildTowersHelper = _towersHelper;
        _levelBuilder.BuildLevel(_levelData);

        _spawners = FindObjectsOfType<EnemySpawner>();
        foreach (EnemySpawner spawner in _spawners)
        {
            spawner.SetEnemyDelegate(this);
        }
        BulletsPool.Instance().Reset();

        _gold = Constants.GetTotalStartGold(_level);
        _maxLives = _isEndless ? Constants.LIVES_COUNT_ENDLESS : Constants.LIVES_COUNT;
        _lives = _maxLives;

        _interfaceController.SetDelegate(this);
        _interfaceController.SetTowerOpened(GameData.GetData(DataKey.TowerOpened));
        _interfaceController.SetGold(_gold);
        _interfaceController.SetLives(_lives);
        ShowWave(_levelData.waves[0]);

        Vector2 size = fieldSize;
        _moveByDrag.SetBounds(-size / 2, size / 2);
        _cloudsGenerator.SetupAndStart(size);
        _interfaceController.ShowHintNumber();
        AnalyticsHelper.LevelStart(_level);
    }

    #region waves

    private void StartNextWave()
    {
        // Endless levels repeat the file's waves, each round with stronger enemies.
        int count = _levelData.waves.Count;
        Wave fileWave = _levelData.waves[_waveNumber % count];
        Wave wave = CopyWave(fileWave, fileWave.enemiesCount, Mathf.Pow(ENDLESS_HEALTH_GROWTH, _waveNumber / count));
        _waveNumber++;
        ShowWave(wave);

        // The wave's enemies are shared out among the routes, the first routes taking the rest.
        _enemiesLeft = wave.enemiesCount;
        int routes = _spawners.Length;
        for (int i = 0; i < routes; i++)
        {
            int routeCount = wave.enemiesCount / routes + (i < wave.enemiesCount % routes ? 1 : 0);
            _spawners[i].SetWave(CopyWave(wave, routeCount, 1f), 1f);
        }
    }

    private static Wave CopyWave(Wave wave, int enemiesCount, float healthRatio)
    {
        return new Wave
        {
            type = wave.type,
            enemiesCount = enemiesCount,
            defaultEnemiesCount = wave.enemiesCount,
            enemyHealth = (int)(wave.enemyHealth * healthRatio),
            enemyPrice = wave.enemyPrice
        };
    }

    private void ShowWave(Wave wave)
    {
        EnemyType[] kinds = GetEnemyKinds(wave.type);
        _interfaceController.SetWave(_waveNumber, _levelData.waves.Count, GetHealth(wave, kinds[0]), kinds[0],
            GetHealth(wave, kinds[1]), kinds[1], _isEndless);
    }

    /// <summary>
    /// Health as EnemySpawner gives it, the wave's size being the whole wave's.
    /// </summary>
    private static int GetHealth(Wave wave, EnemyType kind)
    {
        return (int)(wave.enemyHealth * Constants.GetEnemyHealthMultipler(kind, wave.enemiesCount));
    }

    /// <summary>
    /// The first and second kind of enemy that EnemySpawner makes of a wave type.
    /// </summary>
    private static EnemyType[] GetEnemyKinds(WaveType type)
    {
        switch (type)
        {
            case WaveType.Fast: return new[] { EnemyType.Fast, EnemyType.Fast };
            case WaveType.Slow: return new[] { EnemyType.Slow, EnemyType.Slow };
            case WaveType.SlowResist: return new[] { EnemyType.SlowResist, EnemyType.SlowResist };
            case WaveType.Boss: return new[] { EnemyType.Boss, EnemyType.Strong };
            case WaveType.NormalAndFast: return new[] { EnemyType.Normal, EnemyType.Fast };
            default: return new[] { EnemyType.Normal, EnemyType.Normal };
        }
    }

    private void EnemyLeft()
    {
        _enemiesLeft--;
        if (_enemiesLeft > 0)
        {
            return;
        }

        if (_isEndless)
        {
            _interfaceController.SetEndlessModeStarsCount(Constants.GetStarsCountForEndlessLevel(_level, _waveNumber));
        }
        else if (_waveNumber >= _levelData.waves.Count)
        {
            FinishLevel(GetStarsByLives(), 0);
            return;
        }
        Invoke("StartNextWave", NEXT_WAVE_DELAY);
    }

    private int GetStarsByLives()
    {
        if (_lives == _maxLives)
        {
            return 3;
        }
        return _lives * 2 >= _maxLives ? 2 : 1;
    }

    private void FinishLevel(int stars, int waves)
    {
        _gameOver = true;
        GameData.SetData(DataKey.LevelFinished, _level);
        GameData.SetData(DataKey.LevelStars, _level, stars);
        AnalyticsHelper.LevelComplete(_level, _lives, _gold);
        _interfaceController.ShowWinScreen(stars, _level, waves);

        int levelFinished = GameData.GetData(DataKey.LevelFinished);
        if (levelFinished >= Constants.LEVEL_FINISHED_TO_SHOW_DEVELOPER_RATE_US &&
            GameData.GetData(DataKey.DeveloperRateUsShowed) == 0)
        {
            GameData.SetData(DataKey.DeveloperRateUsShowed, 1);
            _rateUsScreen.SetActive(true);
        }
        if (levelFinished >= Constants.LEVEL_FINISHED_TO_SHOW_DEVELOPER_COMMUNITY_JOIN &&
            GameData.GetData(DataKey.DeveloperCommunityJoinShowed) == 0)
        {
            GameData.SetData(DataKey.DeveloperCommunityJoinShowed, 1);
            _joinCommunityScreen.SetActive(true);
        }
        if (levelFinished >= Constants.LEVEL_FINISHED_TO_START_SHOW_AD && GameData.GetData(DataKey.NoAd) == 0)
        {
            _adMobHelper.ShowInterstitial();
        }
    }

    private void Lose()
    {
        // An endless level is scored by the waves survived before the lives ran out.
        int waves = _isEndless ? _waveNumber - 1 : 0;
        int stars = Constants.GetStarsCountForEndlessLevel(_level, waves);
        if (_isEndless)
        {
            GameData.SetData(DataKey.EndlessLevelWave, _level, waves);
        }
        if (stars > 0)
        {
            FinishLevel(stars, waves);
            return;
        }

        _gameOver = true;
        AnalyticsHelper.LevelFail(_level, _waveNumber, _lives);
        _interfaceController.ShowLooseScreen(_level, waves);
    }

    #endregion

    #region towers

    /// <summary>
    /// The footprint runs up and left from the cell, as EditorGrid and LevelBuilder2d read it.
    /// </summary>
    private bool IsPlaceFree(Vector2Int cell, Vector2Int size)
    {
        for (int row = cell.x - size.y + 1; row <= cell.x; row++)
        {
            for (int column = cell.y - size.x + 1; column <= cell.y; column++)
            {
                if (row < 0 || column < 0 || row >= _cellTowers.GetLength(0) || column >= _cellTowers.GetLength(1) ||
                    _cellTowers[row, column] != null ||
                    !LevelAutoComplete.IsPlaceToBuild(_levelData.field[row].cells[column]))
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void SetCells(TowerController tower, Vector2Int cell)
    {
        Vector2Int size = TowersHelper.GetSize(tower.GetTowerType());
        for (int row = cell.x - size.y + 1; row <= cell.x; row++)
        {
            for (int column = cell.y - size.x + 1; column <= cell.y; column++)
            {
                _cellTowers[row, column] = tower;
            }
        }
    }

    private bool BuildTower(TowerTypes type, Vector2Int cell)
    {
        int price = TowersHelper.GetPrice(type, 1);
        if (price > _gold || !IsPlaceFree(cell, TowersHelper.GetSize(type)))
        {
            return false;
        }

        _gold -= price;
        _interfaceController.SetGold(_gold);
        SetCells(_levelBuilder.AddTower(type, 1, cell, true), cell);
        _soundController.PlayTowerBuild();

        if (!_wavesStarted)
        {
            _wavesStarted = true;
            if (!_specialAbilitiesController.ShowSkillHint())
            {
                _interfaceController.RemoveHintAboutStartGame();
            }
            StartNextWave();
        }
        return true;
    }

    private void SelectTower(TowerController tower)
    {
        _selectedTower = tower;
        tower.SetSelected(true);
        ShowSelectedTowerPanel();
    }

    /// <summary>
    /// The next level's price, 0 at the top level, negative while that level isn't opened yet.
    /// </summary>
    private int GetUpgradePrice()
    {
        int nextLevel = _selectedTower.GetLevel() + 1;
        int price = TowersHelper.GetPrice(_selectedTower.GetTowerType(), nextLevel);
        return price > 0 && nextLevel > GameData.GetData(DataKey.UpgradeOpened) ? -1 : price;
    }

    private void ShowSelectedTowerPanel()
    {
        _interfaceController.ShowCurrentTowerPanelWithUpgradePrice(_selectedTower.GetPosition(), GetUpgradePrice(),
            TowersHelper.GetSellPrice(_selectedTower.GetTowerType(), _selectedTower.GetLevel()),
            _selectedTower.GetAttackDamage(), _selectedTower.GetAttackDelay(), _selectedTower.GetSlowRatio());
    }

    private void EndDrag()
    {
        _dragType = 0;
        _editorGrid.SetCursorActive(false);
        _moveByDrag.SetActive(true);
    }

    #endregion

    #region IInterfaceControllerDelegate

    public void BuyTower()
    {
        if (_previewType != 0 && BuildTower((TowerTypes)_previewType, _selectedCell))
        {
            DeselectTower();
        }
    }

    /// <summary>
    /// The first pick of a type previews it on the chosen cell, the second builds it. Towers the
    /// progress hasn't opened are refused.
    /// </summary>
    public bool PreviewTower(int type)
    {
        if (!_isCellSelected || type > GameData.GetData(DataKey.TowerOpened))
        {
            return false;
        }
        if (type == _previewType)
        {
            return BuildTower((TowerTypes)type, _selectedCell);
        }

        if (_previewTower != null)
        {
            Destroy(_previewTower.gameObject);
        }
        _previewType = type;
        _previewTower = _levelBuilder.AddTower((TowerTypes)type, 1, _selectedCell, false);
        _interfaceController.HighlightTowerButton(type);
        return false;
    }

    public void DeselectTower()
    {
        if (_previewTower != null)
        {
            Destroy(_previewTower.gameObject);
        }
        _previewType = 0;
        _isCellSelected = false;
        if (_selectedTower != null)
        {
            _selectedTower.SetSelected(false);
        }
        _selectedTower = null;
        _interfaceController.ShowTowersPanel(false);
        _interfaceController.HideCurrentTowerPanel();
        _interfaceController.HighlightTowerButton(0);
    }

    public void UpgradeTower()
    {
        int price = GetUpgradePrice();
        if (price <= 0 || price > _gold)
        {
            return;
        }

        _gold -= price;
        _selectedTower.Upgrade();
        _interfaceController.SetGold(_gold);
        ShowSelectedTowerPanel();
    }

    public void SellTower()
    {
        _gold += TowersHelper.GetSellPrice(_selectedTower.GetTowerType(), _selectedTower.GetLevel());
        _interfaceController.SetGold(_gold);
        for (int row = 0; row < _cellTowers.GetLength(0); row++)
        {
            for (int column = 0; column < _cellTowers.GetLength(1); column++)
            {
                if (_cellTowers[row, column] == _selectedTower)
                {
                    _cellTowers[row, column] = null;
                }
            }
        }
        _selectedTower.Destroy();
        DeselectTower();
    }

    public int ChangeSpeed()
    {
        _speed = _speed % MAX_SPEED + 1;
        Time.timeScale = _speed;
        return _speed;
    }

    public void PauseGame(bool pause)
    {
        Time.timeScale = pause ? 0f : _speed;
    }

    public void RestartGame()
    {
        SceneLoader.LoadScene(1);
    }

    public void NextLevelClicked()
    {
        // Past the last level, or on one the stars don't open yet, the level select opens instead.
        int nextLevel = _level + 1;
        if (nextLevel > Constants.DEVELOPED_LEVELS_COUNT ||
            GameData.GetData(DataKey.TotalStars) < Constants.GetStarsNeededForLevel(nextLevel))
        {
            MainMenuClicked();
            return;
        }
        SelectedLevel = nextLevel;
        SceneLoader.LoadScene(1);
    }

    public void MainMenuClicked()
    {
        MainMenuController.s_ShouldOpenLevelSelect = true;
        SceneLoader.LoadScene(0);
    }

    /// <summary>
    /// A press on a tower button; the chosen cell is kept for the click that may follow.
    /// </summary>
    public void TowerDragStarted(int number)
    {
        _dragType = number;
        TowerTypes type = (TowerTypes)number;
        _editorGrid.SetCursorSizeAndRange(TowersHelper.GetSize(type), TowersHelper.GetRange(type, 1));
        _editorGrid.SetCursorActive(true);
        _moveByDrag.SetActive(false);
    }

    #endregion

    #region ILevelGridDelegate

    public void GridClicked(Vector3 cellPosition, Vector3 clickPosition, Vector2Int gridPosition, BlockType type)
    {
        if (_gameOver)
        {
            return;
        }
        // The release of a tower dragged from its button.
        if (_dragType != 0)
        {
            BuildTower((TowerTypes)_dragType, gridPosition);
            EndDrag();
            DeselectTower();
            return;
        }

        TowerController tower = _cellTowers[gridPosition.x, gridPosition.y];
        DeselectTower();
        if (tower != null)
        {
            SelectTower(tower);
        }
        else if (IsPlaceFree(gridPosition, Vector2Int.one))
        {
            _selectedCell = gridPosition;
            _isCellSelected = true;
            _interfaceController.ShowTowersPanel((Vector2)cellPosition);
        }
    }

    public void GridClickedOutside()
    {
        // A drag released over the UI only ends; the button's click then picks the tower.
        if (_dragType == 0)
        {
            DeselectTower();
        }
        EndDrag();
    }

    public bool IsCellEmpty(Vector2Int gridPosition)
    {
        return _cellTowers[gridPosition.x, gridPosition.y] == null;
    }

    #endregion

    #region ILevelBuilderDelegate

    public void TowerWasBuilt(TowerController tower, Vector2Int gridPosition)
    {
        SetCells(tower, gridPosition);
    }

    public void LevelBuildingFinished()
    {
    }

    #endregion

    #region IEnemyDelegate

    public void EnemyDead(Vector3 position, int price)
    {
        if (_gameOver)
        {
            return;
        }
        _gold += price;
        _interfaceController.SetGold(_gold);
        _specialAbilitiesController.EnemyKilled(position);
        EnemyLeft();
    }

    public void EnemyGone(int damage)
    {
        if (_gameOver)
        {
            return;
        }
        _soundController.PlayEnemyEnd();
        _lives = Mathf.Max(_lives - damage, 0);
        _interfaceController.SetLives(_lives);
        if (_lives == 0)
        {
            Lose();
        }
        else
        {
            EnemyLeft();
        }
    }

    #endregion
}
